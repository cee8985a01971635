/*
 * Tracks whether a fixed 3D point projects onto an existing pixel of a display, and raises start,
 * move and end events as this changes. Updates run when the display fires Updated, or when
 * ChangePoint replaces the point. For each event it casts the pixel's ray into the world and
 * reports any element hit in front of the point as the hiding element.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.World;
using Point = System.Windows.Point;

namespace ProjectorToolkit.Relations
{
    public class VisibilityRelationEventArgs : RelationEventArgs
    {
        public AbstractElement Pointer;
        public Point3D VisiblePoint;
        public Point Pixel;
        public AbstractElement HidingElement;
    }

    public sealed class VisiblePointRelation : AbstractRelation<VisibilityRelationEventArgs>
    {
        public delegate void VisibilityRelationEventHandler(object sender, VisibilityRelationEventArgs e);

        #region Events

        public event VisibilityRelationEventHandler Visible = delegate { };
        public event VisibilityRelationEventHandler VisibleStart = delegate { };
        public event VisibilityRelationEventHandler VisibleMove = delegate { };
        public event VisibilityRelationEventHandler VisibleEnd = delegate { };

        #endregion

        private AbstractDisplay viewport;
        private Point3D point;

        public VisiblePointRelation(AbstractDisplay viewport, Point3D point)
        {
            this.viewport = viewport;
            this.point = point;

            // Only display updates trigger recalculation; moving the point itself requires
            // ChangePoint.
            viewport.Updated += NoRecursiveUpdate;
        }

        /// <summary>
        /// Changes the point to calculate the visibility for.
        /// When changing the point an update event is invoked automatically.
        /// </summary>
        public void ChangePoint(Point3D point)
        {
            this.point = point;
            // Calls Update directly rather than through NoRecursiveUpdate.
            Update(viewport);
        }

        protected override void Update(AbstractElement element)
        {
            Point pixel = viewport.ConvertToPixel(point);

            // The (int) casts truncate toward zero, so a projection at (12.7, 3.9) tests pixel
            // (12, 3).
            bool visible = viewport.PixelExists((int) pixel.X, (int) pixel.Y);
            RelationEventType? eventType = SetRelationType(visible);

            // Events and the hiding-element search happen only when SetRelationType returns a
            // type.
            if (eventType.HasValue)
            {
                //Distance from point to viewport
                double pointToViewportDistance = point.DistanceTo(viewport.Position);

                //Hit pixel in diplay (i.e. ray the pixel points at)
                Point3D pixelOrigin = viewport.PixelOrigin((int) pixel.X, (int) pixel.Y);
                Vector3D pixelDirection = viewport.PixelDirection((int) pixel.X, (int) pixel.Y);
                // The ray starts at the pixel's origin, so the first element it hits may lie in
                // front of the point, behind it, or be the surface the point rests on.
                AbstractElement hitElement = ServerWorld.Instance.PointingTarget(pixelOrigin, pixelDirection);
                // If the hit element has no intersection along the ray, it stays reported as
                // hiding.
                if (hitElement != null)
                {
                    //Intersection point with the hit element, along the same pixel ray
                    Point3D? intersection = hitElement.Intersection(pixelOrigin, pixelDirection);
                    //if there is no wall in front of the element and hence the element didn't hide the point
                    if (intersection != null &&
                        pointToViewportDistance - intersection.Value.DistanceTo(viewport.Position) < double.Epsilon)
                        hitElement = null;
                }

                // A null hidingElement means no element was found nearer than the point along this
                // pixel ray.
                var eventArgs = CreateEventArgs(eventType.Value, pixel, hitElement);

                // The specific Start, Move or End event fires first, and the general Visible event
                // follows for the same arguments.
                if (eventType == RelationEventType.Start)
                    VisibleStart.Invoke(this, eventArgs);
                if (eventType == RelationEventType.Move)
                    VisibleMove.Invoke(this, eventArgs);
                if (eventType == RelationEventType.End)
                    VisibleEnd.Invoke(this, eventArgs);

                Visible.Invoke(this, eventArgs);
            }
        }

        private VisibilityRelationEventArgs CreateEventArgs(RelationEventType eventType, Point pixel, AbstractElement hidingElement)
        {
            // The display serves as the Pointer, so handlers see the viewport rather than a
            // separate pointing device.
            var args = new VisibilityRelationEventArgs
                       {
                           Pointer = viewport,
                           VisiblePoint = point,
                           Pixel = pixel,
                           HidingElement = hidingElement
                       };
            SetDefaultEventArgs(args, eventType);
            return args;
        }
    }
}
