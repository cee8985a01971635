/*
 * Hosts the Viewport control and ends the whole process when closed or when Escape is pressed.
 */
using ProjectorToolkit.UI;
using System.Windows;

namespace Client
{
	public partial class ViewportWindow : Window
	{
		public Viewport ViewportCanvas
		{
			get { return viewport_canvas; }
		}

		public ViewportWindow()
		{
			InitializeComponent();
			Closed += WindowHelper.KillApplication;
			KeyDown += WindowHelper.KillApplicationOnEscape;
		}
	}
}
