/*
 * Keeps an element's pose and passes every change through its filter before storing it and raising
 * Updated. Also turns the pose into a network Message and builds or updates elements from one.
 */
using System.Windows.Media.Media3D;
using System;
using ProjectorToolkit.Utilities;
using GroupLab.iNetwork;
using ProjectorToolkit.Filter;

namespace ProjectorToolkit.Elements
{
	public abstract class AbstractElement : IPositionable
	{
		#region Location Information and Set Methods
		private IFilter filter = new NoFilter();
		public IFilter Filter {
			set { filter = value; }
			get { return filter; }
		}
		
		private Point3D position = new Point3D(0,0,0);
		/// <summary>
		/// By default an element sits at the origin facing +Z with +Y up.
		/// </summary>
		private Vector3D up = new Vector3D(0,1,0);
		private Vector3D direction = new Vector3D(0,0,1);
		public virtual Point3D Position {
			get { return position; }
		}
		public virtual Vector3D Up {
			get { return up; }
		}
		public virtual Vector3D Direction {
			get { return direction; }
		}
		/// <summary>
		/// With the defaults, (0,0,1) × (0,1,0) gives (-1,0,0).
		/// </summary>
		public Vector3D Right {
			get { return Vector3D.CrossProduct(direction, up); }
		}
		
		
		/// <summary>
		/// Keeps the current direction and up, so the filter still sees a full pose.
		/// </summary>
		public void SetPosition(Point3D position)
		{
			SetPose(position, direction, up);
		}
		public void SetPosition(int x, int y, int z)
		{
			SetPosition(new Point3D(x,y,z));
		}
		
		public void SetOrientation(Vector3D direction, Vector3D up)
		{
			SetPose (position, direction, up);
		}
		
		/// <summary>
		/// Rotates direction and up by the same axis and angle and leaves position unchanged.
		/// </summary>
		public void Rotate(Vector3D axis, Angle angle)
		{
			SetOrientation(this.direction.RotationAroundArbitraryAxis(new Point3D(0, 0, 0), axis, angle),
			               this.up.RotationAroundArbitraryAxis(new Point3D(0, 0, 0), axis, angle));
		}
		
		/// <summary>
		/// The filter's Position, Direction and Up outputs replace the inputs. Only then are
		/// direction and up normalized, so stored vectors have unit length whatever the filter
		/// returned. Vector3D is a struct, so Normalize changes only these local copies until they
		/// are assigned.
		/// </summary>
		public virtual void SetPose(Point3D position, Vector3D direction, Vector3D up)
		{
			filter.Filter(position, direction, up);
			position = filter.Position;
			direction = filter.Direction;
			up = filter.Up;
			
			direction.Normalize();
			up.Normalize();
			
			this.position = position;
			this.direction = direction;
			this.up = up;
			UpdateNotification();
		}
		#endregion

		#region Mesh Methods
		public virtual Model3D Mesh {
			get { return null; }
		}
		public virtual void UpdateMesh() 
		{
			Model3D m = Mesh;
		}
		#endregion
		
		#region Type Information
		protected virtual Type NetworkType {
			get { return GetType(); }
		}
		#endregion
	
		#region Intersection Methods
		public virtual Point3D? Intersection(Point3D origin, Vector3D direction)
		{
			return null;
		}
		
		/// <summary>
		/// Casts a ray from the pointer's position along its direction.
		/// </summary>
		public Point3D? Intersection(IPositionable pointer)
		{
			return Intersection(pointer.Position, pointer.Direction);
		}
		#endregion
		
		#region Update Notification
		public delegate void UpdateEventHandler(AbstractElement element);
		/// <summary>
		/// The empty delegate lets Updated be raised with no null check.
		/// </summary>
		public event UpdateEventHandler Updated = delegate {};
		
		protected void UpdateNotification()
		{
			Updated(this);
		}
		#endregion
		
		#region Network Methods
		public virtual Message ToMessage(string messageName)
		{
			Message m = new Message(messageName);
			m.Add("position", Position);
			m.Add("up", Up);
			m.Add("dir", Direction);
			// Stores Type.ToString(), the namespace-qualified name without assembly. Type.GetType
			// resolves such a name only in the calling assembly or the core library.
			m.AddField("type", NetworkType.ToString());
			
			return m;
		}
		
		/// <summary>
		/// Reads the keys ToMessage writes and assigns the fields directly, skipping the filter and
		/// normalization.
		/// </summary>
		public virtual void UpdateElement(Message msg)
		{
			position = msg.GetPoint3D("position");
			direction = msg.GetVector3D("dir");
			up = msg.GetVector3D("up");
			
			UpdateNotification();
		}
		
		/// <summary>
		/// Rejects a type name that does not resolve to an AbstractElement subtype.
		/// Activator.CreateInstance needs a public parameterless constructor, and the new element
		/// takes its pose from the message.
		/// </summary>
		public static AbstractElement CreateElement(Message msg, Model3DGroup modelGroup)
		{
			string typeName = msg.GetStringField("type");
			Type type = Type.GetType(typeName);
			
			if (type == null || !typeof(AbstractElement).IsAssignableFrom(type)) {
				throw new ArgumentException("Unknown element type '" + typeName + "'.");
			}
			
			AbstractElement e = (AbstractElement) Activator.CreateInstance(type);
			e.UpdateElement(msg);
			
			return e;
		}
		#endregion
	}
	
	public class MarkerElement : AbstractElement 
	{
	}
}
