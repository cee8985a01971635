/*
 * Compares the incline, azimuth and roll angles of two orientable presences. For each angle it
 * stores the difference together with a flag telling whether the two presences roughly agree. All
 * values are computed once in the constructor against
 * DirectionRelationEventArgs.ParallelThreshold. The properties return these stored results rather
 * than reading the presences again, so fresh readings need a new instance.
 */
using System.ComponentModel;

using ProximityToolkit.Presence;
using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
    /// <summary>
    /// Contains a set of Orientation relation attributes.
    /// </summary>
    [Description("A collection of Orientation relation attributes.")]
    public class OrientationRelationEventArgs
    {
        #region fields
        
        /// <summary>
        /// The two presences are read only in the constructor and are kept so the PresenceA and
        /// PresenceB properties can return them.
        /// </summary>
        IOrientable p1, p2;
        /// <summary>
        /// Each difference is paired with a flag that is true only when the absolute difference is
        /// strictly below the threshold.
        /// </summary>
        bool inclineagrees; Angle inclinediff;
        bool azimuthagrees; Angle azimuthdiff;
        bool rollagrees; Angle rolldiff;
        
        #endregion
        #region constructors
        
        /// <summary>
        /// ParallelThreshold is a static field read here, so changing it affects instances built
        /// afterwards but not ones that already exist.
        /// </summary>
        public OrientationRelationEventArgs(IOrientable p1, IOrientable p2)
        {
            this.p1 = p1;
            this.p2 = p2;

            // The difference is A minus B. With incline A 40 degrees and B 15 degrees it is 25
            // degrees, Abs gives 25, and that is below the 30-degree default, so InclineAgrees is
            // true. With B at 10 degrees the difference is exactly 30 and does not agree, because
            // the test is strict.
            inclinediff = p1.InclineAngle - p2.InclineAngle;
            inclineagrees = inclinediff.Abs() < DirectionRelationEventArgs.ParallelThreshold;

            azimuthdiff = p1.AzimuthAngle - p2.AzimuthAngle;
            azimuthagrees = azimuthdiff.Abs() < DirectionRelationEventArgs.ParallelThreshold;

            rolldiff = p1.RollAngle - p2.RollAngle;
            rollagrees = rolldiff.Abs() < DirectionRelationEventArgs.ParallelThreshold;
        }
        
        #endregion
        #region properties
        
        /// <summary>
        /// Gets the presence instance associated with PresenceA.
        /// </summary>
        [Description("The first presence in the relation.")]public IOrientable PresenceA { get { return p1; } }
        /// <summary>
        /// Gets the presence instance associated with PresenceB.
        /// </summary>
        [Description("The second presence in the relation.")]public IOrientable PresenceB { get { return p2; } }

        [Description("Gets the difference in Incline angle between Presence A and B.")]
        public Angle InclineDifference { get { return inclinediff; } }

        [Description("Gets whether the Incline angles of Presence A and B are similar.")]
        public bool InclineAgrees { get { return inclineagrees; } }

        [Description("Gets the difference in Azimuth angle between Presence A and B.")]
        public Angle AzimuthDifference { get { return azimuthdiff; } }

        [Description("Gets whether the Azimuth angles of Presence A and B are similar.")]
        public bool AzimuthAgrees { get { return azimuthagrees; } }

        [Description("Gets the difference in Roll angle between Presence A and B.")]
        public Angle RollDifference { get { return rolldiff; } }

        [Description("Gets whether the Roll angles of Presence A and B are similar.")]
        public bool RollAgrees { get { return rollagrees; } }
        #endregion

        #region methods
        public void Render(IRenderMediator r)
        {
        }
        #endregion
    }
}
