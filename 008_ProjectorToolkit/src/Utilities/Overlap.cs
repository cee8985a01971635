using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Utilities
{
    /// <summary>
    /// Intersection polygons of two areas, given in 2D coordinates of a shared plane.
    /// </summary>
    public class Overlap
    {
        private Plane plane;
        private List<Polygon> overlaps;

        /// <summary>
        /// The plane in wich the overlaps reside
        /// </summary>
        public Plane Plane
        {
            get { return plane; }
        }

        /// <summary>
        /// The overlapping areas
        /// </summary>
        public List<Polygon> Overlaps
        {
            get { return overlaps; }
        }

        #region Static ctors

        /// Create an Overlap of two displays
        /// <param name="display1">First Display.</param>
        /// <param name="display2">Second Display.</param>
        /// <returns>Returns a new Overlap from both displays.</returns>
        public static Overlap Of(AbstractDisplay display1, AbstractDisplay display2)
        {
            return Overlap.Of(display1, display1.PixelArea, display2, display2.PixelArea);
        }

        /// Create an Overlap of two displays.
        /// <param name="display1">First Display.</param>
        /// <param name="area1">A restricted area on display1.</param>
        /// <param name="display2">Second display.</param>
        /// <returns>Returns a new Overlap from both displays.</returns>
        public static Overlap Of(AbstractDisplay display1, Polygon area1, AbstractDisplay display2)
        {
            return Overlap.Of(display1, area1, display2, display2.PixelArea);
        }

        /// Create an Overlap of two displays.
        /// <param name="display1">First Display.</param>
        /// <param name="area1">A restricted area on display1.</param>
        /// <param name="display2">Second display.</param>
        /// <param name="area2">A restricted area on display2.</param>
        /// <returns>Returns a new Overlap from both displays.</returns>
        public static Overlap Of(AbstractDisplay display1, Polygon area1, AbstractDisplay display2, Polygon area2)
        {
            // The XY plane through the origin serves as the common plane for two displays, so only
            // content projected onto that plane is compared.
            Plane plane = new Plane(new Point3D(0, 0, 0), new Vector3D(0, 0, 1));
            Polygon polygon1 = IntersectionWithPlane(plane, display1, area1);
            Polygon polygon2 = IntersectionWithPlane(plane, display2, area2);
            return CreateResult(plane, polygon1, polygon2);
        }

        /// Create an Overlap of a display and an AbstractElement2D.
        /// <param name="display">Display.</param>
        /// <param name="element">AbstractElement2D.</param>
        /// <returns>Returns a new Overlap from a display and an AbstractElement2D.</returns>
        public static Overlap Of(AbstractDisplay display, IPositionable2D element)
        {
            return Overlap.Of(display, display.PixelArea, element);
        }

        /// Create an Overlap of a display and an AbstractElement2D.
        /// <param name="display">Display.</param>
        /// <param name="area">A restricted area on display.</param>
        /// <param name="element">AbstractElement2D.</param>
        /// <returns>Returns a new Overlap from a display and an AbstractElement2D.</returns>
        public static Overlap Of(AbstractDisplay display, Polygon area, IPositionable2D element)
        {
            // The element's own plane is used so its corner polygon can be compared directly.
            Plane plane = new Plane(element.Position, element.Direction);
            Polygon polygon1 = IntersectionWithPlane(plane, display, area);
            Polygon polygon2 = element.Corners;
            return CreateResult(plane, polygon1, polygon2);
        }

        /// Create an Overlap of two AbstractElement2Ds.
        /// <param name="element1">First AbstractElement2D.</param>
        /// <param name="element2">Second AbstractElement2D.</param>
        /// <returns>Returns a new Overlap from two AbstractElement2Ds.</returns>
        public static Overlap Of(IPositionable2D element1, IPositionable2D element2)
        {
            Plane plane1 = new Plane(element1.Position, element1.Direction);
            Plane plane2 = new Plane(element2.Position, element2.Direction);
            // Each corner of element1 is pushed along element1's normal onto element2's plane; if
            // any corner fails to hit it, e.g. parallel planes, there is no overlap.
            Polygon polygon1 = new Polygon(new Point[element1.Corners.Points.Length]);
            for (int i = 0; i < element1.Corners.Points.Length; i++)
            {
                Point3D absolute = plane1.AbsoluteCoordinateFor(element1.Corners[i]);
                Point3D? intersection = plane2.Intersection(absolute, plane1.Normal);
                if (intersection == null)
                    return null;
                polygon1.Points[i] = plane2.RelativeCoordinateFor((Point3D) intersection);
            }

            // Facing against element2 mirrors the projected corners, so their winding is turned
            // back to match element2's corners, as for displays.
            return CreateResult(plane2, NormalizePolygon(polygon1, plane1.Normal, plane2.Normal), element2.Corners);
        }

        private static Polygon IntersectionWithPlane(Plane plane, AbstractDisplay display, Polygon area)
        {
            List<Point> intersection = new List<Point>();
            foreach (Point point in area.Points)
            {
                // A pixel ray parallel to the plane gives no hit, and the whole area is then
                // rejected with null.
                Point3D? pixel3D = plane.Intersection(display.PixelOrigin(point), display.PixelDirection(point));
                if (pixel3D != null)
                    intersection.Add(plane.RelativeCoordinateFor(pixel3D.Value));
                else
                    return null;
            }
            
            // Polygons are flipped when the display faces against the plane normal, so both
            // polygons have the same winding before intersecting.
            return NormalizePolygon(new Polygon(intersection.ToArray()), display.Direction, plane.Normal);
        }

        private static Polygon NormalizePolygon(Polygon polygon, Vector3D direction, Vector3D normal)
        {
            if (Vector3D.DotProduct(direction, normal) < 0)
            {
                //Directions must be equal, but display direction is opposite
                return PolygonHelper.ChangeDirection(polygon);
            }
            else
                return polygon;
        }

        /// <summary>
        /// Returns null rather than an empty Overlap, so callers treat null as "no overlap".
        /// </summary>
        private static Overlap CreateResult(Plane plane, Polygon polygon1, Polygon polygon2)
        {
            if (plane != null && polygon1 != null && polygon2 != null)
            {
                List<Polygon> result = polygon1.IntersectWith(polygon2);
                if (result != null && result.Count > 0)
                    return new Overlap(plane, result);
            }

            return null;
        }

        #endregion

        private Overlap(Plane plane, List<Polygon> overlappings)
        {
            this.plane = plane;
            this.overlaps = overlappings;
        }

        /// <summary>
        /// The area of the overlapping.
        /// </summary>
        public double Area
        {
            get
            {
                double sum = 0;
                // Recomputed on every access.
                foreach (var overlap in Overlaps)
                    sum += overlap.Area;

                return sum;
            }
        }


        /// <summary>
        /// Maps plane-relative 2D points back to 3D world positions, keeping their order.
        /// </summary>
        public Point3D[] PolygonToAbsolute(Polygon polygon)
        {
            Point3D[] points = new Point3D[polygon.Points.Length];
            for (int i = 0; i < polygon.Length; i++)
                points[i] = this.Plane.AbsoluteCoordinateFor(polygon.Points[i]);

            return points;
        }
    }
}
