using System;
using System.Drawing;
using System.ComponentModel;
using ProximityToolkit.Collision;
using ProximityToolkit.Visualization;

namespace ProximityToolkit.Presence
{
    /// <summary>
    /// Represents a marker in a kinematic skeleton.
    /// </summary>
    [Description("Represents a marker in a kinematic skeleton.")]
    public class PresenceMarker : PresenceBase, IMarker
    {
        #region data
        /// <summary>
        /// Each history keeps three samples, which is enough for one derivative for velocity and a
        /// second for acceleration.
        /// </summary>
        protected Vector3HistoryProperty locationhist = new Vector3HistoryProperty();
        protected Vector3HistoryProperty velocityhist = new Vector3HistoryProperty();
        protected Vector3HistoryProperty accelerationhist = new Vector3HistoryProperty();

        ProximityToolkit.Collision.Point point;
        #endregion

        #region construction
        public PresenceMarker(IPresenceNode parent, string name)
            : base(parent, name, parent.IsProxy)
        {
            point = new ProximityToolkit.Collision.Point(this);
            locationhist.Depth = 3;
            velocityhist.Depth = 3;
            accelerationhist.Depth = 3;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the node type for this presence.
        /// </summary>
        [Description("Gets the node type for this presence.")]
        public override string NodeType { get { return "marker"; } }

        /// <summary>
        /// Gets the marker coordinates.
        /// </summary>
        [Description("Gets the marker coordinates.")]
        public Vector3 Location {
            get {
                return locationhist.Value;
            }
            set {
                if (!IsUpdating) { throw new Exception("Cannot modify value outside of update mode."); }
                locationhist.Value = value;
                point.Set(locationhist.Value);
                // Velocity must be derived after the location is stored, and acceleration after
                // velocity, or each would use a stale sample.
                velocityhist.Value = locationhist.Derivative();
                accelerationhist.Value = velocityhist.Derivative();
            }
        }
        /// <summary>
        /// Gets the recent history of the marker coordinates.
        /// </summary>
        [Description("Gets the recent history of the marker coordinates.")]
        public Vector3HistoryProperty LocationHistory { get { return locationhist; } }

        /// <summary>
        /// Gets the velocity vector of the marker.
        /// </summary>
        [Description("Gets the velocity vector of the marker.")]
        public Vector3 Velocity { get { return velocityhist.Value; } }
        /// <summary>
        /// Gets the recent history of velocity vectors of the marker.
        /// </summary>
        [Description("Gets the recent history of velocity vectors of the marker.")]
        public Vector3HistoryProperty VelocityHistory { get { return velocityhist; } }

        /// <summary>
        /// Gets the acceleration vector of the marker.
        /// </summary>
        [Description("Gets the acceleration vector of the marker.")]
        public Vector3 Acceleration { get { return accelerationhist.Value; } }
        /// <summary>
        /// Gets the recent history of acceleration vectors of the marker.
        /// </summary>
        [Description("Gets the recent history of acceleration vectors of the marker.")]
        public Vector3HistoryProperty AccelerationHistory { get { return accelerationhist; } }
        #endregion

        #region functions

        /// <summary>
        /// Updates the data in this marker.
        /// </summary>
        [Description("Updates the data in this marker.")]
        public bool Update(float confidence, bool visible, bool absolute, Vector3 newlocation) {
            // A sample with confidence equal to or lower than the current one is ignored, so only
            // more confident sources replace the marker data within one update.
            if (Confidence >= confidence) { return false; }
            Confidence = confidence;
            // Assigns and tests visibility; when the marker is not visible, the confidence is
            // still taken but the location and derivatives are kept.
            if ((isvisible = visible)) {
                SetAbsolute(absolute);
                locationhist.Value = newlocation;
                velocityhist.Value = locationhist.Derivative();
                accelerationhist.Value = velocityhist.Derivative();
                point.Set(locationhist.Value);
            }
            return true;
        }

        /// <summary>
        /// Update this marker from another marker.
        /// </summary>
        [Description("Update this marker from another marker.")]
        internal void MergeUpdate(IMarker marker, Matrix transform) {
            if (!IsUpdating) { throw new Exception("Cannot update marker outside of update mode."); }
            // Visibility is copied even when false; in that case the previous location history
            // stays in place.
            if ((isvisible = marker.IsVisible)) {
                locationhist.Value = transform.Apply(marker.Location);
                velocityhist.Value = locationhist.Derivative();
                accelerationhist.Value = velocityhist.Derivative();
                point.Set(locationhist.Value);
            }
        }

        public override string ToString() { return "Marker: " + Name; }
        #endregion

        #region ICollidible Members

        /// <summary>
        /// Gets the object to use for collision detection.
        /// </summary>
        [Description("Gets the object to use for collision detection.")]
        public ICollidible CollisionObject { get { return point; } }

        /// <summary>
        /// Gets the type to interpret the collision object as.
        /// </summary>
        [Description("Gets the type to interpret the collision object as.")]
        public Type CollisionType { get { return CollisionObject.CollisionType; } }

        /// <summary>
        /// Gets the details of the collision or non-collision of this and another collidible object.
        /// </summary>
        [Description("Gets the details of the collision or non-collision of this and another collidible object.")]
        public CollisionDetails CollidesWith(ICollidible obj) {
            // Syncs the collision point first, because Location may have changed after the last
            // update.
            point.Set(this.Location);
            return point.CollidesWith(obj);
        }

        /// <summary>
        /// Render the collidible volume.
        /// </summary>
        [Description("Render the collidible volume.")]
        public void RenderCollidible(IRenderMediator r) { CollisionObject.RenderCollidible(r); }
        #endregion
        #region Overrides

        /// <summary>
        /// Callback to handle setting the smoothing filter for history properties within this node.
        /// </summary>
        [Description("Callback to handle setting the smoothing filter for history properties within this node.")]
        protected override void OnSetSmoothFilter(double[] filter) {
            // The same filter is applied to location and both derivatives, so they stay smoothed
            // consistently.
            locationhist.SetSmoothFilter(filter);
            velocityhist.SetSmoothFilter(filter);
            accelerationhist.SetSmoothFilter(filter);
        }

        /// <summary>
        /// Callback to handle custom renderring procedures for Presences.
        /// </summary>
        [Description("Callback to handle custom renderring procedures for Presences.")]
        public override void OnRender(IRenderMediator r) {
            if (IsVisible) {
                r.SetColor(BranchSelected ? Color.White : Color.Orange);
            } else {
                r.SetColor(BranchSelected ? Color.Gray : Color.SaddleBrown);
            }
            r.SetPointSize(BranchSelected ? 8f : 5f);
            RenderCollidible(r);
        }

        /// <summary>
        /// Callback to apply the necessary transformation to existing internal data when changing between absolute/relative mode.
        /// </summary>
        [Description("Callback to apply the necessary transformation to existing internal data when changing between absolute/relative mode.")]
        protected override void OnAbsoluteChanged(Matrix trans) {
            locationhist.Apply(trans);
            // Velocity and acceleration are directions, so the flags presumably skip translation
            // while location takes the full transform.
            velocityhist.Apply(trans, true, false);
            accelerationhist.Apply(trans, true, false);
        }
        #endregion
    }
}
