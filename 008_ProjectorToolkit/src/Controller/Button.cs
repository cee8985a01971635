/*
 * Holds a press state for an element and raises Changed with that element on every State
 * assignment.
 */
using ProjectorToolkit.Utilities;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Controller
{
	public class Button
	{
		public AbstractElement parent;
		
		public Button(AbstractElement parent)
		{
			this.parent = parent;
		}
		
		public delegate void ButtonHandler(AbstractElement sender, ButtonState state);
		public event ButtonHandler Changed = delegate {};
			
		private ButtonState state = ButtonState.Released;
		public ButtonState State {
			get {
				return state;
			}
			set {
				state = value;
				// Raised even when the new value equals the old one.
				Changed(parent, state);
			}
		}
	}
}
