/*
 * Stores the process command-line arguments at startup so MainWindow can read them.
 */
using System.Windows;

namespace Client
{
    public partial class App : Application
	{
		public static string[] Arguments;

		public void Application_Startup(object sender, StartupEventArgs e)
		{
		    Arguments = e.Args;
		}
	}
}
