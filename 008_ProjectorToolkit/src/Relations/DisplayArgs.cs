/*
 * Converts each overlap polygon from the overlap's plane into the display's pixel coordinates. It
 * sums the pixel areas of those polygons and expresses the sum as a share of the display's total
 * pixels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Relations
{
    public class DisplayArgs
    {
        public Polygon RelationArea;
        public List<Point[]> PixelOverlapping;
        public double NumberOfOverlappingPixels;
        public double Percentage;

        public DisplayArgs(AbstractDisplay display, Polygon area, Overlap overlapping)
        {
            this.RelationArea = area;
            this.PixelOverlapping = ToPixelOverlapping(display, overlapping);
            this.NumberOfOverlappingPixels = AreaPixelSum(this.PixelOverlapping);
            // This is a fraction, not a percent: 1000 overlapping pixels on a 100,000-pixel
            // display give 0.01.
            this.Percentage = NumberOfOverlappingPixels/display.TotalPixels;
        }

        private List<Point[]> ToPixelOverlapping(AbstractDisplay vp, Overlap global)
        {
            List<Point[]> points = new List<Point[]>();
            foreach (Polygon overlap in global.Overlaps)
            {
                // Overlap polygons hold 2D coordinates relative to the plane, so they are lifted
                // to 3D before the display projects them to pixels.
                var absolutePoints = global.PolygonToAbsolute(overlap);
                points.Add(vp.ConvertToPixels(absolutePoints));
            }

            return points;
        }

        private double AreaPixelSum(List<Point[]> pixelOverlappings)
        {
            double sum = 0.0;
            foreach (Point[] pixelOverlapping in pixelOverlappings)
                sum += new Polygon(pixelOverlapping).Area;
            return sum;
        }
    }
}
