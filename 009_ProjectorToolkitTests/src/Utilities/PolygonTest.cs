/*
 * Tests Polygon's point containment, area, convexity, wrapping indexer and centroid against
 * hand-computed values. The constructor builds the same square and five-point shape for every
 * test. Exact point comparisons are used where the answer is a whole or half number, and a
 * tolerance is used elsewhere.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Utilities;
using System.Windows;
using System;
using System.Linq;
namespace ProjectorToolkitTests.Utilities
{
    /// <summary>
    ///This is a test class for PolygonTest and is intended
    ///to contain all PolygonTest Unit Tests
    ///</summary>
    [TestClass()]
    public class PolygonTest
    {
        /// <summary>
        /// Tolerance for the centroid, whose coordinates are repeating decimals.
        /// </summary>
        const double DELTA = 0.001;
        private Polygon rectangle;
        private Polygon irregular;

        public PolygonTest()
        {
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

        #region Contains test

        /// <summary>
        ///A test for Contains
        ///</summary>
        [TestMethod()]
        public void ShouldContainCorners()
        {
            // Corners lie on the boundary, so Contains must count boundary points as inside.
            Assert.IsTrue(this.rectangle.Contains(this.rectangle[0]));
            Assert.IsTrue(this.rectangle.Contains(this.rectangle[1]));
            Assert.IsTrue(this.rectangle.Contains(this.rectangle[2]));
            Assert.IsTrue(this.rectangle.Contains(this.rectangle[3]));
        }

        /// <summary>
        ///A test for Contains
        ///</summary>
        [TestMethod()]
        public void ShouldContainItself()
        {
            Assert.IsTrue(this.rectangle.Contains(this.rectangle));
        }

        #endregion

        #region Area test
        /// <summary>
        ///A test for Area
        ///</summary>
        [TestMethod()]
        public void PolygonShouldBeAbleToCalculateArea()
        {
            // The shoelace sum for the square is 242, half of which is 121; for the five-point
            // shape the terms -14, -25, 57, 67 and 35 add up to 120, giving 60.
            Assert.AreEqual(121, rectangle.Area, 0.1);
            Assert.AreEqual(60, irregular.Area, 0.1);
        }
        #endregion

        #region IsConvex test
        [TestMethod()]
        public void CheckIfPolygonIsConvex()
        {
            Assert.IsTrue(this.rectangle.IsConvex());
            // At (-1, 4) the edges turn clockwise (cross product -48), while at (6, 1) they turn
            // counterclockwise (54), so the shape is not convex.
            Assert.IsFalse(this.irregular.IsConvex());
            // The first three points lie on one line; the dent at (1, 1) must still be found.
            Assert.IsFalse(new Polygon(new Point(0, 0), new Point(1, 0), new Point(2, 0),
                                       new Point(2, 2), new Point(1, 1), new Point(0, 2)).IsConvex());
        }
        #endregion

        #region Points and Indexer test
        /// <summary>
        ///A test for Points and []
        ///</summary>
        [TestMethod()]
        public void IndexShouldCicleThroughPoints()
        {
            // Indices wrap modulo the point count of 4: -4 and 4 map to 0, and both 10 and -10 map
            // to 2.
            Assert.AreEqual<Point>(this.rectangle.Points[0], rectangle[-4]);
            Assert.AreEqual<Point>(this.rectangle.Points[0], rectangle[0]);
            Assert.AreEqual<Point>(this.rectangle.Points[0], rectangle[4]);
            Assert.AreEqual<Point>(this.rectangle.Points[1], rectangle[-3]);
            Assert.AreEqual<Point>(this.rectangle.Points[1], rectangle[1]);
            Assert.AreEqual<Point>(this.rectangle.Points[1], rectangle[5]);
            Assert.AreEqual<Point>(this.rectangle.Points[2], rectangle[10]);
            Assert.AreEqual<Point>(this.rectangle.Points[2], rectangle[-10]);
        }
        #endregion

        #region Centroid test
        /// <summary>
        ///A test for Centroid
        ///</summary>
        [TestMethod()]
        public void ShouldCalculateCentroid()
        {
            // The square's centre lies midway between -1 and 10 on both axes.
            Assert.AreEqual<Point>(new Point(4.5, 4.5), this.rectangle.Centroid());

            Point c = this.irregular.Centroid();
            // Centroid x is the sum 132 over six times the area, 360, about 0.3667; y is 1992 over
            // 360, about 5.5333.
            Assert.AreEqual(0.366, c.X, PolygonTest.DELTA);
            Assert.AreEqual(5.533, c.Y, PolygonTest.DELTA);
        }
        #endregion
    }
}
