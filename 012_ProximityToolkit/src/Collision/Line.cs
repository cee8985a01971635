using System;
using System.Drawing;
using ProximityToolkit.Visualization;
using System.ComponentModel;

namespace ProximityToolkit.Collision {
	/// <summary>
	/// Collision class representing an unbounded line.
	/// </summary>
	[Description("Collision class representing an unbounded line.")]
	public class Line : CollisionBase, ICloneable {
		#region Instance Variables

		/// <summary>
		/// Point on the line to define it
		/// </summary>
		protected Vector3 location = new Vector3();
		/// <summary>
		/// A direction vector
		/// </summary>
		protected Vector3 direction = new Vector3();

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class that is unset.
		/// </summary>
		/// <param name="transformparent">The transform parent of this volume.</param>
		public Line(ITransformNode transformparent)
			: base(transformparent) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class that has specified point and direction.
		/// </summary>
		/// <param name="transformparent">The transform parent of this volume.</param>
		/// <param name="origin">The origin this line should contain.</param>
		/// <param name="direction">The direction along which this line should extend.</param>
		public Line(ITransformNode transformparent, Vector3 origin, Vector3 direction)
			: base(transformparent) {
			Set(origin, direction);
		}

		#endregion

		#region Instance Properties

		/// <summary>
		/// A point on the line.
		/// </summary>
		/// <returns>A point on the line.</returns>
		[Description("A point on the line.")]
		public Vector3 Location {
			get { return location; }
		}

		/// <summary>
		///  A vector along the line.
		/// </summary>
		/// <returns>A vector along the line.</returns>
		[Description("A vector along the line.")]
		public virtual Vector3 Direction {
			get { return direction; }
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Sets the line data.
		/// </summary>
		/// <param name="origin">The origin this line should contain.</param>
		/// <param name="direction">The direction along which this line should extend.</param>
		[Description("Sets the line data.")]
		public virtual void Set(Vector3 origin, Vector3 direction) {
			this.location = origin;
			this.direction = direction;
			// A zero direction is kept as is, because normalizing it would divide by zero. After
			// this step, direction is either unit length or zero.
			if (this.direction.Magnitude != 0) this.direction.Normalize();
		}
		
		/// <summary>
		/// Gets the nearest point on the line to the specified vector.
		/// </summary>
		/// <param name="point">The point for which to find the nearest point.</param>
		/// <returns>The nearest point to provided point on the line.</returns>
		[Description("Gets the nearest point on the line to the specified vector.")]
		public virtual Vector3 NearestPoint(Vector3 point) {
			Vector3 ap = point - location;
			// This projects ap onto the line. With a unit direction the divisor is 1; for example,
			// location (0,0,0), direction (1,0,0) and point (3,4,0) give (3,0,0). With a zero
			// direction the divisor is 0, and the result depends on Vector3's division.
			Vector3 cp = ap.DotProduct(direction) / Math.Pow(direction.Magnitude, 2.0) * direction;
			return location + cp;
		}

		/// <summary>
		/// Renders the collidible volume.
		/// </summary>
		/// <param name="r">The IRenderMediator that should be used for the rendering operation.</param>
		[Description("Renders the collidible volume.")]
		public override void RenderCollidible(IRenderMediator r) {
			// The drawn half-length is 100 units scaled by the renderer, standing in for an
			// unbounded line. A zero direction draws nothing visible.
			Vector3 hlinedir = direction * r.ScaleFactor * 100;
			r.DrawLine(new Vector3[] { location - hlinedir, location + hlinedir }, false);
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Clones the collision object.
		/// </summary>
		/// <returns>An exact replica.</returns>
		[Description("Clones the collision object.")]
		public override object Clone() {
			return new Line(TransformParent, location, direction);
		}
		/// <summary>
		/// Clones the collision object by moving it from it's local position to 
		/// a position locatable in the provided space.
		/// </summary>
		/// <param name="trans">The transform object that should be used to move the collider.</param>
		/// <returns>A cloned object in the resultant space.</returns>
		[Description("Clones the collision object.")]
		public override ICollidible Clone(Matrix trans) {
			// The direction is transformed with the extra flags, unlike the location. The
			// constructor then normalizes the result again.
			return new Line(TransformParent, trans.Apply(location), trans.Apply(direction, true, false));
		}

		#endregion
	}
}
