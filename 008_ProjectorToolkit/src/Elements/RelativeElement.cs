/*
 * Stores an element's pose relative to a reference element and reports it in world terms. The
 * stored X, Y and Z map to the reference's -Right, Up and Direction, and the reference's Position
 * is added to the point. Changing the reference moves the Updated subscription to the new one.
 */
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Elements {
    public abstract class RelativeElement : AbstractElement {
        private AbstractElement relativeElement = Origin.Instance;

        public static Point3D RelativeToAbsolute(Point3D point, IPositionable origin) {
            // Example: point (1,0,2) with Right (1,0,0) and Direction (0,0,1) maps to (-1,0,2)
            // before the reference position is added.
            return (point.X * -origin.Right + point.Y * origin.Up + point.Z * origin.Direction).ToPoint3D();
        }

        public static Vector3D RelativeToAbsolute(Vector3D vector, IPositionable origin) {
            return vector.X * -origin.Right + vector.Y * origin.Up + vector.Z * origin.Direction;
        }

        public override Point3D Position {
            get {
                return relativeElement.Position + RelativeToAbsolute(base.Position, relativeElement).ToVector3D();
            }
        }

        public override Vector3D Direction {
            get {
                return RelativeToAbsolute(base.Direction, relativeElement);
            }
        }

        public override Vector3D Up {
            get {
                return RelativeToAbsolute(base.Up, relativeElement);
            }
        }

        public void SetRelativeTo(AbstractElement element) {
            ResetRelativeElement(element);
        }

        public void SetAbsolute() {
            ResetRelativeElement(Origin.Instance);
        }

        private void ResetRelativeElement(AbstractElement element) {
            // Unsubscribing before reassigning stops the old reference from still forwarding its
            // moves.
            relativeElement.Updated -= RelativeElementUpdated;
            relativeElement = element;
            relativeElement.Updated += RelativeElementUpdated;
            UpdateNotification();
        }

        private void RelativeElementUpdated(AbstractElement element) {
            UpdateNotification();
        }
    }
}
