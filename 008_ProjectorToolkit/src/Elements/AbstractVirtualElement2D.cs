/*
 * Represents a flat polygon placed in 3D space, with corners as 2D offsets in the element's
 * Right/Up plane. The mesh is created on first Mesh access and rebuilt in UpdateMesh from the
 * current pose. The same corners drive ray hits and are written to and read from network messages
 * as a count plus x/y fields per corner. Subclasses only supply the material shown when Blackout
 * is off.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Utilities;
using GroupLab.iNetwork;

namespace ProjectorToolkit.Elements {
    public abstract class AbstractVirtualElement2D : RelativeElement, IPositionable2D {
        //  mesh
        private GeometryModel3D mesh;
        private MeshGeometry3D geometry;

        // should have at least 3 points! treats the corners of a polygon.
        private Polygon corners = new Polygon(new Point[] { });

        // attributes
        private bool blackout = false;

        protected abstract Material Texture();

        public virtual Polygon Corners {
            get {
                return corners;
            }
            // Null resets to an empty polygon, fewer than three corners throws before anything
            // changes, and every accepted value raises an update.
            set {
                if (value == null)
                    corners = new Polygon(new Point[] { });
                else {
                    if (value.Length < 3)
                        throw new System.ArgumentException("A 2D element needs at least 3 edges!");
                    corners = value;
                }
                UpdateNotification();
            }
        }

        public override Model3D Mesh {
            get {
                if (mesh == null) CreateMesh();
                return mesh;
            }
        }

        public bool Blackout {
            get {
                return this.blackout;
            }
            set {
                // Notifies only on an actual change, so setting the same value twice triggers no
                // update.
                if (value != blackout) {
                    this.blackout = value;
                    UpdateNotification();
                }
            }
        }

        public AbstractVirtualElement2D() {
        }

        public AbstractVirtualElement2D(double width, double height) {
            SetRectangle(width, height);
        }

        public AbstractVirtualElement2D(Point3D position, double width, double height)
            : this(width, height) {
            SetPosition(position);
        }

        private void CreateMesh() {
            mesh = new GeometryModel3D();
            geometry = new MeshGeometry3D();

            // The four fixed texture coordinates pair by index with the first four mesh positions,
            // matching the corner order SetRectangle produces.
            PointCollection textureCoordinates = new PointCollection();
            textureCoordinates.Add(new Point(1, 0));
            textureCoordinates.Add(new Point(1, 1));
            textureCoordinates.Add(new Point(0, 1));
            textureCoordinates.Add(new Point(0, 0));
            geometry.TextureCoordinates = textureCoordinates;

            mesh.Material = new DiffuseMaterial(new SolidColorBrush(System.Windows.Media.Colors.Red));

            mesh.Geometry = geometry;
        }

        public override void UpdateMesh() {
            base.UpdateMesh();

            Point3DCollection positions = new Point3DCollection(4);
            for (int i = 0; i < corners.Length; i++)
                positions.Add(Position + corners[i].X * Right + Corners[i].Y * Up);

            geometry.Positions = positions;

            // calculate direction
            Vector3DCollection directions = new Vector3DCollection(corners.Length);

            foreach (Point3D p in geometry.Positions) {
                directions.Add(Direction);
            }
            geometry.Normals = directions;

            Int32Collection triangleIndices = new Int32Collection();

            int index = 1;
            // Fans triangles from corner 0: four corners give (0,2,1) and (0,3,2), followed by the
            // closing triple (2,3,0).
            for (; index + 1 < geometry.Positions.Count; ++index) {
                triangleIndices.Add(0);
                triangleIndices.Add(index + 1);
                triangleIndices.Add(index);
            }
            triangleIndices.Add(geometry.Positions.Count - 2);
            triangleIndices.Add(geometry.Positions.Count - 1);
            triangleIndices.Add(0);
            geometry.TriangleIndices = triangleIndices;

            // The material is chosen again on every rebuild, so a Blackout change shows at the
            // next UpdateMesh.
            if (blackout) {
                mesh.Material = new DiffuseMaterial { Brush = new SolidColorBrush(System.Windows.Media.Colors.Black) };
            } else {
                mesh.Material = this.Texture();
            }
        }

        public override Point3D? Intersection(Point3D origin, Vector3D direction) {
            // Builds a polygon from the current pose and corners on each call and returns its hit
            // for the ray.
            return new Polygon3D(Position, Direction, Corners).Intersection(origin, direction);
        }

        public void SetRectangle(double width, double height) {
            double halfWidth = width / 2;
            double halfHeight = height / 2;

            // Example: width 4 and height 2 give corners (-2,1), (-2,-1), (2,-1), (2,1), centred
            // on Position.
            Corners = new Polygon(new Point[] { 
				new Point(-halfWidth, halfHeight), 
				new Point(-halfWidth, -halfHeight),
				new Point(halfWidth, -halfHeight),
				new Point(halfWidth, halfHeight) });
        }

        public override Message ToMessage(string messageName) {
            Message result = base.ToMessage(messageName);
            // Writes edge_count, then edge_x0/edge_y0 onward, the same layout UpdateElement reads
            // back.
            result.AddField("edge_count", corners.Length);
            for (int i = 0; i < corners.Length; i++) {
                result.AddField("edge_x" + i, corners.Points[i].X);
                result.AddField("edge_y" + i, corners.Points[i].Y);
            }

            return result;
        }

        public override void UpdateElement(Message msg) {
            int cornerCount = msg.GetIntField("edge_count");
            // Assigns the field directly, so the three-corner check and the notification in the
            // Corners setter do not run here.
            corners = new Polygon(new Point[cornerCount]);
            for (int i = 0; i < cornerCount; i++) {
                corners.Points[i] = new Point(msg.GetDoubleField("edge_x" + i), msg.GetDoubleField("edge_y" + i));
            }

            base.UpdateElement(msg);
        }
    }
}
