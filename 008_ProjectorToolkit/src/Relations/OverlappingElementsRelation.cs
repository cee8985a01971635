/*
 * Watches two 2D elements and recomputes their overlap whenever either raises Updated. The
 * Overlap.Of result, non-null when they overlap, drives the base class state machine. Each
 * transition raises the matching event, Started, Moved or Ended, followed by Overlapped for every
 * kind.
 */
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Relations
{
	public sealed class OverlappingElementsRelation : AbstractOverlappingRelation<OverlappingElementsRelationEventArgs>
	{
		public delegate void OverlappingElementsEventHandler(object sender, OverlappingElementsRelationEventArgs e);
		public event OverlappingElementsEventHandler Overlapped = delegate {};
		public event OverlappingElementsEventHandler OverlappingStarted = delegate {};
		public event OverlappingElementsEventHandler OverlappingMoved = delegate {};
		public event OverlappingElementsEventHandler OverlappingEnded = delegate {};
		
		private AbstractVirtualElement2D element1;
		private AbstractVirtualElement2D element2;
		
		public OverlappingElementsRelation(AbstractVirtualElement2D element1, AbstractVirtualElement2D element2)
		{
			this.element1 = element1;
			this.element2 = element2;
			
			// Only later updates trigger checks, so elements that overlap at construction raise
			// Start on their first update.
			element1.Updated += NoRecursiveUpdate;
			element2.Updated += NoRecursiveUpdate;
		}
		
		protected override void Update(AbstractElement ignored)
		{
			Overlap overlapping = Overlap.Of(element1, element2);
			RelationEventType? eventType = SetRelationType(overlapping != null);
			
			if (eventType.HasValue) {
				OverlappingElementsRelationEventArgs args = CreateEventArgs(eventType.Value, overlapping);
				
				switch(eventType.Value) {
					case RelationEventType.Start: OverlappingStarted(this, args); break;
					case RelationEventType.Move: OverlappingMoved(this, args); break;
					case RelationEventType.End: OverlappingEnded(this, args); break;
				}
				
				Overlapped(this, args);
			}
		}
		
		private OverlappingElementsRelationEventArgs CreateEventArgs(RelationEventType eventType, Overlap overlapping)
		{
			OverlappingElementsRelationEventArgs result = new OverlappingElementsRelationEventArgs(overlapping);
			SetDefaultEventArgs(result, eventType);
			
			result.Element1 = element1;
			result.Element2 = element2;
			
			// On End the overlap is null, so ElementArgs1 and ElementArgs2 stay null.
			if (overlapping != null) {
				result.ElementArgs1 = new ElementArgs(element1, overlapping);
				result.ElementArgs2 = new ElementArgs(element2, overlapping);
			}
			
			return result;
		}
	}
}
