using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using ProjectorToolkit;
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;
using ProjectorToolkit.Relations;
namespace CalgaryMap {
    /// <summary>
    /// Displays a map on a multi-projector environment.
    /// </summary>
    public class Program {
        // distance at which to start displaying high res map
        private const int MAX_HIGH_RES_DISTANCE = 1000;

        // configuration of map tiles
        private const int ROW_TILE_COUNT = 8;
        private const int COL_TILE_COUNT = 8;
        private const int TILE_SIZE_X = 430;
        private const int TILE_SIZE_Y = 430;

        // rows and columns outside of display on each side;
        private const int ROWS_OUTSIDE_DISPLAY = 3;
        private const int COLS_OUTSIDE_DISPLAY = 3;

        private IEnvironment env;
        private List<String> highResTileNames;

        /// <summary>
        /// Main only creates the instance; the constructor builds and serves the world.
        /// </summary>
        static void Main(string[] args) {
            new Program();
        }

        /// <summary>
        /// Lays the map over the Smartboard: the low resolution map covers the whole grid, and
        /// each grid cell has a high resolution tile in front of it, hidden on both displays until
        /// the overlap handlers show the tiles on the second display.
        /// </summary>
        public Program() {
            env = new XmlEnvironment();
            highResTileNames = new List<String>();

            AbstractDisplay smartboard = (AbstractDisplay)env.World.Get("Smartboard");
            AbstractDisplay projector = (AbstractDisplay)env.World.Get("Projector");

            // The grid is centred on the Smartboard; the tiles lie one unit nearer the room than
            // the low resolution map.
            Point3D center = smartboard.Position - smartboard.Direction;
            env.World.Add(new ImageElement(center, COL_TILE_COUNT * TILE_SIZE_X, ROW_TILE_COUNT * TILE_SIZE_Y, "map\\low_res.jpg"));
            for (int row = 0; row < ROW_TILE_COUNT; row++) {
                for (int col = 0; col < COL_TILE_COUNT; col++) {
                    Point3D position = center - smartboard.Direction
                        + (col - (COL_TILE_COUNT - 1) / 2.0) * TILE_SIZE_X * smartboard.Right
                        - (row - (ROW_TILE_COUNT - 1) / 2.0) * TILE_SIZE_Y * smartboard.Up;
                    String name = "HighResTile_" + row + "_" + col;
                    env.World.Add(name, new ImageElement(position, TILE_SIZE_X, TILE_SIZE_Y, "map\\tile_" + row + "_" + col + ".jpg"));
                    highResTileNames.Add(name);
                    smartboard.HideElement(name);
                    projector.HideElement(name);
                }
            }

            OverlappingDisplaysRelation relation = new OverlappingDisplaysRelation(smartboard, projector);
            relation.OverlappingStarted += OverlappingCallback;
            relation.OverlappingMoved += OverlappingCallback;
            relation.OverlappingEnded += OverlappingEnd;
        }

        /// <summary>
        /// Blacks out one of two overlapping displays depending on the number of overlapping pixels
        /// and shows or hides the high resolution map tiles on the second display.
        /// </summary>
        private void OverlappingCallback(object sender, OverlappingDisplayRelationEventArgs e) {
            // hide the high res map if the first display overlaps at least as much as the second
            if (e.DisplayArgs1.NumberOfOverlappingPixels >= e.DisplayArgs2.NumberOfOverlappingPixels) {
                // remove blackout from first display and black out the second one
                e.Display1.RemoveBlackout(env.World.GetNameOf(e.Display2));
                // Level 1 is the same value the else branch uses for ratios of 0.8 and below.
                e.Display2.AddBlackout(env.World.GetNameOf(e.Display1),1);
                foreach (String tileName in highResTileNames) {
                    e.Display2.HideElement(tileName);
                }
            }
            else {
                // calculate blackout from the ratio of overlapping pixels
                double blackout = 1;
                // Ratio of the smaller overlap to the larger one. It is at most 1, and reaches 1
                // only when both displays report the same count.
                double ratio = Math.Min(e.DisplayArgs1.NumberOfOverlappingPixels,e.DisplayArgs2.NumberOfOverlappingPixels)/Math.Max(e.DisplayArgs1.NumberOfOverlappingPixels,e.DisplayArgs2.NumberOfOverlappingPixels);
                if (ratio > 0.8) {
                    // Blackout fades from full to none as the overlaps approach equality. For
                    // example, a ratio of 0.9 gives 0.5, a ratio of 1 gives 0, and a ratio of 0.8
                    // or below keeps 1.
                    blackout = (1-ratio)*5;
                }

                // remove blackout from other display and show high res map
                e.Display2.RemoveBlackout(env.World.GetNameOf(e.Display1));
                // Each blackout is keyed by the other display's name, so the matching
                // RemoveBlackout calls must use the same name to lift it.
                e.Display1.AddBlackout(env.World.GetNameOf(e.Display2), blackout);
                foreach (String tileName in highResTileNames) {
                    e.Display2.ShowElement(tileName);
                }
            }
        }

        /// <summary>
        /// Removes the blackout from both displays and hides the high res map
        /// </summary>
        private void OverlappingEnd(object sender, OverlappingDisplayRelationEventArgs e) {
            // Both directions are cleared because either display may hold the blackout, depending
            // on which branch ran last.
            e.Display1.RemoveBlackout(env.World.GetNameOf(e.Display2));
            e.Display2.RemoveBlackout(env.World.GetNameOf(e.Display1));
            foreach (String tileName in highResTileNames) {
                e.Display2.HideElement(tileName);
            }
        }
    }
}
