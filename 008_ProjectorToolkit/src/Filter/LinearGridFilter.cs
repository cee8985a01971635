using System;
using System.Windows.Media.Media3D;
using ProjectorToolkit.World;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Filter {

	/// <summary>
	/// For every Element where the pointer can see on, its distance is calculated and compared to the point 
	/// where the pointer is pointing on.
	/// The smaller the distance of the pointer is, the smaller the jump distance has to be.
	/// 
	/// Normally you should use this filter.
	/// </summary>
	public class LinearGridFilter : GridFilter {
		private double linearFactor;

		/// <param name="linearFactor">greater than 0; defines the distance multiplicator.</param>
		public LinearGridFilter(double linearFactor) {
			this.linearFactor = linearFactor;
		}

		/// <summary>
		/// The required jump grows with the device's distance to the last hit. For example, factor
		/// 0.01 at 3 units away needs a move of at least 0.03.
		/// </summary>
		protected override bool ShouldUpdate(Point3D position, Point3D lastHit, Point3D newHit) {
			double distPosLastHit = Math.Abs(position.DistanceTo(lastHit));
			double distNewLastHit = Math.Abs(lastHit.DistanceTo(newHit));
			return (distNewLastHit >= distPosLastHit * linearFactor);
		}
    }
}
