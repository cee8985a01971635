using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Controls;
namespace ProjectorToolkitTests.World
{
    /// <summary>
    ///This is a test class for WorldTest and is intended
    ///to contain all WorldTest Unit Tests
    ///</summary>
    [TestClass()]
    public class WorldTest
    {
        /// <summary>
        /// The goal of this test is to ProjectorElement can be sent over network and
        /// reconstructed in another machine
        /// </summary>
        [TestMethod()]
        public void TestImageElementShouldBeRecreated()
        {
            // Negative and non-unit coordinates make an accidental default position show up as a
            // mismatch.
            var pos= new Point3D(1, 2, -3);
            int width= 4;
            int height= 2;
            var pic= "http://media.example/picture_1280.png";
            var element = new ImageElement(pos, width, height, pic);
            // The element is turned into a message and rebuilt from it, the same path used when it
            // is sent to another machine.
            var message = element.ToMessage("a");
            // The cast throws if the rebuilt object is not an ImageElement, which fails the test
            // before any assert runs.
            var e = (ImageElement)AbstractElement.CreateElement(message, modelGroup);
            Assert.AreEqual(element.GetType(), e.GetType());
            Assert.AreEqual(element.Position, e.Position);
            Assert.AreEqual(element.Picture, e.Picture);
            // Corners are compared exactly, so any rounding introduced by the message format would
            // fail here.
            Assert.AreEqual(element.Corners.Length, e.Corners.Length);
            Assert.AreEqual(element.Corners[0], e.Corners[0]);
            Assert.AreEqual(element.Corners[1], e.Corners[1]);
            Assert.AreEqual(element.Corners[2], e.Corners[2]);
            Assert.AreEqual(element.Corners[3], e.Corners[3]);
        }

        /// <summary>
        /// A mouse pointer is sent as a plain element, which the receiver can build.
        /// </summary>
        [STATestMethod()]
        public void MouseElementShouldBeRecreated()
        {
            var mouse = new MouseElement(new UserControl(), new PerspectiveDisplay(1024, 768, ProjectorToolkit.Utilities.Angle.FromDegrees(45)));
            mouse.SetPosition(1, 2, -3);
            var e = AbstractElement.CreateElement(mouse.ToMessage("a"), modelGroup);
            Assert.AreEqual(mouse.Position, e.Position);
        }

        private Model3DGroup modelGroup = new Model3DGroup();
    }
}
