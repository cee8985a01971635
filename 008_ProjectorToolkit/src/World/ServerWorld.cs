using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

using ProjectorToolkit.Network;
using ProjectorToolkit.Controller;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Filter;
using ProjectorToolkit.Tracking;
using ProjectorToolkit.Configuration;

using GroupLab.iNetwork;

using WiimoteLib;

namespace ProjectorToolkit.World
{
	/// <summary>
	/// This class is the brains behind the system. It manages all the in-game
	/// elements and their access. Additionally, this class is the server for the
	/// networking interface and updates any observing clients of changes in the 
	/// world.
	/// </summary>
	public class ServerWorld : AbstractWorld
	{
		#region Variables
		/// <summary>
		/// This is just a singleton design.
		/// </summary>
		protected static ServerWorld instance = null;

		/// <summary>
		/// The server for the network interface.
		/// </summary>
		private BufferServer server;
		#endregion


		#region Properties
		/// <summary>
		/// World instance getter. If no object exist, an exception will be
		/// thrown. Overridden to have a new type.
		/// </summary>
		public static ServerWorld Instance 
		{
			get 
			{
                // Instance only returns a world after the constructor has run; reading it earlier
                // throws rather than returning null.
                if (instance == null) throw new Exception("No world exist yet!");
                return instance;
			}
		}

        /// <summary>
        /// Property for the default element filter.
        /// </summary>
        public IFilterFactory DefaultElementFilter
        {
            get
            {
                return defaultElementFilterFactory;
            }
            set
            {
                // Replacing the factory also replaces the filter on every element already
                // registered, so any filter state they built up is discarded.
                defaultElementFilterFactory = value;
                foreach (AbstractElement e in Elements)
                    e.Filter = defaultElementFilterFactory.NewFilter();
            }
        }
        private IFilterFactory defaultElementFilterFactory = new NoFilterFactory();
		#endregion


		#region Constructors
		/// <summary>
		/// Throws exception if world is a singleton and one exist already.
		/// </summary>
		public ServerWorld(BufferServer server)
		{
			// The constructor is the only place the singleton is set, so a second ServerWorld in
			// the same process always throws.
			if (instance != null) throw new Exception("Only one world can exist in an application.");
			instance = this;
			this.server = server;
		}
		#endregion


		#region Public Methods
        /// <summary>
        /// Sets the focus of the element.
        /// </summary>
        /// <param name="element"></param>
        public void Focus(AbstractElement element)
        {
            // Focus broadcasts without checking server for null, unlike the update and remove
            // paths.
            Message msg = new Message(WorldMessageNames.Focus);
            msg.AddField("id", GetNameOf(element));
            server.Broadcast(msg);
        }

        /// <summary>
        /// Every element's Updated event is routed here, so each change is broadcast to all clients
        /// as a full update message.
        /// </summary>
        private void SendNetworkUpdate(AbstractElement element)
        {
            // Its okay if the server has gone away, we won't do things anymore.
            if (server != null)
                server.Broadcast(UpdateMessageForElement(element));
        }

        /// <summary>
		/// Adds a new element into the world.
		/// </summary>
		/// <param name="element">Element to be added.</param>
        public void Add(AbstractElement element)
        {
            // Unnamed elements get a name built from their hash code, for example "UNNAMED_"
            // followed by the number, so two elements with equal hash codes would map to the same
            // name.
            Add("UNNAMED_" + element.GetHashCode().ToString(), element);
        }

        public void Add(IEnumerable<AbstractElement> elements)
        {
            foreach (AbstractElement e in elements)
                Add(e);
        }

        /// <summary>
        /// Adds a new element into the world.
        /// </summary>
        /// <param name="name">Name for the element.</param>
        /// <param name="element">Element to be added.</param>
        public void Add(string name, AbstractElement element)
        {
            // The handler is hooked up before registering, so any update raised during
            // registration or filter assignment is already broadcast.
            element.Updated += new AbstractElement.UpdateEventHandler(SendNetworkUpdate);
            RegisterElement(name, element);

            // When the element is added, give it a default filter.
            if (element.Filter is NoFilter)
                element.Filter = defaultElementFilterFactory.NewFilter();

            // Sent after the default filter is applied so clients receive the element in its final
            // initial state.
            SendNetworkUpdate(element);
        }

		/// <summary>
		/// Removes the element from the world.
		/// </summary>
		/// <param name="element">Element to be removed.</param>
		public void Remove(AbstractElement element)
		{
            string name;
            // Elements that were never added are silently ignored and no message is sent.
            if (TryGetName(element, out name))
            {
                // The handler is detached before unregistering because the element can only be
                // looked up by name while it is still registered.
                elements[name].Updated -= new AbstractElement.UpdateEventHandler(SendNetworkUpdate);
                UnregisterElement(name);

                // Send the removed message.
                if (server != null)
                {
                    Message msg = new Message(WorldMessageNames.Remove);
                    msg.AddField("id", name);
                    server.Broadcast(msg);
                }
            }
		}

		/// <summary>
		/// Transforms the element data into the network message to update the element.
		/// </summary>
		/// <param name="element">Element to transform.</param>
        public Message UpdateMessageForElement(AbstractElement element)
        {
            // The message is tagged with the element's name so clients can match it.
            Message msg = element.ToMessage(WorldMessageNames.Update);
            msg.AddField("id", GetNameOf(element));
            return msg;
        }
		#endregion


		#region Protected Methods
        /// <summary>
        /// Mesh refreshes are deliberately ignored on the server; only the Updated event drives
        /// network traffic.
        /// </summary>
        protected override void ElementMeshRefresh(AbstractElement element)
        {
            // The server actually doesn't need to know about 
            // movement any further than that.
        }
		#endregion
	}
}
