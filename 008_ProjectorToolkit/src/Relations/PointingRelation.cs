/*
 * Tracks whether a pointer element is aimed at a target element and raises events as that changes.
 * An update of either element triggers Update, which asks the server world which element the
 * pointer hits. It then passes whether that hit is the target to SetRelationType, which yields a
 * start, move or end event, or none. Each event fires its specific handler and then the general
 * Pointed handler.
 */
using System.Windows.Media.Media3D;

using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.World;

namespace ProjectorToolkit.Relations
{
  public sealed class PointingRelation : AbstractRelation<PointingRelationEventArgs>
  {

    public delegate void PointingRelationEventHandler(object sender, PointingRelationEventArgs e);
    /// <summary>
    /// Handlers start as empty delegates so they can be invoked without a null check.
    /// </summary>
    public event PointingRelationEventHandler Pointed = delegate { };
    public event PointingRelationEventHandler PointingStarted = delegate { };
    public event PointingRelationEventHandler PointingMoved = delegate { };
    public event PointingRelationEventHandler PointingEnded = delegate { };

    AbstractElement pointer;
    AbstractElement target;

    public PointingRelation(AbstractElement pointer, AbstractElement target) 
    {
      this.pointer = pointer;
      this.target = target;

      pointer.Updated += NoRecursiveUpdate;
      target.Updated += NoRecursiveUpdate;
    }

    protected override void Update(AbstractElement element)
    {
      AbstractElement currentPointing = ServerWorld.Instance.PointingTarget(pointer);
      RelationEventType? eventType = SetRelationType(target == currentPointing);

      if (eventType != null)
      {
        PointingRelationEventArgs args = CreateEventArgs(eventType.Value);

        switch (eventType)
        {
          case RelationEventType.Start:
            PointingStarted(this, args);
            break;
          case RelationEventType.Move:
            PointingMoved(this, args);
            break;
          case RelationEventType.End:
            PointingEnded(this, args);
            break;
        }
        Pointed(this, args);
      }
    }

    private PointingRelationEventArgs CreateEventArgs(RelationEventType eventType)
    {
      PointingRelationEventArgs args = new PointingRelationEventArgs();
      SetDefaultEventArgs(args, eventType);
      args.Pointer = pointer;
      args.Target = target;

      Plane pointerPlane = new Plane(pointer.Position, pointer.Direction);
      // PointerRotation is the angle between the pointer's own Up and the Up of a plane through
      // the pointer's position, built with the pointer's direction.
      args.PointerRotation = Angle.Between(pointer.Up, pointerPlane.Up);
      
      Point3D? intersection = target.Intersection(pointer);
      // When the target reports no intersection with the pointer, Intersection,
      // IntersectionFromCenter and Distance keep their default values.
      if (intersection != null)
      {
        args.Intersection = intersection.Value;
        args.IntersectionFromCenter = intersection.Value - target.Position;
        args.Distance = pointer.Position.DistanceTo(args.Intersection);
      }

      return args;
    }

  }
}
