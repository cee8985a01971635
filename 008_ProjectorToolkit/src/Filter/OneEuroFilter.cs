using System;
using ProjectorToolkit.Network;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Filter {
    /// <summary>
    /// Filter using 9 <see cref="OneEuroFilter">1-€ filter</see>s for 
    /// <see cref="Point3D"/> and <see cref="Vector3D"/> data types.
    /// </summary>
    /// <remarks>
    /// For more information on the 1-€ filter see <see cref="OneEuroFilter"/>.
    /// </remarks>
    public class OneEuroFilter : AbstractFilter {

        // we initialize 3 float filters for position, 3 for up and 3 for direction
        private long lastMs;
        // positions, directions, ups
        private Utilities.OneEuroFilter[] filters = new Utilities.OneEuroFilter[3 * 3];
        /// <summary>
        /// Each of the 9 components is smoothed independently. Filtered directions and ups are not
        /// renormalized or re-orthogonalized.
        /// </summary>
        private bool first = true;

        /// <summary>
        /// Creates a new <see cref="OneEuroFilter"/>.
        /// </summary>
        /// <param name="minCutoff">
        /// Decreasing the minCutoff reduces jitter (but increases lag).
        /// Reasonable range: [2.0, 0.01]. Start from 2.0.
        /// </param>
        /// <param name="beta">
        /// Increasing the beta reduces lag (but increases jitter).
        /// Reasonable range: [0.5, 1.0]. Start from 1.0.
        /// </param>
        public OneEuroFilter(double minCutoff, double beta) {
            for (int i = 0; i < filters.Length; i++)
                filters[i] = new Utilities.OneEuroFilter(minCutoff, beta);
        }

        public override void Filter(Point3D position, Vector3D direction, Vector3D up) {
            // Wall-clock milliseconds. Two samples within the same millisecond give dt = 0.
            long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            if (first) {
                // The first sample has no time step to filter with, so it is passed on as it is.
                first = false;
                UpdateFilter(position, direction, up);
            }
            else {
                // Index layout: 0–2 position X/Y/Z, 3–5 direction, 6–8 up. This must match the
                // array comment above.
                double dt = now - lastMs;
                Point3D p = new Point3D(
                    filters[0].Filter(position.X, dt),
                    filters[1].Filter(position.Y, dt),
                    filters[2].Filter(position.Z, dt));
                Vector3D d = new Vector3D(
                    filters[3].Filter(direction.X, dt),
                    filters[4].Filter(direction.Y, dt),
                    filters[5].Filter(direction.Z, dt));
                Vector3D u = new Vector3D(
                    filters[6].Filter(up.X, dt),
                    filters[7].Filter(up.Y, dt),
                    filters[8].Filter(up.Z, dt));
                UpdateFilter(p, d, u);
            }
            // Updated on every call, including the first, so the second sample gets a real time
            // step.
            lastMs = now;
        }
    }
}
