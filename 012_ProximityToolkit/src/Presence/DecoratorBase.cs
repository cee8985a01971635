using System;
using System.ComponentModel;
using ProximityToolkit.Visualization;
using ProximityToolkit.Module;

namespace ProximityToolkit.Presence
{
	#region Class: DecoratorBase

	/// <summary>
	/// Base class for presence decorators.
	/// </summary>
	[Description("Base class for presence decorators.")]
	public abstract class DecoratorBase : PresenceBase
	{
		/// <summary>
		/// The source input module that generated the current set of decorator data.
		/// </summary>
		[Description("The source input module that generated the current set of decorator data.")]
		public IProximityInputModule Source
		{
			get
			{
				return source;
			}
		}
		/// <summary>
		/// Updates this decorator with fresh data.
		/// </summary>
		[Description("Updates this decorator with fresh data.")]
		public bool Update(DecoratorUpdateArgs args)
		{
			// Data is taken when it reports the item as not visible, or when its confidence beats
			// the stored confidence; otherwise it is rejected and false is returned.
			if (!args.IsVisible || Confidence < args.Confidence)
			{
				source = args.Source;
				Confidence = args.Confidence;
				isvisible = args.IsVisible;
				
				// The nearest enclosing TrackedPresence records every source that has contributed
				// data to it; with no such ancestor, the source is not recorded anywhere.
				TrackedPresence root = (TrackedPresence)GetNodeRoot(typeof(TrackedPresence));
				if (root != null)
				{
					root.AddSource(args.Source);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// The root used to store attributes of this decorator.
		/// </summary>
		[Description("The root used to store attributes of this decorator.")]
		public override string DictionaryKey
		{
			get
			{
				if (Parent != null)
				{
					// The key is the parent's key plus the lowercased type name, so two decorators
					// of the same type under one parent would share a key.
					return Parent.DictionaryKey + "/" + GetType().Name.ToLower();
				}
				else
				{
					return "/" + GetType().Name.ToLower();
				}
			}
		}

		#region Constructors
		/// <summary>
		/// The parent must not be null, because its IsProxy is read while the base constructor is
		/// being called.
		/// </summary>
		public DecoratorBase(IPresenceNode parent, string name) : base(parent, name, parent.IsProxy)
		{
			isvisible = true;
		}
		#endregion

		#region Members
		protected IProximityInputModule source = null;
		#endregion

		#region Methods
		public override void OnRender(IRenderMediator r)
		{
			base.OnRender(r);
		}
		#endregion

	}

	#endregion
}
