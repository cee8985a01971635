/*
 * Builds a scene of four images at the corners of a square in the y=0 plane, each positioned
 * relative to a marker bound to the tracked object "Square". All setup runs in the constructor.
 */
using ProjectorToolkit;
using ProjectorToolkit.Elements;
using System.Windows.Media.Media3D;
namespace Relative_Virtual_Elements {
  class Program {
    static void Main(string[] args) {
      new Program();
    }

    private readonly double WIDTH  =  80.0;
    private readonly double HEIGHT =  60.0;

    private readonly Point3D[] POSITIONS = {
      new Point3D(-100.0, 0.0,  100.0), new Point3D(-100.0, 0.0, -100.0),
      new Point3D( 100.0, 0.0, -100.0), new Point3D( 100.0, 0.0,  100.0),
    };

    public Program() {
      IEnvironment environment = new XmlEnvironment();
      MarkerElement base_marker = new MarkerElement();
      environment.Tracker.BindToTrackedObject(base_marker, "Square");

      // idx runs 1 to 4 to match the file names 1.jpeg to 4.jpeg, and idx - 1 indexes POSITIONS
      // from 0 to 3.
      for (int idx = 1; idx <= 4; ++idx) {
        ImageElement image = new ImageElement(this.POSITIONS[idx - 1], WIDTH, HEIGHT, $"images\\{idx}.jpeg");
        // Keeps the position given to the constructor and sets only the orientation vectors.
        image.SetPose(image.Position, new Vector3D(0.0, 1.0, 0.0), new Vector3D(1.0, 0.0, 0.0));
        image.SetRelativeTo(base_marker);
        environment.World.Add(image);
      }
    }
  }
}
