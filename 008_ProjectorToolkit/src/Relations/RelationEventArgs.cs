using ProjectorToolkit.Utilities;
using System;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Relations
{
	/// <summary>
	/// Fields are filled by SetDefaultEventArgs: Duration is zero on Start, and Count is the number
	/// of starts so far.
	/// </summary>
	public class RelationEventArgs : EventArgs
	{
		public RelationEventType Type;
		public DateTime StartTime;
		public TimeSpan Duration;
		public int Count;
	}
	
	public class OverlappingRelationEventArgs: RelationEventArgs
	{
		/// <summary>
		/// Null on End events, since the elements no longer overlap.
		/// </summary>
		public Overlap Overlapping;
		public OverlappingRelationEventArgs(Overlap overlapping)
		{
			Overlapping = overlapping;
		}
	}
	
	public class OverlappingElementsRelationEventArgs : OverlappingRelationEventArgs
	{
		public AbstractElement Element1, Element2;
		public ElementArgs ElementArgs1, ElementArgs2;
		public OverlappingElementsRelationEventArgs(Overlap overlapping) : base(overlapping) 
		{
		}
	}
}
