/*
 * Tests FormEdit, the roster editor, after a launcher has been opened; the editor's changes are
 * read back through FormPersonification's statics Document, copybookPath and GetUsers. Editor
 * builds a roster with class 5-А and user Іван and puts Templates/content.html into three levels,
 * two Ukrainian and one Russian, then shows the editor without a dialog loop. The tests add and
 * delete classes, users and lessons, check that copybooks follow users into every level, and check
 * the refusals, the Add button's enabling and names containing an apostrophe.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Personification;
using Xunit;

namespace Tests
{
    public class RosterTests
    {
        const string Roster = "<Classes><Class id='5-А'><User name='Іван'/></Class></Classes>";
        /// <summary>
        /// Both languages are included, so the tests see copybooks made and removed outside the
        /// current language too.
        /// </summary>
        static readonly string[] Levels = { "uk/Легкий", "uk/Важкий", "ru/Легкий" };

        static string Data(string path)
        {
            // users.xml in this folder holds the roster once the editor's OK has saved it.
            return Path.Combine(Application.StartupPath, "data", path);
        }

        /// <summary>The launcher on the roster, with Templates in every level, and its editor.</summary>
        static FormEdit Editor()
        {
            Ui.Data(Roster, Levels.Select(level => level + "/Copybooks/Templates").ToArray());
            foreach (string level in Levels)
                File.WriteAllText(Data(level + "/Copybooks/Templates/content.html"), "<html/>");
            // The launcher form is dropped; the editor created after it works on the roster the
            // launcher loaded, as the checks on FormPersonification.Document show.
            Ui.Launcher();
            var edit = new FormEdit();
            edit.Show();
            Application.DoEvents();
            return edit;
        }

        [Fact]
        public void ClassAddedInTheEditorIsSavedOnOk()
        {
            Ui.Run(() =>
            {
                Ui.Data("<Classes />", "uk/Легкий/Copybooks/Templates");
                var form = Ui.Launcher();
                Ui.Script(Ui.With<FormEdit>(edit =>
                {
                    Ui.Get<TextBox>(edit, "txtBoxClass").Text = "7-В";
                    Ui.Click(edit, "btnAddClass");
                    Ui.Click(edit, "btnOK");
                }));
                // btnEdit opens the editor as a dialog, and the script above adds 7-В and presses
                // OK inside it.
                Ui.Click(form, "btnEdit");
                // The saved roster writes the attribute in double quotes, so the check uses them.
                Assert.Contains("<Class id=\"7-В\" />", File.ReadAllText(Data("users.xml")));
                Assert.Equal(new[] { "7-В" }, Ui.Items(form, "comboClass"));

                // The launcher reads its own messages again.
                var comboClass = Ui.Get<ComboBox>(form, "comboClass");
                Ui.Raise(comboClass, "DropDown");
                Ui.Raise(Ui.Get<ComboBox>(form, "comboUsers"), "DropDown");
                Assert.Equal("Необхідно обрати клас", Ui.Get<ErrorProvider>(form, "errorProvider1").GetError(comboClass));
                form.Close();
            });
        }

        [Fact]
        public void AddedUserGetsACopybookFromTemplatesInEveryLevel()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                Ui.Get<TextBox>(edit, "txtBoxUser").Text = "Олена";
                Ui.Click(edit, "btnAddUser");
                // No class was picked, so the new user goes into 5-А, the only class, and a
                // copybook holding content.html appears in each of the three levels.
                foreach (string level in Levels)
                    Assert.True(File.Exists(Data(level + "/Copybooks/5-А/Олена_Copybook/content.html")), level);
                Assert.NotNull(FormPersonification.Document.SelectSingleNode("/Classes/Class[@id='5-А']/User[@name='Олена']"));
                edit.Close();
            });
        }

        [Fact]
        public void UserIsAddedWhereALevelHasNoTemplatesAndRefusedWithNoClass()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                Directory.Delete(Data("uk/Важкий/Copybooks/Templates"), true);
                Ui.Get<TextBox>(edit, "txtBoxUser").Text = "Олена";
                Ui.Click(edit, "btnAddUser");
                // A level without Templates still gets the user's copybook folder.
                foreach (string level in Levels)
                    Assert.True(Directory.Exists(Data(level + "/Copybooks/5-А/Олена_Copybook")), level);
                // The name box is emptied after a successful add.
                Assert.Equal("", Ui.Get<TextBox>(edit, "txtBoxUser").Text);

                Ui.Get<ListBox>(edit, "listBoxClasses").SelectedIndex = -1;
                Ui.Get<TextBox>(edit, "txtBoxUser").Text = "Петро";
                bool told = false;
                Ui.Script(() =>
                {
                    Action answer = Ui.Answer(DialogResult.OK)();
                    // Ui.Answer(OK)() gives the action for the pending dialog or null; the wrapper
                    // keeps null as it is and otherwise records told before answering.
                    return answer == null ? null : (Action)(() => { told = true; answer(); });
                });
                Ui.Click(edit, "btnAddUser");
                Assert.True(told);
                // With no class selected, the add shows a message and Петро is never added.
                Assert.Null(FormPersonification.Document.SelectSingleNode("//User[@name='Петро']"));
                edit.Close();
            });
        }

        [Fact]
        public void NamesWithAnApostropheAreListedAndDeleted()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                Ui.Get<TextBox>(edit, "txtBoxUser").Text = "Мар'яна";
                Ui.Click(edit, "btnAddUser");
                Ui.Get<ListBox>(edit, "listBoxUsers").SelectedItem = "Мар'яна";
                Ui.Script(Ui.Answer(DialogResult.Yes));
                Ui.Click(edit, "btnDelUser");
                // The name holds an apostrophe, so the XPath literal is put in double quotes; both
                // the node and the copybook folder are gone.
                Assert.Null(FormPersonification.Document.SelectSingleNode("//User[@name=\"Мар'яна\"]"));
                Assert.False(Directory.Exists(Data("uk/Легкий/Copybooks/5-А/Мар'яна_Copybook")));

                Ui.Get<TextBox>(edit, "txtBoxClass").Text = "Кур'єри";
                Ui.Click(edit, "btnAddClass");
                Ui.Get<TextBox>(edit, "txtBoxUser").Text = "Іван";
                Ui.Click(edit, "btnAddUser");
                // Users added to a class whose id holds an apostrophe are found by GetUsers.
                Assert.Equal(new[] { "Іван" }, FormPersonification.GetUsers("Кур'єри").Cast<string>());
                Ui.Script(Ui.Answer(DialogResult.No));
                Ui.Click(edit, "btnDelClass");
                // Even with No answered, the class node is removed.
                Assert.Null(FormPersonification.Document.SelectSingleNode("//Class[@id=\"Кур'єри\"]"));
                edit.Close();
            });
        }

        [Fact]
        public void LessonIsMadeAsABlankPageAndDeleted()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                Ui.Get<TextBox>(edit, "txtBoxLesson").Text = "Урок1";
                Ui.Click(edit, "btnAddLesson");
                // The lesson goes into Іван's copybook of 5-А under copybookPath, as an .html
                // file.
                string lesson = FormPersonification.copybookPath + @"\5-А\Іван_Copybook\Урок1.html";
                // The new page is blank HTML with an empty BODY.
                Assert.Contains("<BODY></BODY>", File.ReadAllText(lesson));

                Ui.Script(Ui.Answer(DialogResult.Yes));
                Ui.Click(edit, "btnDelLesson");
                // Deleting after a Yes answer removes the file.
                Assert.False(File.Exists(lesson));
                edit.Close();
            });
        }

        [Fact]
        public void DeletedUserLosesItsCopybooks()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                // Іван is given a copybook folder in every level, so the delete below can be
                // checked in each one.
                foreach (string level in Levels)
                    Directory.CreateDirectory(Data(level + "/Copybooks/5-А/Іван_Copybook"));
                Ui.Script(Ui.Answer(DialogResult.Yes));
                Ui.Click(edit, "btnDelUser");
                foreach (string level in Levels)
                    Assert.False(Directory.Exists(Data(level + "/Copybooks/5-А/Іван_Copybook")), level);
                Assert.Null(FormPersonification.Document.SelectSingleNode("//User[@name='Іван']"));
                edit.Close();
            });
        }

        [Fact]
        public void ExistingClassOrUserIsRefused()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                Ui.Get<TextBox>(edit, "txtBoxClass").Text = "5-А";
                Ui.Script(Ui.Answer(DialogResult.OK));
                Ui.Click(edit, "btnAddClass");
                Ui.Get<TextBox>(edit, "txtBoxUser").Text = "Іван";
                Ui.Script(Ui.Answer(DialogResult.OK));
                Ui.Click(edit, "btnAddUser");
                // Both adds are refused after an OK to the message, leaving one class and one
                // user.
                Assert.Equal(1, FormPersonification.Document.SelectNodes("/Classes/Class").Count);
                Assert.Equal(1, FormPersonification.Document.SelectNodes("//User").Count);
                edit.Close();
            });
        }

        [Fact]
        public void EmptyNameLeavesAddDisabledAndCancelCloses()
        {
            Ui.Run(() =>
            {
                FormEdit edit = Editor();
                var add = Ui.Get<Button>(edit, "btnAddClass");
                var name = Ui.Get<TextBox>(edit, "txtBoxClass");
                Assert.False(add.Enabled);
                name.Text = "8-Г";
                // Add follows the text box: it is enabled for any text and disabled again when the
                // box is emptied.
                Assert.True(add.Enabled);
                name.Text = "";
                Assert.False(add.Enabled);
                Ui.Click(edit, "btnCancel");
                // Cancel hides the editor without any dialog being scripted.
                Assert.False(edit.Visible);
            });
        }
    }
}
