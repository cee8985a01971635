using System;
using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Utilities {
	public static class Vector3DExtensions {

		/// <summary>
		/// Converts a Vector3D into a Point3D
		/// </summary>
		/// <returns>The converted Vector3D</returns>
		public static Point3D ToPoint3D(this Vector3D vector) {
			return new Point3D(vector.X, vector.Y, vector.Z);
		}

		/// <summary>
		/// Applies to vector the turn that takes oldVector onto newVector, about their cross
		/// product. The parameters are struct copies, so normalizing them leaves the caller's
		/// values unchanged.
		/// </summary>
		public static Vector3D SameRotation(this Vector3D vector, Vector3D oldVector, Vector3D newVector) {
			oldVector.Normalize();
			newVector.Normalize();
			Vector3D rotAxis = Vector3D.CrossProduct(oldVector, newVector);
			// Nothing turned: there is no axis, and the rounded angle need not be zero.
			if (rotAxis.LengthSquared == 0 && Vector3D.DotProduct(oldVector, newVector) > 0)
				return vector;
			Angle angle = Angle.Between(oldVector, newVector);

			// Rotates about an axis through the origin, so this is a pure direction rotation.
			return RotationAroundArbitraryAxis(vector, new Point3D(0, 0, 0), rotAxis, angle);
		}

		/// <summary>
		/// Rotates vector arbitrarily around the specified axis
		/// </summary>
		/// <remarks>
		/// Graph3D, Functions&3DTransformations (page 21)
		/// </remarks>
		/// <param name="vector">The Vector3D to rotate</param>
		/// <param name="axisPoint">A point specifying the axis</param>
		/// <param name="axisDirection">The direction of the axis</param>
		/// <param name="angle">The angle of the rotation</param>
		/// <returns>The rotated Vector3D</returns>
		public static Vector3D RotationAroundArbitraryAxis(this Vector3D vector, Point3D axisPoint, Vector3D axisDirection, Angle angle) {
			// The vector is treated as a point and rotated about the axis line through axisPoint.
			Point3D p = RotationAroundArbitraryAxis(new Point3D(vector.X, vector.Y, vector.Z), axisPoint, axisDirection, angle);
			return p.ToVector3D();
		}

		/// <summary>
		/// Rotates point arbitrarily around the specified axis
		/// </summary>
		/// <remarks>
		/// Graph3D, Functions&3DTransformations (page 21)
		/// </remarks>
		/// <param name="point">The Point3D to rotate</param>
		/// <param name="axisPoint">A point specifying the axis</param>
		/// <param name="axisDirection">The direction of the axis</param>
		/// <param name="angle">The angle of the rotation</param>
		/// <returns>The rotated Point3D</returns>
		public static Point3D RotationAroundArbitraryAxis(this Point3D point, Point3D axisPoint, Vector3D axisDirection, Angle angle) {
			// A zero angle returns the input unchanged.
			if (angle.IsNotZero) {
				double a = angle.InRadians;

				double cosinus = Math.Cos(a);
				double sinus = Math.Sin(a);
				double s = 1 - cosinus;

				Vector3D axis = axisDirection;
				// Normalized copy; the rotation is right-handed about this direction. For example,
				// about +Z by 90°, (1,0,0) becomes (0,1,0).
				axis.Normalize();

				Point3D m = axisPoint;

				double aa = Math.Pow(axis.X, 2);
				double bb = Math.Pow(axis.Y, 2);
				double cc = Math.Pow(axis.Z, 2);

				// d = −axis·point, which the next lines use to find the point's projection onto
				// the axis.
				double d = -axis.X * point.X - axis.Y * point.Y - axis.Z * point.Z;

				// v is the foot of the point on the axis line through m, that is m +
				// axis·(axis·(point − m)).
				double vX = m.X * (bb + cc) - axis.X * (m.Y * axis.Y + m.Z * axis.Z + d);
				double vY = m.Y * (aa + cc) - axis.Y * (m.X * axis.X + m.Z * axis.Z + d);
				double vZ = m.Z * (aa + bb) - axis.Z * (m.X * axis.X + m.Y * axis.Y + d);

				// b = axis × (point − m), the in-plane vector perpendicular to the point's offset
				// from the axis.
				double bX = -m.Z * axis.Y + m.Y * axis.Z - axis.Z * point.Y + axis.Y * point.Z;
				double bY = m.Z * axis.X - m.X * axis.Z + axis.Z * point.X - axis.X * point.Z;
				double bZ = -m.Y * axis.X + m.X * axis.Y - axis.Y * point.X + axis.X * point.Y;


				// Rodrigues' form: v·(1−cos) + point·cos + b·sin.
				return new Point3D(
					vX * (s) + point.X * cosinus + bX * sinus,
					vY * (s) + point.Y * cosinus + bY * sinus,
					vZ * (s) + point.Z * cosinus + bZ * sinus);
			}
			return point;
		}


		/// <summary>
		/// Rotates point around the x axis
		/// </summary>
		/// <param name="point">The Point3D to rotate</param>
		/// <param name="angle">The angle of the rotation</param>
		/// <returns>The rotated Point3D</returns>
		public static Point3D RotationAroundXAxis(this Point3D point, Angle angle) {
			// Right-handed about +X. For example, 90° turns (0,1,0) into (0,0,1).
			if (angle.IsNotZero) {
				double a = angle.InRadians;
				return new Point3D(point.X,
					point.Y * Math.Cos(a) - point.Z * Math.Sin(a),
					point.Y * Math.Sin(a) + point.Z * Math.Cos(a));
			}
			return point;
		}

		/// <summary>
		/// Rotates point around the y axis
		/// </summary>
		/// <param name="point">The Point3D to rotate</param>
		/// <param name="angle">The angle of the rotation</param>
		/// <returns>The rotated Point3D</returns>
		public static Point3D RotationAroundYAxis(this Point3D point, Angle angle) {
			// Right-handed about +Y. For example, 90° turns (0,0,1) into (1,0,0).
			if (angle.IsNotZero) {
				double a = angle.InRadians;
				return new Point3D(point.Z * Math.Sin(a) + point.X * Math.Cos(a),
					point.Y,
					point.Z * Math.Cos(a) - point.X * Math.Sin(a));
			}
			return point;
		}

		/// <summary>
		/// Rotates point around the z axis
		/// </summary>
		/// <param name="point">The Point3D to rotate</param>
		/// <param name="angle">The angle of the rotation</param>
		/// <returns>The rotated Point3D</returns>
		public static Point3D RotationAroundZAxis(this Point3D point, Angle angle) {
			// Right-handed about +Z. For example, 90° turns (1,0,0) into (0,1,0).
			if (angle.IsNotZero) {
				double a = angle.InRadians;
				return new Point3D(point.X * Math.Cos(a) - point.Y * Math.Sin(a),
					point.X * Math.Sin(a) + point.Y * Math.Cos(a),
					point.Z);
			}
			return point;
		}
	}
}
