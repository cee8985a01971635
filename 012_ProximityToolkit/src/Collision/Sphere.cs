using System;

namespace ProximityToolkit.Collision
{
    /// <summary>
    /// Collision object representing a sphere.
    /// </summary>
    [System.ComponentModel.Description("Collision object representing a sphere.")]
    public class Sphere : CollisionBase, ICloneable
    {
        /// <summary>
        /// Initializes a new null sphere.
        /// </summary>
        /// <param name="transformparent">The node that defines the space that this sphere belongs to.</param>
        public Sphere(ITransformNode transformparent) : base(transformparent)
        {

        }

        /// <summary>
        /// Initializes a new Sphere.
        /// </summary>
        /// <param name="transformparent">The node that defines the space that this sphere belongs to.</param>
        /// <param name="centroid">The center of the sphere.</param>
        /// <param name="radius">The radius of the sphere.</param>
        public Sphere(ITransformNode transformparent, Vector3 centroid, double radius) : base(transformparent)
        {
            Set(centroid, radius);
        }

        /// <summary>
        /// Initializes a new Sphere.
        /// </summary>
        /// <param name="transformparent">The node that defines the space that this sphere belongs to.</param>
        /// <param name="centroid">The center of the sphere.</param>
        /// <param name="radius">The radius of the sphere.</param>
        public Sphere(ITransformNode transformparent, Vector3 centroid, Vector3 radius) : base(transformparent)
        {
            Set(centroid, radius);
        }

        /// <summary>
        /// Gets the center.
        /// </summary>
        [System.ComponentModel.Description("The center point of the sphere.")]
        public Vector3 Centroid
        {
            // The centre is stored as the translation part of the basis matrix, and the radii as
            // its scale.
            get { return Matrix.GetTranslation(basis); }
            set { Matrix.SetTranslation(basis, value); }
        }

        /// <summary>
        /// Gets the radius.
        /// </summary>
        [System.ComponentModel.Description("The radius of the sphere about the centroid in the X, Y, and Z directions.")]
        public Vector3 Radius
        {
            get 
            {
                return Matrix.GetScale(basis);
            }
        }

        [System.ComponentModel.Description("The transformation matrix defining this sphere.")]
        public Matrix Basis
        {
            get { return basis; }
            set { basis = value; }
        }

        /// <summary>
        /// Sets the geometry data.
        /// </summary>
        /// <param name="centroid"></param>
        /// <param name="radius"></param>
        [System.ComponentModel.Description("Sets the geometry data.")]
        public void Set(Vector3 centroid, double radius)
        {
            // A uniform radius becomes a diagonal basis, so the unit sphere is scaled by radius
            // along each axis and moved to the centroid.
            basis = Matrix.Basis(
                new Vector3(radius, 0, 0),
                new Vector3(0, radius, 0),
                new Vector3(0, 0, radius),
                centroid);
        }

        /// <summary>
        /// Sets the geometry data.
        /// </summary>
        /// <param name="centroid"></param>
        /// <param name="radius"></param>
        [System.ComponentModel.Description("Sets the geometry data.")]
        public void Set(Vector3 centroid, Vector3 radius)
        {
            basis = Matrix.Basis(
                new Vector3(radius.X, 0, 0),
                new Vector3(0, radius.Y, 0),
                new Vector3(0, 0, radius.Z),
                centroid);
        }

        [System.ComponentModel.Description("Sets the geometry data.")]
        public void Set(Vector3 centroid, Vector3 xaxis, Vector3 yaxis, Vector3 zaxis)
        {
            // Arbitrary axes allow a rotated or skewed ellipsoid, but the XRadius, YRadius,
            // ZRadius and Volume members read only the diagonal and do not account for rotation.
            basis = Matrix.Basis(xaxis, yaxis, zaxis, centroid);
        }

        /// <summary>
        /// Gets the radius of the elliptoid along the X axis.
        /// </summary>
        [System.ComponentModel.Description("Gets the radius of the elliptoid along the X axis.")]
        public double XRadius
        {
            get { return basis[0, 0]; }
        }

        /// <summary>
        /// Gets the radius of the elliptoid along the Y axis.
        /// </summary>
        [System.ComponentModel.Description("Gets the radius of the elliptoid along the Y axis.")]
        public double YRadius
        {
            get { return basis[1, 1]; }
        }

        /// <summary>
        /// Gets the radius of the elliptoid along the Z axis.
        /// </summary>
        [System.ComponentModel.Description("Gets the radius of the elliptoid along the Z axis.")]
        public double ZRadius
        {
            get { return basis[2, 2]; }
        }

        /// <summary>
        /// Gets the volume of the ellipsoid.
        /// </summary>
        [System.ComponentModel.Description("Gets the volume of the ellipsoid.")]
        public double Volume
        {
            // For radii 1, 2 and 3: 4/3 × π × 6, about 25.13.
            get { return (4.0 / 3.0) * Math.PI * basis[0, 0] * basis[1, 1] * basis[2, 2]; }
        }

        [System.ComponentModel.Description("Gets whether the elliptoid is disc-shaped.")]
        public bool IsOblate
        {
            get
            {
                Vector3 r = this.Radius;
                // Two equal radii with the third smaller gives a disc shape; for example radii 2,
                // 2, 1 is oblate.
                return (r.X == r.Y && r.Z < r.Y) || (r.X == r.Z && r.Y < r.Z) || (r.Y == r.Z && r.X < r.Y);
            }
        }

