/*
 * Shows a detailed map image across two overlapping displays and hides the overlap on one of them.
 * The constructor loads the environment, then subscribes to overlap events between the displays
 * named "Smartboard" and "Projector". Start and move events apply a blackout, and end events clear
 * it.
 */
using System;
using System.Linq;

using System.Windows.Media.Media3D;

using ProjectorToolkit;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Relations;

namespace Map_with_Dynamic_Resolution_in_Overlappings
{
    class Program
    {
        private IEnvironment env = null;

        static void Main(string[] args)
        {
            new Program();
        }

        public Program()
        {

            env = new XmlEnvironment();
            
            env.World.Add(new ImageElement(new Point3D(0, 1400, -60), 3000, 3000, "map\\map_detailed.jpg"));

            // Both names must exist in the environment's world, because the results are cast
            // directly to AbstractDisplay.
            OverlappingDisplaysRelation relation = new OverlappingDisplaysRelation((AbstractDisplay)env.World.Get("Smartboard"), (AbstractDisplay)env.World.Get("Projector"));
            relation.OverlappingStarted += new OverlappingDisplaysRelation.OverlappingDisplayEventHandler(OverlappingCallback);
            relation.OverlappingMoved += new OverlappingDisplaysRelation.OverlappingDisplayEventHandler(OverlappingCallback);
            relation.OverlappingEnded += new OverlappingDisplaysRelation.OverlappingDisplayEventHandler(OverlappingEnd);
        }

        private void OverlappingCallback(object sender, OverlappingDisplayRelationEventArgs e)
        {
            // When the first display covers at least as many overlapping pixels as the second, the
            // second display is blacked out fully there.
            if (e.DisplayArgs1.NumberOfOverlappingPixels >= e.DisplayArgs2.NumberOfOverlappingPixels)
            {
                e.Display1.RemoveBlackout(env.World.GetNameOf(e.Display2));
                e.Display2.AddBlackout(env.World.GetNameOf(e.Display1), 1);
            }
            else
            {
                double strength = 1;
                // In this branch the second display's count is larger, so it is the divisor and is
                // positive.
                double ratio = Math.Min(e.DisplayArgs1.NumberOfOverlappingPixels, e.DisplayArgs2.NumberOfOverlappingPixels) / Math.Max(e.DisplayArgs1.NumberOfOverlappingPixels, e.DisplayArgs2.NumberOfOverlappingPixels);
                // If the ratio is above 0.8, the strength is reduced, so a ratio of 0.9 gives 0.5.
                // Otherwise the strength stays 1.
                if (ratio > 0.8)
                    strength = (1 - ratio) * 5;
                e.Display2.RemoveBlackout(env.World.GetNameOf(e.Display1));
                e.Display1.AddBlackout(env.World.GetNameOf(e.Display2), strength);
            }

        }
        /// <summary>
        /// Clears the blackout in both directions, because either display may hold one from the
        /// last callback.
        /// </summary>
        private void OverlappingEnd(object sender, OverlappingDisplayRelationEventArgs e)
        {
            e.Display1.RemoveBlackout(env.World.GetNameOf(e.Display2));
            e.Display2.RemoveBlackout(env.World.GetNameOf(e.Display1));
        }
    }
}
