using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;
using System.Windows;
namespace ProjectorToolkitTests.World
{
    /// <summary>
    ///This is a test class for ProjectorTest and is intended
    ///to contain all ProjectorTest Unit Tests
    ///</summary>
    [TestClass()]
    public class ProjectorTest
    {
        private PerspectiveDisplay projector;
        private Model3DGroup modelGroup= new Model3DGroup();

        public ProjectorTest()
        {
            // A 1024 by 768 display with a 45 degree view angle.
            this.projector = new PerspectiveDisplay(1024, 768, Angle.FromDegrees(45));
            // Placed at (0, -1, 4), looking along -Z with +Y up, the same convention the marker
            // tests use.
            this.projector.SetPose(new Point3D(0, -1, 4), new Vector3D(0, 0, -1), new Vector3D(0, 1, 0));
        }

        #region Intersection test

        /// <summary>
        ///A test for IntersectWithLine
        ///</summary>
        [TestMethod()]
        public void IntersectionShouldBeConvertableToPixels()
        {
            // Where a pixel's ray meets the plane z = 0, the point converts back to that pixel: at
            // the centre, in the corners and off both axes.
            Plane plane = new Plane(new Point3D(0, 0, 0), new Vector3D(0, 0, 1));
            foreach (var pixel in new[] { new Point(512, 384), new Point(0, 0), new Point(1023, 767), new Point(100, 700) })
            {
                Point3D? hit = plane.Intersection(projector.PixelOrigin(pixel), projector.PixelDirection(pixel));
                Assert.AreEqual(pixel, projector.ConvertToPixel(hit.Value));
            }
        }

        #endregion
    }
}
