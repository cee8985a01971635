/*
 * Bundles the relation attribute sets for one pair of presences. The caller supplies a set of
 * requested RelationMonitor flags, and Initialize checks each flag in turn. For each one it asks
 * both presences for the matching interface by name through GetRelationInterface, and usually
 * builds that attribute object and records the flag only when both supply it. Callers read the
 * results through typed properties or GetRelationArgs, and Render draws every set that was built.
 * A set that was not requested or could not be built stays null.
 */
using System.Linq;
using System.ComponentModel;

using ProximityToolkit.Presence;
using ProximityToolkit.Collision;
using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
    /// <summary>
    /// Contains a set of Proxemic relation attributes.
    /// </summary>
    [Description("Collection of relation attributes.")]
    public class RelationEventArgs : IRelationEventArgs
    {
        IRelatable presA, presB;
        /// <summary>
        /// Holds the flags asked for by the caller; they are set in a constructor and not changed
        /// afterwards.
        /// </summary>
        RelationMonitor reqrel = RelationMonitor.None;
        /// <summary>
        /// Starts as None and gains a flag only inside the branch that tests the same requested
        /// flag, so it never holds a flag that reqrel lacks.
        /// </summary>
        RelationMonitor delrel = RelationMonitor.None;

        /// <summary>
        /// Each attribute set stays null unless its flag was requested and Initialize could build
        /// it.
        /// </summary>
        DirectionRelationEventArgs direction;
        LocationRelationEventArgs location;
        OrientationRelationEventArgs orientation;
        RotationRelationEventArgs rotation;
        MotionRelationEventArgs motion;
        PointingRelationEventArgs pointing;
        CollisionRelationEventArgs collision;
        
        /// <summary>
        /// Initialize reads presA, presB and reqrel, so it must run after all three are assigned.
        /// </summary>
        public RelationEventArgs(IRelatable a, IRelatable b, RelationMonitor monitor)
        {
            this.presA = a;
            this.presB = b;
            this.reqrel = monitor;
            Initialize();
        }
        /// <summary>
        /// Takes the presences and requested flags from the pair and then builds the sets in the
        /// same way as the other constructor.
        /// </summary>
        public RelationEventArgs(RelationPair pair)
        {
            this.presA = pair.PresenceA;
            this.presB = pair.PresenceB;
            this.reqrel = pair.Monitor;
            Initialize();
        }
        
        #region properties
        
        [Description("The first presence in the relation.")]public IRelatable PresenceA { get { return presA; } }
        [Description("The second presence in the relation.")]public IRelatable PresenceB { get { return presB; } }
        /// <summary>
        /// Compare this with ActualMonitor to see which flags were dropped. For example, requesting
        /// Location and Orientation when B offers no IOrientable yields an ActualMonitor of
        /// Location only.
        /// </summary>
        [Description("The original relation attributes requested.")] public RelationMonitor RequestedMonitor { get { return reqrel; } }
        [Description("The valid relation attributes returned.")] public RelationMonitor ActualMonitor { get { return delrel; } }

        [Description("The set of attributes related to direction.")] public DirectionRelationEventArgs ProxemicDirection { get { return direction; } }
        [Description("The set of attributes related to location.")] public LocationRelationEventArgs ProxemicLocation { get { return location; } }
        [Description("The set of attributes related to orientation.")] public OrientationRelationEventArgs ProxemicOrientation { get { return orientation; } }
        [Description("The set of attributes related to rotation.")] public RotationRelationEventArgs ProxemicRotation { get { return rotation; } }
        [Description("The set of attributes related to motion.")] public MotionRelationEventArgs ProxemicMotion { get { return motion; } }
        [Description("Gets the pointing arguments.")]public PointingRelationEventArgs ProxemicPointing { get { return pointing; } }
        [Description("The set of attributes related to collision.")] public CollisionRelationEventArgs ProxemicCollision { get { return collision; } }
        
        #endregion
        #region initialization
        
        /// <summary>
        /// Each flag is handled on its own: a requested flag is tested with a bitwise AND, and in
        /// most branches a set is built only when both presences return a non-null object for the
        /// interface name string.
        /// </summary>
        private void Initialize()
        {
            object apres, bpres;

            //ILocatable
            if ((reqrel & RelationMonitor.Location) == RelationMonitor.Location)
            {
                // B is queried only after A has supplied the interface, so a missing interface on
                // A skips the lookup on B.
                if ((apres = presA.GetRelationInterface("ILocatable")) != null)
                {
                    if ((bpres = presB.GetRelationInterface("ILocatable")) != null)
                    {
                        this.location = new LocationRelationEventArgs((ILocatable)apres, (ILocatable)bpres);
                        this.delrel |= RelationMonitor.Location;
                    }
                }
            }

            //IDirectable
            if ((reqrel & RelationMonitor.Direction) == RelationMonitor.Direction)
            {
                if ((apres = presA.GetRelationInterface("IDirectable")) != null)
                {
                    if ((bpres = presB.GetRelationInterface("IDirectable")) != null)
                    {
                        this.direction = new DirectionRelationEventArgs((IDirectable)apres, (IDirectable)bpres);
                        this.delrel |= RelationMonitor.Direction;
                    }
                }
            }

            //IOrientable
            if ((reqrel & RelationMonitor.Orientation) == RelationMonitor.Orientation)
            {
                if ((apres = presA.GetRelationInterface("IOrientable")) != null)
                {
                    if ((bpres = presB.GetRelationInterface("IOrientable")) != null)
                    {
                        this.orientation = new OrientationRelationEventArgs((IOrientable)apres, (IOrientable)bpres);
                        this.delrel |= RelationMonitor.Orientation;
                    }
                }
            }

            //IRotatable
            if ((reqrel & RelationMonitor.Rotation) == RelationMonitor.Rotation)
            {
                if ((apres = presA.GetRelationInterface("IRotatable")) != null)
                {
                    if ((bpres = presB.GetRelationInterface("IRotatable")) != null)
                    {
                        this.rotation = new RotationRelationEventArgs((IRotatable)apres, (IRotatable)bpres);
                        this.delrel |= RelationMonitor.Rotation;
                    }
                }
            }

            //IMovable
            if ((reqrel & RelationMonitor.Motion) == RelationMonitor.Motion)
            {
                if ((apres = presA.GetRelationInterface("IMovable")) != null)
                {
                    if ((bpres = presB.GetRelationInterface("IMovable")) != null)
                    {
                        this.motion = new MotionRelationEventArgs((IMovable)apres, (IMovable)bpres);
                        this.delrel |= RelationMonitor.Motion;
                    }
                }
            }

            //IRelatable + ICollidible
            if ((reqrel & RelationMonitor.Pointing) == RelationMonitor.Pointing)
            {
                // Unlike the other branches, both lookups here always run. A is asked for
                // IRelatable while B is asked for ICollidible, and B's object is then passed on as
                // IRelatable.
                apres = presA.GetRelationInterface("IRelatable");
                bpres = presB.GetRelationInterface("ICollidible");
                if (apres != null && bpres != null)
                {
                    this.pointing = new PointingRelationEventArgs((IRelatable)apres, (IRelatable)bpres);
                    // The pointing set is kept even when it has no entries, but the Pointing flag
                    // is added only when Count is above zero. As a result, ProxemicPointing can be
                    // non-null while ActualMonitor lacks Pointing.
                    if (pointing.Count > 0) this.delrel |= RelationMonitor.Pointing;
                }
            }

            //ICollidible
            if ((reqrel & RelationMonitor.Collision) == RelationMonitor.Collision)
            {
                if ((apres = presA.GetRelationInterface("ICollidible")) != null)
                {
                    if ((bpres = presB.GetRelationInterface("ICollidible")) != null)
                    {
                        this.collision = new CollisionRelationEventArgs((ICollidible)apres, (ICollidible)bpres);
                        this.delrel |= RelationMonitor.Collision;
                    }
                }
            }
        }
        
        #endregion
        #region methods
        
        /// <summary>
        /// Needs the pointing set to exist, which means Pointing was requested and both lookups
        /// returned non-null. Otherwise pointing is null when its Keys are read.
        /// </summary>
        [Description("Gets an array of the pointer names.")]
        public string[] GetPointerNames()
        {
            return pointing.Keys.ToArray<string>();
        }
        
        /// <summary>
        /// Expects a single flag. A combined value such as Location | Direction matches no case and
        /// yields null, as does a flag whose set was never built.
        /// </summary>
        [Description("Queries this object for relation arguments by relation type.")]
        public object GetRelationArgs(RelationMonitor type)
        {
            switch (type)
            {
                case RelationMonitor.Collision: return collision;
                case RelationMonitor.Direction: return direction;
                case RelationMonitor.Location: return location;
                case RelationMonitor.Motion: return motion;
                case RelationMonitor.Orientation: return orientation;
                case RelationMonitor.Pointing: return pointing;
                case RelationMonitor.Rotation: return rotation;
                default: return null;
            }
        }
        
        /// <summary>
        /// Sets are drawn in this fixed order, location first and pointing last, and any that are
        /// null are skipped. A pointing set with no entries is still rendered, even though
        /// ActualMonitor then lacks Pointing.
        /// </summary>
        [Description("Renders visualizations for relation attributes.")]
        public void Render(IRenderMediator r)
        {
            if (location != null) location.Render(r);
            if (direction != null) direction.Render(r);
            if (motion != null) motion.Render(r);
            if (orientation != null) orientation.Render(r);
            if (rotation != null) rotation.Render(r);
            if (collision != null) collision.Render(r);
            if (pointing != null) pointing.Render(r);
        }
        
        #endregion
    }
}
