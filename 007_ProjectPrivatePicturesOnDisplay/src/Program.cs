/*
 * Builds a scene from an XML environment: a background map that the projector blacks out, and four
 * pictures that the smartboard blacks out. Each picture is tied to the projector by an overlap
 * relation. A picture is added to the world once the projector covers more than half of it, and
 * removed when the overlap ends. The shared env field is set in the constructor before any handler
 * can use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectorToolkit;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Relations;
using ProjectorToolkit.World;

namespace Project_Private_Pictures_On_Display
{
    class Program
    {
        private const double WIDTH = 160.0;
        private const double HEIGHT = 120.0;
        private const double Z = -59.0;

        IEnvironment env = null;

        static void Main(string[] args)
        {
            new Program();
        }


        /// <summary>
        /// The pictures lie on the plane z = -59 and are not added to the world here; they enter it
        /// only through ActiveOverlapping.
        /// </summary>
        List<ImageElement> images = new List<ImageElement>()
        {
            new ImageElement(new Point3D(-400.0, 1400.0, Z), WIDTH, HEIGHT, "images\\1.jpeg"),
            new ImageElement(new Point3D(200.0, 1400.0, Z), WIDTH, HEIGHT, "images\\2.jpeg"),
            new ImageElement(new Point3D(0.0, 1600.0, Z), WIDTH, HEIGHT, "images\\3.jpeg"),
            new ImageElement(new Point3D(-200.0, 1100.0, Z), WIDTH, HEIGHT, "images\\4.jpeg")
        };

        public Program()
        {
            env = new XmlEnvironment();

            AbstractDisplay smartboard = (AbstractDisplay)env.World.Get("Smartboard");
            AbstractDisplay projector = (AbstractDisplay)env.World.Get("Projector");

            // The map sits at z = -60, one unit further from the projector's z = 1000 position
            // than the pictures.
            ImageElement background = new ImageElement(new Point3D(0.0, 1400.0, Z - 1.0), 1920.0, 1200.0, "images\\map.jpeg");
            env.World.Add("Background", background);
            projector.AddBlackout("Background", 1.0);

            foreach (ImageElement im in images)
            {
                // The blackout is keyed by Picture, the same name ActiveOverlapping uses when it
                // adds the element.
                smartboard.AddBlackout(im.Picture, 1.0);
                OverlappingDisplayElementRelation overlapping = new OverlappingDisplayElementRelation(projector, im);
                overlapping.OverlappingStarted += new OverlappingDisplayElementRelation.OverlappingElementEventHandler(ActiveOverlapping);
                overlapping.OverlappingMoved += new OverlappingDisplayElementRelation.OverlappingElementEventHandler(ActiveOverlapping);
                overlapping.OverlappingEnded += new OverlappingDisplayElementRelation.OverlappingElementEventHandler(NoOverlapping);
            }

            projector.SetPose(new Point3D(0.0, 1200.0, 1000.0), new Vector3D(0.0, 0.0, -1.0), new Vector3D(0.0, 1.0, 0.0));
        }

        private void ActiveOverlapping(Object sender, OverlappingElementRelationEventArgs e)
        {
            ImageElement ie = (ImageElement)e.Element;
            // Coverage of 0.4 adds nothing, while 0.6 adds the picture; the Contains check stops
            // repeated move events from adding it twice.
            if (e.ElementArgs.Percentage > 0.5 && !env.World.Contains(ie))
                env.World.Add(ie.Picture, ie);
        }

        private void NoOverlapping(Object sender, OverlappingElementRelationEventArgs e)
        {
            env.World.Remove(e.Element);
        }
    }
}
