using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.World
{
    /// <summary>
    /// Carries which world and element changed and the kind of change.
    /// </summary>
    public class UpdateEventEventArgs
    {
        public AbstractWorld World;
        public AbstractElement Element;
        public ElementState ElementState;
        public UpdateEventEventArgs(AbstractWorld world, AbstractElement element, ElementState state)
        {
            World = world;
            Element = element;
            ElementState = state;
        }
    }

    /// <summary>
    /// Abstract class for representing a world in Projector Toolkit.
    /// </summary>
    public abstract class AbstractWorld
    {
        /// <summary>
        /// Element mesh refresh.
        /// </summary>
        /// <param name="element">Refresh this element's mesh.</param>
        protected abstract void ElementMeshRefresh(AbstractElement element);

        /// <summary>
        /// Dictionary of all the elements in this world and their associated names.
        /// </summary>
        public IDictionary<string, AbstractElement> NameAndElements
        {
            get
            {
                return elements;
            }
        }

        /// <summary>
        /// Collection of all the elements in this world.
        /// </summary>
        public IEnumerable<AbstractElement> Elements
        {
            get
            {
                return elements.Values;
            }
        }

        /// <summary>
        /// Collection of names of all the elements in this world.
        /// </summary>
        public IEnumerable<string> ElementsNames
        {
            get
            {
                return elements.Keys;    
            }
        }

        /// <summary>
        /// Get the element that IPositionable <paramref name="pointer"/> intersects with. 
        /// </summary>
        /// <param name="pointer">The IPositionable to find intersection from.</param>
        /// <returns>The closest element which intersects with the IPositionable or null if no interection exist.</returns>
        public AbstractElement PointingTarget(IPositionable pointer)
        {
            return PointingTarget(pointer.Position, pointer.Direction);
        }

        /// <summary>
        /// Get the element that IPositionable <paramref name="pointer"/> intersects with. But excluding a single element.
        /// </summary>
        /// <param name="pointer">The IPositionable to find intersection from.</param>
        /// <param name="excluding">This element may not be included in the interection search.</param>
        /// <returns>The closest element which intersects with the IPositionable or null if no interection exist.</returns>
        public AbstractElement PointingTarget(IPositionable pointer, AbstractElement excluding)
        {
            return PointingTarget(pointer.Position, pointer.Direction, excluding);
        }

        /// <summary>
        /// Get the element that IPositionable <paramref name="pointer"/> intersects with. But excluding a collection of elements.
        /// </summary>
        /// <param name="pointer">The IPositionable to find intersection from.</param>
        /// <param name="excluding">These element may not be included in the interection search.</param>
        /// <returns>The closest element which intersects with the IPositionable or null if no interection exist.</returns>
        public AbstractElement PointingTarget(IPositionable pointer, ICollection<AbstractElement> excluding)
        {
            return PointingTarget(pointer.Position, pointer.Direction, excluding);
        }

        /// <summary>
        /// Get the element that the ray from <paramref name="origin"/> intersects with. 
        /// </summary>
        /// <param name="origin">The position to find intersection from.</param>
        /// <param name="direction">The orientation to find intersection from.</param>
        /// <returns>The closest element which intersects with the ray or null if no interection exist.</returns>
        public AbstractElement PointingTarget(Point3D origin, Vector3D direction)
        {
            return PointingTarget(origin, direction, new List<AbstractElement>());
        }

        /// <summary>
        /// Get the element that the ray from <paramref name="origin"/> intersects with. But excluding a single element.
        /// </summary>
        /// <param name="origin">The position to find intersection from.</param>
        /// <param name="direction">The orientation to find intersection from.</param>
        /// <param name="excluding">This element may not be included in the interection search.</param>
        /// <returns>The closest element which intersects with the ray or null if no interection exist.</returns>
        public AbstractElement PointingTarget(Point3D origin, Vector3D direction, AbstractElement excluding)
        {
            return PointingTarget(origin, direction, new List<AbstractElement> { excluding });
        }

        /// <summary>
        /// Get the element that the ray from <paramref name="origin"/> intersects with. But excluding a collection of elements.
        /// </summary>
        /// <param name="origin">The position to find intersection from.</param>
        /// <param name="direction">The orientation to find intersection from.</param>
        /// <param name="excluding">These element may not be included in the interection search.</param>
        /// <returns>The closest element which intersects with the ray or null if no interection exist.</returns>
        public AbstractElement PointingTarget(Point3D origin, Vector3D direction, ICollection<AbstractElement> excluding)
        {
            // The list is sorted nearest first, so the first entry is the closest hit.
            List<KeyValuePair<double, AbstractElement>> intersections = PointingTargets(origin, direction, excluding);

            if (intersections.Count > 0)
                return intersections[0].Value;
            else
                return null;
        }
        
        /// <summary>
        /// Order elements by the distance from the intersection point to the pointer.
        /// </summary>
        /// <param name="pointer">The IPositionable pointing to the elements.</param>
        /// <returns>Ordered list of all the elements that the pointer intersects with.</returns>
        public List<KeyValuePair<double, AbstractElement>> PointingTargets(IPositionable pointer)
        {
            return PointingTargets(pointer.Position, pointer.Direction, new List<AbstractElement>());
        }

        /// <summary>
        /// Order elements by the distance from the intersection point to the pointer and exclude a colleciton of elements.
        /// </summary>
        /// <param name="pointer">The IPositionable pointing to the elements.</param>
        /// <param name="excluding">Exclude these elements from the result.</param>
        /// <returns>Ordered list of all the elements that the pointer intersects with.</returns>
        public List<KeyValuePair<double, AbstractElement>> PointingTargets(IPositionable pointer, ICollection<AbstractElement> excluding)
        {
            return PointingTargets(pointer.Position, pointer.Direction, excluding);
        }

        /// <summary>
        /// Order elements by the distance from the intersection point to the pointer and exclude a single element.
        /// </summary>
        /// <param name="pointer">The IPositionable pointing to the elements.</param>
        /// <param name="excluding">Exclude the element from the result.</param>
        /// <returns>Ordered list of all the elements that the pointer intersects with.</returns>
        public List<KeyValuePair<double, AbstractElement>> PointingTargets(IPositionable pointer, AbstractElement excluding)
        {
            return PointingTargets(pointer.Position, pointer.Direction, new List<AbstractElement> { excluding });
        }

        /// <summary>
        /// Order elements by the distance from the intersection point to the origin.
        /// </summary>
        /// <param name="origin">The pointer is pointing from.</param>
        /// <param name="direction">The direction from the origin.</param>
        /// <returns>Ordered list of all the elements that the pointer intersects with.</returns>
        public List<KeyValuePair<double, AbstractElement>> PointingTargets(Point3D origin, Vector3D direction)
        {
            return PointingTargets(origin, direction, new List<AbstractElement>());
        }

        /// <summary>
        /// Order elements by the distance from the intersection point to the origin.
        /// </summary>
        /// <param name="origin">The pointer is pointing from.</param>
        /// <param name="direction">The direction from the origin.</param>
        /// <param name="excluding">Exclude this element from the results.</param>
        /// <returns>Ordered list of all the elements that the pointer intersects with.</returns>
        public List<KeyValuePair<double, AbstractElement>> PointingTargets(Point3D origin, Vector3D direction, AbstractElement excluding)
        {
            return PointingTargets(origin, direction, new List<AbstractElement> { excluding });
        }

        /// <summary>
        /// Order elements by the distance from the intersection point to the origin.
        /// </summary>
        /// <param name="origin">The pointer is pointing from.</param>
        /// <param name="direction">The direction from the origin.</param>
        /// <param name="excluding">Exclude these elements from the results.</param>
        /// <returns>Ordered list of all the elements that the pointer intersects with.</returns>
        public List<KeyValuePair<double, AbstractElement>> PointingTargets(Point3D origin, Vector3D direction, ICollection<AbstractElement> excluding)
        {
            List<KeyValuePair<double, AbstractElement>> result = new List<KeyValuePair<double, AbstractElement>>();

            // Every element is tested against the ray, so cost grows with the world size; elements
            // with no hit are left out.
            foreach (AbstractElement curElement in elements.Values)
            {
                if (!excluding.Contains(curElement))
                {
                    Point3D? inter = curElement.Intersection(origin, direction);

                    if (inter.HasValue)
                    {
                        double dist = Point3DExtensions.DistanceTo(origin, inter.Value);

                        result.Add(new KeyValuePair<double, AbstractElement>(dist, curElement));
                    }
                }
            }

            // Sorted by distance from the ray origin along the hit point; equal distances keep no
            // set order.
            result.Sort(Compare);

            return result;
        }

        private int Compare(KeyValuePair<double, AbstractElement> a, KeyValuePair<double, AbstractElement> b)
        {
            return a.Key.CompareTo(b.Key);
        }

        /// <summary>
        /// Dictionary associating element names with elements.
        /// </summary>
        protected ConcurrentDictionary<String, AbstractElement> elements = new ConcurrentDictionary<String, AbstractElement>();
        
        /// <summary>
        /// Dictionary associating element objects with their names.
        /// </summary>
        protected ConcurrentDictionary<AbstractElement, String> nameLookup = new ConcurrentDictionary<AbstractElement, String>();

        /// <summary>
        /// Register a element with this world.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="element">The element.</param>
        protected void RegisterElement(string name, AbstractElement element)
        {
            // Only the thread whose add succeeds registers the element, so one name is never
            // taken twice.
            if (elements.TryAdd(name, element))
            {
                // The refresh handler is hooked right after the add, so the element's updates
                // reach ElementMeshRefresh.
                element.Updated += ElementMeshRefresh;
                nameLookup.TryAdd(element, name);
            }
            else throw new ArgumentException("The element is already registered!");
        }

        /// <summary>
        /// Unregister the specified element.
        /// </summary>
        /// <param name="name">The name of the element to be unregistered.</param>
        protected void UnregisterElement(string name)
        {
            AbstractElement element;

            if (elements.TryGetValue(name, out element))
            {
                // The handler is removed so an unregistered element no longer refreshes its mesh
                // through this world.
                element.Updated -= ElementMeshRefresh;
                // The lookup entry goes only if it holds this name, not another name of the
                // element.
                ((ICollection<KeyValuePair<AbstractElement, String>>)nameLookup).Remove(new KeyValuePair<AbstractElement, String>(element, name));
                elements.TryRemove(name, out element);
            }
            else throw new ArgumentException("The element does not exist!");
        }
        
        /// <summary>
        /// Get the element with the specified name.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="element">The element.</param>
        /// <returns>Truth value of the function in finding the element.</returns>
        public bool TryGetElement(string name, out AbstractElement element)
        {
            return elements.TryGetValue(name, out element);
        }

        /// <summary>
        /// Get the name of specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name of the element.</param>
        /// <returns>Truth value of the function in finding the name.</returns>
        public bool TryGetName(AbstractElement element, out string name)
        {
            return nameLookup.TryGetValue(element, out name);
        }

        /// <summary>
        /// Is an element with the name included in this world.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <returns>Truth value of whether the element is included in this world.</returns>
        public bool Contains(string name)
        {
            return elements.ContainsKey(name);
        }

        /// <summary>
        /// Is the element included in this world.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>Truth value of whether the element is included in this world.</returns>
        public bool Contains(AbstractElement element)
        {
            return nameLookup.ContainsKey(element);
        }

        /// <summary>
        /// Get the element with the name <paramref name="name"/>.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <returns>The element in this world with the name <paramref name="name"/> or <c>null</c> if such element does not exist.</returns>
        public AbstractElement Get(String name)
        {
            AbstractElement result;
            return TryGetElement(name, out result) ? result : null;
        }

        /// <summary>
        /// Get the name of the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The name of the element or <c>null</c> if the element is not in this world.</returns>
        public String GetNameOf(AbstractElement element)
        {
            string name;

            if (nameLookup.TryGetValue(element, out name))
                return name;
            else
                return null;
        }
    }
}
