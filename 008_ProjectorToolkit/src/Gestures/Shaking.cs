/*
 * Raises Recognized with a new ShakingEventArgs each time the element passed to the constructor
 * fires Updated.
 */
using ProjectorToolkit.Elements;
using ProjectorToolkit.Relations;

namespace ProjectorToolkit.Gestures {
    public class ShakingEventArgs {
        public double startTime;
        public double duration;
        public double radius;
    }
    
    public class ShakingGesture {
        public delegate void ShakingHandler(object sender, ShakingEventArgs e);

        /// <summary>
        /// The accessors add and remove handlers on the private delegate, so its no-op default
        /// stays in the chain.
        /// </summary>
        public event ShakingHandler Recognized {
            add { recognized += value; }
            remove { recognized -= value; }
        }

        /// <summary>
        /// Starts as an empty lambda so Update can invoke it without a null check when nobody has
        /// subscribed.
        /// </summary>
        private ShakingHandler recognized = (_, __) => { };

        public ShakingGesture (AbstractElement element, double duration) {
            element.Updated += Update;
        }

        private void Update(AbstractElement element) {
            recognized(this, CreateEventArgs(RelationEventType.Start));
        }

        private ShakingEventArgs CreateEventArgs(RelationEventType eventType) {
            ShakingEventArgs args = new ShakingEventArgs();

            return args;
        }

    }
}
