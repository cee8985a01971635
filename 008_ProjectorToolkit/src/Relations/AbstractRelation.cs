using System;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Relations
{
	/// <summary>
	/// Tracks a boolean relation state over time. It turns each new state into Start, Move or End
	/// events with a start time, a duration and a count of how often the relation started.
	/// </summary>
	public abstract class AbstractRelation<T> 
	{
		private bool isInUpdate = false;
		private bool lastState = false;
		private int count = 0;
		private DateTime startTime;
		
		protected abstract void Update(AbstractElement element);
		
		/// <summary>
		/// Ignores Updated calls raised while Update is running, for example when Update itself
		/// moves an element.
		/// </summary>
		protected void NoRecursiveUpdate(AbstractElement element)
		{
			if (!isInUpdate) {
				isInUpdate = true;
				Update(element);
				isInUpdate = false;
			}
		}
		
		/// <summary>
		/// false→true gives Start, records the time and increments count. true→true gives Move,
		/// true→false gives End, and false→false gives null, so no event is raised.
		/// </summary>
		protected RelationEventType? SetRelationType(bool newState) 
		{
			RelationEventType? result = null;
			
			if (!lastState && newState) {
				result = RelationEventType.Start;
				startTime = DateTime.Now;
				
				count++;
			}
			
			if (lastState && newState) {
				result = RelationEventType.Move;
			}
			
			if (lastState && !newState) {
				result = RelationEventType.End;
			}
			
			lastState = newState;
			
			return result;
		}
		
		protected void SetDefaultEventArgs(RelationEventArgs args, RelationEventType eventType)
		{
			args.Type = eventType;
			args.StartTime = startTime;
			args.Count = count;
			
			// Duration is zero on Start; later events measure from the last Start.
			if (eventType == RelationEventType.Start)
				args.Duration = TimeSpan.FromSeconds(0);
			else
				args.Duration = DateTime.Now - startTime;
		}
	}
	
	public abstract class AbstractOverlappingRelation<T> : AbstractRelation<T>
	{
	}
}
