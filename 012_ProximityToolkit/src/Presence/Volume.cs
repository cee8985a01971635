/*
 * Wraps one Wireframe polygon model as a presence node that stays in place; nearly every property
 * and method forwards to that field, so definition state, solidity, vertices, polygons and the
 * data lock all live in the wireframe. Rendering picks a colour from the node's state and draws
 * the model under the node's local transform, and a post-render hook then draws any definition in
 * progress. For proxy nodes, the base update start and end open and close wireframe definition
 * mode. ToXML and FromXML write and read vertices and triangle index lists as text, each holding
 * the wireframe's data lock.
 */
using System;
using System.Globalization;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using ProximityToolkit.Visualization;

namespace ProximityToolkit.Presence
{
    /// <summary>
    /// Represents a complex 3D volume composed of polygons.
    /// </summary>
    [Description("Represents a complex 3D volume composed of polygons.")]
    public class Volume : PresenceBase, IFixed, ILocatable, IMovable, IVisible
    {
        #region Constructor and local variables

        /// <summary>
		/// Creates a new Volume.
		/// </summary>
        /// <param name="parent">The parent Space for this object.</param>
        /// <param name="name">The name of this Session.</param>
		public Volume(IPresenceNode parent, string name) : base(parent, name, parent.IsProxy)
		{
            isvisible = true;
            // Subscribing here means the definition overlay is drawn after the normal render pass,
            // on top of the model.
            this.PostRender += new RenderHandler(Volume_PostRender);
		}

        private void Volume_PostRender(IRenderMediator r)
        {
            // The overlay is drawn only while the wireframe is in defining mode; otherwise this
            // handler does nothing.
            if (wireframe.IsDefining)
            {
                wireframe.RenderDefinition(r);
            }
        }

        #endregion

        #region Object properties

        [Description("Gets or sets whether the volume is solid or hollow.")]
        public bool IsSolid
        {
            get { return wireframe.IsSolid; }
            set { wireframe.IsSolid = value; }
        }

        [Description("Gets whether this object is in defining mode.")]
        public bool IsDefining
        {
            get { return wireframe.IsDefining; }
        }

        [Description("Gets the data locking object.")]
        public object DataLock
        {
            get { return wireframe.DataLock; }
        }

        [Description("Gets the underlying Wireframe model.")]
        public Wireframe Wireframe
        {
            get { return wireframe; }
        }

        #endregion

        #region Object methods

        /// <summary>
		/// Puts the Presence into definition mode.
		/// </summary>
        [Description("Puts the Presence into definition mode.")]
		public void BeginDefining()
		{
            wireframe.BeginDefining();
		}

		/// <summary>
		/// Takes the Presence out of definition mode.
		/// </summary>
        [Description("Takes the Presence out of definition mode.")]
		public void EndDefining()
		{
            wireframe.EndDefining();
		}

        /// <summary>
        /// Applies the local transformation to all vertices, then clears it.
        /// </summary>
        [Description("Applies the local transformation to all vertices, then clears it.")]
        public void ApplyTransform()
        {
            // The order matters: the transform is baked into the vertices first, then reset to
            // identity, because OnRender still multiplies by LocalTransform and would otherwise
            // apply it a second time.
            wireframe.ApplyTransform(LocalTransform);
            LocalTransform = Matrix.Identity(4);
        }

        /// <summary>
        /// Applies a transformation to all vertices.
        /// </summary>
        /// <param name="m">The transformation to apply.</param>
        [Description("Applies a transformation to all vertices.")]
        public void ApplyTransform(Matrix m)
        {
            // Unlike the parameterless overload, LocalTransform is left as it is, so rendering
            // still applies it on top of the changed vertices.
            wireframe.ApplyTransform(m);
        }

        #endregion

        #region Update and rendering events

        protected override void OnBeginUpdate()
        {
            // Only proxy nodes wrap their updates in wireframe definition mode.
            if (IsProxy)
            {
                wireframe.BeginDefining();
            }
        }

        protected override void OnEndUpdate()
        {
            if (IsProxy)
            {
                wireframe.EndDefining();
            }
        }

        [Description("Renders the volume.")]
        public override void OnRender(IRenderMediator r)
        {
            // Selection outranks defining mode: a selected branch shows white even while defining,
            // defining shows yellow, and every other state shows cyan.
            if (BranchSelected)
            {
                r.SetColor(Color.White);
            }
            else if (IsDefining)
            {
                r.SetColor(Color.Yellow);
            }
            else
            {
                r.SetColor(Color.Cyan);
            }

            r.SetPointSize(5);
            r.SetLineWidth(2);

            // Push and Pop keep LocalTransform from affecting anything drawn after this volume.
            r.PushMatrix();
            r.MultMatrix(LocalTransform);
            wireframe.Render(r);
            r.PopMatrix();
        }

        #endregion

        #region ILocatable implementation

        [Description("Gets or sets the location point representative of the presence.")]
        public Vector3 Location
        {
            // Read-only; the location comes from the wireframe's Centroid, not from the node
            // transform.
            get { return wireframe.Centroid; }
        }

        #endregion

        #region IMovable implementation

        [Description("Since Volumes are fixed objects, Velocity always returns a 0 vector.")]
        public Vector3 Velocity
        {
            // Returns a new default-constructed Vector3 on each call, because a volume never
            // moves.
            get { return new Vector3(); }
        }

        [Description("Since Volumes are fixed objects, Acceleration always returns a 0 vector.")]
        public Vector3 Acceleration
        {
            get { return new Vector3(); }
        }

        #endregion

        #region Properties and datatype serialization/deserialization

