/*
 * Defines a mouse-driven pointer element and the abstract base class for displays. MouseElement
 * listens to a WPF control's mouse events. Each move maps the mouse pixel through its
 * AbstractDisplay viewport into a 3D ray and sets that ray as the element's pose, while presses
 * and releases update three Button objects. AbstractDisplay holds the pixel resolution and leaves
 * the pixel-to-ray and point-to-pixel mappings to subclasses. It also keeps per-display blackout
 * opacities and hidden element names, and calls UpdateNotification whenever either changes.
 * Resolution, blackouts and hidden names travel in network messages under fixed field keys that
 * ToMessage writes and UpdateElement reads back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using ProjectorToolkit.Controller;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Elements
{
    public class MouseElement : AbstractElement
    {
        private Control control;
        private AbstractDisplay viewport;
        private ProjectorToolkit.Controller.Button buttonLeft, buttonMiddle, buttonRight;

        public ProjectorToolkit.Controller.Button ButtonLeft
        {
            get { return buttonLeft; }
        }
        public ProjectorToolkit.Controller.Button ButtonMiddle
        {
            get { return buttonMiddle; }
        }
        public ProjectorToolkit.Controller.Button ButtonRight
        {
            get { return buttonRight; }
        }

        #region Constructors
        /// <summary>
        /// Positions taken from the control are passed straight to the viewport's pixel methods, so
        /// the control and the viewport must use the same pixel coordinates.
        /// </summary>
        public MouseElement(Control control, AbstractDisplay viewport)
        {
            this.viewport = viewport;
            this.control = control;

            control.MouseMove += new MouseEventHandler(this.MouseMove);
            control.MouseDown += new MouseButtonEventHandler(this.MouseButtonChange);
            control.MouseUp += new MouseButtonEventHandler(this.MouseButtonChange);
            buttonLeft = new ProjectorToolkit.Controller.Button(this);
            buttonMiddle = new ProjectorToolkit.Controller.Button(this);
            buttonRight = new ProjectorToolkit.Controller.Button(this);
        }
        #endregion

        #region Methods

        private void MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point point = e.GetPosition(control);
            // The casts truncate toward zero: (12.7, -0.4) becomes (12, 0). Positions up to one
            // pixel left of or above the edge therefore still count as column or row 0.
            int x = (int)point.X;
            int y = (int)point.Y;

            // Outside the viewport the pose is left unchanged. Up keeps the element's current up
            // vector.
            if(viewport.PixelExists(x,y))
                this.SetPose(viewport.PixelOrigin(x,y), viewport.PixelDirection(x,y), Up);
        }

        /// <summary>
        /// Any state other than Pressed is recorded as Released.
        /// </summary>
        private void AdjustButton(ProjectorToolkit.Controller.Button button, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
                button.State = ButtonState.Pressed;
            else
                button.State = ButtonState.Released;
        }
        private void MouseButtonChange(object sender, MouseButtonEventArgs e)
        {
            // Other buttons, such as the X buttons, fall through the switch and change no Button.
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    AdjustButton(buttonLeft, e);
                    break;
                case MouseButton.Middle:
                    AdjustButton(buttonMiddle, e);
                    break;
                case MouseButton.Right:
                    AdjustButton(buttonRight, e);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Sent over the network as a plain MarkerElement, so the receiving side needs no
        /// MouseElement type.
        /// </summary>
        protected override Type NetworkType
        {
            get { return typeof(MarkerElement); }
        }
    }

    public abstract class AbstractDisplay : AbstractElement
    {
        #region Instance variables
        /// <summary>
        /// Both are zero after the parameterless constructor until UpdateElement fills them from a
        /// message.
        /// </summary>
        private int resolutionX, resolutionY;
        #endregion

        #region Properties
        public int ResolutionX
        {
            get { return this.resolutionX; }
        }
        public int ResolutionY
        {
            get { return this.resolutionY; }
        }
        public int TotalPixels
        {
            get { return this.ResolutionX * this.ResolutionY; }
        }
        public double AspectRatio
        {
            // Multiplying by 1.0 forces floating-point division: 1920 by 1080 gives about 1.778
            // rather than 1. A zero ResolutionY yields Infinity, or NaN when both are zero.
            get { return (this.ResolutionX * 1.0) / this.ResolutionY; }
        }
        public Polygon PixelArea
        {
            // The corners are inclusive pixel indices: a 1024 by 768 display gives (0,0), (0,767),
            // (1023,767) and (1023,0).
            get
            {
                return new Polygon(new System.Windows.Point[]
                {
                    new System.Windows.Point(0, 0),
                    new System.Windows.Point(0, ResolutionY - 1),
                    new System.Windows.Point(ResolutionX - 1, ResolutionY - 1),
                    new System.Windows.Point(ResolutionX - 1, 0)
                });
            }
        }
        #endregion

        public AbstractDisplay() { }
        public AbstractDisplay(int resolutionX, int resolutionY)
        {
            this.resolutionX = resolutionX;
            this.resolutionY = resolutionY;
        }

        #region Methods

        public bool PixelExists(int x, int y)
        {
            // Both ranges are half-open, so valid x runs from 0 to resolutionX - 1. With a zero
            // resolution no pixel exists.
            return (x >= 0 && x < resolutionX) && (y >= 0 && y < resolutionY);
        }

        public Point3D PixelOrigin(System.Windows.Point pixel)
        {
            // Fractional coordinates are truncated toward zero before the integer overload is
            // used.
            return this.PixelOrigin((int)pixel.X, (int)pixel.Y);
        }
        public Vector3D PixelDirection(System.Windows.Point pixel)
        {
            return this.PixelDirection((int)pixel.X, (int)pixel.Y);
        }

        public abstract Point3D PixelOrigin(int x, int y);
        public abstract Vector3D PixelDirection(int x, int y);
        public abstract System.Windows.Point ConvertToPixel(Point3D point);
        public abstract Camera Camera { get; }


        #region Blackouts & Hiding
        /// <summary>
        /// Maps an element name to the opacity at which this display blacks it out.
        /// </summary>
        private ConcurrentDictionary<string, double> blackouts = new ConcurrentDictionary<string, double>();
        public IDictionary<string, double> Blackouts
        {
            get { return this.blackouts; }
        }
        /// <summary>
        /// Only a new name or a changed opacity raises a notification. Adding "logo" at 1.0 twice
        /// notifies once, and changing it to 0.5 notifies again.
        /// </summary>
        public void AddBlackout(string elementName, double opacity = 1.0)
        {
            if (!blackouts.ContainsKey(elementName) || (blackouts[elementName] != opacity))
            {
                blackouts[elementName] = opacity;
                UpdateNotification();
            }
        }
        public void RemoveBlackout(string elementName)
        {
            // Unknown names are ignored and raise no notification.
            if (blackouts.ContainsKey(elementName))
            {
                double temp;
                blackouts.TryRemove(elementName, out temp);
                UpdateNotification();
            }
        }
        
        private BlockingCollection<string> hiddenElements = new BlockingCollection<string>();
        public IEnumerable<string> HiddenElements
        {
            get { return hiddenElements; }
        }
        public void HideElement(string elementName)
        {
            // A name that is already hidden is not added again and raises no notification.
            if (!hiddenElements.Contains(elementName) && hiddenElements.TryAdd(elementName))
                UpdateNotification();
        }
        public void ShowElement(string elementName)
        {
            if (hiddenElements.Contains(elementName))
            {
                // BlockingCollection cannot remove a given item, so a new collection is built from
                // the remaining names in their current order. The HiddenElements property then
                // returns the new collection, while enumerables obtained earlier still refer to
                // the old one.
                hiddenElements = new BlockingCollection<string>(new ConcurrentQueue<string>(hiddenElements.Where(name => name != elementName)));
                UpdateNotification();
            }
        }
        #endregion

        public System.Windows.Point[] ConvertToPixels(Point3D[] points)
        {
            // The result has the same length and order as the input, one pixel per point.
            System.Windows.Point[] pixels = new System.Windows.Point[points.Length];
            for (int i = 0; i < points.Length; ++i)
            {
                Nullable<System.Windows.Point> temp =
                    new Nullable<System.Windows.Point>(ConvertToPixel(points[i]));
                if (temp.HasValue)
                    pixels[i] = temp.Value;
                else
                    return null;
            }
            return pixels;
        }

        public override void UpdateElement(Message msg)
        {
            // The keys must match those written by ToMessage. The blackout dictionary and the
            // hidden-name collection are replaced wholesale by the received objects, not merged.
            this.resolutionX = msg.GetIntField("resolution_x");
            this.resolutionY = msg.GetIntField("resolution_y");
            this.blackouts = msg.GetConcurrentDictionaryStringDouble("blackout");
            this.hiddenElements = msg.GetBlockingCollectionString("hiddenElements");
            base.UpdateElement(msg);
        }
        public override Message ToMessage(string messageName)
        {
            // The base fields are written first, and this display's resolution, blackouts and
            // hidden names are appended to the same message.
            Message msg = base.ToMessage(messageName);
            msg.AddField("resolution_x", resolutionX);
            msg.AddField("resolution_y", resolutionY);
            msg.Add("blackout", blackouts);
            msg.Add("hiddenElements", hiddenElements);
            return msg;
        }
        #endregion
    }
}
