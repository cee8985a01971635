using System.Windows.Media.Media3D;
using ProjectorToolkit.World;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Filter {
	/// <summary>
    /// Updates the filter only if a new element has to be hit.
    /// 
    /// Normally you should use some sorts of <see cref="LinearGridFilter"/>s.
    /// It is the most mature grid filter and tested very often.
	/// </summary>
    public class ElementJumping : AbstractFilter {

		AbstractElement lastElement;

		/// <summary>
		/// See <see cref="ElementJumping"/>
		/// </summary>
		public override void Filter(Point3D position, Vector3D direction, Vector3D up) {
			AbstractElement element = ServerWorld.Instance.PointingTarget(position, direction);
			// Compares references, so it fires on every change of target, including moving off all
			// elements (null) and back.
			if (this.lastElement != element) {
				UpdateFilter(position, direction, up);
				this.lastElement = element;
			}
		}
	}
}
