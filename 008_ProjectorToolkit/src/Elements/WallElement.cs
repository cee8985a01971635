/*
 * Models an unbounded wall plane through Position with Direction as its normal, so a ray returns
 * null only when parallel to it.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Elements {
	public class WallElement : AbstractElement {

		public WallElement() {
		}
		public WallElement(Point3D position, Vector3D normal, Vector3D up) {
			SetPose(position, normal, up);
		}

		public override Point3D? Intersection(Point3D origin, Vector3D direction) {
			Plane p = new Plane(Position, Direction);
			return p.Intersection(origin, direction);
		}
	}
}
