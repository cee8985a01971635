/*
 * Tests that PolygonHelper.ChangeDirection reverses the order of a polygon's points, and that
 * applying it twice restores the original order. The constructor builds a square and a five-point
 * shape that each test reads. The two public helpers carry no TestMethod attribute, so MSTest runs
 * them only when a test calls them.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Utilities;
using System.Windows;
namespace ProjectorToolkitTests.Utilities
{
    /// <summary>
    ///This is a test class for PolygonHelperTest and is intended
    ///to contain all PolygonHelperTest Unit Tests
    ///</summary>
    [TestClass()]
    public class PolygonHelperTest
    {
        private Polygon rectangle;
        private Polygon irregular;

        public PolygonHelperTest()
        {
            // Corners (10, 10), (-1, 10), (-1, -1), (10, -1): an 11 by 11 square given
            // counterclockwise.
            rectangle = new Polygon(new Point[] { new Point(10, 10), 
                                                new Point(-1, 10),  
                                                new Point(-1, -1), 
                                                new Point(10, -1) });
            irregular = new Polygon(new Point[] { new Point(-3, -2),
                                                new Point(-1, 4),
                                                new Point(6, 1),
                                                new Point(3, 10),
                                                new Point(-4, 9)});
        }

        [TestMethod()]
        public void ShouldChangePolygonDirection()
        {
            CheckReversed(this.rectangle, PolygonHelper.ChangeDirection(this.rectangle));
            CheckReversed(this.irregular, PolygonHelper.ChangeDirection(this.irregular));
        }

        [TestMethod()]
        public void ChangeDirectionShouldBeReversible()
        {
            AreExactSame(this.rectangle, PolygonHelper.ChangeDirection(PolygonHelper.ChangeDirection(this.rectangle)));
            AreExactSame(this.irregular, PolygonHelper.ChangeDirection(PolygonHelper.ChangeDirection(this.irregular)));
        }

        public void CheckReversed(Polygon polygon, Polygon reversed)
        {
            // Lengths are checked first because the Polygon indexer wraps indices around, so a
            // mismatched length would raise no error in the loop.
            Assert.AreEqual(polygon.Length, reversed.Length);
            for (int i = 0; i < polygon.Length; i++)
            {
                // Point i must match the mirrored index: with four points, 0 pairs with 3 and 1
                // pairs with 2.
                Assert.AreEqual(polygon[i], reversed[reversed.Length - 1 - i]);
            }
        }

        public void AreExactSame(Polygon polygon1, Polygon polygon2)
        {
            Assert.AreEqual(polygon1.Length, polygon2.Length);
            for (int i = 0; i < polygon1.Length; i++)
            {
                Assert.AreEqual(polygon1[i], polygon2[i]);
            }
        }
    }
}
