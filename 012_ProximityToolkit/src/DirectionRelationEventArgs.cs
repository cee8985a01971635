using System.Drawing;
using System.ComponentModel;

using ProximityToolkit.Presence;
using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
    /// <summary>
    /// Contains a set of Direction relation attributes.
    /// </summary>
    [Description("A collection of Direction relation attributes.")]
    public class DirectionRelationEventArgs
    {
        /// <summary>
        /// Defines a threshold of angle used in determining paralel relations.
        /// </summary>
        public static Angle ParallelThreshold = new Angle(30, AngleUnit.Degrees);

        #region fields
        
        IDirectable p1, p2;
        bool atowardsb, btowardsa;
        bool afromb, bfroma;
        bool atanb, btana;
        bool parallel, purpen;
        bool paraXZ, purpXZ;
        
        Angle angleab = new Angle();
        Angle angleba = new Angle();
        Angle angle = new Angle();
        Angle angleXZ = new Angle();

        #endregion
        #region constructors
        /// <summary>
        /// Requires distinct locations. When the two presences coincide, the normalized vector
        /// between them has no defined direction.
        /// </summary>
        public DirectionRelationEventArgs(IDirectable p1, IDirectable p2)
        {
            this.p1 = p1;
            this.p2 = p2;

            Vector3 p1to2 = (p2.Location - p1.Location).Normalized;
            Vector3 p2to1 = (p1.Location - p2.Location).Normalized;

            // Both facing angles are measured against the line joining the presences. 0 degrees
            // means facing the other, 180 means facing away, and with the 30 degree threshold
            // "tangential" covers 60 to 120 degrees.
            angleab = p1to2.AnglePS(p1.Direction);
            angleba = p2to1.AnglePS(p2.Direction);
            angle = p1.Direction.AnglePS(p2.Direction);
            angleXZ = p1.Direction.FlattenedXZ.AnglePS(p2.Direction.FlattenedXZ);
            // The bands can overlap when ParallelThreshold is above 45 degrees; at the default of
            // 30 they are disjoint.
            atowardsb = angleab <= ParallelThreshold;
            btowardsa = angleba <= ParallelThreshold;
            afromb = angleab >= Angle.Angle180Degrees - ParallelThreshold;
            bfroma = angleba >= Angle.Angle180Degrees - ParallelThreshold;
            atanb = angleab >= Angle.Angle90Degrees - ParallelThreshold && angleab <= Angle.Angle90Degrees + ParallelThreshold;
            btana = angleba >= Angle.Angle90Degrees - ParallelThreshold && angleba <= Angle.Angle90Degrees + ParallelThreshold;
            // Parallel accepts both same-direction and opposite-direction headings, so two people
            // facing each other count as parallel.
            parallel = angle <= ParallelThreshold || angle >= Angle.Angle180Degrees - ParallelThreshold;
            purpen = angle >= Angle.Angle90Degrees - ParallelThreshold && angle <= Angle.Angle90Degrees + ParallelThreshold;
            // The horizontal tests ignore the Y component, so a presence tilted up or down can
            // still be horizontally parallel.
            paraXZ = angleXZ <= ParallelThreshold || angleXZ >= Angle.Angle180Degrees - ParallelThreshold;
            purpXZ = angleXZ >= Angle.Angle90Degrees - ParallelThreshold && angleXZ <= Angle.Angle90Degrees + ParallelThreshold;
        }
        #endregion
        #region properties
        
        /// <summary>
        /// Gets the presence instance associated with PresenceA.
        /// </summary>
        [Description("The first presence in the relation.")]
        public IDirectable PresenceA { get { return p1; } }
        /// <summary>
        /// Gets the presence instance associated with PresenceB.
        /// </summary>
        [Description("The second presence in the relation.")]
        public IDirectable PresenceB { get { return p2; } }
        /// <summary>
        /// Determines if PresenceA is facing Presence B.
        /// </summary>
        [Description("True if Presence A is facing toward Presence B.")]
        public bool ATowardsB { get { return atowardsb; } }
        /// <summary>
        /// Determines if PresenceB is facing Presence A.
        /// </summary>
        [Description("True if Presence B is facing toward Presence A.")]
        public bool BTowardsA { get { return btowardsa; } }
        /// <summary>
        /// Determiens if PresenceA is facing away from Presence B.
        /// </summary>
        [Description("True if Presence A is facing toward Presence B.")]
        public bool AFromB { get { return afromb; } }
        /// <summary>
        /// Determines if PresenceB is facing away from Presence A. 
        /// </summary>
        [Description("True if Presence B is facing toward Presence A.")]
        public bool BFromA { get { return bfroma; } }
        /// <summary>
        /// Determines if PresenceA is facing tangental to Presence B.
        /// </summary>
        [Description("True if Presence A is facing tangental to Presence B.")]
        public bool ATangentalToB { get { return atanb; } }
        /// <summary>
        /// Determines if PresenceB is facing tangental to Presence A.
        /// </summary>
        [Description("True if Presence B is facing tangental to Presence A.")]
        public bool BTangentalToA { get { return btana; } }
        /// <summary>
        /// Determines the angle of PresenceA's direction to Presence B.
        /// </summary>
        [Description("Returns the angle from Presence A to Presence B.")]
        public Angle AngleAtoB { get { return angleab; } }
        /// <summary>
        /// Determines the angle of PresenceB's direction to Presence A.
        /// </summary>
        [Description("Returns the angle from Presence B to Presence A.")]
        public Angle AngleBtoA { get { return angleba; } }

        /// <summary>
        /// Gets the angle between PresenceA and B's directions.
        /// </summary>
        [Description("Return the absolute angle between Presence A and B.")]
        public Angle Angle { get { return angle; } }
        /// <summary>
        /// Gets the angle between PresenceA and B's directions, calculated on the XZ plane.
        /// </summary>
        [Description("Return the absolute horizontal angle between Presence A and B.")]
        public Angle HorizontalAngle { get { return angleXZ; } }
        /// <summary>
        /// Gets whether PresenceA and B are Parallel.
        /// </summary>
        [Description("True if Presence A and B are facing parallel to one another.")]
        public bool Parallel { get { return parallel; } }
        /// <summary>
        /// Gets whether PresenceA and B are Horizontally Parallel.
        /// </summary>
        [Description("True if Presence A and B are facing horizontally parallel to one another.")]
        public bool HorizontallyParallel { get { return paraXZ; } }
        /// <summary>
        /// Gets whether PresenceA and B are Purpendicular.
        /// </summary>
        [Description("True if Presence A and B are facing purpendicular to one another.")]
        public bool Purpendicular { get { return purpen; } }
        /// <summary>
        /// Gets whether PresenceA and B are Horizontally Purpendicular.
        /// </summary>
        [Description("True if Presence A and B are facing horizontally purpendicular to one another.")]
        public bool HorizontallyPurpendicular { get { return purpXZ; } }
        #endregion
        #region methods
        
        /// <summary>
        /// Renders a visualization of this attribute collection.
        /// </summary>
        /// <param name="r">The rendering mediator.</param>
        [Description("Renders a visualization of direction attributes.")]
        public void Render(IRenderMediator r)
        {
            //DRAW PRESENCES
            r.SetColor(System.Drawing.Color.Cyan);
            r.SetPointSize(10);
            r.SetLineWidth(1);
            r.DrawPoints(p1.Location, p2.Location);
            
            //DRAW LINE TO OTHER PRESENCE
            r.SetDashedLine(2);
            r.DrawLine(p1.Location, p2.Location);
            r.SetSolidLine();

            //DRAW DIRECTIONS OF PRESENCES
            double dist = p1.Location.Distance(p2.Location);
            r.SetLineWidth(3f);
            r.DrawLine(p1.Location, p1.Location + p1.Direction * dist / 8);
            r.DrawLine(p2.Location, p2.Location + p2.Direction * dist / 8);
        }
        #endregion
    }
}
