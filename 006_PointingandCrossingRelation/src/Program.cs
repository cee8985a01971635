/*
 * Builds a scene from the XML environment and reacts to the projector's relation to one centred
 * image. While the projector points at the image, it shows a second picture, then the first again.
 * Each crossing adds the shared "crossed" element and starts a 3-second one-shot timer. Later
 * crossings restart that countdown. The timer callback removes the element, so `crossed` and
 * `timer` are shared state guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ProjectorToolkit;
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
using ProjectorToolkit.World;
using ProjectorToolkit.Relations;

namespace Pointing_and_CrossingRelation
{
    class Program
    {
        IEnvironment env;
        /// <summary>
        /// One instance is reused for every crossing, and it also serves as the lock object.
        /// </summary>
        ImageElement crossed = new ImageElement(new Point3D(0, 1100, -198), 200.0, 80.0, @"images\crossed.png");

        Timer timer;

        static void Main(string[] args)
        {
            new Program();
        }

        public Program()
        {
            env = new XmlEnvironment();
            OrthographicDisplay smartboard = (OrthographicDisplay)env.World.Get("Smartboard");

            ImageElement sign1 = new ImageElement(640, 480, @"images\1.jpeg");
            // Centres the image by using half the display's resolution on each axis.
            sign1.PositionOn(smartboard, smartboard.ResolutionX / 2, smartboard.ResolutionY / 2);
            env.World.Add(sign1);

            //holt die Referenz auf das Projektorobjekt aus der XML-Datei
            AbstractElement projector = env.World.Get("Projector");

            //erzeugt die Beziehung zwischen projektor und sign1
            PointingRelation po = new PointingRelation(projector, sign1);
            //verknüpft die Ereignisse pointingStart und pointingEnd
            po.PointingStarted += new PointingRelation.PointingRelationEventHandler(pointingStart);
            po.PointingEnded += new PointingRelation.PointingRelationEventHandler(pointingEnd);

            CrossingRelation cr = new CrossingRelation(projector, sign1, 1);
            cr.Cutted += new CrossingRelation.CrossingRelationEventHandler(Cutted);

            env.CursorDB.Register(projector);
        }

        void Cutted(object sender, CrossingRelationEventArgs e)
        {
            // The timer fires on a thread-pool thread, so both methods take the same lock.
            lock (crossed)
            {
                // A null timer means the crossed image is not currently in the world.
                if (timer == null)
                {
                    env.World.Add(crossed);
                    timer = new Timer(RemoveCutting, crossed, 3000, 0);
                }
                else
                    timer.Change(3000, 0);
            }
        }

        void RemoveCutting(object state)
        {
            lock (crossed)
            {
                timer.Dispose();
                env.World.Remove((AbstractElement)state);
                // Clearing the field lets the next crossing add the image again.
                timer = null;
            }
        }


        void pointingStart(Object sender, PointingRelationEventArgs e)
        {
            ((ImageElement)e.Target).Picture = @"images\2.jpeg";
        }

        void pointingEnd(Object sender, PointingRelationEventArgs e)
        {

            ((ImageElement)e.Target).Picture = @"images\1.jpeg";
        }
    }
}
