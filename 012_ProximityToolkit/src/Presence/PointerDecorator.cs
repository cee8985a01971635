/*
 * Keeps the named pointers of one presence in a DataSet keyed by lowercased name. GetPointer is
 * the single entry point: it returns an existing pointer or, during update mode only, creates one,
 * adds it as a child node, starts its update and raises PointerAdded. Both Update overloads and
 * OnDispatchUnhandled reach pointers through GetPointer, so each can create pointers on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProximityToolkit.Visualization;
using ProximityToolkit.Presence;
using ProximityToolkit.Networking;

namespace ProximityToolkit.Presence
{
	/// <summary>
	/// Decorator to represent a collection of pointers associated with a presence.
	/// </summary>
	[Description("Decorator to represent a collection of pointers associated with a presence.")]
	public class PointerDecorator : Presence.DecoratorBase, IPointerCollection
	{
		#region IPointerCollection Members

		/// <summary>
		/// Occurs when a pointer is added.
		/// </summary>
		[Description("Occurs when a pointer is added.")]
		public event PresencePointerHandler PointerAdded;
        /// <summary>
        /// The collection of pointers.
        /// </summary>
		[Description("Gets the collection of pointers.")]
		public IEnumerable<IPointer> Pointers
		{
			get { return pointers; }
		}
        /// <summary>
        /// Gets a new or existing instance of the requested pointer.
        /// </summary>
		[Description("Gets a new or existing instance of the requested pointer.")]
		public IPointer GetPointer(string name)
		{
			// Keys are stored lowercased, so "Left" and "left" resolve to the same pointer.
			if (pointers.ContainsKey(name.ToLower()))
			{
				return pointers[name.ToLower()];
			}
			else
			{
				// An unknown name outside update mode throws, while known names are still returned
				// at any time.
				if (!IsUpdating)
					throw new Exception("Cannot modify value outside of update mode.");
				PresencePointer pointer = new PresencePointer(this, name);
                pointers.AddItem(pointer.Name.ToLower(), pointer);
                 AddNode(pointer);
                // Starts the new pointer's update so it joins the cycle this decorator is already
                // in.
                if (IsUpdating)
					pointer.BeginUpdate();
				if (PointerAdded != null)
					PointerAdded(pointer);
				return pointer;
			}
		}/// <summary>
		 /// Updates a specific pointer.
		 /// </summary>
		[Description("Updates a specific pointer.")]
		public bool Update(DecoratorUpdateArgs args, string pointername, Vector3 newloc, Vector3 newdir)
		{
			PresencePointer pointer = (PresencePointer)GetPointer(pointername);
			return pointer.Update(args.Confidence, args.IsVisible, args.IsAbsolute, newloc, newdir);
		}
        /// <summary>
        /// Updates all pointers with a new transformation.
        /// </summary>
		[Description("Updates all pointers with a new transformation.")]
		public void Update(IEnumerable<IPointer> pointers, Matrix transform)
		{
			PresencePointer ip;
			foreach (IPointer p in pointers)
			{
				// Pointers from the incoming collection are matched by lowercased name, and any
				// not yet present here are created first.
				ip = (PresencePointer)GetPointer(p.Name.ToLower());
				ip.MergeUpdate(p, transform);
			}
		}
		#endregion

		#region Constructors
		public PointerDecorator(IPresenceNode parent) : base(parent, "Pointers"){}
		#endregion
		#region Members
		private DataSet<IPointer> pointers = new DataSet<IPointer>();
		#endregion
		public override string ToString()
		{
			return Name;
		}

		protected override bool OnDispatchUnhandled(string key, object value, bool removed)
		{
			if (base.OnDispatchUnhandled(key, value, removed))
				return true;
			// Example: with DictionaryKey "/a/pointerdecorator", key
			// "/a/pointerdecorator/presencepointer_left/x" becomes "presencepointer_left/x"; the
			// first segment splits at '_' into "presencepointer" and "left", so the update goes to
			// GetPointer("left").
			string parentpath = key.Replace(this.DictionaryKey, "");
			string[] parts1 = parentpath.Trim('/').Split(new char[] { '/' }, 2);
			if (parts1.Length >= 1)
			{
				string[] parts2 = parts1[0].Split(new char[] { '_' }, 2);
				if (parts2.Length == 2)
				{
					if (parts2[0].Equals(typeof(PresencePointer).Name.ToLower()))
					{
						return ((PresencePointer)GetPointer(parts2[1])).DispatchUpdate(key, value, removed);
					}
				}
			}
			return false;
		}
		#region Methods
		/// <summary>
		/// Empty override: base.OnRender is not called here, so base rendering is skipped for this
		/// node.
		/// </summary>
		public override void OnRender(IRenderMediator r)
		{
		}
		#endregion
	}
}
