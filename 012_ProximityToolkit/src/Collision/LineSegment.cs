using System;
using ProximityToolkit.Presence;
using ProximityToolkit.Visualization;
using System.ComponentModel;

namespace ProximityToolkit.Collision {
	/// <summary>
	/// Collision class representing a double-bounded line.
	/// </summary>
	[Description("Collision class representing a double-bounded line.")]
	public class LineSegment : Line, ICloneable {
		/// <summary>
		/// The second point in the line segment.
		/// </summary>
		protected Vector3 pointb = new Vector3();

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LineSegment"/> class that is unset.
		/// </summary>
		/// <param name="transformparent">The transform parent of this volume.</param>
		public LineSegment(ITransformNode transformparent)
			: base(transformparent)
		{
			// Segments report the Line collision type, so collision dispatch treats them as lines
			// and gets bounds from NearestPoint.
			this.CollisionType = typeof(Line);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LineSegment"/> class that has specified point and direction.
		/// </summary>
		/// <param name="transformparent">The transform parent of this volume.</param>
		/// <param name="pointa">The origin this line should contain.</param>
		/// <param name="pointb">The orgint this line should end at.</param>
		public LineSegment(ITransformNode transformparent, Vector3 pointa, Vector3 pointb)
			: base(transformparent, pointa, pointb - pointa) {
			this.CollisionType = typeof(Line);
			// The base constructor stores pointa and the normalized direction toward pointb. The
			// end point has to be kept separately, because the stored direction has lost the
			// length.
			this.pointb = pointb;
		}

		#endregion

		#region Instance Properties

		/// <summary>
		/// The second point of the segment.
		/// </summary>
		/// <returns>The second point of the segment.</returns>
		[Description("The second point of the segment.")]
		public Vector3 End {
			get { return pointb; }
		}

		/// <summary>
		/// The vector between point A and B.
		/// </summary>
		/// <returns>The vector between point A and B.</returns>
		[Description("The vector between point A and B.")]
		public override Vector3 Direction {
			// This is recomputed from the end points rather than taken from the stored field. It
			// matches the field unless the two points coincide.
			get { return (End - Location).Normalized; }
		}

		/// <summary>
		/// The length of the line segment.
		/// </summary>
		/// <returns>The length of the line segment.</returns>
		[Description("The length of the line segment.")]
		public double Length {
			get { return (End - Location).Magnitude; }
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Sets the line segment data.
		/// </summary>
		/// <param name="pointa">The first point.</param>
		/// <param name="pointb">The second point.</param>
		[Description("Sets the line segment data.")]
		public override void Set(Vector3 pointa, Vector3 pointb) {
			base.Set(pointa, pointb - pointa);
			this.pointb = pointb;
		}

		/// <summary>
		/// Renders the collidible volume.
		/// </summary>
		/// <param name="r">The IRenderMediator that should be used for the rendering operation.</param>
		[Description("Renders the collidible volume.")]
		public override void RenderCollidible(IRenderMediator r) {
			r.DrawLine(new Vector3[] { this.location, this.pointb }, false);
		}

		/// <summary>
		/// Gets the nearest point on the line to the specified vector.
		/// </summary>
		/// <param name="point">The point for which to find the nearest point.</param>
		/// <returns>The nearest point to provided point on the line.</returns>
		[Description("Gets the nearest point on the line to the specified vector.")]
		public override Vector3 NearestPoint(Vector3 point) {
			Vector3 ap = point - this.location;
			// d is the distance along the segment from the start, since Direction has unit length.
			// It is clamped to the range 0 to Length. For example, start (0,0,0), end (2,0,0) and
			// point (5,1,0) give d=5, clamped to 2, so the result is (2,0,0).
			double d = ap.DotProduct(Direction) / Math.Pow(Direction.Magnitude, 2);
			d = Math.Max(0, Math.Min(d, Length));
			// The stored unit direction is used here; when the two points coincide, it is zero and
			// the start point is returned.
			Vector3 cp = d * this.direction;
			return this.location + cp;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Clones the collision object.
		/// </summary>
		/// <returns>An exact replica.</returns>
		[Description("Clones the collision object.")]
		public override object Clone() {
			return new LineSegment(TransformParent, Location, End);
		}

		/// <summary>
		/// Clones the collision object by moving it from it's local position to 
		/// a position locatable in the provided space.
		/// </summary>
		/// <param name="trans">The transform object that should be used to move the collider.</param>
		/// <returns>A cloned object in the resultant space.</returns>
		[Description("Clones the collision object.")]
		public override ICollidible Clone(Matrix trans) {
			// Both end points are transformed as positions, so the direction is rebuilt from them
			// instead of being transformed on its own.
			return new LineSegment(TransformParent, trans.Apply(location), trans.Apply(pointb));
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj) {
			if (obj is LineSegment) {
				LineSegment vs = ((LineSegment)obj);
				// Segments are equal with their end points in either order, matching the
				// order-independent sum used by GetHashCode.
				return ((Location == vs.Location) && (End == vs.End)) ||
				       ((Location == vs.End) && (End == vs.Location));
			}
			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode() {
			Vector3 start = Location;
			// Adding the two hashes makes the result the same when the end points are swapped, as
			// Equals requires. Summing as doubles avoids integer overflow before the modulo. The
			// result can be negative.
			return (int)(((double)start.GetHashCode() + (double)End.GetHashCode()) % Int32.MaxValue);
		}

		#endregion
	}
}
