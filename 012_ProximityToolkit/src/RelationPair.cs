using System;
using ProximityToolkit.Presence;
using System.Runtime.CompilerServices;
using System.Threading;
using System.ComponentModel;

namespace ProximityToolkit {
	/// <summary>
	/// Represents a relation between two presences.
	/// </summary>
	[Description("Represents a relation between two presences.")]
	public class RelationPair : IDisposable, IRelationEventArgs {
		#region Events

		/// <summary>
		/// Occurs after all other relation events have been fired, and receives all proximity data calculated.
		/// </summary>
		[Description("Occurs after all other relation events have been fired, and receives all proximity data calculated.")]
		public event RelationHandler OnUpdatedAsynch {
			// The accessors are synchronized on the instance, so subscribers can be added from any
			// thread. Raising the events in NotifyProximityData does not take this lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { updatedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { updatedHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Location relation is updated.
		/// </summary>
		[Description("Occurs when the Location relation is updated.")]
		public event LocationRelationHandler OnLocationUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { locationHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { locationHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Direction relation is updated.
		/// </summary>
		[Description("Occurs when the Direction relation is updated.")]
		public event DirectionRelationHandler OnDirectionUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { directionHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { directionHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Orientation relation is updated.
		/// </summary>
		[Description("Occurs when the Orientation relation is updated.")]
		public event OrientationRelationHandler OnOrientationUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { orientationHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { orientationHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Rotation relation is updated.
		/// </summary>
		[Description("Occurs when the Rotation relation is updated.")]
		public event RotationRelationHandler OnRotationUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { rotationHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { rotationHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Motion relation is updated.
		/// </summary>
		[Description("Occurs when the Motion relation is updated.")]
		public event MotionRelationHandler OnMotionUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { motionHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { motionHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Collision relation is updated.
		/// </summary>
		[Description("Occurs when the Collision relation is updated.")]
		public event CollisionRelationHandler OnCollisionUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { collisionHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { collisionHandler -= value; }
		}

		/// <summary>
		/// Occurs when the Pointing relation is updated.
		/// </summary>
		[Description("Occurs when the Pointing relation is updated.")]
		public event PointingRelationHandler OnPointingUpdatedAsynch {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { pointingHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { pointingHandler -= value; }
		}

		RelationHandler updatedHandler;
		LocationRelationHandler locationHandler;
		DirectionRelationHandler directionHandler;
		OrientationRelationHandler orientationHandler;
		RotationRelationHandler rotationHandler;
		MotionRelationHandler motionHandler;
		CollisionRelationHandler collisionHandler;
		PointingRelationHandler pointingHandler;

		#endregion

		IRelatable presenceA, presenceB;
		RelationMonitor monitor;
		ProximitySpace space;
		object datalock = new object();
		RelationEventArgs lastargs;

		/// <summary>
		/// Initializes a new instance of the <see cref="RelationPair"/> class.
		/// </summary>
		public RelationPair() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="RelationPair"/> class.
		/// </summary>
		/// <param name="presA">The first presence.</param>
		/// <param name="presB">The second presence.</param>
		public RelationPair(IRelatable presA, IRelatable presB) {
			Initialize(presA, presB, RelationMonitor.None);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RelationPair"/> class.
		/// </summary>
		/// <param name="presA">The first presence.</param>
		/// <param name="presB">The second presence.</param>
		/// <param name="monitor">The relation monitor flags.</param>
		public RelationPair(IRelatable presA, IRelatable presB, RelationMonitor monitor) {
			Initialize(presA, presB, monitor);
		}

		/// <summary>
		/// Clean up routines and event detachments.
		/// </summary>
		public void Dispose() {
			// Unsubscribing under the same lock as Initialize stops a concurrent rebind from
			// re-adding the handler after it is removed. Calling Dispose twice does nothing extra,
			// since space is null.
			lock (datalock) {
				if (space != null) {
					space.DataUpdated -= space_DataUpdated;
					space = null;
				}
			}
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the first presence.
		/// </summary>
		[Description("Gets or sets the first presence.")]
		public IRelatable PresenceA {
			get { return presenceA; }
			set { Initialize(value, presenceB, monitor); }
		}

		/// <summary>
		/// Get or sets the second presence.
		/// </summary>
		[Description("Get or sets the second presence.")]
		[System.ComponentModel.Browsable(false)]
		public IRelatable PresenceB {
			get { return presenceB; }
			set { Initialize(presenceA, value, monitor); }
		}

		/// <summary>
		/// Gets the relation monitor flags.
		/// </summary>
		/// <value>The monitor flags.</value>
		[Description("Gets the relation monitor flags.")]
		[System.ComponentModel.Browsable(false)]
		public RelationMonitor Monitor {
			get { return monitor; }
			set { Initialize(presenceA, presenceB, value); }
		}

		#endregion

		/// <summary>
		/// Every setter funnels through here, so changing either presence or the monitor rebinds
		/// the space subscription. The lock keeps this from racing Dispose.
		/// </summary>
		void Initialize(IRelatable presA, IRelatable presB, RelationMonitor monitor) {
			lock (datalock) {
				presenceA = presA;
				presenceB = presB;
				this.monitor = monitor;

				IPresenceNode node = null;
				// The space is found from presence A when it is a node, otherwise from presence B.
				// When neither is a node, the pair never subscribes and never raises events.
				if (presenceA is IPresenceNode) node = (IPresenceNode)presenceA;
				else if (presenceB is IPresenceNode) node = (IPresenceNode)presenceB;

				// The old subscription is removed before a new one is added, so reassigning a
				// presence cannot leave two subscriptions that would fire every handler twice.
				if (space != null) {
					space.DataUpdated -= space_DataUpdated;
					space = null;
				}

				if (node != null) {
					space = (ProximitySpace)node.GetNodeRoot(typeof(ProximitySpace));
					if (space != null) {
						space.DataUpdated += space_DataUpdated;
					}
				}
			}
		}

		void NotifyProximityData() {
			// An update is skipped while either presence is still updating, so handlers never see
			// a half-written pair. A null presence also skips the update.
			if (PresenceA == null || PresenceB == null || PresenceA.IsUpdating || PresenceB.IsUpdating) return;
			// A fresh argument object is built on every update; the relation properties below read
			// from the most recent one, so they stay null or None until the first update arrives.
			RelationEventArgs exargs = new RelationEventArgs(this);
			this.lastargs = exargs;

			// Each specific handler fires only when its relation was computed for this update. The
			// general updated handler always fires last, even when every specific relation is
			// null.
			if (locationHandler != null && exargs.ProxemicLocation != null) locationHandler(exargs.ProxemicLocation);
			if (directionHandler != null && exargs.ProxemicDirection != null) directionHandler(exargs.ProxemicDirection);
			if (orientationHandler != null && exargs.ProxemicOrientation != null) orientationHandler(exargs.ProxemicOrientation);
			if (rotationHandler != null && exargs.ProxemicRotation != null) rotationHandler(exargs.ProxemicRotation);
			if (motionHandler != null && exargs.ProxemicMotion != null) motionHandler(exargs.ProxemicMotion);
			if (collisionHandler != null && exargs.ProxemicCollision != null) collisionHandler(exargs.ProxemicCollision);
			if (pointingHandler != null && exargs.ProxemicPointing != null) pointingHandler(exargs.ProxemicPointing);
			if (updatedHandler != null) updatedHandler(exargs);
		}

		#region Object Overrides

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj) {
			if (obj is RelationPair) {
				RelationPair pair = (RelationPair)obj;
				// Pairs are equal in either order, so {A, B} equals {B, A}.
				return (pair.PresenceA == PresenceA && pair.PresenceB == PresenceB) ||
					   (pair.PresenceA == PresenceB && pair.PresenceB == PresenceA);
			}
			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode() {
			// Built from both presences in either order, as Equals compares them, so equal pairs
			// hash alike.
			return (PresenceA == null ? 0 : PresenceA.GetHashCode()) ^ (PresenceB == null ? 0 : PresenceB.GetHashCode());
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString() {
			// This throws when either presence is null.
			return "{" + PresenceA.ToString() + ", " + PresenceB.ToString() + "}";
		}

		#endregion

		/// <summary>
		/// The updated presence passed in is ignored. Every update in the space recomputes this
		/// pair, whether or not it involves A or B.
		/// </summary>
		void space_DataUpdated(PresenceBase obj) {
			NotifyProximityData();
		}

		#region IRelationEventArgs Members

		/// <summary>
		/// The original relation attributes requested.
		/// </summary>
		/// <value>The requested monitor flags.</value>
		[Description("The original relation attributes requested.")]
		[System.ComponentModel.Browsable(false)]
		public RelationMonitor RequestedMonitor {
			// Before the first update, both monitor values report None.
			get { return lastargs != null ? lastargs.RequestedMonitor : RelationMonitor.None; }
		}

		/// <summary>
		/// The valid relation attributes returned.
		/// </summary>
		/// <value>The actual valid monitor flags.</value>
		[Description("The valid relation attributes returned.")]
		[System.ComponentModel.Browsable(false)]
		public RelationMonitor ActualMonitor {
			get { return lastargs != null ? lastargs.ActualMonitor : RelationMonitor.None; }
		}

		/// <summary>
		/// The set of attributes related to direction.
		/// </summary>
		/// <value>The proxemic direction arguments.</value>
		[System.ComponentModel.Browsable(false)]
		[Description("The set of attributes related to direction.")]
		public DirectionRelationEventArgs ProxemicDirection {
			get { return lastargs != null ? lastargs.ProxemicDirection : null; }
		}

		/// <summary>
		/// The set of attributes related to location.
		/// </summary>
		/// <value>The proxemic location arguments.</value>
		[Description("The set of attributes related to location.")]
		[System.ComponentModel.Browsable(false)]
		public LocationRelationEventArgs ProxemicLocation {
			get { return lastargs != null ? lastargs.ProxemicLocation : null; }
		}

		/// <summary>
		/// The set of attributes related to orientation.
		/// </summary>
		/// <value>The proxemic orientation arguments.</value>
		[System.ComponentModel.Browsable(false)]
		[Description("The set of attributes related to orientation.")]
		public OrientationRelationEventArgs ProxemicOrientation {
			get { return lastargs != null ? lastargs.ProxemicOrientation : null; }
		}

		/// <summary>
		/// The set of attributes related to rotation.
		/// </summary>
		/// <value>The proxemic rotation arguments.</value>
		[System.ComponentModel.Browsable(false)]
		[Description("The set of attributes related to rotation.")]
		public RotationRelationEventArgs ProxemicRotation {
			get { return lastargs != null ? lastargs.ProxemicRotation : null; }
		}

		/// <summary>
		/// The set of attributes related to motion.
		/// </summary>
		/// <value>The proxemic motion arguments.</value>
		[Description("The set of attributes related to motion.")]
		[System.ComponentModel.Browsable(false)]
		public MotionRelationEventArgs ProxemicMotion {
			get { return lastargs != null ? lastargs.ProxemicMotion : null; }
		}

		/// <summary>
		/// Gets the pointing arguments.
		/// </summary>
		/// <value>The pointing relation arguments.</value>
		[System.ComponentModel.Browsable(false)]
		[Description("Gets the pointing arguments.")]
		public PointingRelationEventArgs ProxemicPointing {
			get { return lastargs != null ? lastargs.ProxemicPointing : null; }
		}

		/// <summary>
		/// The set of attributes related to collision.
		/// </summary>
		/// <value>The proxemic collision arguments.</value>
		[System.ComponentModel.Browsable(false)]
		[Description("The set of attributes related to collision.")]
		public CollisionRelationEventArgs ProxemicCollision {
			get { return lastargs != null ? lastargs.ProxemicCollision : null; }
		}
		#endregion
	}
}
