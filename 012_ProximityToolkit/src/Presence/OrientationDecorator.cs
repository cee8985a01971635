using System;
using System.Drawing;
using System.ComponentModel;
using ProximityToolkit.Visualization;

namespace ProximityToolkit.Presence
{
    /// <summary>
    /// Decorator to represent the orientation of a presence.
    /// </summary>
    [Description("Decorator to represent the orientation of a presence.")]
    public class OrientationDecorator : DecoratorBase, IOrientable
    {
        #region data
        private AngleHistoryProperty inclinehist = new AngleHistoryProperty();
        private AngleHistoryProperty azimuthhist = new AngleHistoryProperty();
        private AngleHistoryProperty rollhist = new AngleHistoryProperty();

        #endregion

        #region construction
        public OrientationDecorator(IPresenceNode parent)
            : base(parent, "Orientation")
        {
            // Three samples are kept per angle, matching the depth of the marker histories.
            inclinehist.Depth = 3;
            azimuthhist.Depth = 3;
            rollhist.Depth = 3;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the angle of the forward direction from the horizontal plane.
        /// </summary>
        [Description("Gets the angle of the forward direction from the horizontal plane.")]
        public Angle InclineAngle {
            get {
                return inclinehist.Value;
            }
            set {
                if (!IsUpdating) { throw new Exception("Cannot modify value outside of update mode."); }
                inclinehist.Value = value;
            }
        }
        /// <summary>
        /// Gets the recent history of incline values.
        /// </summary>
        [Description("Gets the recent history of incline values.")]
        public AngleHistoryProperty InclineHistory { get { return inclinehist; } }

        /// <summary>
        /// Gets the angle of the forward direction from the X-axis, about the Y-Axis.
        /// </summary>
        [Description("Gets the angle of the forward direction from the X-axis, about the Y-Axis.")]
        public Angle AzimuthAngle {
            get {
                return azimuthhist.Value;
            }
            set {
                if (!IsUpdating) { throw new Exception("Cannot modify value outside of update mode."); }
                azimuthhist.Value = value;
            }
        }
        /// <summary>
        /// Gets the recent history of azimuth values.
        /// </summary>
        [Description("Gets the recent history of azimuth values.")]
        public AngleHistoryProperty AzimuthHistory { get { return azimuthhist; } }

        /// <summary>
        /// Gets the angle from the upward direction from the Y-Axis.
        /// </summary>
        [Description("Gets the angle from the upward direction from the Y-Axis.")]
        public Angle RollAngle {
            get {
                return rollhist.Value;
            }
            set {
                if (!IsUpdating) { throw new Exception("Cannot modify value outside of update mode."); }
                rollhist.Value = value;
            }
        }
        /// <summary>
        /// Gets the recent history of roll values.
        /// </summary>
        [Description("Gets the recent history of roll values.")]
        public AngleHistoryProperty RollHistory { get { return rollhist; } }
        #endregion

        #region functions

        /// <summary>
        /// Updates the orientation data for this decorator.
        /// </summary>
        [Description("Updates the orientation data for this decorator.")]
        public bool Update(DecoratorUpdateArgs args, Angle newincline, Angle newazimuth, Angle newroll) {
            // The base update decides acceptance; when it refuses, no angle is touched and false
            // is returned.
            if (!this.Update(args)) { return false; }
            // When the presence is not visible, the update still counts as accepted but the
            // previous angles are kept.
            if (IsVisible) {
                inclinehist.Value = newincline;
                azimuthhist.Value = newazimuth;
                rollhist.Value = newroll;
            }
            return true;
        }

        /// <summary>
        /// Updates the orientation data for this decorator from existing orientation vectors.
        /// </summary>
        public bool Update(DecoratorUpdateArgs args, Vector3 front, Vector3 up) {
            if (!this.Update(args)) { return false; }
            if (IsVisible) {
                Angle incline, azimuth, roll;
                // Angles are measured against the space axes, so without a ProximitySpace root the
                // update reports false even though the base update went through.
                ProximitySpace root = (ProximitySpace)GetNodeRoot(typeof(ProximitySpace));
                if (root == null) { return false; }
                Vector3.GetInclineAzimuthRoll(root.AbsFront, root.AbsUp, root.AbsRight, front, up,
                    out incline, out azimuth, out roll);
                inclinehist.Value = incline;
                azimuthhist.Value = azimuth;
                rollhist.Value = roll;
            }
            return true;
        }

        public override string ToString() { return "Orientation"; }
        #endregion
        #region Overrides

        /// <summary>
        /// Callback that renders a visualization of this decorator's attributes.
        /// </summary>
        [Description("Callback that renders a visualization of this decorator's attributes.")]
        public override void OnRender(IRenderMediator r) {
            if (Selected) {
                r.SetLineWidth(2f);
                r.SetPointSize(25f);
                r.SetColor(Color.White);
                r.PushMatrix();
                // Draws the space origin and this node's translated origin in global terms, then
                // the local origin after restoring the matrix.
                r.MultMatrix(GlobalTransform.Inverse);
                r.DrawPoint(new Vector3());
                r.Translate(Matrix.GetTranslation(GlobalTransform));
                r.DrawPoint(new Vector3());
                r.PopMatrix();
                r.DrawPoint(new Vector3());
            }
        }

        #endregion
    }
}
