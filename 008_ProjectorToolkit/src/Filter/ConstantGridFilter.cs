using System;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;

namespace ProjectorToolkit.Filter {
    /// <summary>
    /// Grid filter where a threshold distance must be passed in order to update the filter.
    /// The hit is calculated on the nearest <see cref="AbstractElement"/> the pointing device points at.
    /// 
    /// Therefore a grid filter lets the (virtual world) cursor jump to a new location if the distance threshold is passed.
    /// If a user now tries to move a cursor to its pixel, he could only see a jumping cursor if the threshold is too big.
    /// </summary>
	public abstract class GridFilter : AbstractFilter {

		/// <remarks>
		/// lastHit should be null at start so that the first point always is a hit.
		/// </remarks>
		private Point3D? lastHit = null;

		/// <summary>
		/// Indicates if a new hit should be calculated and update the filter.
		/// </summary>
		/// <param name="position">the current position of the pointing device</param>
		/// <param name="lastHit">the last point on the iSphere, the pointing device hit</param>
		/// <param name="newHit">the new point on the iSphere, the pointing device hit</param>
		protected abstract bool ShouldUpdate(Point3D position, Point3D lastHit, Point3D newHit);

		/// <summary>
		/// has to calculate the new position and may update the locations
		/// </summary>
		public override void Filter(Point3D position, Vector3D direction, Vector3D up) {
			// With no target, or a ray that misses it, nothing is updated and the filter keeps its
			// previous output.
			AbstractElement pointingTarget = ServerWorld.Instance.PointingTarget(position, direction);
            if (pointingTarget != null) {
                Point3D? hit = pointingTarget.Intersection(position, direction);
                // lastHit only moves on an accepted update, so the threshold is measured from the
                // last accepted hit, not the last sample. A slow drift therefore still updates
                // once it adds up.
                if (hit.HasValue && (this.lastHit == null || ShouldUpdate(position, (Point3D)this.lastHit, (Point3D)hit)) ) {
					this.lastHit = hit;
					UpdateFilter(position, direction, up);
				}
			}
		}
	}

	/// <summary>
	/// Grid filter where a constant threshold distance between the last and the new hit must be passed in order to update the filter.
	/// </summary>
	public class ConstantGridFilter : GridFilter {
		private double thresholdDistance;

		/// <param name="thresholdDistance">the distance a new hit must be away from the last hit.</param>
		public ConstantGridFilter(double thresholdDistance) {
			this.thresholdDistance = thresholdDistance;
		}

		/// <summary>
		/// For example, with threshold 0.05, a hit 0.03 from the last accepted one is dropped and
		/// one exactly 0.05 away passes.
		/// </summary>
		protected override bool ShouldUpdate(Point3D position, Point3D lastHit, Point3D newHit) {
			double distNewLastHit = Math.Abs(lastHit.DistanceTo(newHit));
			return (distNewLastHit >= thresholdDistance);
		}
	}
}
