/*
 * Gives each registered pointer element a cursor image that follows it around the world. CursorDB
 * keeps one static map from pointer to CursorElement. Register creates the cursor, subscribes its
 * PointerUpdate to the pointer's Updated event and adds it to ServerWorld, and Unregister undoes
 * all three steps. On each pointer update the cursor asks ServerWorld what the pointer is aiming
 * at, then places itself just in front of the hit point, facing back toward the pointer. SetCursor
 * swaps in a handler-specific image when a matching file exists, and SetDefaultCursor restores the
 * default one.
 */
using System;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Controller;
using ProjectorToolkit.World;
using ProjectorToolkit.Utilities;
using System.IO;

namespace ProjectorToolkit.Controller
{
    internal sealed class CursorElement : ImageElement
    {
        #region Constants
        /// <summary>
        /// The folder is a relative path, so File.Exists and the picture path resolve against the
        /// process's current directory.
        /// </summary>
        private static string CURSOR_FOLDER = "cursors\\";
        public static string DEFAULT = CURSOR_FOLDER + "_DEFAULT_.png";
        #endregion

        #region Methods
        public void SetElement(AbstractElement element)
        {
            // CursorDB.Unregister unsubscribes the cursor again.
            element.Updated += new UpdateEventHandler(PointerUpdate);
        }

        internal void PointerUpdate(AbstractElement element)
        {
            // Casting to IPositionable throws InvalidCastException if the pointer element does not
            // implement it.
            AbstractElement target = ServerWorld.Instance.PointingTarget((IPositionable)element);
            // The cursor sits one unit past the hit point along target.Direction. It faces
            // whichever sign of target.Direction opposes the pointer: with a target direction of
            // (0,0,1) and a pointer direction of (0,0,-1), the dot product is -1, so it faces
            // (0,0,1). The .Value call throws InvalidOperationException if Intersection returns
            // null for this target.
            if (target != null) // OK; we found a target
            {
                // Update position and direction
                this.SetPose(target.Intersection((IPositionable)element).Value + target.Direction,
                             (Vector3D.DotProduct(element.Direction, target.Direction) < 0) ? target.Direction : (-target.Direction),
                             target.Up);
            }
        }
        public void SetDefaultCursor()
        {
            this.Picture = DEFAULT;
        }
        public void SetHandlerCursor(Type handler)
        {
            // For a handler type named MoveHandler this gives "cursors\MoveHandler.png"; if no
            // such file exists, the current picture is kept.
            String filePath = CURSOR_FOLDER + handler.Name + ".png";
            if (File.Exists(filePath))
                this.Picture = filePath;
        }
        #endregion

        protected override System.Type NetworkType
        {
            get { return typeof(ImageElement); }
        }

        /// <summary>
        /// Returns null for every ray, so the cursor never reports a hit point of its own.
        /// </summary>
        public override Nullable<Point3D> Intersection(Point3D origin, Vector3D direction)
        {
            return null;
        }

        /// <summary>
        /// Starts at the origin as a 25 by 25 element showing the default image.
        /// </summary>
        public CursorElement() : base(new Point3D(0, 0, 0), 25, 25, DEFAULT) { }
    }

    public class CursorDB
    {
        #region Instance variables
        /// <summary>
        /// Static, so every access through Instance shares one pointer-to-cursor map.
        /// </summary>
        private static Dictionary<AbstractElement, CursorElement> registration = new Dictionary<AbstractElement, CursorElement>();
        #endregion

        #region Creational methods
        private static CursorDB instance;
        public static CursorDB Instance
        {
            get
            {
                if (instance == null)
                    instance = new CursorDB();
                return instance;
            }
        }
        private CursorDB() { }
        #endregion

        #region Methods
        /// <summary>
        /// Pointers that were never registered are ignored silently.
        /// </summary>
        public void SetCursor(Type handler, AbstractElement pointer)
        {
            if (registration.ContainsKey(pointer))
            {
                registration[pointer].SetHandlerCursor(handler);
                ServerWorld.Instance.Focus(registration[pointer]);
            }
        }

        public void SetDefaultCursor(AbstractElement pointer)
        {
            if (registration.ContainsKey(pointer))
            {
                registration[pointer].SetDefaultCursor();
                ServerWorld.Instance.Focus(registration[pointer]);
            }
        }

        public void Register(AbstractElement pointer)
        {
            // Registering again first removes the earlier cursor from the world and the pointer.
            if (registration.ContainsKey(pointer))
                Unregister(pointer);
            CursorElement cursor = new CursorElement();
            cursor.SetElement(pointer);
            registration[pointer] = cursor;
            ServerWorld.Instance.Add(cursor);
        }

        /// <summary>
        /// The pointer must be registered: the dictionary indexer throws KeyNotFoundException
        /// otherwise.
        /// </summary>
        public void Unregister(AbstractElement pointer)
        {
            pointer.Updated -= registration[pointer].PointerUpdate;
            ServerWorld.Instance.Remove(registration[pointer]);
            registration.Remove(pointer);
        }
        #endregion
    }
}
