using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Threading;

using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;
using ProjectorToolkit.World;
using Point = System.Windows.Point;
using LineSegment = System.Windows.Media.LineSegment;

namespace ProjectorToolkit.UI
{
    /// <summary>
    /// Fills the grid with the 3D view of one named display and overlays black clipped rectangles
    /// where other displays overlap it. All scene changes are marshalled onto the dispatcher of the
    /// model group.
    /// </summary>
    public class Viewport : Grid
    {
        // Callback method definition
        public delegate void DisplayFoundHandler(AbstractDisplay display);
        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check.
        /// </summary>
        private event DisplayFoundHandler DisplayFound = display1 => {};

        public event DisplayFoundHandler DisplayFoundCallback
        {
            add
            {
                // A subscriber added after the display was already found is called at once with
                // it, so late subscribers never miss the lookup.
                DisplayFound += value;
                if (display != null)
                    value(display);
            }
            remove { DisplayFound -= value; }
        }

        private string viewportName;
        private AbstractDisplay display;
        private ClientWorld world;

        private Viewport3D xaml_viewport;
        private Model3DGroup xaml_geometry;
        private Grid xaml_clipping_grid;

        // Used to control multiple displays textures
        private List<string> blackoutNames = new List<string>();
        private List<string> hiddenElementNames = new List<string>();

        // Store the currently active rectangles
        private Dictionary<AbstractDisplay, Rectangle> cachedRectangles = new Dictionary<AbstractDisplay, Rectangle>();

        public Model3DGroup Model3DGroup { get { return xaml_geometry; } }

        public ClientWorld World {
            get { return world; }
            set { world = value; } }

        public AbstractDisplay Display
        {
            get { return display; }
        }

        public Viewport()
        {
            Background = new SolidColorBrush(Colors.Black);

            // Create Viewport3D visual in xaml
            xaml_viewport = new Viewport3D();
            // The 3D view never takes mouse input; hit testing goes to whatever lies behind or
            // above it.
            xaml_viewport.IsHitTestVisible = false;
            xaml_viewport.ClipToBounds = false;
            xaml_viewport.HorizontalAlignment = HorizontalAlignment.Stretch;
            xaml_viewport.VerticalAlignment = VerticalAlignment.Stretch;

            var modelVisual3D = new ModelVisual3D();
            xaml_geometry = new Model3DGroup();
            xaml_geometry.Children.Add(new AmbientLight(Colors.White));
            modelVisual3D.Content = xaml_geometry;
            xaml_viewport.Children.Add(modelVisual3D);

            // Create a stretchable clipping grid in xaml
            xaml_clipping_grid = new Grid();
            xaml_clipping_grid.HorizontalAlignment = HorizontalAlignment.Stretch;
            xaml_clipping_grid.VerticalAlignment = VerticalAlignment.Stretch;

            // Order matters: the clipping grid is added last so its black rectangles draw over the
            // 3D scene.
            Children.Add(xaml_viewport);
            Children.Add(xaml_clipping_grid);
        }

        /// <summary>
        /// Throws if no world was set. Calling this again clears the display and waits for the next
        /// world update to find it; the update handlers are added once.
        /// </summary>
        public void Start(string viewportName)
        {
            if (world == null)
                throw new Exception("Set a world before starting the client!");

            if (display != null)
                display.Updated -= UpdateViewport;
            display = null;
            this.viewportName = viewportName;

            World.Updated -= WorldUpdate;
            World.Updated += WorldUpdate;
        }

        private bool IsHidden(AbstractElement element)
        {
            var name = World.GetNameOf(element);

            return display != null && display.HiddenElements.Contains(name);
        }

        private void WorldUpdate(object sender, UpdateEventEventArgs e)
        {
            switch (e.ElementState)
            {
                case ElementState.New:
                    // Elements named in the display's hidden list are never added; before the
                    // display is found nothing counts as hidden.
                    if (!IsHidden(e.Element))
                        ShowElement(e.Element);
                    break;

                case ElementState.Focus:
                    if (!IsHidden(e.Element))
                        FocusElement(e.Element);
                    break;

                case ElementState.Gone:
                    HideElement(e.Element);
                    break;
            }

            // Lookup display?
            if (display == null)
            {
                AbstractElement element;
                if (World.TryGetElement(viewportName, out element))
                {
                    display = (AbstractDisplay)element;
                    display.Updated += UpdateViewport;
                    DisplayFound(display);
                }
            }

            if (display != null)
                UpdateViewport(display);
        }

