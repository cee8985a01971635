/*
 * Models one presence in a tracked space as a node in a tree of child nodes: its properties and
 * sub-presences, each indexed by a lower-cased name. Updates are bracketed by BeginUpdate and
 * EndUpdate, which cascade down the tree and raise the update and embodiment events. The same tree
 * is mirrored into a shared dictionary under path-like keys built from type names and ids.
 * DispatchUpdate routes an incoming key down that path to the matching child, and Render walks the
 * tree, stacking each node's local transform. Every walk over children copies the list under a
 * per-node lock and then iterates the copy.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;

namespace ProximityToolkit.Presence {
	[Description("Base class for representing presences in the space.")]
	public class PresenceBase : IPresenceNode, ITransformNode, IRelatable, IVisible, IDisposable {
		
		private string id = "",
			name = "";
		protected bool isvisible = true;
		/// <summary>
		/// Stays at DateTime.MinValue until the first EndUpdate stamps it.
		/// </summary>
		private DateTime lastupdate = DateTime.MinValue;
		private float confidence;
		/// <summary>
		/// Snapshot of isembodied taken in BeginUpdate; EndUpdate compares against it to decide
		/// whether EmbodimentChanged fires.
		/// </summary>
		private bool render = true,
			lastembodiment;
		private object nodelock = new object();
		private string proptype = "datacollection";
		/// <summary>
		/// The list keeps children in insertion order for iteration and rendering; the dictionary
		/// indexes the same children by lower-cased name, and AddNode and RemoveNode keep the two
		/// in step.
		/// </summary>
		private List<IPresenceNode> lProperties = new List<IPresenceNode>();
		private Dictionary<string, IPresenceNode> dProperties = new Dictionary<string, IPresenceNode>();
		private Matrix localtransform;
		internal Networking.DictionaryManager dictman;
		private bool selected;
		internal bool isabsolute;
		private bool isupdating,
			ismodified,
			isproxy;
		/// <summary>
		/// Set by OnDispatchUpdate when this node's own dictionary key arrives: true for an update,
		/// false for a removal.
		/// </summary>
		internal bool isembodied;
		private IPresenceNode parent;
		
		[Description("Occurs when a presence's embodiment status changes.")]
		public event PresenceHandler EmbodimentChanged;
		[Description("Occurs when a presence begins an update.")]
		public event PresenceHandler DataUpdating;
		[Description("Occurs when a presence finishes an update.")]
		public event PresenceHandler DataUpdated;
		[Description("Occurs when the fundamental properties of a presence are updated.")]
		public event PresenceHandler ModelUpdated;
		[Description("Occurs before a presence is renderred, while in world coordinates.")]
		public event Visualization.RenderHandler PreRender;
		[Description("Occurs before a presence is renderred, while in local coordinates.")]
		public event Visualization.RenderHandler Renderring;
		[Description("Occurs after a presence has been renderred, while in local coordinates.")]
		public event Visualization.RenderHandler Renderred;
		[Description("Occurs after a presence has been renderred, while back in world coordinates.")]
		public event Visualization.RenderHandler PostRender;
		[Description("Occurs when a child node is added.")]
		public event PresenceNodeHandler NodeAdded;
		[Description("Occurs when a child node is removed.")]
		public event PresenceNodeHandler NodeRemoved;
		
		/// <summary>
		/// The id is derived from the name, so DictionaryKey depends on the name given here;
		/// InitProperties then fills the child nodes.
		/// </summary>
		public PresenceBase(IPresenceNode parent, string name, bool isproxy) {
			this.parent = parent;
			this.id = GetIdFromName(name);
			this.name = name;
			this.isproxy = isproxy;
			// Identity means this node adds no transform for its children until LocalTransform is
			// set.
			this.localtransform = Matrix.Identity(4);
			this.InitProperties();
		}
		
		public virtual void Dispose() {
			this.EmbodimentChanged = null;
			this.DataUpdating = null;
			this.DataUpdated = null;
			this.PreRender = null;
			this.PostRender = null;
		}
		
		[Description("The parent PresenceNode for this node.")]
		public IPresenceNode Parent {
			get { return this.parent; }
		}
		[Description("The parent transformation node for this node.")]
		public ITransformNode TransformParent {
			get { return this.parent; }
		}
		
		[Description("The name for this node.")]
		public string Name {
			get { return this.name; }
		}
		[Description("The full branch name for this node.")]
		public string FullName {
			get {
				if (this.parent == null) return this.Name;
				return this.parent.FullName + "." + this.Name;
			}
		}
		
		[Description("Gets or sets whether the presence is detected within the space.")]
		public virtual bool IsVisible {
			// A node counts as visible only if every PresenceBase ancestor is visible too; the
			// walk stops at the first parent that is not a PresenceBase.
			get { if (Parent != null && Parent is PresenceBase) return ((PresenceBase)Parent).IsVisible && this.isvisible; return this.isvisible; }
			set {
				// Writes are accepted only between BeginUpdate and EndUpdate.
				if (!isupdating) throw new Exception("Cannot modify value outside of update mode.");
				this.isvisible = value;
			}
		}
		
		[Description("Gets or sets the data confidence value between 0 (uncertain) and 1 (certain).")]
		public virtual float Confidence {
			get { return this.confidence; }
			// Not clamped; BeginUpdate resets it to 0 and EndUpdate returns whatever was set
			// during the update.
			set { this.confidence = value; }
		}
		
		[Description("The timestamp of the last update.")]
		public DateTime LastUpdate {
			get { return this.lastupdate; }
		}
		
		[Description("Gets whether any PresenceProperty has been modified.")]
		public bool IsModified {
			get { return this.ismodified; }
		}
		
		[Description("Gets whether this node, or any sub-node has been modified.")]
		public bool IsBranchModified {
			get {
				if (this.ismodified) return true;
				lock (this.nodelock) {
					// Recurses depth-first and stops at the first modified descendant; the lock is
					// held during the whole descent.
					foreach (IPresenceNode ipn in this.Nodes) if (ipn.IsBranchModified) return true;
				}
				return false;
			}
		}
		
		[Description("Gets whether this presence is in update mode.")]
		public bool IsUpdating {
			get { return this.isupdating; }
		}
		
		[Description("Gets whether this presence is a client-side proxy of an original presence.")]
		public bool IsProxy {
			get { return this.isproxy; }
		}
		
		[Description("Gets whether this presence is connected to an existing entity in the space.")]
		public bool IsEmbodied {
			// A presence that is not a proxy always counts as embodied; a proxy counts only once
			// an update for its own key has been dispatched and not followed by a removal.
			get { return !this.isproxy || this.isembodied; }
		}
		
		[Description("Gets or sets whether renderring of this presence is enabled.")]
		public bool RenderEnabled {
			get { return this.render; }
			set { this.render = value; }
		}
		
		[Description("Gets the node type for this presence.")]
		public virtual string NodeType {
			get { return this.proptype; }
		}
		
		[Description("Gets whether this node has children.")]
		public bool HasNodes {
			get { return this.lProperties.Count > 0; }
		}
		
		[Description("Gets the designated key for this node in the shared dictionary.")]
		public virtual string DictionaryKey {
			// Example: a root PresenceBase with id "table" gets "/presencebase_table", and a child
			// PresenceBase with id "leg" gets "/presencebase_table/presencebase_leg".
			// DispatchUpdate relies on this prefix nesting.
			get { return
				(this.parent == null ? "/" + this.GetType().Name.ToLower() + "_" + this.id :
				this.parent.DictionaryKey + "/" + this.GetType().Name.ToLower() + "_" + this.id); }
		}
		
		[Description("Gets the value of this node, if applicable.")]
		public object Value {
			get { return this; }
		}
		
		[Description("Accesses a property of this node, or a child node, using a dot-delmited string.")]
		public object this[string key] {
			get { return this.GetNode(key); }
		}
		
		[Description("Gets or sets whether this Presence is in a selected state.")]
		public bool Selected {
			get { return this.selected; }
			set { this.selected = value; }
		}
		[Description("Gets whether this node, or a child thereof, is in a selected state.")]
		public bool BranchSelected {
			get {
				if (this.Selected) return true;
				// Checks this node, then each ancestor in turn, and stops without looking at a
				// ProximitySpace parent.
				if (this.Parent == null || this.Parent is ProximitySpace) return false;
				return this.Parent.BranchSelected;
			}
		}
		[Description("Gets whether the coordinates in this Presence are absolute or relative.")]
		public bool IsAbsolute {
			get { return this.isabsolute; }
		}
		[Description("Gets the dictionary manager for this presence tree.")]
		public Networking.DictionaryManager DictionaryManager {
			get { return this.dictman; }
		}
		
		[Description("Manually signals the ModelUpdated event.")]
		internal void SignalModelUpdate() {
			if (this.ModelUpdated != null) this.ModelUpdated(this);
		}
		[Description("Sets the name of the Presence.")]
		internal void SetName(string newname) {
			this.name = newname;
			// Recomputes the id so DictionaryKey follows the new name; keys already registered in
			// the shared dictionary are left as they were.
			this.id = GetIdFromName(this.name);
		}
		[Description("Gets the node iteration lock for this Presence.")]
		public object GetNodeLock() { return this.nodelock; }
		[Description("Gets the root node of this branch.")]
		public IPresenceNode GetNodeRoot() {
			if (this.Parent == null) return this;
			return this.Parent.GetNodeRoot();
		}
		[Description("Gets the nearest node of a particular type higher in the hierarchy.")]
		public IPresenceNode GetNodeRoot(Type t) {
			// The type comparison is exact, so a subclass of t does not match; if nothing matches,
			// the root is returned.
			if (this.Parent == null || this.GetType() == t) return this;
			return this.Parent.GetNodeRoot(t);
		}
		
		[Description("Sets whether this Presence is absolute or relative.")]
		protected void SetAbsolute(bool value) {
			if (value == this.isabsolute) return;
			this.isabsolute = value;
			// Turning absolute hands subclasses the inverse global transform so stored data can be
			// moved into world terms; turning relative hands the forward transform to undo it.
			if (this.isabsolute) this.OnAbsoluteChanged(this.GlobalTransform.Inverse);
			else this.OnAbsoluteChanged(this.GlobalTransform);
		}
		
		[Description("Callback to apply the necessary transformation to existing internal data when changing between absolute/relative mode.")]
		protected virtual void OnAbsoluteChanged(Matrix trans) {}
		
		[Description("Puts the Presence into update mode.")]
		public void BeginUpdate() {
			// Calling this again while already updating is allowed and restarts the update:
			// confidence is reset and the embodiment snapshot is taken again.
			if (!this.isupdating) this.isupdating = true;
			this.confidence = 0;
			this.lastembodiment = this.isembodied;
			if (this.DataUpdating != null) this.DataUpdating(this);
			this.OnBeginUpdate();
			lock (this.nodelock) {
				// Children already in update mode are skipped, so a child started earlier is not
				// restarted.
				foreach (IPresenceNode ipn in this.Nodes) if (!ipn.IsUpdating) ipn.BeginUpdate();
			}
			// A presence that is not in a shared dictionary has no update count to reset.
			if (this.dictman != null) this.dictman.ResetUpdateCount();
		}

		[Description("Callback to handle custom Presence actions when enterring update mode.")]
		protected virtual void OnBeginUpdate() {}
		
		[Description("Takes the Presence out of update mode.")]
		public float EndUpdate() {
			// Unlike BeginUpdate, a second call throws.
			if (!this.isupdating) throw new Exception("The presence object has already exited update mode.");
			this.isupdating = false;
			this.OnEndUpdate();
			lock (this.nodelock) {
				foreach (IPresenceNode ipn in this.Nodes) {
					if (ipn is PresenceBase) {
						PresenceBase pb = (PresenceBase)ipn;
						// Only PresenceBase children are checked for update mode first; other node
						// types are ended unconditionally.
						if (pb.IsUpdating) pb.EndUpdate();
					}
					else ipn.EndUpdate();
				}
			}
			this.lastupdate = DateTime.Now;
			// The event fires only if embodiment differs from the state recorded at BeginUpdate,
			// so a flip and a flip back within one update raise nothing.
			if (this.lastembodiment != this.isembodied)
				if (this.EmbodimentChanged != null) this.EmbodimentChanged(this);
			if (this.DataUpdated != null) this.DataUpdated(this);
			this.OnFinishedUpdate();
			// The returned confidence is this node's own value; child confidences are not combined
			// into it.
			return this.confidence;
		}

		[Description("Callback to handle custom Presence actions when exiting update mode.")]
		protected virtual void OnEndUpdate() {}
		
		[Description("Callback to handle custom Presence actions when updating completes.")]
		protected virtual void OnFinishedUpdate() {}
		
		[Description("Sets the modified flag.")]
		public virtual void SetModified() { this.ismodified = true; }
		
		[Description("Handles routing updates on client Presence objects to this node, or the appropriate child node.")]
		public bool DispatchUpdate(string key, object value, bool removed) {
			// A key handled by this node itself stops the routing here. Otherwise the node enters
			// update mode; this method never calls EndUpdate, so leaving update mode is up to the
			// caller.
			if (this.OnDispatchUpdate(key, value, removed)) return true;
			if (!this.IsUpdating) this.BeginUpdate();
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			IPresenceNode torem = null;
			foreach (IPresenceNode ipn in children) {
				// A removal whose key is exactly a child's key goes to that child first. If the
				// child handles it, the child stays in the tree; a PresenceBase child that does
				// not override OnDispatchUpdate handles it by marking itself unembodied. Only an
				// unhandled removal detaches the child below.
				if (removed && key == ipn.DictionaryKey) {
					torem = ipn;
					if (!ipn.DispatchUpdate(key, value, removed)) break;
					return true;
				}
				// The prefix must end at a path boundary. With child key "/a/b", the key "/a/b/x"
				// is routed to it, but "/a/bc" is not, because the character after the prefix is
				// "c" rather than "/".
				if (key.StartsWith(ipn.DictionaryKey) &&
						(key.Length <= ipn.DictionaryKey.Length ||
						key.Substring(ipn.DictionaryKey.Length, 1) == "/"))
					return ipn.DispatchUpdate(key, value, removed);
			}
			if (torem != null) this.RemoveNode(torem);
			// Reached when no child took the key, or after detaching a child; by default removals
			// count as handled and other keys do not.
			return this.OnDispatchUnhandled(key, value, removed);
		}

		[Description("Callback for dealing with unhandled updates.")]
		protected virtual bool OnDispatchUnhandled(string key, object value, bool removed) {
			if (removed) return true;
			return false;
		}
		
		[Description("Callback for dealing with updates to this Presence.")]
		protected virtual bool OnDispatchUpdate(string key, object value, bool removed) {
			if (key.Equals(this.DictionaryKey)) {
				this.isembodied = !removed;
				return true;
			}
			return false;
		}

		[Description("Blocks until a presence is embodied.")]
		public bool WaitForEmbodiment(int timeout) {
			DateTime dt = DateTime.Now;
			Console.WriteLine("Waiting for " + this.name + "...");
			while (!this.isembodied) {
				if (DateTime.Now.Subtract(dt).TotalMilliseconds > timeout) {
					Console.WriteLine(this.name + " timed out.");
					return false;
				}
			}
			Console.WriteLine(this.name + " embodied!");
			return true;
		}
		
		[Description("Gets a child node of a particular type, optionally with the given name.")]
		public IPresenceNode GetNodeChild(string type, string name) {
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) {
				// The type string matches either a type that Type.GetType resolves to exactly or
				// the name of an interface the node implements. A null or empty name matches any
				// node, and names compare case-insensitively.
				if (ipn.GetType() == Type.GetType(type) || ipn.GetType().GetInterface(type) != null)
					if (name == null || name == string.Empty || ipn.Name.ToLower().Equals(name.ToLower())) return ipn;
			}
			// All direct children are tried before any grandchild, and each child then searches
			// its own subtree depth-first.
			foreach (IPresenceNode ipn in children) {
				IPresenceNode child = ipn.GetNodeChild(type, name);
				if (child != null) return child;
			}
			return null;
		}
		
		// TransformNode properties
		
		[Description("The relative transformation effect that this node has on child nodes.")]
		public Matrix LocalTransform {
			get { return this.localtransform; }
			set { this.localtransform = value; }
		}
		
		[Description("The over all transformation effect that parent nodes have on this node.")]
		public Matrix GlobalTransform {
			get {
				if (this.Parent == null) return Matrix.Identity(4);
				// A node's own LocalTransform is not part of its GlobalTransform; it affects only
				// its children. For root R, child C and grandchild G, G gets Identity * R.Local *
				// C.Local.
				return Parent.GlobalTransform * Parent.LocalTransform;
			}
		}

		// TransformNode methods
		
		[Description("Handles renderring procedure for this node.")]
		public void Render(Visualization.IRenderMediator r) {
			if (!this.render) return;
			if (this.PreRender != null) this.PreRender(r);
			// Two pushes: the outer one holds the local transform applied to children, and the
			// inner one confines the absolute-mode correction and this node's own drawing.
			r.PushMatrix();
			r.PushMatrix();
			// Absolute data is stored in world terms, so the inverse global transform cancels the
			// ancestors' transforms while this node draws.
			if (this.isabsolute) r.MultMatrix(this.GlobalTransform.Inverse);
			if (this.Renderring != null) this.Renderring(r);
			this.OnRender(r);
			if (this.Renderred != null) this.Renderred(r);
			r.PopMatrix();
			// Applied after the inner pop, so it affects only children, matching GlobalTransform.
			r.MultMatrix(LocalTransform);
			// Children are copied under the lock, so a network update may add or remove nodes
			// meanwhile.
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) ipn.Render(r);
			r.PopMatrix();
			// PostRender runs after the outer pop, back in the coordinates PreRender saw.
			if (this.PostRender != null) this.PostRender(r);
		}

		[Description("Callback to handle custom renderring procedures for Presences.")]
		public virtual void OnRender(Visualization.IRenderMediator r) {}
		
		// IPresenceNode methods
		
		[Description("Initializes any node properties that cannot be detected automatically.")]
		protected virtual void InitProperties() {
			// Runs from the base constructor, before any derived constructor body, and dictman is
			// still null here, so these nodes are not yet registered in a shared dictionary.
			this.AddNode(new PresenceProperty(this, this, "IsVisible"));
			this.AddNode(new PresenceProperty(this, this, "Confidence"));
			this.AddNode(new PresenceProperty(this, this, "LastUpdate"));
			// Adds further property nodes for whichever spatial interfaces the concrete type
			// implements.
			AutoDetectNodes(this, this);
		}
		
		[Description("Adds a child to this node.")]
		public void AddNode(IPresenceNode ipn) {
			// Names are compared lower-cased, so a second node named "Location" or "location" is
			// ignored without error.
			if (this.dProperties.ContainsKey(ipn.Name.ToLower())) return;
			lock (this.nodelock) {
				this.lProperties.Add(ipn);
				this.dProperties.Add(ipn.Name.ToLower(), ipn);
				// The child inherits this node's dictionary manager, which may be null and
				// registers nothing.
				ipn.AddToSD(this.dictman);
			}
			// Raised outside the lock, so handlers can take the node lock again.
			if (this.NodeAdded != null) this.NodeAdded(this, ipn);
		}
		
		[Description("Removes a child from this node.")]
		public void RemoveNode(IPresenceNode ipn) {
			if (!this.dProperties.ContainsKey(ipn.Name.ToLower())) return;
			lock (this.nodelock) {
				this.lProperties.Remove(ipn);
				this.dProperties.Remove(ipn.Name.ToLower());
				ipn.RemoveFromSD();
			}
			if (this.NodeRemoved != null) this.NodeRemoved(this, ipn);
		}
		
		[Description("Returns the list of property nodes.")]
		public IEnumerable<IPresenceNode> Nodes {
			get { return this.lProperties; }
		}
		
		[Description("Returns the property with the given name.  Dot-separated paths will retrieve sub-properties.")]
		public IPresenceNode GetNode(string key) {
			IPresenceNode ipn = null;
			// Splits on the first dot only: "Location.X" looks up "location" here and passes "x"
			// to that child. If the first segment is unknown, the result is null.
			string[] ps = key.ToLower().Split(new char[]{'.'}, 2);
			if (this.dProperties.ContainsKey(ps[0]))
				ipn = this.dProperties[ps[0]];
			if (ps.Length > 1 && ipn != null) ipn = ipn.GetNode(ps[1]);
			return ipn;
		}
		
		[Description("Gets a property value within the node hierarchy, of a particular data type.")]
		public bool GetProperty(string key, Type outtype, out object outvalue) {
			object ob = this[key];
			// The node itself is returned when it already has the requested type; otherwise a
			// PresenceProperty is unwrapped to its Value and checked again.
			if (outtype.IsInstanceOfType(ob)) {
				outvalue = ob;
				return true;
			}
			else if (ob is PresenceProperty) {
				ob = ((PresenceProperty)ob).Value;
				if (outtype.IsInstanceOfType(ob)) {
					outvalue = ob;
					return true;
				}
			}
			outvalue = null;
			return false;
		}
		
		[Description("Retrieves a value at a given key, if that value can be cast as type T.")]
		public T GetValue<T>(string key) {
			object ob = this[key];
			// Unlike GetProperty, the PresenceProperty value is not unwrapped, so this returns a
			// node only when the node itself is a T; otherwise it returns default(T).
			if (ob is T) return (T)ob;
			return default(T);
		}
		
		[Description("Adds this node to a Shared Dictionary.")]
		public void AddToSD(Networking.DictionaryManager dictman) {
			// Proxies store the manager too but neither register themselves nor pass it on to
			// their children.
			this.dictman = dictman;
			if (this.IsProxy) return;
			// The key is registered with the node's full type name, and existing keys are not
			// added twice.
			if (dictman != null && !dictman.ContainsKey(this.DictionaryKey)) dictman.AddKey(this.DictionaryKey, this.GetType().FullName);
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) ipn.AddToSD(dictman);
		}

		[Description("Callback for custom actions when beginning a synch to the Shared Dictionary.")]
		protected virtual void OnBeginSynchToSD() {}

		[Description("Callback for custom actions when ending a synch to the Shared Dictionary.")]
		protected virtual void OnEndSynchToSD() {}
		
		[Description("Synchronizes all modified data from this node and children to the Shared Dictionary.")]
		public void SynchToSD() {
			// Proxies only receive data, so nothing is pushed from them; non-proxies call the
			// begin hook, recurse into the children, then call the end hook.
			if (this.IsProxy) return;
			this.OnBeginSynchToSD();
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) ipn.SynchToSD();
			this.OnEndSynchToSD();
		}
		
		[Description("Removes this node and children from the Shared Dictionary.")]
		public void RemoveFromSD() {
			if (this.IsProxy) return;
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			// Children are removed before their parent's key, then the manager reference is
			// dropped; a proxy returns early and keeps its reference.
			foreach (IPresenceNode ipn in children) ipn.RemoveFromSD();
			if (this.dictman != null && this.dictman.ContainsKey(this.DictionaryKey))
				this.dictman.RemoveKey(this.DictionaryKey);
			this.dictman = null;
		}
		
		[Description("Sets the smoothing filter for all contained and child history properties.")]
		public void SetSmoothFilter(double[] filter) {
			// Filters this node's own history properties first, then every child's subtree.
			this.OnSetSmoothFilter(filter);
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) ipn.SetSmoothFilter(filter);
		}
		
		[Description("Callback to handle setting the smoothing filter for history properties within this node.")]
		protected virtual void OnSetSmoothFilter(double[] filter) {}
		
		[Description("Fixes a friendly name to act as a valid ID string.")]
		public static string GetIdFromName(string name) {
			// Trims, lower-cases and strips every character listed in strbad. Example: " Left Hand
			// " becomes "lefthand".
			string id = name.Trim().ToLower(),
				strbad =  "~`!@#$%^&*()+=-_[]{}|\\/<>,.:;\"\' \n\r\t\a";
			for (int i = 0; i < strbad.Length; i++) id = id.Replace(strbad[i].ToString(), "");
			return id;
		}

		[Description("Automatically detects properties from particular interfaces and adds them as PresenceProperty child nodes.")]
		public static void AutoDetectNodes(IPresenceNode ipn, object srcobj) {
			// Each interface adds a fixed set of named properties read from srcobj; because
			// AddNode ignores duplicate names, running this twice adds nothing new.
			if (srcobj is ILocatable) ipn.AddNode(new PresenceProperty(ipn, srcobj, "Location"));
			if (srcobj is IDirectable) {
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "Direction"));
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "TouchDistance"));
			}
			if (srcobj is IRotatable) {
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "Axis"));
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "Angle"));
			}
			if (srcobj is IOrientable) {
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "InclineAngle"));
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "AzimuthAngle"));
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "RollAngle"));
			}
			if (srcobj is IMovable) {
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "Velocity"));
				ipn.AddNode(new PresenceProperty(ipn, srcobj, "Acceleration"));
			}
		}
		
		[Description("Translates a coordinate from one Presence coordinate system to another.")]
		public static Vector3 GetCoordinate(Vector3 coord, IPresenceNode src, IPresenceNode dst) {
			if (src == dst) return coord;
			// A null node has the identity transform, so only the other side's global transform,
			// or its inverse, is applied.
			if (src == null) return (coord.ToMatrix() * dst.GlobalTransform).ToVector3();
			if (dst == null) return (coord.ToMatrix() * src.GlobalTransform.Inverse).ToVector3();
			// The point is taken out of src's frame with the inverse of src's global transform and
			// then into dst's frame with dst's global transform.
			return (coord.ToMatrix() * src.GlobalTransform.Inverse * dst.GlobalTransform).ToVector3();
		}
		
		[Description("Gets whether this object, or a child, implements a particular relation interface.")]
		public bool HasRelationInterface(string type) { return this.GetRelationInterface(type) != null; }
		[Description("Gets this node, or the first child node that implements a particular relation interface.")]
		public object GetRelationInterface(string type) {
			// Interface names compare case-insensitively. This node is checked first, then all
			// direct children, and only then the subtrees of IRelatable children in order.
			if (this.GetType().GetInterface(type, true) != null) return this;
			List<IRelatable> relchildren = new List<IRelatable>();
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) {
				if (ipn.GetType().GetInterface(type, true) != null) return ipn;
				if (ipn is IRelatable) relchildren.Add((IRelatable)ipn);
			}
			foreach (IRelatable ipn in relchildren) {
				object o = ipn.GetRelationInterface(type);
				if (o != null) return o;
			}
			return null;
		}
		
		[Description("Gets all child nodes that implement a particular relation interface.")]
		public object[] GetRelationInterfaces(string type) {
			// Unlike GetRelationInterface, this node itself is never included. A child that
			// matches and is IRelatable is added and also searched further.
			List<object> gathered = new List<object>();
			List<IRelatable> relchildren = new List<IRelatable>();
			List<IPresenceNode> children = null;
			lock (this.nodelock) {
				children = new List<IPresenceNode>(this.Nodes);
			}
			foreach (IPresenceNode ipn in children) {
				if (ipn.GetType().GetInterface(type, true) != null) gathered.Add(ipn);
				if (ipn is IRelatable) relchildren.Add((IRelatable)ipn);
			}
			foreach (IRelatable ipn in relchildren) {
				object[] o = ipn.GetRelationInterfaces(type);
				if (o != null) gathered.AddRange(o);
			}
			return gathered.ToArray();
		}
		
		[Description("Gets the direction interface for this presence, if it exists.")]
		public IDirectable ProxemicDirection { get { return (IDirectable)this.GetRelationInterface("IDirectable"); } }
		[Description("Gets the location interface for this presence, if it exists.")]
		public ILocatable ProxemicLocation { get { return (ILocatable)this.GetRelationInterface("ILocatable"); } }
		[Description("Gets the motion interface for this presence, if it exists.")]
		public IMovable ProxemicMotion { get { return (IMovable)this.GetRelationInterface("IMovable"); } }
		[Description("Gets the orientation interface for this presence, if it exists.")]
		public IOrientable ProxemicOrientation { get { return (IOrientable)this.GetRelationInterface("IOrientable"); } }
		[Description("Gets the rotation interface for this presence, if it exists.")]
		public IRotatable ProxemicRotation { get { return (IRotatable)this.GetRelationInterface("IRotatable"); } }
	}
}
