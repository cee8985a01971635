/*
 * Holds an angle in degrees, normalized to the range 0 up to 360, and converts it to radians on
 * each read. Instances come only from the static factories, which all pass through Normalize.
 */
using System;
using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Utilities
{
    public class Angle
    {
        private double angleInDegrees;

        public double InDegrees
        {
            get { return angleInDegrees; }
        }

        public double InRadians
        {
            get { return DegreeToRadian(angleInDegrees); }
        }

        public bool IsNotZero
        {
            get { return !IsZero; }
        }

        public bool IsZero
        {
            // Exact comparison works for whole multiples, since Normalize maps -360 or 720 to 0.
            get { return angleInDegrees == 0; }
        }

        private Angle(double degrees)
        {
            this.angleInDegrees = Normalize(degrees);
        }

        /// <summary>
        /// Shifts by whole turns: -30 gives 330, and 725 gives 365 and then 5.
        /// </summary>
        private static double Normalize(double degrees)
        {
            while (degrees < 0)
                degrees += 360;
            while (degrees >= 360)
                degrees -= 360;
            return degrees;
        }

        public static Angle FromDegrees(double degrees)
        {
            return new Angle(degrees);
        }

        public static Angle FromRadians(double radians)
        {
            return new Angle(RadianToDegree(radians));
        }

        public static Angle Between(Vector3D vector1, Vector3D vector2)
        {
            // Acos of the dot product is the angle only for unit-length vectors; the result lies
            // in 0..π, giving 0 to 180 degrees.
            return FromRadians(Math.Acos(Vector3D.DotProduct(vector1, vector2)));
        }

        private static double DegreeToRadian(double degree)
        {
            return degree*Math.PI/180;
        }

        private static double RadianToDegree(double radian)
        {
            return radian*180/Math.PI;
        }
    }
}
