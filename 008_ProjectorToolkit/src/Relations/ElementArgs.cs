/*
 * Stores the fraction of an element's corner polygon that an overlap covers, for example 0.25 for
 * a quarter.
 */
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Relations
{
    public class ElementArgs
    {
        public double Percentage;

        public ElementArgs(IPositionable2D element, Overlap overlapping)
        {
            this.Percentage = overlapping.Area/element.Corners.Area;
        }
    }
}