        [Description("Initializes any node properties that cannot be detected automatically.")]
        protected override void InitProperties()
        {
            base.InitProperties();
            // Exposes the wireframe's Vertices and Polygons members as property nodes of this
            // presence.
            AddNode(new PresenceProperty(this, wireframe, "Vertices"));
            AddNode(new PresenceProperty(this, wireframe, "Polygons"));
        }

        [Description("Serializes the data from this presence into an XML document.")]
        public XmlDocument ToXML()
        {
            XmlDocument xdoc = new XmlDocument();
            XmlElement xeRoot = null;

            // The declaration node goes in first so that the model element follows it as the root.
            xdoc.AppendChild(xdoc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
            xeRoot = xdoc.CreateElement("model");
            xdoc.AppendChild(xeRoot);

            ToXML(xdoc, xeRoot);
            return xdoc;
        }

        [Description("Appends the data from this presence onto an XML element.")]
        public void ToXML(XmlDocument xdoc, XmlElement xeRoot)
        {
            // Holding the wireframe's lock keeps other code that takes the same lock from changing
            // the vertex and polygon lists while they are written out.
            lock (DataLock)
            {
                XmlElement xe = null;
                XmlAttribute xa = null;

                //<name>
                xa = xdoc.CreateAttribute("name");
                xeRoot.Attributes.Append(xa);
                xa.InnerText = Name;

                //<type>
                xa = xdoc.CreateAttribute("type");
                xeRoot.Attributes.Append(xa);
                // The full runtime type name is written here because FromXML refuses any element
                // whose type attribute differs from it.
                xa.InnerText = GetType().ToString();

                //<vertices>
                xe = xdoc.CreateElement("vertices");
                xeRoot.AppendChild(xe);
                foreach (Vector3 v in wireframe.Vertices)
                {
                    // One vertex per line, as "X Y Z" separated by single spaces; numbers use the
                    // invariant culture, and double.Parse in FromXML reads them back with it, so
                    // a file loads the same under any locale.
                    xe.InnerText = xe.InnerText + v.X.ToString(CultureInfo.InvariantCulture) + " " + v.Y.ToString(CultureInfo.InvariantCulture) + " " + v.Z.ToString(CultureInfo.InvariantCulture) + "\n";
                }

                //<polygons>
                xe = xdoc.CreateElement("polygons");
                xeRoot.AppendChild(xe);
                foreach (Wireframe.Polygon p in wireframe.Polygons)
                {
                    // Each polygon is written as its first three corner indices into the vertex
                    // list, for example "0 1 2", one polygon per line.
                    xe.InnerText = xe.InnerText + 
                        p.Corners[0] + " " + 
                        p.Corners[1] + " " + 
                        p.Corners[2] + "\n";
                }
            }
        }

        [Description("Loads data into this presence from an XML document.")]
        public void FromXML(XmlDocument xdoc)
        {
            FromXML(xdoc.DocumentElement);
        }

        [Description("Load data into this presence from an XML element.")]
        public void FromXML(XmlElement xe)
        {
            //strict type checking
            if (xe.Attributes["type"] == null || xe.Attributes["type"].InnerText != GetType().ToString())
            {
                // Thrown before anything is cleared, so a missing or mismatched type attribute
                // leaves the current model unchanged.
                throw new Exception("The 3ML document type does not match the target object.");
            }

            lock (DataLock)
            {
                // Clearing first makes a load replace the model instead of adding to it.
                wireframe.Clear();

                //<vertices>
                foreach (XmlNode xn in xe.GetElementsByTagName("vertices"))
                {
                    // Trim and RemoveEmptyEntries drop blank lines and surrounding whitespace, so
                    // a text such as "\n1.5 0 -2\n" yields the single line "1.5 0 -2".
                    string[] data = xn.InnerText.Trim().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string t in data)
                    {
                        // Only the first three tokens of a line are read, so "1.5 0 -2" becomes
                        // the vertex (1.5, 0, -2); extra tokens are ignored, and a line with fewer
                        // than three tokens makes the array access throw.
                        string[] array = t.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Vector3 v = new Vector3();
                        v.X = double.Parse(array[0], CultureInfo.InvariantCulture);
                        v.Y = double.Parse(array[1], CultureInfo.InvariantCulture);
                        v.Z = double.Parse(array[2], CultureInfo.InvariantCulture);
                        wireframe.AddVertex(v);
                    }
                }

                //<polygons>
                foreach (XmlNode xn in xe.GetElementsByTagName("polygons"))
                {
                    string[] data = xn.InnerText.Trim().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string t in data)
                    {
                        string[] array = t.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Wireframe.Polygon p = new Wireframe.Polygon();
                        // Corner indices are parsed with int.Parse, so a non-integer token throws
                        // and ends the load partway through.
                        p.Corners[0] = int.Parse(array[0]);
                        p.Corners[1] = int.Parse(array[1]);
                        p.Corners[2] = int.Parse(array[2]);

                        // Every vertices element is read before any polygon, so each index is
                        // checked against the full vertex count; with 4 vertices, "0 3 4" is
                        // discarded because 4 is not less than 4.
                        foreach (int i in p.Corners)
                        {
                            if (i < 0 || i >= wireframe.VertexCount)
                            {
                                Console.WriteLine("Invalid vertex entry for polygon.");
                                p = null;
                                break;
                            }
                        }

                        // A polygon with a bad index is only reported on the console and skipped;
                        // the load continues with the next line.
                        if (p != null)
                        {
                            wireframe.AddPolygon(p);
                        }
                    }
                }
            }
        }

        [Description("Gets the node type for this presence.")]
        public override string NodeType
        {
            get { return "volume"; }
        }

        #endregion


        /// <summary>
        /// The one wireframe this volume owns, created with the object; this class never replaces
        /// it, so the data lock it hands out stays the same for the volume's lifetime.
        /// </summary>
        private Wireframe wireframe = new Wireframe();
    }
}
