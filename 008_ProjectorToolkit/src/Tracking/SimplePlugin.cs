using System.Collections.Concurrent;
using ProjectorToolkit.Elements;
using GroupLab.iNetwork;
using ProjectorToolkit.Utilities;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Tracking;
using ProjectorToolkit.World;
using System.Windows;

namespace ProjectorToolkit.Tracking
{
    // ProximityTracker needs the Proximity Toolkit (012_ProximityToolkit), which is not built:
    // it compiles only where PROXIMITY_TOOLKIT is defined.
#if PROXIMITY_TOOLKIT
    public class ProximityTracker : ITracker
    {
        private ProximityToolkit.Presence.ProximitySpace proximitySpace;
        public ProximityTracker()
        {
            ProximityToolkit.Networking.ProximityClientConnection client =
                new ProximityToolkit.Networking.ProximityClientConnection();
            // Connects to a proximity server on the local machine at port 888.
            client.Start("127.0.0.1", 888, true);
            this.proximitySpace = client.GetSpace();
        }
        public void BindToTrackedObject(AbstractElement element, string name)
        {
            Bind(new TrackerBinding(name, element));
        }
        public void Bind(TrackerBinding binding)
        {
            ProximityAdapter adapter = new ProximityAdapter(binding.PositionOffset);
            ProximityToolkit.Presence.PresenceBase presence = proximitySpace.GetPresence(binding.TrackerName);
            // Waits for the presence's embodiment before subscribing, so the first update pushed
            // below has data to use.
            presence.WaitForEmbodiment(0);
            presence.DataUpdated += new ProximityToolkit.Presence.PresenceHandler(adapter.ProximityUpdate);
            // Pushes the current state once right away, after BindTo, so the element gets its pose
            // before the next tracker update.
            adapter.BindTo(binding.Element);
            adapter.ProximityUpdate(presence);
        }

        private class ProximityAdapter
        {
            private AbstractElement updatable;
            private Vector3D offset;
            public ProximityAdapter(Vector3D offset)
            {
                this.offset = offset;
            }
            public void BindTo(AbstractElement updatable)
            {
                this.updatable = updatable;
            }
            /// <summary>
            /// Converts to WPF axes with (x, y, z) -&gt; (-z, y, x), so (1,2,3) becomes (-3,2,1).
            /// Points and vectors map the same way.
            /// </summary>
            protected Point3D WPFCoordinatePointAdjustment(ProximityToolkit.Vector3 vector)
            {
                return new Point3D(-vector.Z, vector.Y, vector.X);
            }
            protected Vector3D WPFCoordinateVectorAdjustment(ProximityToolkit.Vector3 vector)
            {
                return new Vector3D(-vector.Z, vector.Y, vector.X);
            }

            public void ProximityUpdate(ProximityToolkit.Presence.PresenceBase presence)
            {
                // A hard cast: presences that are not TrackedPresence throw InvalidCastException
                // here.
                ProximityToolkit.Presence.TrackedPresence trackedPresence = (ProximityToolkit.Presence.TrackedPresence)presence;
                // Updates are skipped until every field is available, so the element keeps its
                // last pose while tracking is lost.
                if (updatable != null && presence.IsVisible &&
                    trackedPresence.ProxemicLocation != null &&
                    trackedPresence.GetPointer("Direction") != null &&
                    trackedPresence.GetPointer("Up") != null)
                {

                    ProximityToolkit.Vector3 position = trackedPresence.ProxemicLocation.Location;
                    ProximityToolkit.Presence.IDirectable objectDirection =
                        (ProximityToolkit.Presence.IDirectable)(trackedPresence.GetPointer("Direction"));
                    ProximityToolkit.Presence.IDirectable objectUp =
                        (ProximityToolkit.Presence.IDirectable)(trackedPresence.GetPointer("Up"));


                    Vector3D direction = WPFCoordinateVectorAdjustment(objectDirection.Direction);
                    Vector3D up = WPFCoordinateVectorAdjustment(objectUp.Direction);
                    // Direction x up; it gives the sideways axis the offset is measured along.
                    Vector3D right = Vector3D.CrossProduct(direction, up);
                    // The offset is in the object's own frame: X along right, Y along up, Z along
                    // direction. An offset of (0,0,0.1) moves the point 0.1 forward.
                    Point3D pos = WPFCoordinatePointAdjustment(position) + offset.X * right + offset.Y * up + offset.Z * direction;
                    updatable.SetPose(pos, direction, up);
                }
            }
        }
    }
#endif
    public class NoTracker : ITracker
    {
        public void Bind(TrackerBinding binding) { }
        public void BindToTrackedObject(AbstractElement element, string name) { }
    }
}

namespace ProjectorToolkit.Controller
{
    public class MoveHandler : AbstractHandler
    {
        private Vector3D offset = new Vector3D(0, 0, 0);
        private Vector3D oldDirection;

        public MoveHandler(ProjectorToolkit.Controller.Button button) : base(button) { }

        override protected bool CanHandleElement(AbstractElement element)
        {
            return element is RelativeElement;
        }

        /// <summary>
        /// Keeps where the grab point sits relative to the element's position, so the element does
        /// not jump to the pointer on the first move.
        /// </summary>
        override protected void HandlePressed(AbstractElement controller, AbstractElement target)
        {
            // Assumes the pointer still hits the target at press time; .Value throws if it does
            // not.
            Point3D intersection = target.Intersection(controller).Value;
            offset = target.Position - intersection;
            oldDirection = target.Direction;
        }

        override protected void HandleMove(AbstractElement controller, AbstractElement target)
        {
            // Passes target so the moved element itself is not picked as the surface under the
            // pointer.
            AbstractElement newTarget = ServerWorld.Instance.PointingTarget(controller, target);
            if (newTarget != null) // OK; we found a target
            {
                // Update position and direction
                Vector3D direction = (Vector3D.DotProduct(newTarget.Direction, controller.Direction) < 0) ? newTarget.Direction : (-newTarget.Direction);
                // Rotates the stored offset as the surface direction changes, so the grab point
                // stays in the same spot on the element.
                offset = offset.SameRotation(oldDirection, direction);
                oldDirection = direction;

                Point3D intersection = newTarget.Intersection(controller).Value;

                // Adding direction lifts the element one unit off the surface, the same as the
                // cursor.
                target.SetPose(intersection + offset + direction, direction, newTarget.Up);
            }
        }
    }
}
