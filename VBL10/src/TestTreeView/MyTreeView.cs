/*
 * A TreeView that swallows mouse-move messages on Win9x-family systems and NT 4, passing every
 * other message to the base control.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TestTreeView
{
    class MyTreeView : TreeView
    {
        public MyTreeView()
        {
        }
        [DebuggerStepThrough]
        protected override void WndProc(ref Message m)
        {
            if (0x0200 == m.Msg) // WM_MOUSEMOVE = 0x0200
            {
                OperatingSystem os = System.Environment.OSVersion;
                // Returning before base.WndProc drops the message, so the tree never reacts to
                // mouse moves there.
                if (os.Platform == PlatformID.Win32Windows || (os.Platform == PlatformID.Win32NT && os.Version.Major == 4))
                    return;  // Doesn't work on WinNT or Win95
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
