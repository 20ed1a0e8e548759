using System;
using System.Runtime.InteropServices;

namespace Personification
{
	/// <summary>
	/// Summary description for Win32.
	/// </summary>
	public class Win32
	{

		/// <summary>
		/// With a null class name, the window is matched by title alone. Returns zero when none is
		/// found.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern IntPtr FindWindow( String lpClassName, string lpWindowName );

		/// <summary>
		/// ANSI entry point. Posts without waiting, and returns nonzero on success.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "PostMessageA")]
		public static extern int PostMessage(
			IntPtr hwnd,     // handle of destination window
			int wMsg,      // message to post
			int wParam,      // first message parameter
			int lParam       // second message parameter
			);
	}
}
