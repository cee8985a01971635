/*
 * Builds the scene from an XML file when constructed: walls, then projectors, then displays, each
 * stored under its "name" attribute or in the unnamed list, followed by tracker bindings. Bindings
 * are read last because they look up elements by name in namedElements. Each lookup with
 * GetElementsByTagName searches the whole document at any depth. A missing required attribute or
 * child ends in a NullReferenceException, an unparsable number in a FormatException, and a
 * duplicate name or an unknown binding target in an Exception naming it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media.Media3D;
using System.Xml;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.Tracking;

namespace ProjectorToolkit.Configuration
{
	public class XmlConfiguration : IConfiguration
	{
		/// <summary>
		/// Holds elements of every kind, so a name may be used only once across walls, projectors
		/// and displays.
		/// </summary>
		private Dictionary<string,AbstractElement> namedElements = new Dictionary<string,AbstractElement>();
		public IDictionary<string, AbstractElement> NamedElements {
			get {
				return namedElements;
			}
		}
		
		private List<AbstractElement> unnamedElements = new List<AbstractElement>();
		public IEnumerable<AbstractElement> UnnamedElements {
			get {
				return unnamedElements;
			}
		}
		
		private List<TrackerBinding> trackerBindings = new List<TrackerBinding>();
		public IEnumerable<TrackerBinding> TrackerBindings {
			get {
				return trackerBindings;
			}
		}
		
		public XmlConfiguration(string file)
		{
			XmlDocument xmlDoc = new XmlDocument();
			
			// Any failure in Load, a missing file included, is reported with this same message.
			try {
				xmlDoc.Load(file); 
			} catch(Exception) {
				throw new Exception("The configuration file is not valid XML.");
			}
			
			LoadAllElements(xmlDoc);
			LoadAllTrackerBindings(xmlDoc);
		}
		
		/// <summary>
		/// Reads each tracker_binding's "marker" and "element_name" attributes. Only named elements
		/// can be bound, and the element must already be loaded. An optional "offset" child gives
		/// the position offset; without it the binding uses the zero vector.
		/// </summary>
		private void LoadAllTrackerBindings(XmlDocument xmlDoc)
		{
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("tracker_binding");
			
			foreach(XmlNode node in nodeList) {
				string marker = node.Attributes["marker"].Value;
				string element_name = node.Attributes["element_name"].Value;
				
				if (namedElements.ContainsKey(element_name)) {
					TrackerBinding binding;
					
					if (node["offset"] != null) {
						Vector3D offset = LoadVector(node["offset"]);
						binding = new TrackerBinding(marker, namedElements[element_name], offset);
					} else {
						binding = new TrackerBinding(marker, namedElements[element_name]);
					}
					
					trackerBindings.Add(binding);
				} else {
					throw new Exception("Configuration Error: Element with name '" + element_name + "' is not defined!");
				}
			}
		}
		
		/// <summary>
		/// Loads in the order wall, projector, display, so a name collision reports the later kind.
		/// </summary>
		private IEnumerable<AbstractElement> LoadAllElements(XmlDocument xmlDoc)
		{
			List<AbstractElement> result = new List<AbstractElement>();
			
			XmlNodeList wallNodes = xmlDoc.GetElementsByTagName("wall");
			foreach(XmlNode node in wallNodes) {
				AddElement(node, LoadWall(node));
			}
			
			XmlNodeList projectorNodes = xmlDoc.GetElementsByTagName("projector");
			foreach(XmlNode node in projectorNodes) {
				AddElement(node, LoadProjector(node));
			}
			
			XmlNodeList displayNodes = xmlDoc.GetElementsByTagName("display");
			foreach(XmlNode node in displayNodes) {
				AddElement(node, LoadDisplay(node));
			}
			
			return result;
		}
		
		/// <summary>
		/// Adds the element under its "name" attribute or to the unnamed list. A second element
		/// with the same name throws before anything is stored.
		/// </summary>
		private void AddElement(XmlNode node, AbstractElement element) {
			if (node.Attributes["name"] != null) {
				string name = node.Attributes["name"].Value;
				if (namedElements.ContainsKey(name)) {
					throw new Exception("Configuration Error: Multiple definitions of '" + name + "'.");
				} else {
					namedElements[name] = element;
				}
			} else {
				unnamedElements.Add(element);
			}
		}


		/// <summary>
		/// A "projector" tag becomes a PerspectiveDisplay. The constructor overload depends on
		/// whether "center_y" is present. Every value, the angle included, is read with int.Parse
		/// in the current culture, so "45" works but "45.5" throws.
		/// </summary>
		private PerspectiveDisplay LoadProjector(XmlNode node)
		{
			PerspectiveDisplay e;
			
			if (node.Attributes["center_y"] != null) {
				e = new PerspectiveDisplay(
		             int.Parse(node.Attributes["resolution_x"].Value),
		             int.Parse(node.Attributes["resolution_y"].Value),
		             Angle.FromDegrees(int.Parse(node.Attributes["horizontal_angle"].Value)),
		             int.Parse(node.Attributes["center_y"].Value)
				);
			} else {
				e = new PerspectiveDisplay(
	             int.Parse(node.Attributes["resolution_x"].Value),
	             int.Parse(node.Attributes["resolution_y"].Value),
	             Angle.FromDegrees(int.Parse(node.Attributes["horizontal_angle"].Value))
				);
			}
			
			TryToSetPose(node, e);
			
			return e;
		}
		
		/// <summary>
		/// A "display" tag becomes an OrthographicDisplay built from its width and resolution; its
		/// pose comes from optional children.
		/// </summary>
		private OrthographicDisplay LoadDisplay(XmlNode node)
		{
			OrthographicDisplay d = new OrthographicDisplay(
				int.Parse(node.Attributes["width"].Value),
				int.Parse(node.Attributes["resolution_x"].Value),
				int.Parse(node.Attributes["resolution_y"].Value)
			);
			
			TryToSetPose(node, d);
			
			return d;
		}
		
		/// <summary>
		/// Unlike projectors and displays, a wall's position, normal and up children are all
		/// required and go to its constructor.
		/// </summary>
		private WallElement LoadWall(XmlNode node)
		{
			return new WallElement(
				LoadPoint(node["position"]),
				LoadVector(node["normal"]),
				LoadVector(node["up"])
			);
		}
		
		/// <summary>
		/// Coordinates are read with the invariant culture, so "1.5" means one and a half under
		/// any locale.
		/// </summary>
		private Point3D LoadPoint(XmlNode node)
		{
			return new Point3D(
				double.Parse(node.Attributes["x"].Value, CultureInfo.InvariantCulture),
				double.Parse(node.Attributes["y"].Value, CultureInfo.InvariantCulture),
				double.Parse(node.Attributes["z"].Value, CultureInfo.InvariantCulture)
			);
		}
		
		private Vector3D LoadVector(XmlNode node)
		{
			return new Vector3D(
				double.Parse(node.Attributes["x"].Value, CultureInfo.InvariantCulture),
				double.Parse(node.Attributes["y"].Value, CultureInfo.InvariantCulture),
				double.Parse(node.Attributes["z"].Value, CultureInfo.InvariantCulture)
			);
		}
		
		/// <summary>
		/// Position is applied first, so the later SetOrientation keeps it. Orientation is applied
		/// only when both "direction" and "up" are present; either one alone is ignored. Each call
		/// goes through the element's SetPose, so its filter runs and Updated fires.
		/// </summary>
		private void TryToSetPose(XmlNode node, AbstractElement element)
		{
			if (node["position"] != null) {
				element.SetPosition(LoadPoint(node["position"]));
			}
			
			if (node["direction"] != null && node["up"] != null) {
				element.SetOrientation(LoadVector(node["direction"]), LoadVector(node["up"]));
			}
		}
	}
}
