using System;
using System.Windows.Media.Media3D;
using System.Windows;
using GroupLab.iNetwork;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Elements
{
  public class PerspectiveDisplay : AbstractDisplay
  {

    private Angle horizontalAngle;
    public Angle HorizontalAngle { get { return horizontalAngle; } }

    // cache fields to make calculations more efficient
    protected int centerPixelY;
    /// <summary>
    /// pixelStep is the tangent offset per pixel from the optical axis.
    /// </summary>
    protected double pixelStep;
    protected int halfResolutionX;
    protected int halfResolutionY;
    private Vector3D planeUp;
    private Vector3D planeRight;

    public PerspectiveDisplay()
      : base()
    {
    }

    public PerspectiveDisplay(int resolutionX, int resolutionY, Angle horizontalAngle)
      : base(resolutionX, resolutionY)
    {
      // Integer division: 768 rows give a centre of 384.
      Initialize(horizontalAngle, ResolutionY / 2);
    }

    /// <param name="centerPixelY">The Y-value of the horizontal center of the PerspectiveDisplay.</param>
    public PerspectiveDisplay(int resolutionX, int resolutionY, Angle horizontalAngle, int centerPixelY)
      : base(resolutionX, resolutionY)
    {
      Initialize(horizontalAngle, centerPixelY);
    }

    public void Initialize(Angle horizontalAngle, int centerPixelY)
    {
      this.horizontalAngle = horizontalAngle;
      this.centerPixelY = centerPixelY;
      halfResolutionX = (int)Math.Ceiling(ResolutionX / 2.0);
      halfResolutionY = (int)Math.Ceiling(ResolutionY / 2.0);
      // E.g. a 90 degree angle over 1024 columns: tan(45°) = 1, so pixelStep is 1/512 and column 0
      // lies 45 degrees left of Direction.
      pixelStep = Math.Tan(horizontalAngle.InRadians / 2.0) / halfResolutionX;
    }

    // Return a camera with the same rotation as this
    public override Camera Camera
    {
      get { return new PerspectiveCamera(Position, Direction, Up, HorizontalAngle.InDegrees); }
    }

    /// <summary>
    /// Needs Initialize first; with pixelStep still zero, no tilt is applied.
    /// </summary>
    public override void SetPose(Point3D position, Vector3D direction, Vector3D up)
    {
      this.planeUp = up;
      this.planeRight = Vector3D.CrossProduct(direction, up);
      // When centerPixelY differs from the image's middle row, Direction is tilted by that many
      // pixel steps and Up is rotated to match. planeUp and planeRight keep the untilted axes that
      // PixelDirection builds on.
      Vector3D off = pixelStep * (halfResolutionY - centerPixelY) * up;
      Vector3D newDirection = direction - off;
      newDirection.Normalize();
      direction.Normalize();
      Vector3D newUp = up.SameRotation(direction, newDirection);
      newUp.Normalize();
      base.SetPose(position, newDirection, newUp);
    }

    public override Vector3D PixelDirection(int x, int y)
    {
      Vector3D offX = pixelStep * (x - halfResolutionX) * this.planeRight;
      Vector3D offY = pixelStep * (y - halfResolutionY) * this.planeUp;
      // offY is subtracted because rows grow downward.
      Vector3D dir = Direction + offX - offY;
      dir.Normalize();
      return dir;
    }

    public override Point3D PixelOrigin(int x, int y)
    {
      return Position;
    }

    /// <summary>
    /// Maps the given point to a 2d pixel location
    /// </summary>
    /// <param name="point">The 3D point to map</param>
    /// <returns>A 2d screen coordinate of the pixel where the given point could be projected through</returns>
    public override Point ConvertToPixel(Point3D point)
    {
      // get the point's direction from this projector, scaled to one unit along Direction so its
      // offsets are tangents, the inverse of PixelDirection
      Vector3D direction = point - Position;
      direction /= Vector3D.DotProduct(direction, Direction);
      direction = direction - Direction;

      int pixelX = (int)Math.Round(Vector3D.DotProduct(direction, Right) / pixelStep + halfResolutionX);
      int pixelY = (int)Math.Round(Vector3D.DotProduct(direction, Up) / pixelStep + halfResolutionY);

      // Rows grow downward from halfResolutionY, as in PixelDirection.
      return new Point(pixelX, 2 * halfResolutionY - pixelY);
    }

    public override void UpdateElement(Message msg)
    {
      horizontalAngle = Angle.FromDegrees(msg.GetDoubleField("horizontal_angle"));
      planeRight = msg.GetVector3D("plane_right");
      planeUp = msg.GetVector3D("plane_up");
      base.UpdateElement(msg);
      // Runs after base.UpdateElement so the received resolution is used. centerPixelY isn't sent,
      // so receivers always use ResolutionY / 2.
      Initialize(horizontalAngle, ResolutionY/2);
    }

    public override Message ToMessage(string messageName)
    {
      Message message = base.ToMessage(messageName);
      message.AddField("horizontal_angle", horizontalAngle.InDegrees);
      message.Add("plane_right", planeRight);
      message.Add("plane_up", planeUp);
      return message;
    }
  }
}
