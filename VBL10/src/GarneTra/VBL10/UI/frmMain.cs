/*
 * On load, starts Personification.exe from the application folder with this window's title as its
 * only argument. When message 10002 arrives, WndProc calls ReadUserChoice. That method reads the
 * server address and the pupil's choice from the registry and fills the static RegistryPath,
 * CopybookPath, Class and user. It then switches the UI culture, reapplies the form's resources
 * and lets ShowCopybook list that pupil's lessons. The statics must be set before ShowCopybook
 * runs, because its folder is built from Class and user.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GarneTra.VBL10.Common;
using GarneTra.VBL10.ObjectModel;
using Microsoft.Win32;
using TestTreeView;

namespace GarneTra.VBL10.UI
{
    /// <summary>
    /// Главное окно: запускает Personification и по сообщению 10002 показывает тетрадь ученика
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Сообщение, которое Personification шлет после выбора ученика
        /// </summary>
        private const int WM_PERSONIFICATION = 10002;

        /// <summary>
        /// Shared through statics: RegistryPath is the application folder or a share on the server,
        /// and CopybookPath names a language and level folder such as data\ru\Лёгкий\.
        /// </summary>
        public static string RegistryPath;
        public static string CopybookPath;
        public static string Class;
        public static string user;

        private MyTreeView treeCopybook;

        public frmMain()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.treeCopybook = new TestTreeView.MyTreeView();
            this.SuspendLayout();
            // 
            // treeCopybook
            // 
            this.treeCopybook.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeCopybook.HideSelection = false;
            this.treeCopybook.Name = "treeCopybook";
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.treeCopybook);
            this.Name = "frmMain";
            resources.ApplyResources(this, "frmMain");
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                // Заголовок окна - единственный аргумент, по нему Personification найдет это окно
                Process.Start(Path.Combine(Application.StartupPath, "Personification.exe"), "\"" + this.Text + "\"");
            }
            catch (Exception ex)
            {
                // A failed start, such as a missing Personification.exe, goes to the handler
                // instead of breaking Load.
                ExceptionHandler.Handle(ex);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PERSONIFICATION)
                ReadUserChoice();
            base.WndProc(ref m);
        }

        /// <summary>
        /// Читает из реестра выбор ученика и показывает его тетрадь
        /// </summary>
        private void ReadUserChoice()
        {
            try
            {
                // If the key is missing, OpenSubKey returns null and the next line throws; the
                // catch reports it and the tree is left as it was.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10");
                string ip = key.GetValue("IP").ToString();
                // Example: IP "(local)" gives StartupPath plus "\", and IP server1 gives
                // \\server1\.
                RegistryPath = ip == "(local)" ? Application.StartupPath + "\\" : "\\\\" + ip + "\\";
                // Закрытый ключ при следующем открытии читается заново
                key.Close();

                key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10\\User");
                string language = key.GetValue("Language").ToString();
                CopybookPath = "data\\" + language + "\\" + key.GetValue("Scladnist") + "\\";
                Class = key.GetValue("Class").ToString();
                user = key.GetValue("UserName").ToString();
                string copybook = key.GetValue("Copybook").ToString();
                key.Close();

                // The culture is switched before the resources are applied, so the title and
                // labels come out in the pupil's language; an unknown language name throws into
                // the catch before the tree is filled.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                new ResourceProvider(this).ApplyResourcesForForm();
                ShowCopybook(copybook);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex);
            }
        }

        /// <summary>
        /// Уроки тетради - те же файлы, что перечисляет Personification
        /// </summary>
        private void ShowCopybook(string copybook)
        {
            // Cleared first, so a second message replaces the list rather than adding to it.
            treeCopybook.Nodes.Clear();
            DirectoryInfo di = new DirectoryInfo(new CopybookDocument().GetUserCopybookPath(Class, user));
            foreach (FileInfo fi in di.GetFiles())
            {
                // The comparison is case-sensitive, so Урок.HTML is skipped; content.html is left
                // out by name.
                if ((fi.Extension != ".xml" && fi.Extension != ".htm" && fi.Extension != ".html") || fi.Name == "content.html")
                    continue;
                // The text is the name without its extension, e.g. Урок2.xml becomes Урок2; if two
                // files share a base name, the later one that matches copybook ends up selected.
                TreeNode node = treeCopybook.Nodes.Add(fi.Name.Remove(fi.Name.Length - fi.Extension.Length));
                node.Tag = LessonTypes.UserLesson;
                if (node.Text == copybook)
                    treeCopybook.SelectedNode = node;
            }
        }
    }
}
