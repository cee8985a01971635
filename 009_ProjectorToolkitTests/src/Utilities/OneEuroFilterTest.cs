using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Utilities;
namespace ProjectorToolkitTests.Utilities
{
    /// <summary>
    ///This is a test class for OneEuroFilterTest and is intended
    ///to contain all OneEuroFilterTest Unit Tests
    ///</summary>
    [TestClass()]
    public class OneEuroFilterTest
    {
        /// <summary>
        /// Twenty samples of 0, 10 ms apart, then one of 1.
        /// </summary>
        private double AfterStep(double beta)
        {
            OneEuroFilter filter = new OneEuroFilter(1.0, beta);
            for (int i = 0; i < 20; i++)
                filter.Filter(0, 10);
            return filter.Filter(1, 10);
        }

        [TestMethod()]
        public void ConstantSignalShouldStayConstant()
        {
            OneEuroFilter filter = new OneEuroFilter(1.0, 1.0);
            // The fourth sample comes in the same millisecond as the third.
            for (int i = 0; i < 20; i++)
                Assert.AreEqual(5.0, filter.Filter(5.0, (i == 3) ? 0 : 10), 1e-9);
        }

        [TestMethod()]
        public void StepShouldBeFollowedFasterWithLargerBeta()
        {
            double slow = AfterStep(0.0);
            double fast = AfterStep(1.0);
            Assert.IsTrue(0 < slow && slow < 1, "slow: " + slow);
            Assert.IsTrue(slow < fast && fast < 1, "fast: " + fast);
        }
    }
}
