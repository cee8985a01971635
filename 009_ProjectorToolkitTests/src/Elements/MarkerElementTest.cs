/*
 * Unit tests for MarkerElement that set a pose with SetPosition, SetOrientation or SetPose, then
 * check Position, Direction and Up. Each test builds its own element, so no state passes between
 * tests. Rotated vectors are compared component by component within a tolerance, while positions
 * are compared exactly.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;
namespace ProjectorToolkitTests.Elements
{
    /// <summary>
    ///This is a test class for MarkerElementTest and is intended
    ///to contain all MarkerElementTest Unit Tests
    ///</summary>
    [TestClass()]
    public class MarkerElementTest
    {
        /// <summary>
        /// Tolerance for comparing rotated unit vectors, where sine and cosine rounding leaves tiny
        /// residues instead of clean zeros and ones.
        /// </summary>
        const double DELTA = 0.001;

        /// <summary>
        /// Compares each axis separately, since Vector3D equality is exact and would fail on a
        /// residue such as 1e-16.
        /// </summary>
        private void CheckVector(Vector3D expected, Vector3D actual, double delta = DELTA)
        {
            Assert.AreEqual(expected.X, actual.X, delta);
            Assert.AreEqual(expected.Y, actual.Y, delta);
            Assert.AreEqual(expected.Z, actual.Z, delta);
            
        }

        /// <summary>
        ///A test for SetPosition
        ///</summary>
        [TestMethod()]
        public void ShouldResetPosition()
        {
            MarkerElement target = new MarkerElement();
            target.SetPosition(0, 0, 0);
            Assert.AreEqual<Point3D>(new Point3D(0, 0, 0), target.Position);
            target.SetPosition(1, 2, -3);
            Assert.AreEqual<Point3D>(new Point3D(1, 2, -3), target.Position);
        }

        [TestMethod()]
        public void Reorientate360ShouldDoNothing()
        {
            MarkerElement target = new MarkerElement();
            target.SetOrientation(new Vector3D(0, 0, -1), new Vector3D(0, 1, 0));

            target.Rotate(new Vector3D(0, 1, 0), Angle.FromDegrees(360));
            CheckVector(new Vector3D(0, 0, -1), target.Direction, DELTA);
            CheckVector(new Vector3D(0, 1, 0), target.Up, DELTA);
        }

        [TestMethod()]
        public void Reorientate180ShouldWork()
        {
            MarkerElement target = new MarkerElement();
            target.SetOrientation(new Vector3D(0, 0, -1), new Vector3D(0, 1, 0));

            // Half a turn about y flips (0, 0, -1) to (0, 0, 1); up lies on the axis and stays
            // put.
            target.Rotate(new Vector3D(0, 1, 0), Angle.FromDegrees(180));
            CheckVector(new Vector3D(0, 0, 1), target.Direction, DELTA);
            CheckVector(new Vector3D(0, 1, 0), target.Up, DELTA);
        }

        [TestMethod()]
        public void ReorientateAwayFromOriginShouldTurnOnlyTheOrientation()
        {
            MarkerElement target = new MarkerElement();
            target.SetPose(new Point3D(10, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));

            // Direction and up turn about an axis through the origin, wherever the marker is.
            target.Rotate(new Vector3D(0, 1, 0), Angle.FromDegrees(90));
            // By the right-hand rule, 90 degrees about y takes z to x, so (0, 0, 1) becomes (1, 0,
            // 0).
            CheckVector(new Vector3D(1, 0, 0), target.Direction, DELTA);
            CheckVector(new Vector3D(0, 1, 0), target.Up, DELTA);
            // Exact comparison: Rotate must leave the position untouched, not merely close to
            // where it was.
            Assert.AreEqual<Point3D>(new Point3D(10, 0, 0), target.Position);
        }
    }
}
