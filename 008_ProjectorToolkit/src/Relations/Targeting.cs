using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Relations {
    public class TargetingEventArgs : OverlappingRelationEventArgs {
        public AbstractDisplay Projector;
        public ProjectorArgs ProjectorArgs;
        public AbstractVirtualElement2D Element;
        public ElementArgs ElementArgs;

        public TargetingEventArgs(Overlap overlapping) : base(overlapping) { }
    }

    /// <summary>
    /// Raises targeting events when the element overlaps the given area of the projector, checked
    /// after every update of either side.
    /// </summary>
    public sealed class Targeting:AbstractOverlappingRelation<TargetingEventArgs> {
        private AbstractDisplay projector;
        private AbstractVirtualElement2D element;
        private Polygon area;

        public delegate void TargetingEventHandler(object sender, TargetingEventArgs e);

        public event TargetingEventHandler Overlapped {
            add { overlapped += value; }
            remove { overlapped -= value; }
        }
        public event TargetingEventHandler OverlappingStarted {
            add { overlappingStarted += value; }
            remove { overlappingStarted -= value; }
        }
        public event TargetingEventHandler OverlappingMoved {
            add { overlappingMoved += value; }
            remove { overlappingMoved -= value; }
        }
        public event TargetingEventHandler OverlappingEnded {
            add { overlappingEnded += value; }
            remove { overlappingEnded -= value; }
        }
        
        /// <summary>
        /// Empty default handlers let Update raise each event without checking for subscribers.
        /// </summary>
        private TargetingEventHandler overlapped = (_, __) => { };
        private TargetingEventHandler overlappingStarted = (_, __) => { };
        private TargetingEventHandler overlappingMoved = (_, __) => { };
        private TargetingEventHandler overlappingEnded = (_, __) => { };

        /// <summary>
        /// Construct new Targeting, which fires TargetingEvent
        /// when given AbstractVirtualElement2D element is overlapping with projected area of the projector
        /// </summary>
        /// <param name="element">The element element</param>
        /// <param name="projector">Display projector</param>
        public Targeting(AbstractVirtualElement2D element, AbstractDisplay projector)
            : this(element, projector.PixelArea, projector) { }

        /// <summary>
        /// Construct new Targeting, which fires TargetingEvent
        /// when given AbstractVirtualElement2D element is overlapping with supplied area of the projector
        /// </summary>
        /// <param name="element">The element element</param>
        /// <param name="area">Rectangle area which is to be measured</param>
        /// <param name="display">Display projector</param>
        public Targeting(AbstractVirtualElement2D element, Polygon area, AbstractDisplay display) {
            projector = display;
            this.area = area;
            this.element = element;

            // Both sides feed the same NoRecursiveUpdate, so a move of the projector or of the
            // element re-evaluates the overlap.
            display.Updated += NoRecursiveUpdate;
            element.Updated += NoRecursiveUpdate;
        }

        protected override void Update(AbstractElement element) {
            // The area comes before the element in the call, as in Hotspot.
            Overlap overlapping =
                Overlap.Of(projector, area, this.element);
  
            // A non-null overlap counts as overlapping; a null result yields no value when the
            // state is unchanged and not overlapping, so nothing is raised.
            RelationEventType? eventType = SetRelationType(overlapping != null);

            // Exactly one of Start, Move or End is raised first, then Overlapped follows for every
            // event type, so Overlapped subscribers see every transition.
            if (eventType.HasValue) {
                TargetingEventArgs e = CreateEventArgs(eventType.Value, overlapping);

                if (eventType == RelationEventType.Start) {
                    overlappingStarted(this, e);
                }

                if (eventType == RelationEventType.Move) {
                    overlappingMoved(this, e);
                }

                if (eventType == RelationEventType.End) {
                    overlappingEnded(this, e);
                }
                
                overlapped(this, e);
            }
        }

        /// <summary>
        /// On End the overlap is null, so ProjectorArgs and ElementArgs stay null; handlers must
        /// check them before use.
        /// </summary>
        private TargetingEventArgs CreateEventArgs(RelationEventType eventType, Overlap overlapping) {
            TargetingEventArgs result = new TargetingEventArgs(overlapping);
            SetDefaultEventArgs(result, eventType);
            result.Projector = projector;
            result.Element = element;

            if (overlapping != null) {
                result.ProjectorArgs = new ProjectorArgs(projector, area, overlapping);
                result.ElementArgs = new ElementArgs(element, overlapping);
            }

            return result;
        }
    }

    /// <summary>
    /// Only the base constructor fills data; distance, rotation, intersectionAngle and the density
    /// bounds keep their default values here.
    /// </summary>
    public class ProjectorArgs : DisplayArgs {
        public double distance;
        /// <summary>
        /// Rotation of the projector on the projection surface
        /// </summary>
        public Angle rotation;
        
        /// <summary>
        /// The angle between beam and the projection area.
        /// </summary>
        public Angle intersectionAngle;
        
        public double minDensity;
        public double maxDensity;

        public ProjectorArgs(AbstractDisplay display, Polygon area, Overlap overlapping) : base(display, area, overlapping) { }
    }

    public class HotspotEventArgs : OverlappingRelationEventArgs {
        public AbstractDisplay Projector;
        public ProjectorArgs ProjectorArgs;
        public AbstractVirtualElement2D Element;
        public ElementArgs ElementArgs;

        public HotspotEventArgs(Overlap overlapping)
            : base(overlapping) {
        }
    }

    /// <summary>
    /// Same state machine as Targeting, with the overlap computed the same way.
    /// </summary>
    public sealed class Hotspot : AbstractOverlappingRelation<HotspotEventArgs> {
        private AbstractDisplay projector;
        private AbstractVirtualElement2D element;
        private Polygon area;

        public delegate void HotspotEventHandler(object sender, HotspotEventArgs e);

        public event HotspotEventHandler Overlapped {
            add { overlapped += value; }
            remove { overlapped -= value; }
        }
        public event HotspotEventHandler OverlappingStarted {
            add { overlappingStarted += value; }
            remove { overlappingStarted -= value; }
        }
        public event HotspotEventHandler OverlappingMoved {
            add { overlappingMoved += value; }
            remove { overlappingMoved -= value; }
        }
        public event HotspotEventHandler OverlappingEnded {
            add { overlappingEnded += value; }
            remove { overlappingEnded -= value; }
        }
        
        /// <summary>
        /// Empty default handlers let Update raise each event without checking for subscribers.
        /// </summary>
        private HotspotEventHandler overlapped = (_, __) => { };
        private HotspotEventHandler overlappingStarted = (_, __) => { };
        private HotspotEventHandler overlappingMoved = (_, __) => { };
        private HotspotEventHandler overlappingEnded = (_, __) => { };

        /// <summary>
        /// Construct new hotspot, which fires HotspotEvent
        /// when given  AbstractVirtualElement2D element is overlapping with projected area of the projector
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="projector">Display projector</param>
        public Hotspot(AbstractVirtualElement2D element, AbstractDisplay projector)
            : this(element, projector.PixelArea, projector) { }

        /// <summary>
        /// Construct new hotspot, which fires HotspotEvent
        /// when given rectangle area overlaps with given AbstractVirtualElement2D element
        /// </summary>
        /// <param name="element">The element which has to be overlapped</param>
        /// <param name="area">Rectangle area which has to be overlapped</param>
        /// <param name="display">Display projector</param>
        public Hotspot(AbstractVirtualElement2D element, Polygon area, AbstractDisplay display) {
            projector = display;
            this.area = area;
            this.element = element;
          
            // Either source updating triggers a re-check through NoRecursiveUpdate.
            display.Updated += NoRecursiveUpdate;
            element.Updated += NoRecursiveUpdate;
        }

        protected override void Update(AbstractElement element) {
            // A null result means no overlap and drives the start, move and end transitions below.
            Overlap overlapping = Overlap.Of(projector, area, this.element);
            RelationEventType? eventType = SetRelationType(overlapping != null);

            // The specific event is raised before Overlapped, which fires for each transition.
            if (eventType.HasValue) {
                HotspotEventArgs e = CreateEventArgs(eventType.Value, overlapping);

                if (eventType == RelationEventType.Start) {
                    overlappingStarted(this, e);
                }

                if (eventType == RelationEventType.Move) {
                    overlappingMoved(this, e);
                }

                if (eventType == RelationEventType.End) {
                    overlappingEnded(this, e);
                }

                overlapped(this, e);
            }
        }
        
        /// <summary>
        /// ProjectorArgs and ElementArgs are only set while an overlap exists, so they are null on
        /// End.
        /// </summary>
        private HotspotEventArgs CreateEventArgs(RelationEventType eventType, Overlap overlapping) {
            HotspotEventArgs result = new HotspotEventArgs(overlapping);
            SetDefaultEventArgs(result, eventType);
            result.Projector = projector;
            result.Element = element;

            if (overlapping != null) {
                result.ProjectorArgs = new ProjectorArgs(projector, area, overlapping);
                result.ElementArgs = new ElementArgs(element, overlapping);
            }
            
            return result;
        }
    }
}
