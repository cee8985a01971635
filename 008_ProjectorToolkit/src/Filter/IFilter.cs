using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Filter
{
    /// <summary>
    /// Generic interface representing a filter to the amount of data feed to it.
    /// Also provides interpolation and extrapolation of the data.
    /// </summary>
    public interface IFilter
    {
        Point3D Position { get; }
        Vector3D Direction { get; }
        Vector3D Up { get; }

        /// <summary>
        /// Provides filtering of the data.
        /// </summary>
        void Filter(Point3D position, Vector3D direction, Vector3D up);
    }

    /// <summary>
    /// Used to generate instances of the filter. You may need to overload
    /// this method to meet your needs, but ultimately it just returns a new
    /// IFilter instance.
    /// </summary>
    public interface IFilterFactory
    {
        /// <summary>
        /// Each call must return a fresh filter, because DefaultElementFilter and Add give one to
        /// every element.
        /// </summary>
        AbstractFilter NewFilter();
    }
}
