/*
 * Ray-casts against a flat polygon. The ray is intersected with a plane built from a point and a
 * normal, and the hit counts only if its in-plane coordinate lies inside the 2D polygon.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Utilities
{
    public class Polygon3D
    {
        private Plane plane;
        private Polygon polygon;

        public Polygon3D(Point3D point, Vector3D normal, Polygon polygon)
        {
            this.plane = new Plane(point, normal);
            this.polygon = polygon;
        }

        // Returns the point on the plane if the ray intersects with the current defined polygon.
        public Point3D? Intersection(Point3D origin, Vector3D direction)
        {
            var intersection = plane.Intersection(origin, direction);
            
            if (intersection != null)
            {
                // The polygon is tested in the plane's relative coordinates, so the 3D hit is
                // converted first.
                var coordinate = plane.RelativeCoordinateFor((Point3D)intersection);

                if (polygon.Contains(coordinate))
                    return intersection;
            }

            return null;
        }
    }
}
