using System.Windows;

namespace ProjectorToolkit.Utilities
{
    public class PolygonHelper
    {
        // Changes the polygon direction (i.e. inverts the order of the points)
        public static Polygon ChangeDirection(Polygon polygon)
        {
            // Reverses the order: points A, B, C become C, B, A. The input is not changed.
            var points = new Point[polygon.Length];

            for (int i = 0; i < polygon.Length; i++)
                points[polygon.Length - 1 - i] = polygon[i];

            return new Polygon(points);
        }
    }
}
