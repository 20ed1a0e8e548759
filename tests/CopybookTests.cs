/*
 * Checks frmMain and CopybookDocument against a real data folder. The first test fills the
 * registry as the launcher would, passes message 10002 to frmMain through WndProc, and checks the
 * statics, the lesson tree and the localized title. The second test sets the statics directly and
 * checks how SaveAns writes an answer file.
 */
extern alias VBL;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using VBL::GarneTra.VBL10.ObjectModel;
using VBL::GarneTra.VBL10.UI;
using Xunit;

namespace Tests
{
    public class CopybookTests
    {
        [Fact]
        public void MessageFromTheLauncherShowsThePupilsCopybook()
        {
            Ui.Run(() =>
            {
                string copybook = Path.Combine(Ui.Data("<Classes />", "ru/Лёгкий/Copybooks/5-А/Іван_Copybook"), "ru/Лёгкий/Copybooks/5-А/Іван_Copybook");
                // Two lessons plus content.html and a .txt file, so the tree's filter must keep
                // exactly Урок1 and Урок2.
                foreach (string file in new[] { "Урок1.html", "Урок2.xml", "content.html", "notes.txt" })
                    File.WriteAllText(Path.Combine(copybook, file), "");
                Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10").SetValue("IP", "(local)");
                RegistryKey key = Ui.User();
                key.SetValue("Language", "ru");
                key.SetValue("Scladnist", "Лёгкий");
                key.SetValue("Class", "5-А");
                key.SetValue("UserName", "Іван");
                key.SetValue("Copybook", "Урок2");
                key.Close();

                var main = new frmMain();
                var message = Message.Create(main.Handle, 10002, IntPtr.Zero, IntPtr.Zero);
                // WndProc is protected, so it is invoked by reflection; reading main.Handle first
                // creates the window handle.
                typeof(frmMain).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { message });

                Assert.Equal(Application.StartupPath + "\\", frmMain.RegistryPath);
                Assert.Equal("data\\ru\\Лёгкий\\", frmMain.CopybookPath);
                Assert.Equal("5-А", frmMain.Class);
                Assert.Equal("Іван", frmMain.user);
                var nodes = Ui.Get<TreeView>(main, "treeCopybook").Nodes.Cast<TreeNode>().ToArray();
                // Sorted before comparing, because GetFiles promises no order.
                Assert.Equal(new[] { "Урок1", "Урок2" }, nodes.Select(node => node.Text).OrderBy(text => text));
                Assert.All(nodes, node => Assert.Equal(LessonTypes.UserLesson, node.Tag));
                Assert.Equal("Урок2", Ui.Get<TreeView>(main, "treeCopybook").SelectedNode.Text);
                Assert.Equal("VBL10 - Тетрадь ученика", main.Text);
                main.Dispose();
            });
        }

        [Fact]
        public void AnswerReplacesTheEarlierOneInTheSwfFolder()
        {
            string swf = Path.Combine(Ui.Data("<Classes />", "uk/Легкий/Copybooks/5-А/Іван_Copybook/swf"), "uk/Легкий/Copybooks/5-А/Іван_Copybook/swf");
            // No message is sent here; these statics tell CopybookDocument where the pupil's swf
            // folder is.
            frmMain.RegistryPath = Application.StartupPath + "\\";
            frmMain.CopybookPath = "data\\uk\\Легкий\\";
            frmMain.Class = "5-А";
            frmMain.user = "Іван";
            var document = new CopybookDocument();
            document.SaveAns("answer.txt", "перша%20відповідь%21");
            // Worked example: %20 becomes a space, while %21 stays as written.
            Assert.Equal("перша відповідь%21", File.ReadAllText(Path.Combine(swf, "answer.txt")));
            document.SaveAns("answer.txt", "друга");
            // A second save replaces the file's contents rather than appending to them.
            Assert.Equal("друга", File.ReadAllText(Path.Combine(swf, "answer.txt")));
        }
    }
}
