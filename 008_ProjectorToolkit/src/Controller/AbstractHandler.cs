/*
 * Turns presses of one Button into grabbing an element. On press, the first pointing target the
 * subclass accepts is bound to the pressing element. Its Updated events are then forwarded as
 * moves, and any state other than Pressed releases it. Subclasses supply only the acceptance test
 * and the three hooks, while focus, cursor and bookkeeping stay here.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;

namespace ProjectorToolkit.Controller {
	public abstract class AbstractHandler {
		private Button button;
		/// <summary>
		/// Maps each controller to the element it holds: one target per controller, and a
		/// controller already present is not bound again.
		/// </summary>
		private Dictionary<AbstractElement, AbstractElement> activeTargets = new Dictionary<AbstractElement, AbstractElement>();

		protected abstract bool CanHandleElement(AbstractElement element);

		protected virtual void HandleMove(AbstractElement controller, AbstractElement target) { }

		protected virtual void HandlePressed(AbstractElement controller, AbstractElement target) { }

		protected virtual void HandleReleased(AbstractElement controller, AbstractElement target) { }

		public AbstractHandler(Button button) {
			this.button = button;
			button.Changed += new Button.ButtonHandler(HandleButton);
		}

		private void HandleButton(AbstractElement sender, ButtonState state) {
			if (state == ButtonState.Pressed) {
				// ist er auf ein Objekt gerichtet?
				List<KeyValuePair<double, AbstractElement>> targets = ServerWorld.Instance.PointingTargets(sender);
				// Takes candidates in the order ServerWorld returns them and stops at the first
				// acceptable one, ignoring any later match.
				for(int i = 0; i < targets.Count; i++) {
					if (CanHandleElement(targets[i].Value)) {
						HandleButtonPressedOn(sender, targets[i].Value);
						break;
					}
				}
			}
			else if (activeTargets.ContainsKey(sender))
				HandleButtonPressedOff(sender);
		}

		private void HandleButtonPressedOn(AbstractElement sender, AbstractElement target) {
			if (CanHandleElement(target) && !activeTargets.ContainsKey(sender)) {
				activeTargets.Add(sender, target);
				sender.Updated += new AbstractElement.UpdateEventHandler(ButtonMoved);
				HandlePressed(sender, target); // dispatch button pressed on
				ServerWorld.Instance.Focus(target);
				CursorDB.Instance.SetCursor(GetType(), sender);
			}
		}

		private void HandleButtonPressedOff(AbstractElement sender) {
			sender.Updated -= ButtonMoved;
			// Runs before Remove because HandleReleased still reads the target through
			// activeTargets[sender].
			HandleReleased(sender, activeTargets[sender]);
			CursorDB.Instance.SetDefaultCursor(sender);
			activeTargets.Remove(sender);
		}

		private void ButtonMoved(AbstractElement element) {
			if (activeTargets.ContainsKey(element))
				HandleMove(element, activeTargets[element]);
		}

	}
}
