using System;
using System.ComponentModel;

using ProximityToolkit.Visualization;
using ProximityToolkit;



namespace ProximityToolkit.Collision {
    /// <summary>
    /// Represents a (infinitely tiny) point that can be the subject of collision tests.
    /// </summary>
    [Description("Collision class representing a point.")]
    public class Point : CollisionBase, ICloneable {

        private Vector3 location = new Vector3();

        /// <summary>
        /// Creates a Point object.
        /// </summary>
        /// <param name="transformparent">The transform node to which the collision class should conform.</param>
        public Point(ITransformNode transformparent) : base(transformparent) { }

        /// <summary>
        /// Creates a Point object at a given location.
        /// </summary>
        /// <param name="transformparent">The transform node to which the collision class should conform.</param>
        /// <param name="location">The location of the point.</param>
        [Description("Renders the collidible volume.")]
        public Point(ITransformNode transformparent, Vector3 location)
            : base(transformparent) {
                // The given vector becomes this point's location; the default constructor keeps
                // the new Vector3 from the field initializer instead.
                this.location = location;
        }

        /// <summary>
        /// Gets the location of this point.
        /// </summary>
        [Description("Gets the location of this point.")]
        public Vector3 Location {
            get {
                return this.location;
            }
        }

        /// <summary>
        /// Sets the geometry data.
        /// </summary>
        /// <param name="newlocation">The location of the point.</param>
        [Description("Sets the geometry data.")]
        public void Set(Vector3 newlocation) {
            // Replaces the location in place, which changes the hash code, so a point should not
            // be moved while it sits in a hashed collection.
            this.location = newlocation;
        }

        /// <summary>
        /// Renders the collidible volume.
        /// </summary>
        /// <param name="r">The render mediator.</param>
        public override void RenderCollidible(IRenderMediator r) {
            r.DrawPoint(location);
        }

        /// <summary>
        /// Clones the collision object in its transformed place.
        /// </summary>
        [Description("Clones the collision object.")]
        public override object Clone() {
            // The copy shares the same transform parent and location, and is not transformed.
            return new Point(TransformParent, this.location);
        }

        /// <summary>
        /// Clones the collision object, and returns a collision object in a transformed space.
        /// </summary>
        /// <param name="trans">The matrix transform to apply.</param>
        /// <returns>The cloned and transformed collision object.</returns>
        [Description("Clones the collision object.")]
        public override ICollidible Clone(Matrix trans) {
            // The location is mapped through the matrix, while the transform parent carries over
            // unchanged.
            return new Point(TransformParent, trans.Apply(Location));
        }

        /// <summary>
        /// Two points are equal when their locations are equal.
        /// </summary>
        public override bool Equals(Object obj) {
            // Equality depends only on location, so two points under different transform parents
            // still compare equal.
            return (obj is Point && this.Location == ((Point)obj).Location);
        }

        public override int GetHashCode() {
            // Uses the same field as Equals, so points that compare equal also produce the same
            // hash code.
            return this.Location.GetHashCode();
        }
    }
}
