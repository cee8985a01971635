/*
 * Moves a grabbed element by the same translation and rotation as its controller, keeping one
 * stored controller pose as the baseline between events.
 */
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Controller {
	public class DirectManipulationHandler : AbstractHandler {

		Point3D lastPosition;
		Vector3D oldDirection;
		Vector3D oldUp;
		Vector3D offset = new Vector3D(0, 0, 0);


		public DirectManipulationHandler(Button button) : base(button) {
			
		}

		protected override bool CanHandleElement(AbstractElement element) {
			return element is RelativeElement;
		}

		protected override void HandlePressed(AbstractElement controller, AbstractElement target) {
			SetCurrentController(controller);
		}

		protected override void HandleMove(AbstractElement controller, AbstractElement target) {
			// Example: the controller moves from (0,0,0) to (0.1,0,0), so the target shifts by
			// +0.1 in X, and its Direction and Up turn by the rotation taking the stored
			// controller vectors to the current ones.
			target.SetPose(target.Position + (controller.Position - lastPosition),
				Vector3DExtensions.SameRotation(target.Direction, oldDirection, controller.Direction),
				Vector3DExtensions.SameRotation(target.Up, oldUp, controller.Up));
			SetCurrentController(controller);
		}

		void SetCurrentController(IPositionable controller) {
			lastPosition = controller.Position;
			oldDirection = controller.Direction;
			oldUp = controller.Up;
		}

	}
}
