/*
 * Shows two images side by side and swaps each to an alternate picture while they overlap,
 * restoring the originals when they separate. The constructor builds the environment, places both
 * images, attaches a relation whose start and end events drive the picture swaps, and sets up a
 * Wii remote cursor bound to a tracked marker.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using ProjectorToolkit;
using ProjectorToolkit.Controller;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Relations;


namespace Two_Overlapping_Elements
{
	public class Program
	{
		/// <summary>
		/// Both elements share this depth, so they lie in the same plane.
		/// </summary>
		public const double Z = -60.0;
		
		public static void Main(string[] args)
		{			
			new Program();
		}
		
		public Program()
		{	
			// Step 1: Load a new projector environment
			IEnvironment env = new XmlEnvironment();
			
			// Step 2: Create two image elements
			ImageElement ele1 = new ImageElement(new Point3D(-250, 1400, Z), 320, 240, "images\\1.jpeg");
			// The x positions differ by 500 while each image is 320 wide, leaving a 180-unit gap,
			// so the images start apart.
			ImageElement ele2 = new ImageElement(new Point3D(250, 1400, Z), 320, 240, "images\\2.jpeg");
			
			env.World.Add(ele1);
			env.World.Add(ele2);
			
			// Step 3: Create overlapping element relation and hook up event handlers
			OverlappingElementsRelation relation = new OverlappingElementsRelation(ele1, ele2);
			relation.OverlappingStarted += new OverlappingElementsRelation.OverlappingElementsEventHandler(OnOverlappingStarted);
			relation.OverlappingEnded += new OverlappingElementsRelation.OverlappingElementsEventHandler(OnOverlappingEnded);
			
			// Step 4: Load your virtual cursor and control it with Wii remote
			WiiRemoteElement wiiRemote = new WiiRemoteElement();
			
			new MoveHandler(wiiRemote.ButtonA);
			
			env.Tracker.BindToTrackedObject(wiiRemote, "MarkerA");
			
			env.CursorDB.Register(wiiRemote);
		}
		
		/// <summary>
		/// The casts hold only because the relation was built from two ImageElements.
		/// </summary>
		private void OnOverlappingStarted(object sender, OverlappingElementsRelationEventArgs e)
		{
			((ImageElement)e.Element1).Picture = "images\\3.jpeg";
			((ImageElement)e.Element2).Picture = "images\\4.jpeg";
		}
		
		/// <summary>
		/// These paths must match the ones used at creation, or separating the elements will not
		/// restore the starting pictures.
		/// </summary>
		private void OnOverlappingEnded(object sender, OverlappingElementsRelationEventArgs e)
		{
			((ImageElement)e.Element1).Picture = "images\\1.jpeg";
			((ImageElement)e.Element2).Picture = "images\\2.jpeg";
		}
	}
}
