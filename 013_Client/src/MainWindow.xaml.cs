/*
 * Starts the client either from a form or directly from three command-line arguments: viewport
 * name, IP and port. Both paths end in StartClient, which builds a viewport window and world,
 * feeds the world from a buffering network client, hides this window and releases the buffer once
 * the viewport has started. Command-line failures print to the console and end the process; form
 * failures show a message box and leave the form open.
 */
using ProjectorToolkit.Configuration;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Network;
using ProjectorToolkit.World;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace Client
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Blocks a second start attempt while one is running; it is cleared after both success and
		/// failure.
		/// </summary>
		private bool connecting = false;

		public MainWindow()
		{
			switch(App.Arguments.Length)
			{
				// ### START AS CLIENT ###
				case 0:
					InitializeComponent();
					Closed += WindowHelper.KillApplication;
					KeyDown += WindowHelper.KillApplicationOnEscape;
					XmlConfiguration config = new XmlConfiguration("configuration.xml");
					// Only display entries are offered, listed by their configuration keys.
					foreach(var item in config.NamedElements.Where(x => x.Value is OrthographicDisplay || x.Value is PerspectiveDisplay))
						cb_name.Items.Add(item.Key);
					cb_name.Focus();
					break;

				// ### START DIRECTLY AS CLIENT ###
				case 3:
					// Parse errors reach the outer catch and connection errors the inner one, so
					// each gets its own message; for example, a port argument of "abc" fails in
					// Int32.Parse.
					try
					{
						string viewport = App.Arguments[0];
						IPAddress ip = IPAddress.Parse(App.Arguments[1]);
						int port = Int32.Parse(App.Arguments[2]);
						try
						{
							StartClient(viewport, ip, port);
						}
						catch(Exception)
						{
							FailedConnectingFromCommandLine();
						}
					}
					catch(Exception)
					{
						FailedReadingCommandLineArguments();
					}
					break;
				
				// ### FAILURE ###
				default:
					// Any argument count other than 0 or 3 ends the process before
					// InitializeComponent runs.
					FailedReadingCommandLineArguments();
					break;
			}
		}

		private void bt_start_Click(object sender, RoutedEventArgs e)
		{
			StartClientFromGui();
		}

		private void cb_name_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Return)
				StartClientFromGui();
		}

		private void StartClientFromGui()
		{
			if(!connecting)
			{
				connecting = true;
				try
				{
					// A bad IP, a bad port or a failure inside StartClient all land in the catch
					// below.
					StartClient(cb_name.Text, IPAddress.Parse(cb_ip.Text), Int32.Parse(tb_port.Text));
				}
				catch(Exception)
				{
					FailedConnectingFromGUI();
				}
				connecting = false;
			}
		}
		
		private void StartClient(string viewport, IPAddress ip, int port)
		{
			var window = new ViewportWindow();
			var world = new ClientWorld(window.ViewportCanvas.Model3DGroup);
			window.ViewportCanvas.World = world;
			var client = new BufferClient(ip, port);
			client.MessageReceived += world.WorldMessage;
			// Hides rather than closes, because Closed is wired to kill the process in the form
			// path.
			Hide();
			window.Show();
			window.ViewportCanvas.Start(viewport);
			// The held world snapshot is delivered once the viewport follows the world.
			client.Buffering = false;
		}

		#region ##### FAILURE HANDLING #####

		private void CommandlineError(string text)
		{
			Console.ForegroundColor = ConsoleColor.Red;
			Console.WriteLine("!!! Client Error !!!");
			Console.ForegroundColor = ConsoleColor.White;
			Console.WriteLine(text);
			// Ends the process, so nothing after a command-line failure runs.
			WindowHelper.KillApplication();
		}

		private void FailedReadingCommandLineArguments()
		{
			CommandlineError("Failed to read command line arguments!\n" +
			                 "Usage: Client.exe <viewport_name> <ip> <port>");
		}

		private void FailedConnectingFromCommandLine()
		{
			CommandlineError("Failed to connect with the server!");
		}

		private void FailedConnectingFromGUI()
		{
			MessageBox.Show("Failed to connect with the server!", "Client Error");
		}

		#endregion
	}
}
