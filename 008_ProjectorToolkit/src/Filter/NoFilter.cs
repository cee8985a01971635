using System.Windows.Media.Media3D;
using ProjectorToolkit.Network;
using GroupLab.iNetwork;

namespace ProjectorToolkit.Filter {
    /// <summary>
    /// Does not do any filter operations.
    /// </summary>
    public class NoFilter : AbstractFilter {
        /// <summary>
        /// passes the given params unfiltered to all listeners
        /// </summary>
        public override void Filter(Point3D position, Vector3D direction, Vector3D up) {
            UpdateFilter(position, direction, up);
        }
    }
}
