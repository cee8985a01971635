/*
 * Tests the Point3D rotation extensions about the x, y and z axes and about an axis through any
 * point, plus Vector3D.SameRotation. Rotated coordinates are checked against expected values
 * within DELTA, and the arbitrary-axis version is also checked against the basic axis rotations.
 * One group of tests confirms that each call leaves its input point as it was. MSTest builds a new
 * instance for each test, so every test starts from the same point, axis and angle.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;
namespace ProjectorToolkitTests
{
    /// <summary>
    ///This is a test class for Vector3DExtensionsTest and is intended
    ///to contain all Vector3DExtensionsTest Unit Tests
    ///</summary>
    [TestClass()]
    public class Vector3DExtensionsTest
    {
        const double DELTA = 0.001;
        Point3D axisPoint;
        Vector3D axisDirection;
        /// <summary>
        /// Shared by all rotations; cos 33.3° ≈ 0.8358 and sin 33.3° ≈ 0.5490 give the expected
        /// coordinates below.
        /// </summary>
        readonly Angle ANGLE = Angle.FromDegrees(33.3);
        /// <summary>
        /// Built from the same literals as input, so any change to input after a rotation call
        /// shows up as a mismatch.
        /// </summary>
        Point3D inputCopy;
        Point3D input;
        public Vector3DExtensionsTest()
        {
            input = new Point3D(10.1, 3, 5);
            inputCopy = new Point3D(10.1, 3, 5);
            // Axis point and direction for the arbitrary-axis tests; the direction is passed as
            // given, not scaled to unit length.
            axisPoint = new Point3D(13.4, 4.4, -43.1);
            axisDirection = new Vector3D(3.3, -4.2, 9.1);
        }

        /// <summary>
        /// Tolerant comparison for rotated results, whose expected values are given to four
        /// decimals.
        /// </summary>
        public void Point3DAreEqual(Point3D p1, Point3D p2)
        {
            Assert.AreEqual(p1.X, p2.X, DELTA);
            Assert.AreEqual(p1.Y, p2.Y, DELTA);
            Assert.AreEqual(p1.Z, p2.Z, DELTA);
        }

        /// <summary>
        ///A test for RotationAroundXAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundXAxisShouldNotChangeInput()
        {
            Point3D actual = input.RotationAroundXAxis(this.ANGLE);
            // Exact comparison with the copy: the result is not checked here, only that input
            // still holds its starting coordinates after the call.
            Assert.AreEqual<Point3D>(this.inputCopy, this.input);
        }

        /// <summary>
        ///A test for RotationAroundYAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundYAxisShouldNotChangeInput()
        {
            Point3D actual = input.RotationAroundYAxis(this.ANGLE);
            Assert.AreEqual<Point3D>(this.inputCopy, this.input);
        }

        /// <summary>
        ///A test for RotationAroundZAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundZAxisShouldNotChangeInput()
        {
            Point3D actual = input.RotationAroundZAxis(this.ANGLE);
            Assert.AreEqual<Point3D>(this.inputCopy, this.input);
        }

        /// <summary>
        ///A test for RotationAroundArbitraryAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundArbitraryAxisShouldNotChangeInput()
        {
            Point3D actual = input.RotationAroundArbitraryAxis(axisPoint, axisDirection, this.ANGLE);
            Assert.AreEqual<Point3D>(this.inputCopy, this.input);
        }

        /// <summary>
        ///A test for RotationAroundXAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundXAxisShouldWork()
        {
            Point3D actual = this.input.RotationAroundXAxis(this.ANGLE);
            // x stays the same; y = 3·0.8358 − 5·0.5490 ≈ −0.2377 and z = 3·0.5490 + 5·0.8358 ≈
            // 5.8261.
            Point3DAreEqual(new Point3D(10.1, -0.2377, 5.8261), actual);
        }

        /// <summary>
        ///A test for RotationAroundYAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundYAxisShouldWork()
        {
            Point3D actual = this.input.RotationAroundYAxis(this.ANGLE);
            // y stays the same; x = 10.1·0.8358 + 5·0.5490 ≈ 11.1868 and z = −10.1·0.5490 +
            // 5·0.8358 ≈ −1.3661.
            Point3DAreEqual(new Point3D(11.1868, 3, -1.3661), actual);
        }

        /// <summary>
        ///A test for RotationAroundZAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundZAxisShouldWork()
        {
            Point3D actual = this.input.RotationAroundZAxis(this.ANGLE);
            // z stays the same; x = 10.1·0.8358 − 3·0.5490 ≈ 6.7946 and y = 10.1·0.5490 + 3·0.8358
            // ≈ 8.0526.
            Point3DAreEqual(new Point3D(6.7946, 8.0526, 5), actual);
        }

        /// <summary>
        ///A test for RotationAroundArbitraryAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundArbitraryAxisShouldWorkLikeBasicAxisRotations()
        {
            // An axis through the origin along a unit basis vector must give the same point as the
            // matching single-axis rotation.
            Point3D actual = this.input.RotationAroundArbitraryAxis(
                new Point3D(0, 0, 0), new Vector3D(1, 0, 0), this.ANGLE);
            Point3D expected = this.input.RotationAroundXAxis(this.ANGLE);
            Point3DAreEqual(actual, expected);

            actual = this.input.RotationAroundArbitraryAxis(
                new Point3D(0, 0, 0), new Vector3D(0, 1, 0), this.ANGLE);
            expected = this.input.RotationAroundYAxis(this.ANGLE);
            Point3DAreEqual(actual, expected);

            actual = this.input.RotationAroundArbitraryAxis(
                new Point3D(0, 0, 0), new Vector3D(0, 0, 1), this.ANGLE);
            expected = this.input.RotationAroundZAxis(this.ANGLE);
            Point3DAreEqual(actual, expected);
        }

        /// <summary>
        ///A test for RotationAroundArbitraryAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundArbitraryAxisThroughOriginShouldWork()
        {
            // The axis passes through the origin but is tilted, so no basic rotation applies and
            // the expected point is a fixed reference value.
            Point3D actual = this.input.RotationAroundArbitraryAxis(
                new Point3D(0, 0, 0), this.axisDirection, this.ANGLE);
            Point3DAreEqual(new Point3D(6.2508, 6.0209, 7.7901), actual);
        }

        /// <summary>
        ///A test for RotationAroundArbitraryAxis
        ///</summary>
        [TestMethod()]
        public void RotationAroundArbitraryAxisShouldWork()
        {
            Point3D actual = this.input.RotationAroundArbitraryAxis(
                this.axisPoint, this.axisDirection, this.ANGLE);
            Point3DAreEqual(new Point3D(2.8991, -9.2716, 1.9475), actual);
        }

        /// <summary>
        ///A test for SameRotation
        ///</summary>
        [TestMethod()]
        public void SameRotationOntoItselfShouldNotChangeTheVector()
        {
            // Normalized, (0.1, 0.2, -1) has a dot product with itself just below 1.
            Vector3D direction = new Vector3D(0.1, 0.2, -1);
            Vector3D up = new Vector3D(0, 1, 0);
            // Exact Vector3D equality, so mapping a direction onto itself must leave up untouched
            // to the last bit, not just close to it.
            Assert.AreEqual(up, up.SameRotation(direction, direction));
        }
    }
}
