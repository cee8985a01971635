/*
 * Builds a scene of four images in one environment, then lets event handlers replace the filter on
 * the element named "Projector", which is also registered with the environment's cursor database.
 * Each handler builds a new filter, reading its parameters from the input controls when it runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using ProjectorToolkit;
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;
using ProjectorToolkit.Filter;
using Xceed.Wpf.Toolkit;

namespace FilterDemo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// All four images share this size and the depth Z, so they lie in one plane and differ
        /// only in their x and y positions.
        /// </summary>
        private const double WIDTH = 320;
        private const double HEIGHT = 240;
        private const double Z = -60;

        AbstractElement controller;

        public MainWindow()
        {
            InitializeComponent();

            IEnvironment env = new XmlEnvironment();

            env.World.Add(new ImageElement(new Point3D(-200, +1400, Z), WIDTH, HEIGHT, @"images\1.jpeg"));
            env.World.Add(new ImageElement(new Point3D(+100, +1400, Z), WIDTH, HEIGHT, @"images\2.jpeg"));
            env.World.Add(new ImageElement(new Point3D(+0, +1600, Z), WIDTH, HEIGHT, @"images\3.jpeg"));
            env.World.Add(new ImageElement(new Point3D(-100, +1200, Z), WIDTH, HEIGHT, @"images\4.jpeg"));

            controller = env.World.Get("Projector");

            env.CursorDB.Register(controller);
        }

        private void NoFilter(object sender, RoutedEventArgs e) { controller.Filter = new NoFilter(); }
        private void ElementJumpingFilter(object sender, RoutedEventArgs e) { controller.Filter = new ElementJumping(); }
        /// <summary>
        /// The controls hold nullable numbers, so reading the inner Value throws
        /// InvalidOperationException when a field is empty.
        /// </summary>
        private void OneEuroFilter(object sender, RoutedEventArgs e) { controller.Filter = new OneEuroFilter(OEF_MinCutoff.Value.Value, OEF_Beta.Value.Value); }
        private void ConstantGridFilter(object sender, RoutedEventArgs e) { controller.Filter = new ConstantGridFilter(CGF_Constant.Value.Value); }
        private void LinearGridFilter(object sender, RoutedEventArgs e) { controller.Filter = new LinearGridFilter(LGF_Factor.Value.Value); }

    }
}
