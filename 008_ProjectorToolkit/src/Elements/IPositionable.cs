using System.Linq;
using ProjectorToolkit.Network;
using ProjectorToolkit.Utilities;
using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Elements
{
    /// <summary>
    /// Some widgets can track their position in the world. Most widgets are not
    /// something that moves about on their own, but like a user's hand is something
    /// that would benefit from this abstraction.
    /// </summary>
    public interface IPositionable
    {
        /// <summary>
        /// Together with Direction and Up, this gives the full pose of the widget in world space.
        /// </summary>
        Point3D Position { get; }
        Vector3D Direction { get; }
        Vector3D Up { get; }
        /// <summary>
        /// Exposed separately from Direction and Up so callers do not need to derive it themselves.
        /// </summary>
        Vector3D Right { get; }
    }
}
