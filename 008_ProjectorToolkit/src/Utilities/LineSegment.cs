/*
 * Tests whether two 2D line segments cross by solving their parametric forms, and returns the
 * crossing point through the ref argument.
 */
using System;
using System.Windows;

namespace ProjectorToolkit.Utilities
{
  class LineSegment
  {
    private Point _start;
    private Point _end;

    internal LineSegment(Point start, Point end)
    {
      _start = start;
      _end = end;
    }

    internal Point Start
    {
      get { return _start; }
    }

    internal Point End
    {
      get { return _end; }
    }

    internal bool IntersectWith(LineSegment segment, ref Point intersection)
    {

      double denominator, numerator, ua, ub;

      numerator = ((Start.Y - segment.Start.Y)
      * (segment.End.X - segment.Start.X))
      - ((Start.X - segment.Start.X)
      * (segment.End.Y - segment.Start.Y));

      denominator =
      (
      ((End.X - Start.X)
      * (segment.End.Y - segment.Start.Y))
      - (((End.Y - Start.Y)
      * (segment.End.X - segment.Start.X)))
      );


      // A near-zero denominator means the segments are parallel or collinear. This counts as no
      // intersection, even for overlapping collinear segments.
      if (Math.Abs(denominator) <= 0.0001)
      {
        return false;
      }

      ua = numerator / denominator;

      numerator = ((Start.Y - segment.Start.Y)
      * (End.X - Start.X))
      - ((Start.X - segment.Start.X)
      * (End.Y - Start.Y));

      ub = numerator / denominator;

      // ua and ub are the fractions along this segment and along the other, and both must lie
      // within 0..1. For example, ua of 0.5 is this segment's midpoint.
      if (ua < 0 || ua > 1 || ub < 0 || ub > 1) return false;

      intersection.X = Start.X + ua * (End.X - Start.X);
      intersection.Y = Start.Y + ua * (End.Y - Start.Y);

      return true;
    }
  }
}
