using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarneTra.VBL10.UI
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Чтобы форма рендерилась нормально =)
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Вдруг есть работающий клиент?
            Process instance = RunningInstance();
            // A second start only brings the earlier window forward and then quits without opening
            // a form.
            if (instance == null)
            {
                Application.Run(new frmMain());
            }
            else
            {
                // Ага, есть, выводим его на передний план
                HandleRunningInstance(instance);
            }
        }

        /// <summary>
        /// Ищем уже существующий запущенный процесс. Если нету, возвращает null
        /// </summary>
        /// <returns></returns>
        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            // Only processes with the same name are compared, so a renamed copy of the executable
            // is not found.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process process in processes)
            {
                if (process.Id == current.Id)
                {
                    continue;
                }
                // The executing assembly location gets backslashes so it can match the module file
                // name format; other processes are returned only when this comparison holds.
                if (Assembly.GetExecutingAssembly().Location.Replace("/", @"\") == process.MainModule.FileName)
                {
                    return process;
                }
            }
            return null;
        }

        /// <summary>
        /// Чтобы запущенный ранее клиент вышел на передний план
        /// </summary>
        /// <param name="instance">Запущенный процесс</param>
        public static void HandleRunningInstance(Process instance)
        {
            // The value 3 maximizes the window before it is brought to the front.
            ShowWindowAsync(instance.MainWindowHandle, SW_SHOWMAXIMIZED);
            SetForegroundWindow(instance.MainWindowHandle);
        }

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private const int SW_SHOWMAXIMIZED = 3;
    }
}
