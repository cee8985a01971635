using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;

using GroupLab.Networking;

using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
    /// <summary>
    /// A simple polygonal mesh structure.
    /// </summary>
    [Serializable, Description("A simple polygonal mesh structure.")]
    public class Wireframe
    {
        #region local structures
        /// <summary>
        /// An edge consisting of 2 vertices
        /// </summary>
        [Serializable, Description("An edge consisting of 2 vertices.")]
        public class Edge
        {
            #region publics
            /// <summary>
            /// Each entry is an index into the owning wireframe's vertex list; -1 means the end is
            /// not set.
            /// </summary>
            public int[] Ends = new int[2];
            #endregion

            public Edge() { Ends[0] = -1; Ends[1] = -1; }

            /// <summary>
            /// Instantiate an edge with its 2 endpoints.
            /// </summary>
            /// <param name="e1">The index to the first coordinate.</param>
            /// <param name="e2">The index to the second coordinate.</param>
            public Edge(int e1, int e2)
            {
                Ends[0] = e1;
                Ends[1] = e2;
            }

            /// <summary>
            /// Direction does not matter: (2,5) equals (5,2). This is what lets AddPolygon skip an
            /// edge shared by two triangles.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is Edge)) { return false; }
                Edge edge = obj as Edge;

                if (Ends[0] == edge.Ends[0] && Ends[1] == edge.Ends[1]) { return true; }
                if (Ends[0] == edge.Ends[1] && Ends[1] == edge.Ends[0]) { return true; }

                return false;
            }
            /// <summary>
            /// Uses the reference hash, so two equal edges can hash differently; Equals holds only
            /// for list lookups, not for hashed collections.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
        /// <summary>
        /// A polygon consisting of 3 vertices.
        /// </summary>
        [Serializable, Description("A polygon consisting of 3 vertices.")]
        public class Polygon
        {
            #region public
            /// <summary>
            /// Each entry is an index into the owning wireframe's vertex list; -1 marks an unset
            /// corner.
            /// </summary>
            public int[] Corners = new int[3];
            #endregion

            public Polygon() { Corners[0] = -1; Corners[1] = -1; Corners[2] = -1; }

            /// <summary>
            /// Gets the list of 3 edges making up this polygon.
            /// </summary>
            [Description("Gets the list of 3 edges making up this polygon.")]
            public Edge[] GetEdges()
            {
                // Only pairs with both corners set become edges, so a polygon with one unset
                // corner yields one edge, and one with two or more unset yields none.
                List<Edge> edges = new List<Edge>();

                if ( Corners[0] != -1 && Corners[1] != -1) { edges.Add(new Edge(Corners[0], Corners[1])); }
                if ( Corners[1] != -1 && Corners[2] != -1) { edges.Add(new Edge(Corners[1], Corners[2])); }
                if ( Corners[2] != -1 && Corners[0] != -1) { edges.Add(new Edge(Corners[2], Corners[0])); }

                return edges.ToArray();
            }
            public Polygon(int p1, int p2, int p3)
            {
                Corners[0] = p1;
                Corners[1] = p2;
                Corners[2] = p3;
            }

            /// <summary>
            /// Any ordering of the same three indices counts as equal, so (1,2,3), (3,1,2) and
            /// (2,1,3) all match.
            /// </summary>
            public override bool Equals(object obj) {
                if (!(obj is Polygon)) { return false; }
                Polygon poly = obj as Polygon;

                if (Corners[0] == poly.Corners[0] && Corners[1] == poly.Corners[1] && Corners[2] == poly.Corners[2]) { return true; }
                if (Corners[0] == poly.Corners[0] && Corners[1] == poly.Corners[2] && Corners[2] == poly.Corners[1]) { return true; }

                if (Corners[0] == poly.Corners[1] && Corners[1] == poly.Corners[0] && Corners[2] == poly.Corners[2]) { return true; }
                if (Corners[0] == poly.Corners[1] && Corners[1] == poly.Corners[2] && Corners[2] == poly.Corners[0]) { return true; }

                if (Corners[0] == poly.Corners[2] && Corners[1] == poly.Corners[0] && Corners[2] == poly.Corners[1]) { return true; }
                if (Corners[0] == poly.Corners[2] && Corners[1] == poly.Corners[1] && Corners[2] == poly.Corners[0]) { return true; }

                return false;
            }
            /// <summary>
            /// Uses the reference hash, so equal polygons can hash differently; Equals holds only
            /// for list lookups.
            /// </summary>
            public override int GetHashCode() {
                return base.GetHashCode();
            }
        }
        #endregion

        #region data
        /// <summary>
        /// Edges and polygons hold positions in this list, so any removal or reorder must shift
        /// their indices to match.
        /// </summary>
        List<Vector3> vertices = new List<Vector3>();
        List<Edge> edges = new List<Edge>();
        List<Polygon> polygons = new List<Polygon>();
        /// <summary>
        /// Mean of all vertices, recomputed on add, remove and transform; zero when there are no
        /// vertices.
        /// </summary>
        Vector3 centroid = new Vector3();
        bool issolid = true;

        /// <summary>
        /// A lock variable used for safe threading.
        /// </summary>
        public object DataLock = new object();
        #endregion

        #region properties

        /// <summary>
        /// Returns the current index of the polygon being defined.
        /// </summary>
        [Description("Returns the current index of the polygon being defined.")]
        public int CurrentIndex { get { return curindex; } }

        /// <summary>
        /// Gets or sets the list of vertices in the model.
        /// </summary>
        [Description("Gets or sets the list of vertices in the model.")]
        public Vector3[] Vertices {
            get { return vertices.ToArray(); }
            set { if (!IsDefining) {  throw new Exception("Cannot modify value outside of definition mode."); }
                // The list is kept as given, so indices in Polygons set afterwards match it; the
                // old polygons and edges index the old list and are dropped.
                lock (DataLock) { vertices.Clear(); polygons.Clear(); edges.Clear();
                    vertices.AddRange(value); UpdateCentroid(); } }
        }
        /// <summary>
        /// The total number of vertices in this model.
        /// </summary>
        [Description("The total number of vertices in this model.")]
        public int VertexCount { get { return vertices.Count; } }

        /// <summary>
        /// Gets the list of edges in the model.
        /// </summary>
        [Description("Gets the list of edges in the model.")]
        public Edge[] Edges { get { return edges.ToArray(); } }
        /// <summary>
        /// The total number of edges in this model.
        /// </summary>
        [Description("The total number of edges in this model.")]
        public int EdgeCount { get { return edges.Count; } }

        /// <summary>
        /// Gets or sets the list of polygons in this model.
        /// </summary>
        [Description("Gets or sets the list of polygons in this model.")]
        public Polygon[] Polygons {
            get { return polygons.ToArray(); }
            set { if (!IsDefining) { throw new Exception("Cannot modify value outside of definition mode."); }
                lock (DataLock) {
                    // Edges are rebuilt only from the new polygons, so any edge that no polygon
                    // uses is dropped.
                    polygons.Clear(); edges.Clear();
                    foreach (Polygon poly in value) { AddPolygon(poly); } } }
        }
        /// <summary>
        /// The total number of polygons in this model.
        /// </summary>
        [Description("The total number of polygons in this model.")]
        public int PolygonCount { get { return polygons.Count; } }

        /// <summary>
        /// Gets or sets whether the volume is solid or hollow.
        /// </summary>
        [Description("Gets or sets whether the volume is solid or hollow.")]
        public bool IsSolid { get { return issolid; } set { issolid = value; } }

        /// <summary>
        /// Gets whether this object is in defining mode.
        /// </summary>
        [Description("Gets whether this object is in defining mode.")]
        public bool IsDefining { get { return isdefining; } }

        private bool isdefining = false;
        #endregion
        #region functions

        /// <summary>
        /// Puts the Presence into definition mode.
        /// </summary>
        [Description("Puts the Presence into definition mode.")]
        public void BeginDefining() { isdefining = true; }

        /// <summary>
        /// Takes the Presence out of definition mode.
        /// </summary>
        [Description("Takes the Presence out of definition mode.")]
        public void EndDefining() { isdefining = false; }

        /// <summary>
        /// Gets or sets the location point representative of the presence.
        /// </summary>
        [Description("Gets or sets the location point representative of the presence.")]
        public Vector3 Centroid { get { return centroid; } }

        /// <summary>
        /// Clears all polygon, edge, and vertex data.
        /// </summary>
        [Description("Clears all polygon, edge, and vertex data.")]
        public void Clear()
        {
            // The in-progress triangle is left as it was.
            lock (DataLock) {
                polygons.Clear();
                edges.Clear();
                vertices.Clear();
                UpdateCentroid();
            }
        }
        /// <summary>
        /// Gets the vertex at a particular index.
        /// </summary>
        [Description("Gets the vertex at a particular index.")]
        public Vector3 GetVertex(int index)
        {
            Vector3 v;
            lock (DataLock) { v = vertices[index]; }
            return v;
        }
        /// <summary>
        /// Gets the polygon at a particular index.
        /// </summary>
        [Description("Gets the polygon at a particular index.")]
        public Polygon GetPolygon(int index)
        {
            Polygon p;
            lock (DataLock) { p = polygons[index]; }
            return p;
        }

        /// <summary>
        /// Gets the ending coordinates on an edge.
        /// </summary>
        [Description("Gets the ending coordinates on an edge.")]
        public Vector3[] GetEnds(Edge e)
        {
            // Not under DataLock; Render calls this while already holding the lock.
            Vector3[] ends = new Vector3[2];
            ends[0] = vertices[e.Ends[0]];
            ends[1] = vertices[e.Ends[1]];
            return ends;
        }
        /// <summary>
        /// Gets the corner coordinates on a polygon.
        /// </summary>
        [Description("Gets the corner coordinates on a polygon.")]
        public Vector3[] GetCorners(Polygon poly)
        {
            Vector3[] corns;
            lock (DataLock) {
                corns = new Vector3[3];
                corns[0] = vertices[poly.Corners[0]];
                corns[1] = vertices[poly.Corners[1]];
                corns[2] = vertices[poly.Corners[2]];
            }
            return corns;
        }

        /// <summary>
        /// Adds a vertex to the model.
        /// </summary>
        [Description("Adds a vertex to the model.")]
        public void AddVertex(Vector3 vertex)
        {
            lock (DataLock) {
                // Vertices are unique, so adding a copy of an existing one leaves the list
                // unchanged but still refreshes the centroid.
                if (!vertices.Contains(vertex)) { vertices.Add(vertex); }
                UpdateCentroid();
            }
        }
        /// <summary>
        /// Removes a vertex from the model, and any associated edges and polygons.
        /// </summary>
        [Description("Removes a vertex from the model, and any associated edges and polygons.")]
        public void RemoveVertex(int index)
        {
            if (index < 0 || vertices.Count <= index) { throw new ArgumentException("Invalid vertex index."); }

            lock (DataLock) {
                // Indices above the removed one shift down by one. For example, removing vertex 2
                // turns corners (1,3,4) into (1,2,3), while any triangle using 2 is dropped.
                vertices.RemoveAt(index);
                for (int i = 0; i < polygons.Count; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // The break skips the remaining corners of the removed polygon, and i--
                        // makes the next polygon take the same slot.
                        if (polygons[i].Corners[j] == index) { polygons.RemoveAt(i); i--; break; }
                        // Corners checked before a later match in the same polygon may already be
                        // decremented, but that polygon is removed anyway.
                        if (polygons[i].Corners[j] > index) { polygons[i].Corners[j]--; }
                    }
                }
                for (int i = 0; i < edges.Count; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        // Same shift-and-drop rule as for polygons, applied to edge endpoints.
                        if (edges[i].Ends[j] == index) { edges.RemoveAt(i); i--; break; }
                        if (edges[i].Ends[j] > index) { edges[i].Ends[j]--; }
                    }
                }
                UpdateCentroid();
            }
        }
        /// <summary>
        /// Refreshes the centroid of the model.
        /// </summary>
        [Description("Refreshes the centroid of the model.")]
        private void UpdateCentroid()
        {
            if (vertices.Count == 0) { centroid = new Vector3(); return; }

            Vector3 avg = new Vector3();
            foreach (Vector3 v in vertices) { avg += v; }
            // For example, vertices (0,0,0) and (2,4,6) give a centroid of (1,2,3).
            avg /= vertices.Count;

            centroid = avg;
        }

        /// <summary>
        /// Adds a polygon to the model, from 3 corners.
        /// </summary>
        [Description("Adds a polygon to the model, from 3 corners.")]
        public void AddPolygon(Vector3 [] corners)
        {
            Polygon p = new Polygon();
            lock (DataLock) {
                for (int i = 0; i < 3; i++)
                {
                    // Corners reuse existing vertices when equal; new positions are added so each
                    // has exactly one index.
                    p.Corners[i] = vertices.IndexOf(corners[i]);
                    // Appends directly rather than via AddVertex; the centroid is refreshed below.
                    if (p.Corners[i] < 0) { vertices.Add(corners[i]); p.Corners[i] = vertices.IndexOf(corners[i]); }
                }
                // Shared edges between adjacent triangles are stored once, based on Edge.Equals.
                foreach (Edge edge in p.GetEdges()) { if (!edges.Contains(edge)) { edges.Add(edge); } }
                polygons.Add(p);
                UpdateCentroid();
            }
        }
        /// <summary>
        /// Adds a polygon to the model, from 3 vectors.
        /// </summary>
        [Description("Adds a polygon to the model, from 3 vectors.")]
        public void AddPolygon(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            Vector3[] corners = new Vector3[3];
            corners[0] = p1;
            corners[1] = p2;
            corners[2] = p3;
            AddPolygon(corners);
        }
        /// <summary>
        /// Adds a polygon to the model.
        /// </summary>
        [Description("Adds a polygon to the model.")]
        public void AddPolygon(Polygon p)
        {
            lock (DataLock) {
                // Indices are taken as given and are not checked against the vertex list.
                foreach (Edge edge in p.GetEdges()) { if (!edges.Contains(edge)) { edges.Add(edge); } }
                polygons.Add(p);
            }
        }

        bool issnapped = false;

        /// <summary>
        /// Sets a tentative value for the next vertex.
        /// </summary>
        [Description("Sets a tentative value for the next vertex.")]
        public void SetVertex(Vector3 vertex, bool snap) {
            // Snaps to the first vertex within snapdist in list order, not the closest one; that
            // vertex can be the one being edited.
            issnapped = false;
            if (snap) {
                for (int i = 0; i < VertexCount; i++)
                {
                    Vector3 v = GetVertex(i);
                    if (vertex.Distance(v) <= snapdist) { vertex = v; issnapped = true; break; }
                }
            }
            curvertex = vertex;
        }
        /// <summary>
        /// Sets a value for an existing vertex.
        /// </summary>
        [Description("Sets a value for an existing vertex.")]
        public void SetVertex(Vector3 vertex, int index, bool snap)
        {
            if (index < 0 || index >= vertices.Count) { throw new ArgumentException("Index out of range."); }
            issnapped = false;
            if (snap) {
                for (int i = 0; i < VertexCount; i++)
                {
                    Vector3 v = GetVertex(i);
                    if (vertex.Distance(v) <= snapdist) { vertex = v; issnapped = true; break; }
                }
            }
            // A snapped value may equal another vertex, so the list can hold duplicates.
            lock (DataLock) {
                vertices[index] = vertex;
                UpdateCentroid();
            }
        }

        /// <summary>
        /// Same units as the vertex coordinates.
        /// </summary>
        double snapdist = 100;
        /// <summary>
        /// Number of corners of the in-progress triangle already fixed, from 0 to 2.
        /// </summary>
        int curindex = 0;
        Vector3 curvertex = new Vector3();
        Vector3[] polycorners = new Vector3[3];

        /// <summary>
        /// Store the previous vertex and move on to the next.
        /// </summary>
        public void Next()
        {
            polycorners[curindex] = curvertex;
            curindex++;

            // The third Next commits the triangle and starts a new one, so corner vertices are
            // added only at that point.
            if (curindex > 2) { AddPolygon(polycorners); curindex = 0; }
        }
        /// <summary>
        /// Remove the last vertex.
        /// </summary>
        public void Previous()
        {
            // Stepping back keeps the stored corner, but it is overwritten by the next Next.
            if (curindex == 0) { return; }
            curindex--;
        }

        /// <summary>
        /// Applies a transformation to all vertices.
        /// </summary>
        [Description("Applies a transformation to all vertices.")]
        public void ApplyTransform(Matrix m) {
            lock (DataLock) {
                vertices = m.Apply(vertices);
                UpdateCentroid();
            }
        }

        /// <summary>
        /// Renders the wireframe.
        /// </summary>
        [Description("Renders the wireframe.")]
        public void Render(IRenderMediator r)
        {
            lock (DataLock) {
                // Points and lines are drawn only when there is at least one edge, so isolated
                // vertices are not shown.
                if (VertexCount > 0 && EdgeCount > 0) {
                    r.DrawPoints(vertices.ToArray());
                    foreach (Edge e in edges) { r.DrawLine(GetEnds(e)); }
                }
                // Cyan marks a mesh in definition mode, DarkCyan a finished one.
                if (issolid && PolygonCount > 0) { foreach (Polygon p in polygons) { r.DrawTriangles(GetCorners(p), new Color[] { isdefining ? Color.Cyan : Color.DarkCyan }); } }
            }
        }
        /// <summary>
        /// Render the wireframe during definition mode.
        /// </summary>
        [Description("Render the wireframe during definition mode.")]
        public void RenderDefinition(IRenderMediator r) {
            // Draws the fixed corners of the in-progress triangle, then a line through them.
            if (curindex > 0) {
                Vector3 [] draw = new Vector3[curindex];
                for (int i = 0; i < curindex; i++) {
                    draw[i] = polycorners[i];
                    r.SetColor(Color.White);
                    r.SetPointSize(5f);
                    r.DrawPoints(new Vector3[] { draw[i] });
                }

                r.SetColor(Color.White);
                r.SetPointSize(3f);
                r.DrawLine(draw);
            }

            r.SetColor(Color.Yellow);
            r.SetPointSize(10f);
            r.DrawPoints(new Vector3[] { curvertex });

            if (issnapped) {
                r.PushMatrix();
                r.Translate(curvertex);
                // The ring radius is scaled so it keeps a steady size on screen at any zoom.
                r.DrawCircle((float)r.ScaleFactor * 10);
                r.PopMatrix();
            }
        }
        #endregion
    }
}
