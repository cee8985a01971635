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
    public interface IPositionable2D : IPositionable
    {
        /// <summary>
        /// The flat outline of the widget, in addition to the pose it inherits.
        /// </summary>
        Polygon Corners { get; }
    }
}
