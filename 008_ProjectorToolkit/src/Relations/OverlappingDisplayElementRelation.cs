using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.World;


namespace ProjectorToolkit.Relations
{
    public class OverlappingElementRelationEventArgs : OverlappingRelationEventArgs
    {
        public AbstractDisplay Display;
        public DisplayArgs DisplayArgs;
        public AbstractVirtualElement2D Element;
        public ElementArgs ElementArgs;

        public OverlappingElementRelationEventArgs(Overlap overlapping)
            : base(overlapping)
        {
        }
    }

    /// <summary>
    /// Notifies clients about relation of a virtual element and a display
    /// </summary>
    public sealed class OverlappingDisplayElementRelation : AbstractOverlappingRelation<OverlappingElementRelationEventArgs>
    {
        public delegate void OverlappingElementEventHandler(object sender, OverlappingElementRelationEventArgs e);

        #region Events

        /// <summary>
        /// Event is invoked when a display and an element overlaps
        /// </summary>
        public event OverlappingElementEventHandler Overlapped = delegate { };

        /// <summary>
        /// Event is invoked when a display and an element overlaps the first time
        /// </summary>
        public event OverlappingElementEventHandler OverlappingStarted = delegate { };

        /// <summary>
        /// Event is invoked when a display and an element overlaps an existing overlap
        /// </summary>
        public event OverlappingElementEventHandler OverlappingMoved = delegate { };

        /// <summary>
        /// Event is invoked when a display and an element cease overlap
        /// </summary>
        public event OverlappingElementEventHandler OverlappingEnded = delegate { };

        #endregion

        private AbstractDisplay display;
        private AbstractVirtualElement2D element;
        private Polygon area;

        /// <param name="display">The display in the world which overlaps with the element.</param>
        /// <param name="element">The element in the world whose relation to the display is calculated.</param>
        public OverlappingDisplayElementRelation(AbstractDisplay display, AbstractVirtualElement2D element) :
            this(display, display.PixelArea, element)
        {
        }

        /// <param name="display">The display in the world which overlaps with the element.</param>
        /// <param name="area">A restricted area on display.</param>
        /// <param name="element">The element in the world whose relation to the display is calculated.</param>
        public OverlappingDisplayElementRelation(AbstractDisplay display, Polygon area, AbstractVirtualElement2D element)
        {
            this.display = display;
            this.area = area;
            this.element = element;

            // Either object changing can alter the overlap, so both subscriptions are needed.
            display.Updated += NoRecursiveUpdate;
            element.Updated += NoRecursiveUpdate;
        }

        protected override void Update(AbstractElement element)
        {
            // A null overlap means no intersection or a pixel ray missing the element plane, which
            // ends the relation.
            Overlap overlapping = Overlap.Of(display, area, this.element);
            // SetRelationType returns null when nothing changed, e.g. still not overlapping, so no
            // event fires then.
            RelationEventType? eventType = SetRelationType(overlapping != null);

            if (eventType.HasValue)
            {
                OverlappingElementRelationEventArgs eventArgs = CreateEventArgs(eventType.Value, overlapping);

                // The specific event fires before the general Overlapped event.
                if (eventType == RelationEventType.Start)
                    OverlappingStarted.Invoke(this, eventArgs);
                if (eventType == RelationEventType.Move)
                    OverlappingMoved.Invoke(this, eventArgs);
                if (eventType == RelationEventType.End)
                    OverlappingEnded.Invoke(this, eventArgs);

                Overlapped.Invoke(this, eventArgs);
            }
        }

        private OverlappingElementRelationEventArgs CreateEventArgs(RelationEventType eventType, Overlap overlapping)
        {
            OverlappingElementRelationEventArgs eventArgs = new OverlappingElementRelationEventArgs(overlapping);
            SetDefaultEventArgs(eventArgs, eventType);
            eventArgs.Display = display;
            eventArgs.Element = element;
            // On End the overlap is null, so DisplayArgs and ElementArgs stay null and handlers
            // must check them.
            if (overlapping != null)
            {
                eventArgs.DisplayArgs = new DisplayArgs(display, area, overlapping);
                eventArgs.ElementArgs = new ElementArgs(element, overlapping);
            }

            return eventArgs;
        }
    }
}
