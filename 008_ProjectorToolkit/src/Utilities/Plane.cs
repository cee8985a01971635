using System;
using System.Windows.Media.Media3D;
using System.Windows;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Utilities {
    /// <summary>
    /// Unbounded plane through a point. The normal is stored exactly as passed in.
    /// </summary>
    public class Plane {
        private Point3D point;
        private Vector3D normal;

        public Point3D Point {
            get {
                return point;
            }
        }

        /// <summary>
        /// Normalized!
        /// </summary>
        public Vector3D Normal {
            get {
                return normal;
            }
        }

        /// <summary>
        /// normalized
        /// </summary>
        public Vector3D Up {
            get {
                Vector3D vup = new Vector3D(0, 1, 0);
                // With the normal along ±Y, world up has no in-plane component, so Z is used. The
                // comparison is exact.
                if (normal == vup || normal == new Vector3D(0, -1, 0))
                    return new Vector3D(0, 0, 1);
                // World Y already lies in the plane.
                if (Vector3D.DotProduct(normal, vup) == 0)
                    return vup;
                // Ermittle irgendeinen Schnittpunkt mit der Geraden, die die Normale liefert, und legt vup einfach auf den Schnittpunkt
                Point3D endNormal = point + normal;
                Point3D endVup = Intersection(endNormal, vup).Value;
                Vector3D up = point - endVup;
                up.Normalize();
                // Flipped so that up never points downward in world Y.
                if (up.Y < 0)
                    up.Negate();
                return up;
            }
        }

        /// <summary>
        /// Normalized!
        /// </summary>
        public Vector3D Right {
            get {
                // Unit length only if the normal is unit length.
                return Vector3D.CrossProduct(normal, Up);
            }
        }

        public Plane(Point3D point, Vector3D normal) {
            this.point = point;
            this.normal = normal;
        }

        public Point3D? Intersection(IPositionable pointer) {
            return Intersection(pointer.Position, pointer.Direction);
        }

        /// <summary>
        /// The distance may be negative, so points behind the origin are returned too. Returns null
        /// only for a parallel ray.
        /// </summary>
        public Point3D? Intersection(Point3D origin, Vector3D direction) {
            double distance = Distance(origin, direction);
            if (double.IsNaN(distance))
                return null;
            return origin + distance * direction;
        }

        /// <summary>
        /// Calculates the distance to point to the plane.
        /// </summary>
        public double Distance(Point3D point) {
            // Measured in multiples of the normal's length, so it equals the Euclidean distance
            // only for a unit normal.
            return Math.Abs(Distance(point, normal));
        }

        /// <summary>
        /// Calculates the distance from origin along direction to the plane, in multiples of direction.
        /// Returns NaN if direction is parallel to the plane.
        /// </summary>
        public double Distance(Point3D origin, Vector3D direction) {
            double denum = Vector3D.DotProduct(direction, normal);
            if (denum == 0)
                return double.NaN;
            return Vector3D.DotProduct(point - origin, normal) / denum;
        }

        /// <summary>
        /// calculates the 2D coordinates of a point on the plane
        /// </summary>
        public Point RelativeCoordinateFor(Point3D point) {
            // Offsets along Right and Up from Point. This inverts AbsoluteCoordinateFor when Right
            // and Up are unit length and orthogonal.
            return new Point(Vector3D.DotProduct(point - this.point, Right), Vector3D.DotProduct(point - this.point, Up));
        }
        /// <summary>
        /// calculates the 3D coordinates of a 2D point on the plane
        /// </summary>
        public Point3D AbsoluteCoordinateFor(Point point) {
            return this.point + point.X * Right + point.Y * Up;
        }
    }
}
