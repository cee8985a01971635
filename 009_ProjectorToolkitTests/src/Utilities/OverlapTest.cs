using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using System.Windows.Media.Media3D;
namespace ProjectorToolkitTests.Utilities
{
    /// <summary>
    ///This is a test class for OverlapTest and is intended
    ///to contain all OverlapTest Unit Tests
    ///</summary>
    [TestClass()]
    public class OverlapTest
    {
        private readonly Vector3D up = new Vector3D(0, 1, 0);

        [TestMethod()]
        public void ElementsFacingEachOtherShouldOverlapByTheirSharedArea()
        {
            // Two 2 by 2 pictures in the plane z = 0, one unit apart on both axes, so a 1 by 1
            // square is shared. They face opposite ways, so their corners wind opposite ways.
            var front = new ImageElement(new Point3D(0, 0, 0), 2, 2, "front.png");
            front.SetOrientation(new Vector3D(0, 0, 1), up);
            var back = new ImageElement(new Point3D(1, 1, 0), 2, 2, "back.png");
            back.SetOrientation(new Vector3D(0, 0, -1), up);

            Assert.AreEqual(1, Overlap.Of(front, back).Area, 0.001);
        }
    }
}
