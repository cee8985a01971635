/*
 * Keeps a grabbed element on the controller's pointing ray at the distance measured at press time,
 * turning it along with the controller.
 */
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Controller {
	public class OnLeashHandler : AbstractHandler {

		private double distance;
		private Vector3D oldUp;
		private Vector3D oldDirection;

		public OnLeashHandler(Button button) : base(button) {}

		protected override bool CanHandleElement(AbstractElement element) {
			return element is RelativeElement;
		}

		protected override void HandlePressed(AbstractElement controller, AbstractElement target) {
			distance = controller.Position.DistanceTo(target.Position);
			this.oldDirection = controller.Direction;
			this.oldUp = controller.Up;
		}

		protected override void HandleMove(AbstractElement controller, AbstractElement target) {
			// Example: pressing at (0,0,0) with the target at (0,0,2) gives distance 2, and with
			// Direction then (1,0,0) the target goes to (2,0,0).
			target.SetPose(controller.Position + controller.Direction * distance, 
				Vector3DExtensions.SameRotation(target.Direction, oldDirection, controller.Direction),
				Vector3DExtensions.SameRotation(target.Up, oldUp, controller.Up));
			this.oldDirection = controller.Direction;
			this.oldUp = controller.Up;
		}
	}
}
