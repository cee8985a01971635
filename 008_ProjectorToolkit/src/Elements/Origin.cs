using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Elements
{
    /// <summary>
    /// The origin of the coordinate system.
    /// </summary>
    sealed class Origin : AbstractElement
    {
        /// <summary>
        /// The default constructor for the origin.
        /// </summary>
        private Origin()
        {
            // Pose the origin at it's default position.
            SetPose(new Point3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
        }

        /// <summary>
        /// The lazy creation is not locked, so first access from two threads may build two
        /// instances.
        /// </summary>
        private static Origin instance;

        /// <summary>
        /// Singleton of the origin of the coordinate system.
        /// </summary>
        public static Origin Instance
        {
            get
            {
                // Created on first use, posed at the origin with +Z forward and +Y up.
                if (instance == null)
                    instance = new Origin();
                return instance;
            }
        }
    }
}
