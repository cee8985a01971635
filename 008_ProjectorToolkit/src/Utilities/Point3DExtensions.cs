using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Utilities {
	public static class Point3DExtensions {
		/// <summary>
		/// Converts a Point3D into a Vector3D
		/// </summary>
		/// <returns>The converted Point3D</returns>
		public static Vector3D ToVector3D(this Point3D vector) {
			return new Vector3D(vector.X, vector.Y, vector.Z);
		}

		/// <summary>
		/// Calculates the distance between two points.
		/// </summary>
		/// <param name="p1">first point</param>
		/// <param name="p2">other point</param>
		/// <returns>the distance between the two points</returns>
		public static double DistanceTo(this Point3D p1, Point3D p2) {
			// Euclidean length, never negative. For example, (0,0,0) to (3,4,0) gives 5.
			return Point3D.Subtract(p1, p2).Length;
		}
	}
}
