using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using ProximityToolkit.Networking;
using System.Threading;
using System.Linq;
using ProximityToolkit.Visualization;

namespace ProximityToolkit.Presence
{
	#region PresenceProperty Class
	/// <summary>
	/// A data hierarchy node that represents a property of its parent.
	/// </summary>
	[Description("A data hierarchy node that represents a property of its parent.")]
	public class PresenceProperty : IPresenceNode, ITransformNode, IDisposable
	{
		#region IPresenceNode Members
		/// <summary>
		/// Occurs when a child node is added.
		/// </summary>
		[Description("Occurs when a child node is added.")]
		public event PresenceNodeHandler NodeAdded;
		/// <summary>
		/// Occurs when a child node is removed.
		/// </summary>
		[Description("Occurs when a child node is removed.")]
		public event PresenceNodeHandler NodeRemoved;
		/// <summary>
		/// The name for this node.
		/// </summary>
		[Description("The name for this node.")]
		public string Name
		{
			get
			{
				return name;
			}
		}
		/// <summary>
		/// The full branch name for this node.
		/// </summary>
		[Description("The full branch name for this node.")]
		public string FullName
		{
			get
			{
				if (Parent == null)
					return Name;
				else
					return Parent.FullName + "." + Name;
			}
		}
		/// <summary>
		/// Returns the list of property nodes.
		/// </summary>
		[Description("Returns the list of property nodes.")]
		public IEnumerable<IPresenceNode> Nodes
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// Gets the node type for this presence.
		/// </summary>
		[Description("Gets the node type for this presence.")]
		public string NodeType
		{
			get { return "data"; }
		}
		/// <summary>
		/// The parent PresenceNode for this node.
		/// </summary>
		[Description("The parent PresenceNode for this node.")]
		public IPresenceNode Parent
		{
			get
			{
				return parent;
			}
		}
		/// <summary>
		/// The parent transformation node for this node.
		/// </summary>
		[Description("The parent transformation node for this node.")]
		public ITransformNode TransformParent
		{
			get
			{
				return parent;
			}
		}
		/// <summary>
		/// Gets whether this object is in update mode.
		/// </summary>
		[Description("Gets whether this object is in update mode.")]
		public bool IsUpdating
		{
			get
			{
				return isupdating;
			}
		}
		/// <summary>
		/// Gets whether the value of the associated property has changed since the last update.
		/// </summary>
		[Description("Gets whether the value of the associated property has changed since the last update.")]
		public bool IsModified
		{
			get
			{
				if (!isupdating)
					return ismodified;
				else
				{
					// While updating, the live value is compared with the snapshot taken in
					// BeginUpdate; outside an update, the flag cached by EndUpdate is returned.
					object curvalue = Value;
					if (curvalue == null)
					{
						if (lastvalue != null)
							return true;
					}
					else if (lastvalue != null && curvalue.GetType().IsArray && lastvalue.GetType().IsArray)
					{
						// Array elements are compared one at a time, because Equals on two arrays
						// only checks reference identity and would report every fresh array as
						// modified.
						List<object> a1 = new List<object>(((Array)curvalue).Cast<object>());
						List<object> a2 = new List<object>(((Array)lastvalue).Cast<object>());
						if (a1.Count != a2.Count)
							return true;
						else
						{
							for (int i = 0; i < a1.Count; i++)
							{
								// The static Equals also compares null elements.
								if (!object.Equals(a1[i], a2[i]))
									return true;
							}
						}
					}
					else if (!curvalue.Equals(lastvalue))
					{
						return true;
					}
					return false;
				}
			}
		}
		/// <summary>
		/// Gets whether this node, or any sub-node has been modified.
		/// </summary>
		[Description("Gets whether this node, or any sub-node has been modified.")]
		public bool IsBranchModified
		{
			get
			{
				return IsModified;
			}
		}
		/// <summary>
		/// Gets whether the value was set during the last update cycle.
		/// </summary>
		[Description("Gets whether the value was set during the last update cycle.")]
		public bool IsFresh
		{
			get
			{
				return isfresh;
			}
		}
		/// <summary>
		/// Gets whether the server-side value has been transmitted to clients.
		/// </summary>
		[Description("Gets whether the server-side value has been transmitted to clients.")]
		public bool IsTransmitted
		{
			get
			{
				return istransmitted;
			}
		}
		/// <summary>
		/// Gets whether this property is a client-side proxy of an original property.
		/// </summary>
		[Description("Gets whether this property is a client-side proxy of an original property.")]
		public bool IsProxy
		{
			get
			{
				return (Parent != null) && Parent.IsProxy;
			}
		}
		/// <summary>
		/// Gets whether this node has children.
		/// </summary>
		[Description("Gets whether this node has children.")]
		public bool HasNodes
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Gets the designated key for this node in the shared dictionary.
		/// </summary>
		[Description("Gets the designated key for this node in the shared dictionary.")]
		public string DictionaryKey
		{
			get
			{
				if (Parent != null)
				{
					// Type name and property name are both lowercased, so properties whose names
					// differ only in case get the same key.
					return Parent.DictionaryKey + "/" + this.GetType().Name.ToLower() + "_" + name.ToLower();
				}
				else
					return "/" + this.GetType().Name.ToLower() + "_" + name.ToLower();
			}
		}
		#endregion
		#region ITransformNode Members
		/// <summary>
		/// The relative transformation effect that this node has on child nodes.
		/// </summary>
		[Description("The relative transformation effect that this node has on child nodes.")]
		public Matrix LocalTransform
		{
			get { return Matrix.Identity(4); }
		}
		/// <summary>
		/// The over all transformation effect that parent nodes have on this node.
		/// </summary>
		[Description("The over all transformation effect that parent nodes have on this node.")]
		public Matrix GlobalTransform
		{
			get
			{
				if (Parent != null)
					return Parent.GlobalTransform;
				else return Matrix.Identity(4);
			}
		}
		#endregion

