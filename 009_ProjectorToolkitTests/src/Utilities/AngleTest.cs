using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Utilities;
namespace ProjectorToolkitTests.Utilities
{   
    /// <summary>
    ///This is a test class for AngleTest and is intended
    ///to contain all AngleTest Unit Tests
    ///</summary>
    [TestClass()]
    public class AngleTest
    {        
        /// <summary>
        ///A test for Angle Constructor
        ///</summary>
        [TestMethod()]
        public void AngleFromZeroDegreeShouldBeZeroRadian()
        {
            // Exact comparison is used because zero converts to zero with no rounding.
            Assert.AreEqual(0.0, Angle.FromDegrees(0.0).InRadians);
        }

        /// <summary>
        ///A test for Angle Constructor
        ///</summary>
        [TestMethod()]
        public void AngleFromZeroRadianShouldBeZeroDegree()
        {
            Assert.AreEqual(0.0, Angle.FromRadians(0.0).InDegrees);
        }

        /// <summary>
        ///A test for IsZero
        ///</summary>
        [TestMethod()]
        public void ShouldRecognizeZeroAngle()
        {
            // Even 0.1 degrees must count as non-zero.
            Assert.IsTrue(Angle.FromDegrees(0.1).IsNotZero);
            Assert.IsTrue(Angle.FromDegrees(0).IsZero);
        }

        /// <summary>
        ///A test for Normalize
        ///</summary>
        [TestMethod()]
        public void ShouldNormalizeAngle()
        {
            // Angles are wrapped into [0, 360): 360 and -360 both become 0.
            Assert.AreEqual(0.0, Angle.FromDegrees(360.0).InDegrees);
            Assert.AreEqual(0.0, Angle.FromDegrees(-360.0).InDegrees);
            // -45.5 + 360 = 314.5, so negative angles wrap upward.
            Assert.AreEqual(314.5, Angle.FromDegrees(-45.5).InDegrees);
            // 445.5 - 360 = 85.5, so angles past a full turn wrap down.
            Assert.AreEqual(85.5, Angle.FromDegrees(445.5).InDegrees);
        }
    }
}