        // Control camera and update blackouts
        private void UpdateViewport(AbstractElement element)
        {
            // Invoke blocks the caller until the UI thread has applied blackouts, hidden elements
            // and camera, so updates from network threads stay in order.
            Model3DGroup.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                UpdateBlackouts(display);
                UpdateHiddenElements(display);
                xaml_viewport.Camera = display.Camera;
            }));
        }

        // Inspect hidden elements
        private void UpdateHiddenElements(AbstractDisplay display)
        {
            foreach (var kvp in World.NameAndElements)
            {
                if (display.HiddenElements.Contains(kvp.Key))
                    HideElement(kvp.Value);
                else
                    ShowElement(kvp.Value);
            }
        }

        // Update visible blackouts
        private void UpdateBlackouts(AbstractDisplay e)
        {
            // The keys of the display's blackout map are the names to black out; only the
            // difference from the last applied set is changed.
            var shownNames = new List<string>(display.Blackouts.Keys);

            // Collect names that should be unapplied
            var discard = blackoutNames.Except(shownNames);

            // Restore virualization
            foreach (var name in discard)
            {
                AbstractElement element;
                if (World.TryGetElement(name, out element))
                {
                    if (element is AbstractDisplay)
                    {
                        element.Updated -= UpdateClipping;
                        // No rectangle is cached for a display that never overlapped this one.
                        Rectangle rectangle;
                        if (cachedRectangles.TryGetValue((AbstractDisplay)element, out rectangle))
                            xaml_clipping_grid.Children.Remove(rectangle);
                    }

                    // 2D virtual elements are blacked out by flag rather than by a rectangle.
                    if (element is AbstractVirtualElement2D)
                        ((AbstractVirtualElement2D)element).Blackout = false;
                }
            }

            // Collect newly added names
            var newlyShown = shownNames.Except(blackoutNames);

            // Apply virtualization
            foreach (var name in newlyShown)
            {
                AbstractElement element;
                if (World.TryGetElement(name, out element))
                {
                    if (element is AbstractDisplay)
                    {
                        element.Updated += UpdateClipping;
                        // Builds the rectangle before it is added below; if the two displays do
                        // not overlap yet, UpdateClipping adds it once they do.
                        UpdateClipping(element);
                        Rectangle rectangle;
                        if (cachedRectangles.TryGetValue((AbstractDisplay)element, out rectangle))
                            xaml_clipping_grid.Children.Add(rectangle);
                    }

                    if (element is AbstractVirtualElement2D)
                        ((AbstractVirtualElement2D)element).Blackout = true;
                }
            }

            // Remembers only the names whose element is held, so an element that arrives later,
            // or comes back after it was removed, is blacked out when it arrives.
            blackoutNames = shownNames.Where(World.Contains).ToList();
        }

        // Create a black rectangle with a clipping path
        private Rectangle CreateRectangle()
        {
            return new Rectangle()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Stroke = new SolidColorBrush(Colors.Black),
                Fill = new SolidColorBrush(Colors.Black),
            };
        }

        // Virtualize an intersecting display
        private void UpdateClipping(AbstractElement e)
        {
            Model3DGroup.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
            string name;
            // Only displays that have a name in the world are clipped; the name is needed to read
            // the blackout opacity.
            if (World.TryGetName(e, out name) && e is AbstractDisplay)
            {
                var subDisplay = (AbstractDisplay)e;
                var overlap = Overlap.Of(display, subDisplay);
                    if (overlap != null)
                    {
                        // Calculate absolute intersection points
                        Point3D[] points = overlap.PolygonToAbsolute(overlap.Overlaps[0]);

                        // Transform into pixels on scree
                        Point[] pixels = display.ConvertToPixels(points);

                        // Find rectangle, or create one, if not found
                        Rectangle rectangle;
                        if (!cachedRectangles.TryGetValue(subDisplay, out rectangle))
                        {
                            rectangle = CreateRectangle();
                            cachedRectangles[subDisplay] = rectangle;

                            var geometry = new PathGeometry();
                            geometry.Figures.Add(new PathFigure());

                            rectangle.Clip = geometry;
                            // Its blackout was applied before the displays overlapped.
                            if (blackoutNames.Contains(name))
                                xaml_clipping_grid.Children.Add(rectangle);
                        }

                        // Update clipping path of rectangle
                        PathFigure figure = ((PathGeometry)rectangle.Clip).Figures[0];
                        // Grows or shrinks the segment list to match the pixel count so the figure
                        // can be reused without reallocation. For 4 pixels there are 4 line
                        // segments; the last returns to the start point.
                        while (figure.Segments.Count < pixels.Length)
                            figure.Segments.Add(new LineSegment());
                        while (figure.Segments.Count > pixels.Length)
                            figure.Segments.RemoveAt(figure.Segments.Count - 1);

                        figure.StartPoint = pixels[0];
                        for (int i = 0; i < pixels.Length; i++)
                            ((LineSegment)figure.Segments[i]).Point = pixels[i];

                        // Opacity comes from the blackout value for this display's name, so 0
                        // leaves the region visible and 1 fully black.
                        rectangle.Opacity = display.Blackouts[name];
                    }
                }
            }));
        }

        // Adds an element to a the geometry of a display
        public void FocusElement(AbstractElement element)
        {
            if (world.Contains(element))
            {
                // Removing and re-adding moves the mesh to the end of the group, the last child
                // drawn.
                this.HideElement(element);
                this.ShowElement(element);
            }
        }

        /// <summary>
        /// Adds an element to the group if the group did not yet contains it.
        /// </summary>
        /// <param name="element"></param>
        protected void ShowElement(AbstractElement element)
        {
            Model3DGroup.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (element.Mesh != null && !Model3DGroup.Children.Contains(element.Mesh))
                {
                    Model3DGroup.Children.Add(element.Mesh);
                    // The mesh is refreshed only when it is newly added.
                    element.UpdateMesh();
                }
            }));
        }

        /// <summary>
        /// Removes an element from the group if the group contains it.
        /// </summary>
        /// <param name="element"></param>
        protected void HideElement(AbstractElement element)
        {
            Model3DGroup.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                if (element.Mesh != null && Model3DGroup.Children.Contains(element.Mesh))
                    Model3DGroup.Children.Remove(element.Mesh);
            }));
        }
    }
}
