/*
 * Shows a picture file as the texture of a flat 2D virtual element. The Picture path is relative
 * to the process's current directory. Changing it through the property raises UpdateNotification.
 * Texture loads the file into an ImageBrush on a DiffuseMaterial, and throws an exception naming
 * the full path when the image cannot be loaded. The path also travels in network messages under
 * the "picture" key.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using ProjectorToolkit.Utilities;
using System.Diagnostics;

namespace ProjectorToolkit.Elements
{
    public class ImageElement : AbstractVirtualElement2D
    {
        private String picture = "";
        public String Picture
        {
            get { return this.picture; }
            set
            {
                // Setting the same path again raises no notification.
                if (!picture.Equals(value))
                {
                    picture = value;
                    UpdateNotification();
                }
            }
        }

        public override Polygon Corners
        {
            set
            {
                // The four-corner check runs only in debug builds; release builds pass any polygon
                // to the base.
                Debug.Assert(value.Length == 4);
                base.Corners = value;
            }
        }

        public ImageElement() : base() { }
        public ImageElement(double width, double height, String picture) : base(width, height) { this.Picture = picture; }
        public ImageElement(Point3D position, double width, double height, String picture) : base(position, width, height) {this.Picture = picture;}

        protected override Material Texture()
        {
            DiffuseMaterial material = new DiffuseMaterial();

            ImageBrush brush = new ImageBrush();
            // The picture is resolved against the current working directory, so a relative path
            // such as "cursors\x.png" depends on where the process was started.
            string filename = System.Environment.CurrentDirectory+"\\"+this.Picture;
            try
            {
                brush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(filename));
            }
            catch (Exception)
            {
                throw new Exception("Picture does not exists: " + filename);
            }
            
            material.Brush = brush;

            return material;
        }

        public override Message ToMessage(string messageName)
        {
            Message msg = base.ToMessage(messageName);
            msg.AddField("picture", this.Picture);
            return msg;
        }
        public override void UpdateElement(Message msg)
        {
            // Writing the field directly bypasses the Picture setter, so a received picture raises
            // no UpdateNotification of its own.
            this.picture = msg.GetStringField("picture");
            base.UpdateElement(msg);
        }
    }
}
