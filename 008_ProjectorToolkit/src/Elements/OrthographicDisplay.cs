using System;

using System.Windows;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Elements
{
  public class OrthographicDisplay : AbstractDisplay, IPositionable2D
  {

    /// <summary>
    /// Rays are parallel to Direction, so moving their origin back along it doesn't change where
    /// they land. It only makes rays begin in front of geometry lying near the display plane.
    /// </summary>
    private double RANGE_BEFORE_DISPLAY = 1000;  //Some arbitrary value so that the Orthographic Camera works properly

    private double width;
    /// <summary>
    /// The width of the display in world units
    /// </summary>
    public double Width { get { return width; } }
    /// <summary>
    /// The height of the display in world units
    /// </summary>
    public double Height { get { return width / AspectRatio; } }
    /// <summary>
    /// A Polygon 3D of the corners of the element.
    /// </summary>
    public Polygon Corners
    {
      get
      {
        // Corners are in the display's own 2D frame centred on Position, with +Y up: top-left,
        // bottom-left, bottom-right, top-right.
        return new Polygon(
          new Point(-Width / 2.0, Height / 2.0), new Point(-Width / 2.0, -Height / 2.0),
          new Point(Width / 2.0, -Height / 2.0), new Point(Width / 2.0, Height / 2.0));
      }
    }

    /// <summary>
    /// Constructs an OrthographicDisplay with no specified width, resolution, direction
    /// </summary>
    public OrthographicDisplay()
      : base()
    {
    }

    /// <summary>
    /// Constructs an OrthographicDisplay with the specified width and resolution
    /// </summary>
    /// <param name="width">The width of the display in world units</param>
    /// <param name="resolutionX">The width resolution of the display</param>
    /// <param name="resolutionY">The height resolution of the display</param>
    public OrthographicDisplay(double width, int resolutionX, int resolutionY)
      : base(resolutionX, resolutionY)
    {
      this.width = width;
    }

    /// <summary>
    /// Returns the camera associated with this display
    /// </summary>
    public override Camera Camera
    {
      get { return new OrthographicCamera(Position - RANGE_BEFORE_DISPLAY * Direction, Direction, Up, width); }
    }

    /// <summary>
    /// Returns the originating point of the given pixel, in world coordinates.
    /// </summary>
    /// <param name="x">The x-coordinate of the pixel</param>
    /// <param name="y">The y-coordinate of the pixel</param>
    /// <returns>The originating point of the given pixel, in world coordinates.</returns>
    public override Point3D PixelOrigin(int x, int y)
    {
      double halfResolutionX = Math.Floor(ResolutionX / 2.0);
      double halfResolutionY = Math.Floor(ResolutionY / 2.0);
      // Square pixels: one step covers both axes. E.g. width 2 over 1024 columns is about 0.00195
      // world units per pixel.
      double stepSize = width / ResolutionX;

      // The Up term is subtracted because pixel rows grow downward while Up points upward.
      return Position - RANGE_BEFORE_DISPLAY*Direction + stepSize * (x - halfResolutionX) * Right - stepSize * (y - halfResolutionY) * Up;
    }

    /// <summary>
    /// Returns the direction vector of the given pixel, in world coordinates.
    /// </summary>
    /// <param name="x">The x-coordinate of the pixel</param>
    /// <param name="y">The y-coordinate of the pixel</param>
    /// <returns>The direction vector of the given pixel, in world coordinates.</returns>
    public override Vector3D PixelDirection(int x, int y)
    {
      return Direction;
    }

    /// <summary>
    /// Maps the given point to this Projector's screen space
    /// </summary>
    /// <param name="point">The point to map</param>
    /// <returns>A 2d screen coordinate of the pixel where the given point could be projected through</returns>
    public override System.Windows.Point ConvertToPixel(Point3D point)
    {
      Vector3D vec = point - Position;
      double halfResolutionX = Math.Floor(ResolutionX / 2.0);
      double halfResolutionY = Math.Floor(ResolutionY / 2.0);
      double stepSize = width / ResolutionX;

      // The offset along Direction drops out of both dot products, so Position serves as the
      // origin here.
      int pixelX = (int)Math.Round(Vector3D.DotProduct(vec, Right) / stepSize + halfResolutionX);
      int pixelY = (int)Math.Round(Vector3D.DotProduct(vec, Up) / stepSize + halfResolutionY);

      // Flips the row around halfResolutionY so row 0 is the top, as in PixelOrigin. E.g.
      // Position itself on a 1024x768 display maps to (512, 384).
      return new System.Windows.Point(pixelX, 2 * halfResolutionY - pixelY);
    }

    /// <summary>
    /// Determines the intersection of the given ray with this Element.
    /// </summary>
    /// <param name="origin">The origin of the ray to check with.</param>
    /// <param name="direction">The direction of the ray to check with.</param>
    /// <returns>The point of intersection or null.</returns>
    public override Point3D? Intersection(Point3D origin, Vector3D direction)
    {
      // Only rays that hit the width-by-height rectangle around Position return a point.
      return new Polygon3D(Position, Direction, Corners).Intersection(origin, direction);
    }

    /// <summary>
    /// Updates this element with the fields of the given message.
    /// </summary>
    public override void UpdateElement(Message msg)
    {
      // The "width" key must match the one written in ToMessage.
      this.width = msg.GetDoubleField("width");
      base.UpdateElement(msg);
    }

    public override Message ToMessage(string messageName)
    {
      Message message = base.ToMessage(messageName);
      message.AddField("width", width);
      return message;
    }
  }
}
