/*
 * Builds a fixed scene and an input device when the constructor runs, which Main triggers by
 * creating a Program. Twelve same-size images are placed at set points on one plane. A Wii remote
 * element gets one handler per button, is bound to the tracked object "MarkerA" and is registered
 * with the environment's cursor database.
 */
using ProjectorToolkit;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Controller;

namespace Pictures_on_Extended_Canvas {
    internal class Program {
        /// <summary>
        /// Every image uses these, so all twelve are 320 by 240.
        /// </summary>
        const double WIDTH = 320, HEIGHT = 240;
        /// <summary>
        /// Shared depth, so every image lies in the plane z = -60.
        /// </summary>
        public const double Z = -60;
        
        static void Main(string[] args) {
            new Program();
        }

        public Program() {
            IEnvironment env = new XmlEnvironment();
            // Each of the four files appears three times at different x, y spots; y always falls
            // between 1200 and 1600.
            env.World.Add(new ImageElement(new Point3D(-200, 1400, Z), WIDTH, HEIGHT, @"images\1.jpeg"));
            env.World.Add(new ImageElement(new Point3D(100, 1400, Z), WIDTH, HEIGHT, @"images\2.jpeg"));
            env.World.Add(new ImageElement(new Point3D(0, 1600, Z), WIDTH, HEIGHT, @"images\3.jpeg"));
            env.World.Add(new ImageElement(new Point3D(-100, 1200, Z), WIDTH, HEIGHT, @"images\4.jpeg"));
            env.World.Add(new ImageElement(new Point3D(-1200, 1400, Z), WIDTH, HEIGHT, @"images\1.jpeg"));
            env.World.Add(new ImageElement(new Point3D(1100, 1400, Z), WIDTH, HEIGHT, @"images\2.jpeg"));
            env.World.Add(new ImageElement(new Point3D(10, 1600, Z), WIDTH, HEIGHT, @"images\3.jpeg"));
            env.World.Add(new ImageElement(new Point3D(-1100, 1200, Z), WIDTH, HEIGHT, @"images\4.jpeg"));
            env.World.Add(new ImageElement(new Point3D(1200, 1400, Z), WIDTH, HEIGHT, @"images\1.jpeg"));
            env.World.Add(new ImageElement(new Point3D(2100, 1400, Z), WIDTH, HEIGHT, @"images\2.jpeg"));
            env.World.Add(new ImageElement(new Point3D(20, 1600, Z), WIDTH, HEIGHT, @"images\3.jpeg"));
            env.World.Add(new ImageElement(new Point3D(1100, 1200, Z), WIDTH, HEIGHT, @"images\4.jpeg"));
            var wii = new WiiRemoteElement();
            // The handlers are not kept in variables; each takes a different remote button.
            new MoveHandler(wii.ButtonA);
            new DirectManipulationHandler(wii.Button1);
            new OnLeashHandler(wii.Button2);
            // Ties the remote to the tracker entry named "MarkerA".
            env.Tracker.BindToTrackedObject(wii, "MarkerA");
            env.CursorDB.Register(wii);
        }
    }
}