		#region Constructors
		public PresenceProperty(IPresenceNode parent, object obj, PropertyInfo pi)
		{
			this.parent = parent;
			this.name = pi.Name;
			this.obj = obj;
			this.pi = pi;
		}
		public PresenceProperty(IPresenceNode parent, object obj, string prop)
		{
			this.parent = parent;
			this.name = prop;
			this.obj = obj;
			// The lookup is case sensitive and finds only public properties; if nothing matches,
			// construction fails instead of leaving pi null.
			pi = obj.GetType().GetProperty(prop);
			if (pi == null)
			{
				throw new Exception("Property \"" + prop + "\" not found.");
			}
		}
		#endregion

		#region Members
		private string name = "";
		private IPresenceNode parent = null;
		private bool selected = false;
		private object nodelock = new object();
		private object obj = null;
		private PropertyInfo pi = null;
		private object lastvalue = null;
		private bool isupdating = false;
		private bool ismodified = false;
		private bool isfresh = false;
		private bool istransmitted = false;
		private DictionaryManager dictman = null;
		#endregion
		#region Indexer
		/// <summary>
		/// Gets or sets whether this Presence is in a selected state.
		/// </summary>
		[Description("Gets or sets whether this Presence is in a selected state.")]
		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}
		/// <summary>
		/// Gets whether this node, or a child thereof, is in a selected state.
		/// </summary>
		[Description("Gets whether this node, or a child thereof, is in a selected state.")]
		public bool BranchSelected
		{
			get
			{
				if (Selected)
					return true;
				if (Parent == null)
					return false;
				return Parent.BranchSelected;
			}
		}
		/// <summary>
		/// The descriptor for the associated property.
		/// </summary>
		[Description("The descriptor for the associated property.")]
		public PropertyInfo PropertyInfo
		{
			get
			{
				return pi;
			}
		}
		/// <summary>
		/// The object from which the associated property is derived.
		/// </summary>
		[Description("The object from which the associated property is derived.")]
		public object PropertyObject
		{
			get
			{
				return obj;
			}
		}
		/// <summary>
		/// Gets or sets the value of the associated property.
		/// </summary>
		[Description("Gets or sets the value of the associated property.")]
		public object Value
		{
			get
			{
				if (pi != null)
					return pi.GetValue(obj, null);
				else
					return null;
			}
			set
			{
				if (pi != null)
				{
					if (pi.CanWrite)
					{
						pi.SetValue(obj, value, null);
						// IsFresh is set only by a write that actually happens; a read-only
						// property silently ignores the value.
						isfresh = true;
					}
				}
			}
		}
		/// <summary>
		/// Gets whether the associated property is valid.
		/// </summary>
		[Description("Gets whether the associated property is valid.")]
		public bool HasValue
		{
			get
			{
				return pi != null;
			}
		}
		/// <summary>
		/// Gets whether the associated property is read only.
		/// </summary>
		[Description("Gets whether the associated property is read only.")]
		public bool ReadOnly
		{
			get
			{
				return pi == null || !pi.CanWrite;
			}
		}
		/// <summary>
		/// Gets the value from the last update cycle.
		/// </summary>
		[Description("Gets the value from the last update cycle.")]
		public object LastValue
		{
			get
			{
				return lastvalue;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Puts the property into update mode.
		/// </summary>
		[Description("Puts the property into update mode.")]
		public void BeginUpdate()
		{
			if (isupdating)
				throw new Exception("PresenceProperty is already in updating mode.");
			isupdating = true;
			// The snapshot taken here is what IsModified later compares against, so writes made
			// before BeginUpdate never count as modifications.
			lastvalue = Value;
			isfresh = false;
		}
		/// <summary>
		/// Takes the property out of update mode.
		/// </summary>
		[Description("Takes the property out of update mode.")]
		public float EndUpdate()
		{
			if (!isupdating)
				throw new Exception("PresenceProperty was not in updating mode.");
			// IsModified must be read while isupdating is still true, so that it performs the real
			// comparison rather than returning the stale flag.
			ismodified = IsModified;
			// A change clears the transmitted flag, so the next SynchToSD sends the value again.
			istransmitted = istransmitted && !ismodified;
			if (parent != null && ismodified)
				parent.SetModified();
			isupdating = false;
			return 1f;
		}
		/// <summary>
		/// Sets the modified flag for this node, and the parent.
		/// </summary>
		[Description("Sets the modified flag for this node, and the parent.")]
		public void SetModified()
		{
			if (parent != null)
				parent.SetModified();
			ismodified = true;
		}
		/// <summary>
		/// Adds a child to this node.
		/// </summary>
		[Description("Adds a child to this node.")]
		public void AddNode(IPresenceNode ipn)
		{
			throw new Exception("Cannot add properties to this PresenceProperty.");
		}
		/// <summary>
		/// Returns the property with the given name.  Dot-separated paths will retrieve sub-properties.
		/// </summary>
		[Description("Returns the property with the given name.  Dot-separated paths will retrieve sub-properties.")]
		public IPresenceNode GetNode(string key)
		{
			return null;
		}
		/// <summary>
		/// Gets the node iteration lock for this Presence.
		/// </summary>
		[Description("Gets the node iteration lock for this Presence.")]
		public object GetNodeLock()
		{
			return nodelock;
		}
		/// <summary>
		/// Handles routing updates on client Presence objects to this node, or the appropriate child node.
		/// </summary>
		[Description("Handles routing updates on client Presence objects to this node, or the appropriate child node.")]
		public bool DispatchUpdate(string key, object value, bool removed)
		{
			if (!removed)
			{
				// Only an exact key match is applied; a mismatch returns false so the caller can
				// try other nodes.
				if (DictionaryKey.Equals(key))
				{
					Value = value;
					return true;
				}
				return false;
			}
			return true; //removals always count as handled for data nodes
		}
		/// <summary>
		/// Sets the smoothing filter for all contained and child history properties.
		/// </summary>
		[Description("Sets the smoothing filter for all contained and child history properties.")]
		public void SetSmoothFilter(double[] filter)
		{
		}
		/// <summary>
		/// Handles renderring procedure for this node.
		/// </summary>
		[Description("Handles renderring procedure for this node.")]
		public void Render(IRenderMediator r)
		{
		}
		/// <summary>
		/// Gets the root node of this branch.
		/// </summary>
		[Description("Gets the root node of this branch.")]
		public IPresenceNode GetNodeRoot()
		{
			if (Parent == null)
				return this;
			else return Parent.GetNodeRoot();
		}
		/// <summary>
		/// Gets the nearest node of a particular type higher in the hierarchy.
		/// </summary>
		[Description("Gets the nearest node of a particular type higher in the hierarchy.")]
		public IPresenceNode GetNodeRoot(Type t)
		{
			// The type test is exact, so subclasses of t do not match; with no parent, the top
			// node is returned even if its type differs.
			if (Parent == null || this.GetType() == t)
				return this;
			else return Parent.GetNodeRoot(t);
		}
		/// <summary>
		/// Sets the transmitted flag for this property.
		/// </summary>
		[Description("Sets the transmitted flag for this property.")]
		public void SetTransmitted()
		{
			istransmitted = true;
		}
		/// <summary>
		/// Dummy method for getting child nodes.  However, PresenceProperties have no children, therefore this always returns null.
		/// </summary>
		[Description("Dummy method for getting child nodes.  However, PresenceProperties have no children, therefore this always returns null.")]
		public IPresenceNode GetNodeChild(string type, string name)
		{
			return null;
		}
		/// <summary>
		/// Dummy method for getting child values, implemented to satisfy IPresenceNode interface.
		/// </summary>
		[Description("Dummy method for getting child values, implemented to satisfy IPresenceNode interface.")]
		public T GetValue<T>(string key)
		{
			return default(T);
		}
		/// <summary>
		/// Finds the root of a Presence Node branch.
		/// </summary>
		[Description("Finds the root of a Presence Node branch.")]
		public static PresenceBase GetPresenceRoot(IPresenceNode ipn)
		{
			// These four types count as presence roots even when they have a parent, so the search
			// stops at them.
			if (ipn is TrackedPresence || ipn is DisplayPlane || ipn is Volume || ipn is CaptureDevice)
			{
				return (PresenceBase)ipn;
			}
			else
			{
				if (ipn is PresenceBase)
				{
					if (((PresenceBase)ipn).Parent != null)
					{
						return GetPresenceRoot(((PresenceBase)ipn).Parent);
					}
					else
					{
						return (PresenceBase)ipn;
					}
				}
				else if (ipn is PresenceProperty)
				{
					PresenceProperty pp = (PresenceProperty)ipn;
					object o = pp.Value;
					// A property whose value is itself a node is followed into that node's branch,
					// not back to the property's owner.
					if (o is IPresenceNode)
					{
						return GetPresenceRoot((IPresenceNode)o);
					}
					else
					{
						return GetPresenceRoot(pp.Parent);
					}
				}
				else if (ipn != null && ipn.Parent != null)
				{
					return GetPresenceRoot(ipn.Parent);
				}
			}
			return null;
		}
		/// <summary>
		/// Gets the dot-delmited path string for a branch.
		/// </summary>
		[Description("Gets the dot-delmited path string for a branch.")]
		public static string GetInputPath(IPresenceNode ipn)
		{
			if (ipn is PresenceBase)
			{
				if (((PresenceBase)ipn).Parent != null)
				{
					return GetInputPath(((PresenceBase)ipn).Parent) + "." + ipn.Name;
				}
				else
				{
					return ipn.Name;
				}
			}
			else if (ipn is PresenceProperty)
			{
				PresenceProperty pp = (PresenceProperty)ipn;
				object o = pp.Value;
				if (o is IPresenceNode)
					return GetInputPath((IPresenceNode)o) + "." + ipn.Name;
				else
				{
					return GetInputPath(pp.Parent) + "." + ipn.Name;
				}
			}
			else if (ipn != null && ipn.Parent != null)
			{
				return GetInputPath(ipn.Parent) + "." + ipn.Name;
			}
			return null;
		}
		#region IPresenceNode Members
		/// <summary>
		/// Adds this node to a Shared Dictionary.
		/// </summary>
		[Description("Adds this node to a Shared Dictionary.")]
		public void AddToSD(DictionaryManager dictman)
		{
			// dictman is stored before the proxy check, so proxies keep a reference but never
			// publish anything.
			this.dictman = dictman;
			if (IsProxy)
				return;
			if (dictman != null)
			{
				// Read-only properties are never published, and pi must be non-null at this point.
				if (pi.CanWrite)
				{
					dictman.AddKey(DictionaryKey, Value);
					Thread.Sleep(1);
				}
			}
		}
		/// <summary>
		/// Synchronizes all modified data from this node and children to the Shared Dictionary.
		/// </summary>
		[Description("Synchronizes all modified data from this node and children to the Shared Dictionary.")]
		public void SynchToSD()
		{
			if (IsProxy)
				return;
			// A value is sent only once per change; EndUpdate clears the transmitted flag when the
			// value differs again.
			if (dictman != null && pi.CanWrite && !IsTransmitted)
			{
				dictman.UpdateKey(DictionaryKey, Value);
				this.SetTransmitted();
				Thread.Sleep(0);
			}
		}
		/// <summary>
		/// Removes this node and children from the Shared Dictionary.
		/// </summary>
		[Description("Removes this node and children from the Shared Dictionary.")]
		public void RemoveFromSD()
		{
			if (IsProxy)
				return;
			if (dictman != null)
			{
				if (pi.CanWrite)
				{
					dictman.RemoveKey(DictionaryKey);
					// dictman is cleared only for writable properties, because that is the only
					// case where a key was added.
					dictman = null;
					Thread.Sleep(1);
				}
			}
		}
		#endregion
		#endregion
		#region IDisposable Members
		public void Dispose()
		{
			NodeAdded = null;
			NodeRemoved = null;
		}
		#endregion

		public override string ToString()
		{
			return obj.ToString()+"."+name;
		}
	}
	#endregion
}
