using System;
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;

namespace Picture_Viewer_with_External_Buttons
{
    /// <summary>
    /// A button element is an image element with an OnClick property. It extends ImageElement
    /// to add a Click() function and events.
    /// </summary>
    public class ButtonElement : ImageElement
    {
        #region Constructor and variables

        /// <summary>
        /// a public event that allows for the modification of what should happen upon clicking
        /// within this scope and otherwise
        /// </summary>
        public event ClickHandler OnClick = delegate(ButtonElement element)
        {
        };

        /// <summary>
        /// a delegate
        /// </summary>
        /// <param name="element">element to click on</param>
        public delegate void ClickHandler(ButtonElement element);

        /// <summary>
        /// a constructor where a picture in the parameters, sets the image in the constructor
        /// </summary>
        /// <param name="position">the point in 3d</param>
        /// <param name="width">width of image</param>
        /// <param name="height">the height of the image</param>
        /// <param name="picture">a string of the pic name</param>
        /// <param name="onClick">what happens when the button is clicked</param>
        public ButtonElement(Point3D position, double width, double height, string picture, ClickHandler onClick)
            : base(position, width, height, picture)
        {
            // The empty default delegate means OnClick is never null, so Click() can raise it
            // without a null check; the constructor's handler is added after it.
            OnClick += onClick;
        }
        #endregion // End of Constructor and Variables

        /// <summary>
        /// the button is shared over the network as a plain image element
        /// </summary>
        protected override Type NetworkType
        {
            // Other network participants see this button as an ordinary image, so the click
            // behaviour stays local to this process.
            get
            {
                return typeof(ImageElement);
            }
        }

        #region Functions
       
        /// <summary>
        /// when clicked function
        /// </summary>
        public void Click()
        {
            // Runs every subscribed handler in order, passing this button so one handler can serve
            // several buttons.
            OnClick(this);
        }
        #endregion //End of Functions
    }
}
