/*
 * Watches two displays and reports when chosen pixel regions of them overlap. Both displays'
 * Updated events are routed to the inherited NoRecursiveUpdate handler. Update recomputes the
 * overlap with Overlap.Of, where null means no overlap, and passes the yes/no result to
 * SetRelationType. When that yields an event type, the matching Started, Moved or Ended event
 * fires, followed by Overlapped for every event type. The event arguments carry both displays and,
 * while an overlap exists, one DisplayArgs per display built from its area and the overlap.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using GroupLab.iNetwork;
using System.Windows.Controls;

namespace ProjectorToolkit.Relations
{
    public sealed class OverlappingDisplaysRelation:AbstractOverlappingRelation<OverlappingDisplayRelationEventArgs>
    {
        #region Events
        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event OverlappingDisplayEventHandler Overlapped = delegate { };
        public event OverlappingDisplayEventHandler OverlappingStarted = delegate { };
        public event OverlappingDisplayEventHandler OverlappingMoved = delegate { };
        public event OverlappingDisplayEventHandler OverlappingEnded = delegate { };
        #endregion

        #region Fields
        private AbstractDisplay display1, display2;
        private Polygon area1, area2;
        #endregion

        #region Constructors
        /// <summary>
        /// An omitted area defaults to the display's full PixelArea. That polygon is built once
        /// here, so a later change in resolution does not resize it.
        /// </summary>
        public OverlappingDisplaysRelation(AbstractDisplay display1, AbstractDisplay display2):this(display1, display1.PixelArea, display2, display2.PixelArea) { }
        public OverlappingDisplaysRelation(AbstractDisplay display1, Polygon area1, AbstractDisplay display2):this(display1, area1, display2, display2.PixelArea) {}
        public OverlappingDisplaysRelation(AbstractDisplay display1, AbstractDisplay display2, Polygon area2):this(display1, display1.PixelArea, display2, area2) {}
        public OverlappingDisplaysRelation(AbstractDisplay display1, Polygon area1, AbstractDisplay display2, Polygon area2)
        {
            this.display1 = display1;
            this.area1 = area1;
            this.display2 = display2;
            this.area2 = area2;
            display1.Updated += new AbstractElement.UpdateEventHandler(NoRecursiveUpdate);
            display2.Updated += new AbstractElement.UpdateEventHandler(NoRecursiveUpdate);
        }
        #endregion

        protected override void Update(AbstractElement element)
        {
            Overlap overlapping = Overlap.Of(display1, area1, display2, area2);
            RelationEventType? relationEvent;
            // A null result means this update produced no relation event, so nothing is raised.
            if ((relationEvent = SetRelationType(overlapping != null)) != null)
            {
                OverlappingDisplayRelationEventArgs eventArgs = CreateEventArgs(relationEvent.Value, overlapping);
                if (relationEvent == RelationEventType.Start)
                    this.OverlappingStarted(this, eventArgs);
                if (relationEvent == RelationEventType.Move)
                    this.OverlappingMoved(this, eventArgs);
                if (relationEvent == RelationEventType.End)
                    this.OverlappingEnded(this, eventArgs);
                // Overlapped is raised after the specific event, for all three event types.
                this.Overlapped(this, eventArgs);
            }
        }
        private OverlappingDisplayRelationEventArgs CreateEventArgs(RelationEventType eventType, Overlap overlapping)
        {
            OverlappingDisplayRelationEventArgs eventArgs = new OverlappingDisplayRelationEventArgs(overlapping);
            this.SetDefaultEventArgs(eventArgs, eventType);

            eventArgs.Display1 = display1;
            eventArgs.Display2 = display2;

            // With no overlap, DisplayArgs1 and DisplayArgs2 stay null, so subscribers must check
            // them before use.
            if (overlapping != null)
            {
                eventArgs.DisplayArgs1 = new DisplayArgs(display1, area1, overlapping);
                eventArgs.DisplayArgs2 = new DisplayArgs(display2, area2, overlapping);
            }
            return eventArgs;
        }

        public delegate void OverlappingDisplayEventHandler(object sender, OverlappingDisplayRelationEventArgs e);
    }

    public class PointingRelationEventArgs : RelationEventArgs
    {
        public AbstractElement Pointer;
        public AbstractElement Target;
        public Point3D Intersection;
        public Vector3D IntersectionFromCenter;
        public Angle PointerRotation;
        public double Distance;
    }

    public class OverlappingDisplayRelationEventArgs : OverlappingRelationEventArgs
    {
        public AbstractDisplay Display1;
        public AbstractDisplay Display2;
        public DisplayArgs DisplayArgs1;
        public DisplayArgs DisplayArgs2;
        public OverlappingDisplayRelationEventArgs(Overlap overlapping) : base(overlapping) { }
    }
}
