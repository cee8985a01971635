/*
 * Keeps a client-side registry of elements in step with incoming network messages. Update either
 * passes the message to an existing element or builds, registers and announces a new one. Remove
 * unregisters the element, and Focus only raises the event. The Updated event tells listeners
 * which element changed and in what state. Mesh refreshes fired by element updates run on the
 * model group's dispatcher.
 */
using System;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using GroupLab.iNetwork;
using System.Windows.Threading;

namespace ProjectorToolkit.World
{
    /// <summary>
    /// Class for representing a client world.
    /// </summary>
    public class ClientWorld : AbstractWorld
    {
        /// <summary>
        /// Constructor for the client world.
        /// </summary>
        /// <param name="modelGroup">Model group this client world is a part of.</param>
        public ClientWorld(Model3DGroup modelGroup)
        {
            this.modelGroup = modelGroup;
        }

        private Model3DGroup modelGroup;

        public delegate void UpdateEventHandler(object sender, UpdateEventEventArgs e);

        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check when no one
        /// subscribes.
        /// </summary>
        public event UpdateEventHandler Updated = (sender, e) => {};

        /// <summary>
        /// World message.
        /// </summary>
        /// <param name="sender">Sender of this message.</param>
        /// <param name="msg">The message.</param>
        public void WorldMessage(object sender, Message msg)
        {
            switch (msg.Name)
            {
                case WorldMessageNames.Update:
                    string id = msg.GetStringField("id");

                    // An existing element is updated on the calling thread. Only creation goes
                    // through the dispatcher.
                    if (elements.ContainsKey(id))
                    {
                        elements[id].UpdateElement(msg);
                    }
                    else
                    {
                        // Invoke blocks until the element is created with the model group,
                        // registered under the message id, and announced as New.
                        modelGroup.Dispatcher.Invoke(DispatcherPriority.Normal, (Action) delegate
                        {
                            AbstractElement element = AbstractElement.CreateElement(msg, modelGroup);

                            RegisterElement(id, element);

                            Updated(this, new UpdateEventEventArgs(this, element, ElementState.New));
                        });
                    }
                    break;
                case WorldMessageNames.Remove:
                    id = msg.GetStringField("id");
                    AbstractElement e;

                    if (TryGetElement(id, out e))
                    {
                        // The element was fetched before unregistering, so the Gone event can
                        // still carry it.
                        UnregisterElement(id);
                        Updated(this, new UpdateEventEventArgs(this, e, ElementState.Gone));
                    }
                    break;
                case WorldMessageNames.Focus:
                    id = msg.GetStringField("id");

                    // A Focus message for an unknown id is ignored.
                    if (TryGetElement(id, out e))
                        Updated(this, new UpdateEventEventArgs(this, e, ElementState.Focus));
                    break;
            }
        }


        /// <summary>
        /// Refresh the element's mesh.
        /// </summary>
        /// <param name="element">The element's mesh to be updated.</param>
        protected override void ElementMeshRefresh(AbstractElement element)
        {
            // Without a model group, no mesh is refreshed.
            if (modelGroup != null)
                modelGroup.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                {
                    element.UpdateMesh();
                });
        }
    }
}
