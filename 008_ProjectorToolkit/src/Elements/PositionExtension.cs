/*
 * Places a RelativeElement on a wall or on an orthographic display. A 2D point is turned into a 3D
 * position through a Plane built from the surface's position and direction. The result is shifted
 * by Offset along the surface normal and passed to SetPose.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.Relations;

namespace ProjectorToolkit.Elements
{
	public static class PositionExtension
	{
		/// <summary>
		/// One unit along the given unit vector, so the element lies just in front of the plane it
		/// is placed on, as the programs place their tiles and pictures.
		/// </summary>
		static Vector3D Offset(Vector3D vector)
		{
			return vector;
		}
		
		/// <summary>
		/// The element takes the wall's direction and up as its own.
		/// </summary>
		public static void PositionOn(this RelativeElement element, WallElement wall, Point point)
		{
			Plane plane = new Plane(wall.Position, wall.Direction);
			Point3D position = plane.AbsoluteCoordinateFor (point);
			Vector3D offset  = Offset(plane.Normal);
			element.SetPose(position + offset, wall.Direction, wall.Up);
		}
		
		public static void PositionOn(this RelativeElement element, WallElement wall, double x, double y)
		{
			PositionOn(element, wall, new Point(x, y));
		}
		
		/// <summary>
		/// Fractional pixel coordinates are truncated by the int cast, so 10.7 becomes 10.
		/// </summary>
		public static void PositionOn(this RelativeElement element, OrthographicDisplay display, Point pixel)
		{
			PositionOn(element, display, (int) pixel.X, (int) pixel.Y);
		}
		
		/// <summary>
		/// Pixels are measured from the display's centre with y flipped so it grows upward. With a
		/// resolution of 1920×1080, pixel (960,540) maps to (0,0), and pixel (0,0) maps to
		/// (-960·unit, 540·unit). The element faces opposite the display's direction.
		/// </summary>
		public static void PositionOn(this RelativeElement element, OrthographicDisplay display, int xPixel, int yPixel)
		{
			double unit = display.Width / display.ResolutionX;
			Plane plane = new Plane(display.Position, display.Direction);
			Point displayPosition = new Point((xPixel - display.ResolutionX/2) * unit,
			                                  -(yPixel - display.ResolutionY/2) * unit);
			Point3D position      = plane.AbsoluteCoordinateFor (displayPosition);
			Vector3D offset       = Offset(-display.Direction);
			element.SetPose(position + offset, -display.Direction, display.Up);
		}
	}
}
