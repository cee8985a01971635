using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Controller;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Network;
using ProjectorToolkit.Relations;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.World;
namespace ProjectorToolkitTests.World
{
    /// <summary>
    ///The world that 001_CalgaryMap builds from configuration.xml and serves on 127.0.0.1:12345.
    ///Only one world can exist in a process, so these tests share it.
    ///</summary>
    [TestClass()]
    public class ServedWorldTest
    {
        private ServerWorld world;
        private AbstractDisplay smartboard;
        private AbstractDisplay projector;
        /// <summary>
        /// The pointer's orientation: towards the wall, with Y up.
        /// </summary>
        private readonly Vector3D towardsWall = new Vector3D(0, 0, -1);
        private readonly Vector3D up = new Vector3D(0, 1, 0);

        [ClassInitialize()]
        public static void StartCalgaryMap(TestContext context)
        {
            new CalgaryMap.Program();
        }

        public ServedWorldTest()
        {
            world = ServerWorld.Instance;
            smartboard = (AbstractDisplay)world.Get("Smartboard");
            projector = (AbstractDisplay)world.Get("Projector");
        }

        [TestMethod()]
        public void MapTilesShouldStartHiddenAndOverlapShouldReachTheHandlers()
        {
            var tiles = world.ElementsNames.Where(name => name.StartsWith("HighResTile_")).ToList();
            Assert.AreEqual(64, tiles.Count);
            foreach (string tile in tiles)
            {
                Assert.IsTrue(smartboard.HiddenElements.Contains(tile));
                Assert.IsTrue(projector.HiddenElements.Contains(tile));
            }
            Assert.IsTrue(world.Elements.OfType<ImageElement>().Any(image => image.Picture == "map\\low_res.jpg"));

            // The displays overlap, so any update of one makes a handler black out one of them.
            projector.SetPose(projector.Position, projector.Direction, projector.Up);
            Assert.IsTrue(smartboard.Blackouts.ContainsKey("Projector") || projector.Blackouts.ContainsKey("Smartboard"));
        }

        [TestMethod()]
        public void WiiRemoteButtonShouldMoveThePointedElement()
        {
            // As 005 and 011 set it up: a move handler on button A, another handler on button B,
            // and a cursor.
            WiiRemoteElement wii = new WiiRemoteElement();
            new MoveHandler(wii.ButtonA);
            new OnLeashHandler(wii.ButtonB);
            CursorDB.Instance.Register(wii);
            AbstractElement tile = world.Get("HighResTile_3_4");
            Point3D start = tile.Position;

            wii.SetPose(new Point3D(start.X - 100, start.Y - 100, 500), towardsWall, up);
            wii.ButtonA.State = ButtonState.Pressed;
            // Button B reports Released while A is held; A's drag goes on.
            wii.ButtonB.State = ButtonState.Released;
            wii.SetPose(new Point3D(start.X, start.Y - 100, 500), towardsWall, up);
            wii.ButtonA.State = ButtonState.Released;

            // The grabbed point follows the pointer 100 to the right.
            Assert.AreEqual(start.X + 100, tile.Position.X, 0.001);
            Assert.AreEqual(start.Y, tile.Position.Y, 0.001);
        }

        [TestMethod()]
        public void ElementPositionedOnTheSmartboardShouldLieInFrontOfIt()
        {
            // As 006 places its sign: the projector must point at the sign before the Smartboard.
            ImageElement sign = new ImageElement(640, 480, @"images\1.jpeg");
            OrthographicDisplay board = (OrthographicDisplay)smartboard;
            sign.PositionOn(board, board.ResolutionX / 2, board.ResolutionY / 2);
            Assert.IsTrue(projector.Position.DistanceTo(sign.Intersection(projector).Value)
                < projector.Position.DistanceTo(smartboard.Intersection(projector).Value));
        }

        [TestMethod()]
        public void PointInFrontOfTheMapShouldBeVisibleFromTheProjector()
        {
            // Off the centre ray, in front of the map and the wall: nothing hides it.
            Point3D point = new Point3D(-250, 1050, -40);
            VisiblePointRelation relation = new VisiblePointRelation(projector, point);
            VisibilityRelationEventArgs args = null;
            relation.Visible += (sender, e) => args = e;
            relation.ChangePoint(point);
            Assert.IsNull(args.HidingElement);

            relation.ChangePoint(new Point3D(-2500, 1050, -40));
            Assert.AreEqual(RelationEventType.End, args.Type);
        }

        [TestMethod()]
        public void ClientConnectingAfterAFocusShouldLearnIt()
        {
            world.Focus(world.Get("HighResTile_0_0"));
            var received = new BlockingCollection<Message>();
            BufferClient client = new BufferClient(IPAddress.Loopback, 12345);
            client.MessageReceived += (sender, msg) => received.Add(msg);
            client.Buffering = false;
            try
            {
                Message msg;
                while (received.TryTake(out msg, 5000))
                    if (msg.Name == WorldMessageNames.Focus && msg.GetStringField("id") == "HighResTile_0_0")
                        return;
                Assert.Fail("The focus did not reach the client.");
            }
            finally
            {
                client.ShutDown();
            }
        }
    }
}
