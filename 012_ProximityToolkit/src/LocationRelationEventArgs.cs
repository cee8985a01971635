using System;
using System.ComponentModel;

using ProximityToolkit.Presence;
using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
    /// <summary>
    /// Contains a set of Location relation attributes.
    /// </summary>
    [Description("A collection of Location relation attributes.")]
    public class LocationRelationEventArgs
    {
        #region fields
        
        ILocatable p1, p2;
        Vector3 distance = default(Vector3);
        Angle inclineab = new Angle();
        Angle inclineba = new Angle();
        bool amoving, bmoving;

        bool atowardsb, btowardsa;
        bool afromb, bfroma;
        bool atanb, btana;
        bool parallel, purpen;

        Angle angleab = new Angle();
        Angle angleba = new Angle();
        Angle angle = new Angle();

        double velocab, velocba;
        double accelab, accelba;

        #endregion
        #region constructors
        
        /// <summary>
        /// Computes all values from a single snapshot of the locations, velocities and
        /// accelerations; later changes to the presences are not reflected.
        /// </summary>
        public LocationRelationEventArgs(ILocatable p1, ILocatable p2)
        {
            this.p1 = p1;
            this.p2 = p2;

            // The difference is taken as A minus B, so DistanceX, DistanceY and DistanceZ are
            // signed from B's point of view.
            distance = p1.Location - p2.Location;
            // Incline uses the rise from A to B over the horizontal separation. For example, B 1
            // unit above A at a horizontal distance of 1 gives 45 degrees; B to A is the negation.
            inclineab.SetOppAdj(p2.Location.Y - p1.Location.Y, HorizontalDistance);
            inclineba.Radians = -1 * inclineab.Radians;

            // Fixed presences are never treated as moving, whatever velocity they report.
            amoving = !(this.PresenceA is IFixed) && p1.Velocity.Magnitude > MotionRelationEventArgs.MotionThreshold;
            bmoving = !(this.PresenceB is IFixed) && p2.Velocity.Magnitude > MotionRelationEventArgs.MotionThreshold;
            
            Vector3 p1to2 = (p2.Location - p1.Location).Normalized;
            Vector3 p2to1 = (p1.Location - p2.Location).Normalized;

            //angles
            angleab = p1to2.AnglePS(p1.Velocity);
            angleba = p2to1.AnglePS(p2.Velocity);
            angle = p1.Velocity.AnglePS(p2.Velocity);

            //tows/from
            atowardsb = angleab <= DirectionRelationEventArgs.ParallelThreshold;
            btowardsa = angleba <= DirectionRelationEventArgs.ParallelThreshold;
            afromb = angleab >= Angle.Angle180Degrees - DirectionRelationEventArgs.ParallelThreshold;
            bfroma = angleba >= Angle.Angle180Degrees - DirectionRelationEventArgs.ParallelThreshold;
            atanb = angleab >= Angle.Angle90Degrees - DirectionRelationEventArgs.ParallelThreshold && angleab <= Angle.Angle90Degrees + DirectionRelationEventArgs.ParallelThreshold;
            btana = angleba >= Angle.Angle90Degrees - DirectionRelationEventArgs.ParallelThreshold && angleba <= Angle.Angle90Degrees + DirectionRelationEventArgs.ParallelThreshold;
            // Unlike the direction relation, here parallel means moving the same way only.
            // Purpendicular is set for headings near 90 degrees, as in the direction relation.
            parallel = angle <= DirectionRelationEventArgs.ParallelThreshold;
            purpen = angle >= Angle.Angle90Degrees - DirectionRelationEventArgs.ParallelThreshold && angle <= Angle.Angle90Degrees + DirectionRelationEventArgs.ParallelThreshold;

            //motion
            velocab = p1.Velocity.DotProduct(p1to2);
            velocba = p2.Velocity.DotProduct(p2to1);
            accelab = p1.Acceleration.DotProduct(p1to2);
            accelba = p2.Acceleration.DotProduct(p2to1);
        }
        
        #endregion
        #region properties
        
        /// <summary>
        /// Gets the presence instance associated with PresenceA.
        /// </summary>
        [Description("The first presence in the relation.")]
        public ILocatable PresenceA { get { return p1; } }
        /// <summary>
        /// Gets the presence instance associated with PresenceB.
        /// </summary>
        [Description("The second presence in the relation.")]
        public ILocatable PresenceB { get { return p2; } }

        /// <summary>
        /// Gets the distance between A and B.
        /// </summary>
        [Description("The absolute distance between PresencA's and PresenceB's locations.")]
        public double Distance { get { return distance.Magnitude; } }
        /// <summary>
        /// Gets the distance in the X direction between A and B.
        /// </summary>
        [Description("The distance in the X-direction between PresencA's and PresenceB's locations.")]
        public double DistanceX { get { return distance.X; } }
        /// <summary>
        /// Gets the distance in the Y direction between A and B.
        /// </summary>
        [Description("The distance in the Y-direction between PresencA's and PresenceB's locations.")]
        public double DistanceY { get { return distance.Y; } }
        /// <summary>
        /// Gets the distance in the Z direction between A and B.
        /// </summary>
        [Description("The distance in the Z-direction between PresencA's and PresenceB's locations.")]
        public double DistanceZ { get { return distance.Z; } }
        /// <summary>
        /// Gets the vertical distance between Presence A and B.
        /// </summary>
        [Description("The vertical distance between PresencA's and PresenceB's locations.")]
        public double VerticalDistance { get { return Math.Abs(distance.Y); } }
        /// <summary>
        /// Gets the horizontal distance between Presence A and B.
        /// </summary>
        [Description("The horizontal distance between PresenceA's and PresenceB's locations.")]
        public double HorizontalDistance { get { return Math.Sqrt(Math.Pow(distance.X, 2) + Math.Pow(distance.Z, 2)); } }

        /// <summary>
        /// Gets the incline angle between PresenceA and B.
        /// </summary>
        [Description("The angle of incline between PresenceA's and PresenceB's locations.")]
        public Angle InclineAtoB { get { return inclineab; } }
        /// <summary>
        /// Gets the incline angle between PresenceB and A.
        /// </summary>
        [Description("The angle of incline between PresencB's and PresenceA's locations.")]
        public Angle InclineBtoA { get { return inclineba; } }

        /// <summary>
        /// Determines if PresenceA is moving.
        /// </summary>
        [Description("Whether PresenceA is detected to be moving, according to the MotionThreshold.")]
        public bool IsAMoving { get { return amoving; } }
        /// <summary>
        /// Determines if PresenceB is moving.
        /// </summary>
        [Description("True if PresenceB is detected to be moving, according to the MotionThreshold.")]
        public bool IsBMoving { get { return bmoving; } }

        /// <summary>
        /// Determines if PresenceA is moving toward Presence B.
        /// </summary>
        [Description("True if Presence A is moving toward Presence B.")]
        public bool ATowardsB { get { return amoving && atowardsb; } }
        /// <summary>
        /// Determines if PresenceB is moving toward Presence A.
        /// </summary>
        [Description("True if Presence B is moving toward Presence A.")]
        public bool BTowardsA { get { return bmoving && btowardsa; } }
        /// <summary>
        /// Determiens if PresenceA is moving away from Presence B.
        /// </summary>
        [Description("True if Presence A is moving toward Presence B.")]
        public bool AFromB { get { return amoving && afromb; } }
        /// <summary>
        /// Determines if PresenceB is moving away from Presence A. 
        /// </summary>
        [Description("True if Presence B is moving toward Presence A.")]
        public bool BFromA { get { return bmoving && bfroma; } }
        /// <summary>
        /// Determines if PresenceA is moving tangental to Presence B.
        /// </summary>
        [Description("True if Presence A is moving tangental to Presence B.")]
        public bool ATangentalToB { get { return amoving && atanb; } }
        /// <summary>
        /// Determines if PresenceB is moving tangental to Presence A.
        /// </summary>
        [Description("True if Presence B is moving tangental to Presence A.")]
        public bool BTangentalToA { get { return bmoving && btana; } }
        /// <summary>
        /// Determines the angle of PresenceA's velocity to Presence B.
        /// </summary>
        [Description("Returns the angle from Presence A to Presence B.")]
        public Angle AngleAtoB { get { if (!amoving) return Angle.Undefined; else return angleab; } }
        /// <summary>
        /// Determines the angle of PresenceB's velocity to Presence A.
        /// </summary>
        [Description("Returns the angle from Presence B to Presence A.")]
        public Angle AngleBtoA { get { if (!bmoving) return Angle.Undefined; else return angleba; } }

        /// <summary>
        /// Gets the angle between PresenceA and B's velocities.
        /// </summary>
        [Description("Return the absolute angle between Presence A and B.")]
        public Angle Angle { get { if (!amoving || !bmoving)return Angle.Undefined; else return angle; } }
        /// <summary>
        /// Gets whether PresenceA and B are moving Parallel.
        /// </summary>
        [Description("True if Presence A and B are moving parallel to one another.")]
        public bool Parallel { get { return amoving && bmoving && parallel; } }
        /// <summary>
        /// Gets whether PresenceA and B are moving Purpendicular.
        /// </summary>
        [Description("True if Presence A and B are moving purpendicular to one another.")]
        public bool Purpendicular { get { return amoving && bmoving && purpen; } }

        /// <summary>
        /// Gets the velocity of PresenceA toward PresenceB.
        /// </summary>
        [Description("Returns the velocity of Presence A toward Presence B.")]
        public double VelocityAtoB { get { if (!amoving)return 0; else return velocab; } }
        /// <summary>
        /// Gets the velocity of PresenceB toward PresenceA.
        /// </summary>
        [Description("Returns the velocity of Presence B toward Presence A.")]
        public double VelocityBtoA { get { if (!bmoving)return 0; else return velocba; } }
        /// <summary>
        /// Gets the total velocity of the presences toward each other.
        /// </summary>
        [Description("Returns the total velocity of the two presences toward each other.")]
        public double TotalTowardVelocity { get { return (amoving?velocab:0) + (bmoving?velocba:0); } }

        /// <summary>
        /// Gets the acceleration of PresenceA toward PresenceB.
        /// </summary>
        [Description("Returns the acceleration of Presence A toward Presence B.")]
        public double AccelerationAtoB { get { if (!amoving)return 0; else return accelab; } }
        /// <summary>
        /// Gets the acceleration of PresenceB toward PresenceA.
        /// </summary>
        [Description("Returns the acceleration of Presence B toward Presence A.")]
        public double AccelerationBtoA { get { if (!bmoving)return 0; else return accelba; } }
        /// <summary>
        /// Gets the total acceleration of the presences toward each other.
        /// </summary>
        [Description("Return the total acceleration of the presences toward each other.")]
        public double TotalTowardAcceleration { get { return (amoving ? accelab : 0) + (bmoving ? accelba : 0); } }
        
        #endregion
        #region methods
        
        /// <summary>
        /// Renders a visualization of this attribute collection.
        /// </summary>
        /// <param name="r">The rendering mediator.</param>
        [Description("Renders a visualization of Location attributes.")]
        public void Render(IRenderMediator r)
        {
            // Visual guides only; nothing here changes the computed values.
            Vector3[] vectors;
            
            Vector3 p1 = this.p1.Location;
            Vector3 p2 = this.p2.Location;

            vectors = new Vector3[] { p1, p2 };
            
            //DRAW PRESENCES
            r.SetColor(System.Drawing.Color.Cyan);
            r.SetPointSize(10);
            r.SetLineWidth(1);
            r.DrawPoints(vectors);

            //DRAW LINE TO OTHER PRESENCE
            r.DrawLine(vectors);
            
            //DRAW HORIZ/VERT COMPONENTS TO OTHER
            vectors = new Vector3[] { p1, new Vector3(p1.X, p1.Y, p2.Z), new Vector3(p1.X, p2.Y, p2.Z), p2 };
            r.SetColor(System.Drawing.Color.Cyan);
            r.SetLineWidth(1f);
            r.SetDashedLine(2);
            r.DrawLine(vectors);
            r.SetSolidLine();

            //DRAW MOTION FOR PRESENCES
            vectors = new Vector3[] { p1};
            r.SetColor(System.Drawing.Color.Cyan);
            r.SetLineWidth(3);
            // A moving presence is drawn as a larger point.
            r.SetPointSize(this.IsAMoving?10:5);
            r.DrawPoints(vectors);

            vectors = new Vector3[] { p2};
            r.SetPointSize(this.IsBMoving?10:5);
            r.DrawPoints(vectors);
            
            if(IsAMoving){
                // The velocity and acceleration lines are drawn from the location along the
                // negated vectors, so they trail behind the presence.
                vectors = new Vector3[] { p1, p1 - this.p1.Velocity};
                r.SetColor(System.Drawing.Color.Cyan);
                r.DrawLine(vectors);

                vectors = new Vector3[] { p1, p1 - this.p1.Acceleration };
                r.SetColor(System.Drawing.Color.Yellow);
                r.DrawLine(vectors);
            }
            
            if(IsBMoving){
                vectors = new Vector3[] { p2, p2 - this.p2.Velocity};
                r.SetColor(System.Drawing.Color.Cyan);
                r.DrawLine(vectors);

                vectors = new Vector3[] { p2, p2 - this.p2.Acceleration };
                r.SetColor(System.Drawing.Color.Yellow);
                r.DrawLine(vectors);
            }
        }
        #endregion
    }
}
