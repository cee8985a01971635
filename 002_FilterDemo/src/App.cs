using System.Windows;
using System.Windows.Controls;
using ProjectorToolkit;
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;
using ProjectorToolkit.Filter;

namespace FilterDemo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
