/*
 * Ends the current process at once via Process.Kill, with overloads shaped as Closed and KeyDown
 * handlers that react only to Escape.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Client
{
	public abstract class WindowHelper
	{
		public static void KillApplication()
		{
			Process.GetCurrentProcess().Kill();
		}

		public static void KillApplication(object sender, EventArgs e)
		{
			KillApplication();
		}

		public static void KillApplicationOnEscape(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				KillApplication();
		}
	}
}
