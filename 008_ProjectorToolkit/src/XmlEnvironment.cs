using GroupLab.iNetwork.Tcp;
using ProjectorToolkit.Configuration;
using ProjectorToolkit.Controller;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Network;
using ProjectorToolkit.Tracking;
using ProjectorToolkit.World;
using System.Net;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit
{
    /// <summary>
    /// XmlEnvironment is a generic environment that parses objects and their properties using Xml Configuration
    /// </summary>
    public class XmlEnvironment : IEnvironment
    {
        SolidColorElement overlapElement;

        #region IEnvironment implementation
        public ITracker Tracker { get { return tracker; } }
        public ServerWorld World { get { return world; } }
        public BufferServer Server { get { return server; } }
        public CursorDB CursorDB { get { return CursorDB.Instance; } }
        #endregion

        #region private members
        private ITracker tracker;
        private ServerWorld world;
        private WorldServer server;
        #endregion

        /// <summary>
        /// Constructor for a XmlEnvironment
        /// </summary>
        public XmlEnvironment()
        {
            // Instantiate the Tracker and Server
            tracker = new NoTracker();

            // Listens on the loopback address, so only clients on this machine can connect.
            server = new WorldServer(IPAddress.Parse("127.0.0.1"), 12345);

            // Create the world
            world = new ServerWorld(server);

            // Create the configuration for setup
            IConfiguration conf = new XmlConfiguration("configuration.xml");

            // Prepare the world
            foreach (var kvp in conf.NamedElements)
                world.Add(kvp.Key, kvp.Value);

            // Unnamed elements are added too, but cannot be found by name.
            world.Add(conf.UnnamedElements);

            // Prepare the tracker
            foreach (var binding in conf.TrackerBindings)
                tracker.Bind(binding);

            // Change the how the projector behaves!
            overlapElement = new SolidColorElement(new Point3D(20, 1438, -59), 0, 0, Colors.LightSalmon);
            // Added after the configuration so it sits above the configured elements.
            world.Add(overlapElement);

            (conf.NamedElements["Projector"]).Updated += OnProjectorUpdate;
        }

        private void OnProjectorUpdate(AbstractElement element)
        {
            // Throws at update time if "Smartboard" is missing or is not positionable; the casts
            // assume a display and a 2D positionable.
            var overlap = Overlap.Of((AbstractDisplay)element, (IPositionable2D)world.Get("Smartboard"));
            // Only the first overlap polygon is copied into the colored element's corners.
            if (overlap != null)
                overlapElement.Corners = overlap.Overlaps[0];
        }
    }
}