        [System.ComponentModel.Description("Gets whether the elliptoid is football-shaped.")]
        public bool IsProlate
        {
            get
            {
                Vector3 r = this.Radius;
                // Two equal radii with the third larger gives an elongated shape; for example
                // radii 1, 1, 3 is prolate.
                return (r.X == r.Y && r.Z > r.Y) || (r.X == r.Z && r.Y > r.Z) || (r.Y == r.Z && r.X > r.Y);
            }
        }

        [System.ComponentModel.Description("Gets whether the elliptoid is sphere-shaped.")]
        public bool IsSphere
        {
            get
            {
                Vector3 r = this.Radius;
                return (r.X == r.Y && r.Y == r.Z);
            }
        }

        [System.ComponentModel.Description("Gets whether the elliptoid is scalene, meaning all three dimensions are unequal.")]
        public bool IsScalene
        {
            get
            {
                Vector3 r = this.Radius;
                // With floating-point comparisons, radii that differ only by rounding count as
                // unequal and are treated as scalene.
                return r.X != r.Y && r.Y != r.Z && r.X != r.Z;
            }
        }

        /// <summary>
        /// Gets the surface area of the ellipsoid.
        /// Adapted from http://mathworld.wolfram.com/Ellipsoid.html.
        /// </summary>
        [System.ComponentModel.Description("Gets the surface area of the ellipsoid.")]
        public double SurfaceArea
        {
            get
            {
                Vector3 r = Radius;

                //Special cases
                if (IsSphere)
                {
                    // A sphere is handled first because it matches no other case and would leave
                    // alpha at 0.
                    return 4.0 * Math.PI * r.X * r.X;
                }

                double alpha = 0;

                if (IsOblate || IsScalene)       //oblate or scalene
                {
                    alpha = Math.Acos(r.Z / r.X);
                }
                else if (IsProlate)                         //prolate
                {
                    alpha = Math.Acos(r.X / r.Z);
                }

                if (IsOblate) //oblate
                {
                    double c, a, q, qprime;
                    c = Math.Max(Math.Max(r.X, r.Y), r.Z);
                    a = Math.Min(Math.Min(r.X, r.Y), r.Z);

                    q = Math.Sin(alpha);
                    qprime = (Math.Log(1 + q) - Math.Log(1 - q)) / 2.0;

                    return 2.0 * Math.PI * (c * c + a * a * qprime / q);
                }
                else if (IsProlate)       //prolate
                {
                    double b, c;
                    b = Math.Min(Math.Min(r.X, r.Y), r.Z);
                    c = Math.Max(Math.Max(r.X, r.Y), r.Z);

                    return 2.0 * Math.PI * (b * b + c * c * alpha / Math.Tan(alpha));
                }
                else  //general case
                {
                    // For shapes that are neither spheres nor spheroids, this power-mean
                    // approximation is used with exponent p = 1.6075; for radii 1, 1, 1 it gives
                    // exactly 4π.
                    double p = 1.6075;

                    double px, py, pz;
                    px = Math.Pow(r.X, p);
                    py = Math.Pow(r.Y, p);
                    pz = Math.Pow(r.Z, p);

                    return 4.0 * Math.PI * Math.Pow((px * py + px * pz + py * pz) / 3.0, 1.0 / p);
                }
            }
        }

        /// <summary>
        /// Renders the collidible volume.
        /// </summary>
        [System.ComponentModel.Description("Renders the collidible volume.")]
        public override void RenderCollidible(ProximityToolkit.Visualization.IRenderMediator r)
        {
            r.PushMatrix();
            r.MultMatrix(basis);
            // A unit sphere drawn under the basis matrix becomes the ellipsoid, because the matrix
            // carries the scale, rotation and centre.
            r.DrawSphere(1f, 8, 8);
            r.PopMatrix();
        }

        /// <summary>
        /// Retruns whether a point is within the sphere.
        /// </summary>
        /// <param name="point">The point to compare against.</param>
        /// <returns>True if the point is within the sphere, false otherwise.</returns>
        [System.ComponentModel.Description("Gets whether a point is within the sphere.")]
        public bool Contains(Vector3 point)
        {
            //strategy: bring the point to the canonical coordinate space of the sphere (by applying basis.Inverse)
            //and then see if the distance between the transformed point and the centroid (now the origin)
            //is less than one.
            Vector3 local = basis.Inverse.Apply(point);

            // Points exactly on the surface count as inside; the basis must be invertible, so a
            // zero radius makes this test fail.
            return local.Magnitude <= 1;
        }

        [System.ComponentModel.Description("Clones the collision object.")]
        public override object Clone()
        {
            // Only the centre and the diagonal scale are copied, so any rotation set through Basis
            // or Set(centroid, x, y, z) is lost in the clone.
            return new Sphere(TransformParent, Centroid, Radius);
        }

        [System.ComponentModel.Description("Clones the collision object.")]
        public override ICollidible Clone(Matrix trans)
        {
            // The centre is mapped through trans, as Point does; the radius is kept.
            return new Sphere(TransformParent, trans.Apply(Centroid), Radius);
        }

        protected Matrix basis = Matrix.Identity(4);
        
    }
}
