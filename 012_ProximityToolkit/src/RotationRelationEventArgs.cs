using System.ComponentModel;

using ProximityToolkit.Presence;
using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
    /// <summary>
    /// Contains a set of Rotation relation attributes.
    /// </summary>
    [Description("A collection of Rotation relation attributes.")]
    public class RotationRelationEventArgs
    {
        #region fields
        
        /// <summary>
        /// Stores only the two presences; no rotation values are computed from them.
        /// </summary>
        IRotatable p1, p2;
        
        #endregion
        #region constructors
        /// <summary>
        /// Performs no validation, so null presences are accepted and returned as is.
        /// </summary>
        public RotationRelationEventArgs(IRotatable p1, IRotatable p2)
        {
            this.p1 = p1;
            this.p2 = p2;
        }
        #endregion
        #region properties
        
        /// <summary>
        /// Gets the presence instance associated with PresenceA.
        /// </summary>
        [Description("The first presence in the relation.")]public IRotatable PresenceA { get { return p1; } }
        /// <summary>
        /// Gets the presence instance associated with PresenceB.
        /// </summary>
        [Description("The second presence in the relation.")]public IRotatable PresenceB { get { return p2; } }
        
        #endregion
        #region methods
        
        /// <summary>
        /// Renders a visualization of this attribute collection.
        /// </summary>
        /// <param name="r">The rendering mediator.</param>
        [Description("Renders a visualization of the rotation attributes.")]
        public void Render(IRenderMediator r)
        {
        }
        #endregion
    }
}
