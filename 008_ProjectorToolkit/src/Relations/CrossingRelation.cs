/*
 * Turns a short pointing gesture into a crossing event. The constructor subscribes to a
 * PointingRelation between the pointer and the element. The Start event arguments are kept as the
 * entry point. When the pointing ends within maxDurationInSeconds, Cutted fires with the entry and
 * exit points and the distance between them. The relation counts as active only while the pointing
 * is starting or moving.
 */
using System;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Relations
{
    public class CrossingRelationEventArgs : RelationEventArgs
    {
        public AbstractElement Pointer;
        public AbstractElement CrossedElement;
        public Point3D EntryPoint;
        public Vector3D EntryPointFromCenter;
        public Point3D ExitPoint;
        public Vector3D ExitPointFromCenter;
        public double Distance;
    }

    public sealed class CrossingRelation : AbstractRelation<CrossingRelationEventArgs>
    {
        public delegate void CrossingRelationEventHandler(object sender, CrossingRelationEventArgs e);

        #region Events

        public event CrossingRelationEventHandler Cutted = delegate { };

        #endregion

        private double maxDurationInSeconds;
        private PointingRelationEventArgs startPointingEventArgs;

        public CrossingRelation(AbstractElement pointer, AbstractElement cuttedElement,
                                double maxDurationInSeconds = 1.0)
        {
            this.maxDurationInSeconds = maxDurationInSeconds;

            var relation = new PointingRelation(pointer, cuttedElement);
            relation.Pointed += Update;
        }

        protected override void Update(AbstractElement element)
        {
            //Do nothing - see Update(object,PointingRelationEventArgs)
        }

        private void Update(object sender, PointingRelationEventArgs e)
        {
            // Start and Move mark the relation as active; any other type, including End, marks it
            // inactive.
            SetRelationType(e.Type == RelationEventType.Start || e.Type == RelationEventType.Move);
            if (e.Type == RelationEventType.Start)
                this.startPointingEventArgs = e;
            // With the default limit of 1.0, a pointing that lasted 0.8 s raises Cutted and one
            // that lasted 1.5 s does not; exactly 1.0 s still counts.
            if (e.Type == RelationEventType.End && e.Duration.TotalSeconds <= maxDurationInSeconds)
            {
                Cutted.Invoke(this, CreateEventArgs(e));
            }
        }

        private CrossingRelationEventArgs CreateEventArgs(PointingRelationEventArgs e)
        {
            CrossingRelationEventArgs eventArgs = new CrossingRelationEventArgs();
            eventArgs.Pointer = e.Pointer;
            eventArgs.CrossedElement = e.Target;
            // The entry values come from the stored Start arguments, so a Start must have arrived
            // before this End.
            eventArgs.EntryPoint = startPointingEventArgs.Intersection;
            eventArgs.EntryPointFromCenter = startPointingEventArgs.IntersectionFromCenter;
            eventArgs.ExitPoint = e.Intersection;
            eventArgs.ExitPointFromCenter = e.IntersectionFromCenter;
            // This is the straight-line distance from entry to exit, not the length of the path
            // the pointer travelled.
            eventArgs.Distance = eventArgs.EntryPoint.DistanceTo(eventArgs.ExitPoint);
            return eventArgs;
        }
    }
}
