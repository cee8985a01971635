/*
 * Builds a picture viewer: four images are stacked on the display named Smartboard, and three
 * buttons around it delete, step back or step forward through them. A Wii remote tracked as
 * MarkerA and registered as a cursor clicks the buttons with its A button, and the Index setter
 * focuses the current image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using ProjectorToolkit;
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;
using ProjectorToolkit.Controller;

namespace Picture_Viewer_with_External_Buttons
{
    class Program
    {
        static void Main(string[] args)
        {
            new Program();
        }

        private IEnvironment env;
        /// <summary>
        /// Thickness of each button strip; CONTROL_SIZE / 2 is integer division, so 200 gives an
        /// offset of 100.
        /// </summary>
        private readonly int CONTROL_SIZE = 200;

        private List<ImageElement> images;
        private int index = 0;

        public Program ()
        {
            env = new XmlEnvironment();
            images = new List<ImageElement>();

            OrthographicDisplay smartboard = (OrthographicDisplay)env.World.Get("Smartboard");

            for (int i = 1; i <= 4; i++)
            {
                ImageElement image = new ImageElement(smartboard.Position, smartboard.Width,
                    smartboard.Height, @"images\" + i + ".jpeg");
                images.Add(image);
                env.World.Add(image);
            }

            // Each button centre is moved from the display centre by half the display plus half
            // the strip, so it sits against one edge: point1 below, point2 left, point3 right.
            Point3D point1 = new Point3D(smartboard.Position.X,
                smartboard.Position.Y - smartboard.Height / 2 - CONTROL_SIZE / 2, smartboard.Position.Z);
            Point3D point2 = new Point3D(
                smartboard.Position.X - smartboard.Width / 2 - CONTROL_SIZE / 2,
                                            smartboard.Position.Y, smartboard.Position.Z);
            Point3D point3 = new Point3D(
                smartboard.Position.X + smartboard.Width / 2 + CONTROL_SIZE / 2,
                                            smartboard.Position.Y, smartboard.Position.Z);

            env.World.Add(new ButtonElement(point1, smartboard.Width, CONTROL_SIZE, @"images\trash.jpeg", Delete));
            env.World.Add(new ButtonElement(point2, CONTROL_SIZE, smartboard.Height, @"images\previous.png", Previous));
            env.World.Add(new ButtonElement(point3, CONTROL_SIZE, smartboard.Height, @"images\next.png", Next));

            WiiRemoteElement wii = new WiiRemoteElement();

            new ClickHandler(wii.ButtonA);

            env.Tracker.BindToTrackedObject(wii, "MarkerA");
            env.CursorDB.Register(wii);

            // Going through the setter focuses the first image.
            Index = 0;
        }

        private void Previous(ButtonElement element)
        {
            if (images.Count == 0)
                return;
            // Adding Count first keeps the value non-negative: with 4 images at index 0, (0 + 4 -
            // 1) % 4 = 3.
            Index = (index + images.Count - 1) % images.Count;
        }

        private void Next(ButtonElement element)
        {
            if (images.Count == 0)
                return;
            Index = (index + 1) % images.Count;
        }

        private void Delete(ButtonElement element)
        {
            if (images.Count == 0)
                return;
            // Removing before moving back means Previous works on the shortened list: deleting
            // index 2 of 4 gives (2 + 3 - 1) % 3 = 1.
            env.World.Remove(images.ElementAt(index));
            images.Remove(images.ElementAt(index));
            Previous(element);
        }

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                if (images.Count > 0)
                    ServerWorld.Instance.Focus(images.ElementAt(index));
            }
        }

    }
}
