using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ProjectorToolkit.Utilities
{
    /// <summary>
    /// Class for representing polygons in Projector Toolkit.
    /// </summary>
    public class Polygon
    {
        /// <summary>
        /// Constructor for Projector Toolkit Polygon.
        /// </summary>
        /// <param name="points">The points of the to be constructed polygon.</param>
        public Polygon(params Point[] points)
        {
            // The array is kept by reference, not copied, so later changes to the caller's array
            // show through this polygon.
            _pts = points;
        }

        /// <summary>
        /// The length of this polygon.
        /// </summary>
        public int Length
        {
            get
            {
                return _pts.Length;
            }
        }

        /// <summary>
        /// The points of this polygon.
        /// </summary>
        public virtual Point[] Points
        {
            get
            {
                return _pts;
            }
            set
            {
                _pts = value;
            }
        }

        /// <summary>
        /// The area of this polygon.
        /// </summary>
        public double Area
        {
            get
            {
                double area = 0;

                // Shoelace sum over every edge, wrapping the last point back to the first; the
                // sign follows winding order, so the result can be negative. Example:
                // (0,0),(2,0),(2,1),(0,1) gives 0.5 * (0 + 2 + 2 + 0) = 2.
                for (int i = 0; i < _pts.Length; i++)
                {
                    area += (_pts[i % _pts.Length].X * _pts[(i + 1) % _pts.Length].Y - _pts[(i + 1) % _pts.Length].X * _pts[i % _pts.Length].Y);
                }

                area *= .5;

                return area;
            }
        }

        /// <summary>
        /// Gets the bounding box of this polygon.
        /// </summary>
        public Rect BoundingBox
        {
            get
            {
                // Seeded from the first point, so an empty point array throws here.
                double furthestLeft = Points[0].X, furthestUp = Points[0].Y, furthestRight = Points[0].X, furthestDown = Points[0].Y;

                for (int i = 0; i < Points.Length; i++)
                {
                    double x = Points[i].X;

                    furthestLeft = Math.Min(furthestLeft, x);
                    furthestRight = Math.Max(furthestRight, x);

                    double y = Points[i].Y;

                    furthestUp = Math.Min(furthestUp, y);
                    furthestDown = Math.Max(furthestDown, y);
                }

                return new Rect(furthestLeft, furthestUp, furthestRight - furthestLeft, furthestDown - furthestUp);
            }
        }

        /// <summary>
        /// Is the point within this polygon.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>Truth value of this polygon containing the point.</returns>
        public bool Contains(Point point)
        {
            return Contains(point.X, point.Y);
        }

        /// <summary>
        /// Intersection point is within this polygon.
        /// </summary>
        /// <param name="x">X coordinate of the point.</param>
        /// <param name="y">Y coordinate of the point.</param>
        /// <returns>Truth value of this polygon containing the point.</returns>
        public bool Contains(double x, double y)
        {
            // if we don't have 3 points we don't have shape :)
            if (Points.Length <= 2 || !BoundingBox.Contains(new Point(x, y)))
                return false;

            // Test if we have a point that is equal to the target point.
            foreach (Point point in Points)
            {
                // A point equal to a vertex counts as inside, even where the ray count alone would
                // not say so.
                if (Double.Equals(point.X, x) && Double.Equals(point.Y, y))
                    return true;
            }

            // Count the edges crossed by a horizontal ray running from the point to the right.
            int intersectCount = 0;

            // Start with the closing edge from the last point to the first, so every edge is
            // visited once.
            double x1 = Points[Points.Length - 1].X;
            double y1 = Points[Points.Length - 1].Y;

            for (int i = 0; i < Points.Length; i++)
            {
                // get the specified polygon line as two points
                double x2 = Points[i].X;
                double y2 = Points[i].Y;

                // horizontal lines are never crossed
                if (y2 != y1)
                {
                    double a;
                    bool leftOfEdgeEnd;

                    // a is the smaller x value of the edge
                    if (x2 < x1)
                    {
                        leftOfEdgeEnd = x < x1;
                        a = x2;
                    }
                    else
                    {
                        leftOfEdgeEnd = x < x2;
                        a = x1;
                    }

                    if (leftOfEdgeEnd)
                    {
                        bool withinEdge;
                        double horizontal, vertical;

                        // the vertical coordinate of the point has to be in the range of the edge
                        if (y2 < y1)
                        {
                            // The half-open y range counts a vertex shared by two edges only once,
                            // which keeps the parity right.
                            withinEdge = y >= y2 && y < y1;
                            horizontal = x - x2;  // compute rel X length to the vertex with the smaller y
                            vertical = y - y2; // ... same for y
                        }
                        else
                        {
                            withinEdge = y >= y1 && y < y2;
                            horizontal = x - x1;  // compute rel X length to the vertex with the smaller y
                            vertical = y - y1; // ... same for y
                        }

                        // count intersect if we are on the left of the edge
                        if (withinEdge && (x < a || horizontal < vertical / (y1 - y2) * (x1 - x2)))
                        {
                            intersectCount++;
                        }
                    }
                }

                // Make next...

                x1 = x2;
                y1 = y2;
            }

            // odd number of intersects mean we are inside, otherwise outside
            return (intersectCount & 1) != 0;
        }

        /// <summary>
        /// Does this polygon contain the other polygon.
        /// </summary>
        /// <param name="polygon">The other polygon.</param>
        /// <returns>Truth value of this polygon containing the other points of the points of the other polygon.</returns>
        public bool Contains(Polygon polygon)
        {
            // Contains if all the points are inside.
            foreach (Point pt in polygon.Points)
            {
                // Only vertices are tested, so edges of the other polygon may still leave this
                // one.
                if (!Contains(pt))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Helper method to create lines separating each point in the polygon.
        /// </summary>
        /// <returns>List of line segments which comprise this polygon.</returns>
        internal List<LineSegment> GenerateLineSegments()
        {
            List<LineSegment> segments = new List<LineSegment>();

            // Consecutive points give n - 1 segments, then the closing segment from the last point
            // back to the first is added.
            for (int x = 0; x < Points.Length - 1; x++)
            {
                segments.Add(new LineSegment(this[x], this[x + 1]));
            }

            segments.Add(new LineSegment(this[Points.Length - 1], this[0]));

            return segments;
        }

        /// <summary>
        /// Find the intersection of two polygons.
        /// </summary>
        /// <param name="polygon">The polygon this one shall intersect with.</param>
        /// <returns>List of Polygons that are the result of the intersection. Function returns null if no intersection exists.</returns>
        public List<Polygon> IntersectWith(Polygon polygon)
        {
            // A quick bounding box reject; null is returned here, while Clip returns an empty list
            // when nothing overlaps.
            if (polygon == null || !BoundingBox.IntersectsWith(polygon.BoundingBox))
                return null;

            // Argument order matters: the other polygon is the clip polygon and this one the
            // subject.
            List<Polygon> intersection = PolygonClipper.Clip(polygon, this);

            return intersection;
        }

        /// <summary>
        /// Z component of these points.
        /// </summary>
        /// <param name="p1">First point.</param>
        /// <param name="p2">Second point.</param>
        /// <param name="p3">Third point.</param>
        /// <returns>Z component between the three points (at least first ans second).</returns>
        private double ZComponent(Point p1, Point p2, Point p3)
        {
            double z;

            double v1_x = p2.X - p1.X;
            double v1_y = p2.Y - p1.Y;
            double v2_x = p3.X - p2.X;
            double v2_y = p3.Y - p2.Y;

            // The z part of the cross product of the two consecutive edge vectors; its sign gives
            // the turn direction at p2.
            z = v1_x * v2_y - v1_y * v2_x;

            return z;
        }

        /// <summary>
        /// Are these two decimals are both non-negative or both non-positive.
        /// </summary>
        /// <param name="d1">The first decimal.</param>
        /// <param name="d2">The second decimal.</param>
        /// <returns>Truth value of these decimlas are of the same sign.</returns>
        private bool SameSign(double d1, double d2)
        {
            // Zero counts as both signs, so collinear points never break convexity.
            return (d1 <= 0 && d2 <= 0) || (d1 >= 0 && d2 >= 0);
        }

        /// <summary>
        /// Is this polygon convex.
        /// </summary>
        /// <returns>Truth value of this polygon is convex.</returns>
        public bool IsConvex()
        {
            double cross = ZComponent(this[0], this[1], this[2]);

            // Indices past Length wrap through the indexer, so each turn, including those across
            // the closing edge, is compared against the first turn that is not straight.
            for (int i = 1; i <= Length + 2; i++)
            {
                double update = ZComponent(this[i], this[i + 1], this[i + 2]);
                if (cross == 0)
                    cross = update;

                if (!SameSign(cross, update))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the centroid of this polygon.
        /// </summary>
        /// <returns>Centroid of this polygon.</returns>
        public Point Centroid()
        {
            // Divides by six times the signed area; a zero area gives an infinite or NaN centroid.
            double constant = 1 / (6 * Area);
            double Cx = 0, Cy = 0;

            for (int i = 0; i < Length; i++)
            {
                // this[i + 1] wraps to point 0 on the last pass, closing the polygon.
                double crossProduct = this[i].X * this[i + 1].Y - this[i + 1].X * this[i].Y;

                Cx += (this[i].X + this[i + 1].X) * crossProduct;
                Cy += (this[i].Y + this[i + 1].Y) * crossProduct;
            }

            return new Point(Cx * constant, Cy * constant);
        }

        /// <summary>
        /// Normalizes indeces for accessing points of this polygon.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Normalized index.</returns>
        private int NormalizeIndex(int index)
        {
            // Brings any index into 0 to Length - 1, from either side. Example: with Length 4,
            // index 5 gives 1 and index -1 gives 3.
            while (index >= Points.Length)
                index -= Points.Length;

            while (-index >= Points.Length)
                index += Points.Length;

            // With Length 0, an index of 0 or above never leaves the first loop.
            return index < 0 ? Points.Length + index : index;
        }

        /// <summary>
        /// Get the point at the specified index.
        /// </summary>
        /// <param name="index">The specified index to get.</param>
        /// <returns>Point at the specified index.</returns>
        public Point this[int index]
        {
            get
            {
                return _pts[NormalizeIndex(index)];
            }
            internal set
            {
                _pts[NormalizeIndex(index)] = value;
            }
        }

        /// <summary>
        /// Does this polygon have exactly the same points of another.
        /// </summary>
        /// <param name="polygon">The polygon to check.</param>
        /// <returns>Truth value of whether two polygons are identically same.</returns>
        public bool IsSame(Polygon polygon)
        {
            // Compares points as sets, ignoring order and start point; duplicated points can make
            // two different polygons compare the same.
            if (polygon == null || polygon.Length != Length)
                return false;

            // For each of both sets of points to see if the same exist in the other.
            for (int i = 0; i < Length; i++)
            {
                bool equal = false;

                for (int j = 0; j < Length; j++)
                {
                    // Exact equality of doubles, with no tolerance.
                    if (this[i] == polygon[j])
                    {
                        equal = true;
                        break;
                    }
                }

                if (!equal)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A string representation of this polygon.
        /// </summary>
        /// <returns>A string representation of this polygon.</returns>
        public override string ToString()
        {
            string ret = "";

            if (_pts != null && _pts.Length > 0)
            {
                ret += ("Polygon [" + _pts.Length + "]: ");

                for (int i = 0; i < _pts.Length; i++)
                {
                    ret += "\n\tPoint #" + i + ": {" + _pts[i].X + ", " + _pts[i].Y + "}";
                }
            }
            else
                ret += "Polygon [EMPTY]";

            return ret;
        }

        /// <summary>
        /// Private class for defining the points of this polygon.
        /// </summary>
        private Point[] _pts;

        /// <summary>
        /// Class for clipping polygons.
        /// </summary>
        internal class PolygonClipper
        {
            /// <summary>
            /// Linked list to represent a polygon.
            /// </summary>
            private class PolygonPoint
            {
                /// <summary>
                /// Constructor for this class.
                /// </summary>
                /// <param name="point">The point this class will represent.</param>
                internal PolygonPoint(Point point)
                {
                    _point = point;
                    _next = null;

                    _intersection = false;
                    _visited = false;
                    _id = -1;
                    _inbound = false;
                }

                /// <summary>
                /// The point this class represents.
                /// </summary>
                internal Point Point
                {
                    get
                    {
                        return _point;
                    }
                    set
                    {
                        _point = value;
                    }
                }

                /// <summary>
                /// The next polygon point in the sequence.
                /// </summary>
                internal PolygonPoint Next
                {
                    get
                    {
                        return _next;
                    }
                    set
                    {
                        _next = value;
                    }
                }

                /// <summary>
                /// Is this point an intersection.
                /// </summary>
                internal bool IsIntersection
                {
                    get
                    {
                        return _intersection;
                    }
                    set
                    {
                        _intersection = value;
                    }
                }

                /// <summary>
                /// Is this point visited.
                /// </summary>
                internal bool IsVisited
                {
                    get
                    {
                        return _visited;
                    }
                    set
                    {
                        _visited = value;
                    }
                }

                /// <summary>
                /// The ID of this point.
                /// </summary>
                internal int Id
                {
                    get
                    {
                        return _id;
                    }
                    set
                    {
                        _id = value;
                    }
                }

                /// <summary>
                /// Is this point inbound.
                /// </summary>
                internal bool IsInbound
                {
                    get
                    {
                        return _inbound;
                    }
                    set
                    {
                        _inbound = value;
                    }
                }

                // Attributes:
                private Point _point;
                private PolygonPoint _next;

                private bool _intersection;
                private bool _visited;
                private int _id;
                private bool _inbound;
            }

            /// <summary>
            /// Picks the first unvisited intersection where the subject edge enters the clip
            /// polygon; each result polygon is traced starting from one of these.
            /// </summary>
            private static PolygonPoint FindEnteringIntersection(List<PolygonPoint> subjectPoints)
            {
                for (int y = 0; y < subjectPoints.Count; y++)
                {
                    if (!subjectPoints[y].IsIntersection || subjectPoints[y].IsVisited)
                        continue;

                    if (subjectPoints[y].IsInbound)
                    {
                        return subjectPoints[y];
                    }
                }

                return null;
            }

            /// <summary>
            /// Segment-segment intersection in parametric form; ua and ub are the positions along
            /// each segment, from 0 to 1.
            /// </summary>
            private static bool IntersectLines(Point start1, Point end1, Point start2, Point end2, ref Point intersection)
            {
                double denominator, ua, ub;

                ua = (start1.Y - start2.Y) * (end2.X - start2.X) - (start1.X - start2.X) * (end2.Y - start2.Y);
                denominator = (end1.X - start1.X) * (end2.Y - start2.Y) - (end1.Y - start1.Y) * (end2.X - start2.X);

                // Parallel or nearly parallel segments are treated as not meeting.
                if (Math.Abs(denominator) <= 0.0001f)
                    return false;

                ua /= denominator;

                ub = (start1.Y - start2.Y) * (end1.X - start1.X) - (start1.X - start2.X) * (end1.Y - start1.Y);

                ub /= denominator;

                // Both parameters must be in [0, 1], so the crossing lies within both segments and
                // not only on their lines.
                if (ua < 0 || ua > 1 || ub < 0 || ub > 1)
                    return false;

                intersection.X = start1.X + ua * (end1.X - start1.X);
                intersection.Y = start1.Y + ua * (end1.Y - start1.Y);

                return true;
            }

            /// <summary>
            /// Inserts the intersection between start and end in order of distance from start, so
            /// several intersections on one edge stay sorted along it; Next links are rewired to
            /// match the list order.
            /// </summary>
            private static void InsertIntersection(List<PolygonPoint> list, PolygonPoint intersectionPt, int start, int end)
            {
                double dstToInter = Math.Sqrt(Math.Pow(list[start].Point.X - intersectionPt.Point.X, 2) + Math.Pow(list[start].Point.Y - intersectionPt.Point.Y, 2));
                int position = -1;
                double checkingLength;

                // When end is before start, the edge is the closing one that wraps past the end of
                // the list, so the search runs to the list's end.
                if (end > start)
                {
                    position = end;

                    for (int i = start + 1; i < end; i++)
                    {
                        checkingLength = Math.Sqrt(Math.Pow(list[start].Point.X - list[i].Point.X, 2) + Math.Pow(list[start].Point.Y - list[i].Point.Y, 2));

                        if (checkingLength > dstToInter)
                        {
                            position = i;
                            break;
                        }
                    }
                }
                else
                {
                    position = start + 1;

                    bool found = false;

                    for (int i = start + 1; i < list.Count; i++)
                    {
                        checkingLength = Math.Sqrt(Math.Pow(list[start].Point.X - list[i].Point.X, 2) + Math.Pow(list[start].Point.Y - list[i].Point.Y, 2));

                        if (checkingLength > dstToInter)
                        {
                            position = i;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        position = list.Count;
                    }
                }

                // Appending at the end makes the new point the last one, so its Next wraps to the
                // first.
                if (position == list.Count)
                {
                    list[list.Count - 1].Next = intersectionPt;

                    intersectionPt.Next = list[0];

                    list.Add(intersectionPt);
                }
                else
                {
                    list[position - 1].Next = intersectionPt;

                    intersectionPt.Next = list[position];

                    list.Insert(position, intersectionPt);
                }
            }

            /// <summary>
            /// Dot of the subject edge with the clip edge turned by 90 degrees; a positive value
            /// marks the subject edge as entering. This relies on the clip polygon's winding order.
            /// </summary>
            private static bool IsInbound(Point a, Point b, Point c, Point d)
            {
                Point ab = new Point(b.X - a.X, b.Y - a.Y);
                Point cd = new Point(d.X - c.X, d.Y - c.Y);

                cd = new Point(-cd.Y, cd.X);

                double dot = cd.X * ab.X + cd.Y * ab.Y;

                if (dot > 0)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Finds the intersections between two sequential lists of connected points.
            /// </summary>
            /// <param name="subjectPolygon">Points of the subject polygon.</param>
            /// <param name="clipPolygon">Points of the clip polygon.</param>
            private static void FindIntersections(List<PolygonPoint> subjectPolygon, List<PolygonPoint> clipPolygon)
            {
                int id = 0;

                for (int i = 0; i < subjectPolygon.Count; i++)
                {
                    // Only original vertices start edges; intersections already inserted are
                    // skipped, and the walk to the next original vertex gives the full geometric
                    // edge.
                    if (subjectPolygon[i].IsIntersection)
                        continue;

                    PolygonPoint nextPt = subjectPolygon[i].Next;

                    while (nextPt.IsIntersection)
                        nextPt = nextPt.Next;

                    for (int j = 0; j < clipPolygon.Count; j++)
                    {
                        if (clipPolygon[j].IsIntersection)
                            continue;

                        PolygonPoint edgeNextPt = clipPolygon[j].Next;

                        while (edgeNextPt.IsIntersection)
                            edgeNextPt = edgeNextPt.Next;

                        Point interSectionPt = new Point(0, 0);

                        //  
                        // i is subject polygon point, nextPt ist geometrically next point
                        // 
                        // o is clip polygon, edgeNext is geometrically next point
                        //
                        bool doesIntersect = IntersectLines(subjectPolygon[i].Point, nextPt.Point, clipPolygon[j].Point, edgeNextPt.Point, ref interSectionPt);

                        if (doesIntersect)
                        {
                            // Each crossing is given one node per list, sharing one id, so the
                            // trace can jump between the two lists.
                            PolygonPoint intersectionPoint = new PolygonPoint(interSectionPt);
                            PolygonPoint intersectionPointEdge = new PolygonPoint(interSectionPt);

                            intersectionPoint.Id = id;
                            intersectionPointEdge.Id = id;

                            bool inbound = IsInbound(subjectPolygon[i].Point, nextPt.Point, clipPolygon[j].Point, edgeNextPt.Point);

                            intersectionPoint.IsInbound = inbound;
                            intersectionPointEdge.IsInbound = inbound;

                            id++;

                            intersectionPoint.IsIntersection = true;
                            intersectionPointEdge.IsIntersection = true;

                            InsertIntersection(clipPolygon, intersectionPoint, clipPolygon.IndexOf(clipPolygon[j]), clipPolygon.IndexOf(edgeNextPt));
                            InsertIntersection(subjectPolygon, intersectionPointEdge, subjectPolygon.IndexOf(subjectPolygon[i]), subjectPolygon.IndexOf(nextPt));
                        }
                    }
                }

                return;
            }

            /// <summary>
            /// Builds a circular linked list over the polygon's points; an empty polygon throws at
            /// the closing link.
            /// </summary>
            private static List<PolygonPoint> GetPolygonPoints(Polygon polygon)
            {
                List<PolygonPoint> list = new List<PolygonPoint>();

                int count = polygon.Points.Length;

                for (int x = 0; x < count; x++)
                {
                    PolygonPoint point = new PolygonPoint(polygon.Points[x]);

                    list.Add(point);

                    if (x != 0)
                    {
                        list[x - 1].Next = point;
                    }
                }

                list[count - 1].Next = list[0];

                return list;
            }

            private static PolygonPoint GetIntersectionForId(int id, List<PolygonPoint> points)
            {
                for (int x = 0; x < points.Count; x++)
                {
                    if (points[x].Id == id)
                    {
                        return points[x];
                    }
                }

                return null;
            }

            internal static List<Polygon> Clip(Polygon clipPolygon, Polygon subjectPolygon)
            {
                List<Polygon> polys = new List<Polygon>();

                List<PolygonPoint> clip = GetPolygonPoints(clipPolygon);

                List<PolygonPoint> subj = GetPolygonPoints(subjectPolygon);

                FindIntersections(subj, clip);

                PolygonPoint enteringIntersection = FindEnteringIntersection(subj);

                while (enteringIntersection != null)
                {
                    List<PolygonPoint> currentList = new List<PolygonPoint>();

                    enteringIntersection.IsVisited = true;

                    // Both copies of the start intersection are marked visited, so the trace stops
                    // when it comes back to it.
                    GetIntersectionForId(enteringIntersection.Id, clip).IsVisited = true;

                    currentList.Add(enteringIntersection);

                    List<PolygonPoint> polygonFollowing = subj;

                    PolygonPoint next = enteringIntersection.Next;

                    while (!next.IsVisited)
                    {
                        currentList.Add(next);

                        // At each intersection the trace jumps to the matching node in the other
                        // polygon and goes on from there.
                        if (next.IsIntersection)
                        {
                            next.IsVisited = true;

                            if (polygonFollowing.Equals(subj))
                            {
                                polygonFollowing = (clip);
                                next = (GetIntersectionForId(next.Id, clip));
                            }
                            else
                            {
                                polygonFollowing = (subj);
                                next = (GetIntersectionForId(next.Id, subj));
                            }

                            next.IsVisited = true;

                            next = (next.Next);
                        }
                        else
                        {
                            next = (next.Next);
                        }
                    }

                    Point[] arr = new Point[currentList.Count];

                    for (int j = 0; j < currentList.Count; j++)
                    {
                        arr[j] = currentList[j].Point;
                    }

                    polys.Add(new Polygon(arr));

                    enteringIntersection = FindEnteringIntersection(subj);
                }

                // With no crossings, either polygon may lie wholly inside the other; the inner one
                // is returned as a copy, or nothing if they are apart.
                if (polys.Count == 0)
                {
                    bool answer = true;

                    for (int i = 0; i < subjectPolygon.Points.Length; i++)
                    {
                        if (!clipPolygon.Contains(subjectPolygon[i]))
                        {
                            answer = false;
                            break;
                        }
                    }

                    if (!answer)
                    {
                        answer = true;

                        for (int i = 0; i < clipPolygon.Points.Length; i++)
                        {
                            if (!subjectPolygon.Contains(clipPolygon[i]))
                            {
                                answer = false;
                                break;
                            }
                        }

                        if (answer)
                        {
                            Point[] p = new Point[clipPolygon.Points.Length];

                            for (int x = 0; x < clipPolygon.Points.Length; x++)
                            {
                                p[x] = clipPolygon.Points[x];
                            }

                            polys.Add(new Polygon(p));
                        }
                    }
                    else
                    {
                        Point[] p = new Point[subjectPolygon.Points.Length];

                        for (int x = 0; x < subjectPolygon.Points.Length; x++)
                        {
                            p[x] = subjectPolygon.Points[x];
                        }

                        polys.Add(new Polygon(p));
                    }
                }

                return polys;
            }

        }

    }
}
