/*
 * Drives FormPersonification, the launcher, over a data folder and registry that each test
 * prepares. Combo boxes are set and their DropDown and DropDownClosed events are raised through Ui
 * helpers, the way a user's clicks would. The shared roster has class 5-А with Іван and Олена, and
 * an empty 6-Б; Lessons adds level folders and gives Олена one lesson. The tests cover first
 * start, the cascade from class to users to lessons, when Run is allowed, what Run writes to the
 * registry, the language switch and the reload after the server settings dialog.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Personification;
using Xunit;

namespace Tests
{
    public class PersonificationTests
    {
        const string Roster = "<Classes><Class id='5-А'><User name='Іван'/><User name='Олена'/></Class><Class id='6-Б'/></Classes>";

        /// <summary>A data folder where Олена of 5-А has the lesson урок1.</summary>
        static void Lessons()
        {
            // Two levels, uk/Легкий with Олена's copybook and ru/Легкий; of the three files only
            // урок1.html is expected in the lesson list, while content.html and the .txt file are
            // left out.
            string data = Ui.Data(Roster, "uk/Легкий/Copybooks/5-А/Олена_Copybook", "ru/Легкий");
            foreach (string file in new[] { "урок1.html", "content.html", "notes.txt" })
                File.WriteAllText(Path.Combine(data, "uk/Легкий/Copybooks/5-А/Олена_Copybook", file), "");
        }

        /// <summary>Class, user and lesson chosen as the user does it.</summary>
        static void Choose(FormPersonification form)
        {
            Ui.Get<ComboBox>(form, "comboClass").SelectedIndex = 0;
            // Index 1 is Олена, following the roster order; the lesson combo's DropDownClosed is
            // raised as a user's closing of that list would raise it.
            Ui.Get<ComboBox>(form, "comboUsers").SelectedIndex = 1;
            Ui.Raise(Ui.Get<ComboBox>(form, "comboLessons"), "DropDownClosed");
        }

        [Fact]
        public void FirstStartLoadsClassesAndDifficulties()
        {
            Ui.Run(() =>
            {
                // Passing false tolerates a missing key, so the form starts with no saved choice
                // and then writes Language uk itself.
                Registry.CurrentUser.DeleteSubKeyTree("Software\\SelviLix\\VBL10", false);
                Ui.Data(Roster, "uk/Легкий/Copybooks", "uk/Важкий/Copybooks", "ru/Легкий");
                var form = new FormPersonification();
                form.Show();
                Application.DoEvents();
                Assert.Equal(new[] { "5-А", "6-Б" }, Ui.Items(form, "comboClass"));
                // Only the two uk levels are listed, not ru/Легкий; the items are sorted so the
                // check does not depend on folder order.
                Assert.Equal(new[] { "Важкий", "Легкий" }, Ui.Items(form, "comboDifficulty").OrderBy(s => s));
                Assert.Equal("uk", Ui.User().GetValue("Language"));
                form.Close();
            });
        }

        [Fact]
        public void ClassListsItsUsersAndUserItsLessons()
        {
            Ui.Run(() =>
            {
                Lessons();
                var form = Ui.Launcher();
                Ui.Get<ComboBox>(form, "comboClass").SelectedIndex = 0;
                Assert.Equal(new[] { "Іван", "Олена" }, Ui.Items(form, "comboUsers"));
                Ui.Get<ComboBox>(form, "comboUsers").SelectedIndex = 1;
                Assert.Equal(new[] { "урок1" }, Ui.Items(form, "comboLessons"));
                Ui.Get<ComboBox>(form, "comboClass").SelectedIndex = 1;
                // Switching to 6-Б, which has no users, empties the user list.
                Assert.Empty(Ui.Items(form, "comboUsers"));
                form.Close();
            });
        }

        [Fact]
        public void RunWaitsForAllFourChoicesAndAnUnflaggedClass()
        {
            Ui.Run(() =>
            {
                Lessons();
                var form = Ui.Launcher();
                var comboClass = Ui.Get<ComboBox>(form, "comboClass");
                var errors = Ui.Get<ErrorProvider>(form, "errorProvider1");
                var run = Ui.Get<Button>(form, "btnRun");
                Assert.False(run.Enabled);
                Ui.Raise(comboClass, "DropDown");
                // Opening the class list alone sets no error; opening the user list with no class
                // chosen puts the message on the class combo.
                Assert.Equal("", errors.GetError(comboClass));
                Ui.Raise(Ui.Get<ComboBox>(form, "comboUsers"), "DropDown");
                Assert.Equal("Необхідно обрати клас", errors.GetError(comboClass));

                comboClass.SelectedIndex = 0;
                Ui.Raise(Ui.Get<ComboBox>(form, "comboDifficulty"), "DropDownClosed");
                // A class and a difficulty are not enough while no user and lesson are chosen.
                Assert.False(run.Enabled);
                Choose(form);
                Assert.True(run.Enabled);
                Ui.Click(form, "btnRun");
                // Run is enabled, but the class error set above remains, and the form stays open.
                Assert.True(form.Visible);
                form.Close();
            });
        }

        [Fact]
        public void RunSavesTheChoiceAndCloses()
        {
            Ui.Run(() =>
            {
                Lessons();
                var form = Ui.Launcher();
                Choose(form);
                Ui.Raise(Ui.Get<ComboBox>(form, "comboClass"), "DropDown");
                Ui.Click(form, "btnRun");
                Assert.False(form.Visible);
                RegistryKey key = Ui.User();
                Assert.Equal("5-А", key.GetValue("Class"));
                Assert.Equal("Олена", key.GetValue("UserName"));
                Assert.Equal("урок1", key.GetValue("Copybook"));
                Assert.Equal("Легкий", key.GetValue("Scladnist"));
                Assert.Equal("uk", key.GetValue("Language"));
                // Besides the four choices and the language, Run leaves IP "(local)" in the parent
                // key.
                Assert.Equal("(local)", Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10").GetValue("IP"));
            });
        }

        [Fact]
        public void RussianRelabelsAndListsRussianLevelsAndLessons()
        {
            Ui.Run(() =>
            {
                string data = Ui.Data(Roster, "uk/Легкий", "ru/Простой/Copybooks/5-А/Іван_Copybook");
                File.WriteAllText(Path.Combine(data, "ru/Простой/Copybooks/5-А/Іван_Copybook/урок.html"), "");
                var form = Ui.Launcher();
                Ui.Get<ComboBox>(form, "comboClass").SelectedIndex = 0;
                Ui.Get<ComboBox>(form, "comboUsers").SelectedIndex = 0;
                Ui.Get<RadioButton>(form, "radioRus").Checked = true;
                // Checking Russian lists lessons from the ru levels, here ru/Простой, and relabels
                // the form and its controls.
                Assert.Equal(new[] { "урок" }, Ui.Items(form, "comboLessons"));
                Assert.Equal("Класс", Ui.Get<Label>(form, "lblClass").Text);
                Assert.Equal("Отмена", Ui.Get<Button>(form, "btnCancel").Text);
                Assert.Equal("Персонификация", form.Text);
                Assert.Equal(new[] { "Простой" }, Ui.Items(form, "comboDifficulty"));

                Ui.Script(Ui.Answer(DialogResult.OK));
                Ui.Get<RadioButton>(form, "radioEng").Checked = true;
                // English is not taken: after the scripted OK closes the dialog it shows,
                // Ukrainian is checked and the labels are Ukrainian again.
                Assert.True(Ui.Get<RadioButton>(form, "radioUkr").Checked);
                Assert.Equal("Клас", Ui.Get<Label>(form, "lblClass").Text);
                form.Close();
            });
        }

        [Fact]
        public void OtherDifficultyListsItsLessons()
        {
            Ui.Run(() =>
            {
                Lessons();
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "data/uk/Важкий/Copybooks/5-А/Олена_Copybook"));
                File.WriteAllText(Path.Combine(Application.StartupPath, "data/uk/Важкий/Copybooks/5-А/Олена_Copybook/урок2.html"), "");
                var form = Ui.Launcher();
                Choose(form);
                var difficulty = Ui.Get<ComboBox>(form, "comboDifficulty");
                difficulty.SelectedItem = "Легкий";
                Ui.Raise(difficulty, "DropDownClosed");
                Assert.Equal(new[] { "урок1" }, Ui.Items(form, "comboLessons"));
                difficulty.SelectedItem = "Важкий";
                Ui.Raise(difficulty, "DropDownClosed");
                // Each DropDownClosed on the difficulty combo reloads the lessons from that
                // level's copybook, and _dif keeps the last level chosen.
                Assert.Equal(new[] { "урок2" }, Ui.Items(form, "comboLessons"));
                Assert.Equal("Важкий", FormPersonification._dif);
                form.Close();
            });
        }

        [Fact]
        public void ServerSettingsOkReloadsEachLevelOnce()
        {
            Ui.Run(() =>
            {
                Ui.Data(Roster, "uk/Легкий", "uk/Важкий");
                var form = Ui.Launcher();
                Ui.Script(Ui.With<frmServerSettings>(settings => Ui.Click(settings, "btnOK")));
                Ui.Click(form, "btnEditServerSettings");
                // After OK, the difficulty list holds each uk level once, with no second copy
                // appended, and the classes are listed again.
                Assert.Equal(new[] { "Важкий", "Легкий" }, Ui.Items(form, "comboDifficulty").OrderBy(s => s));
                Assert.Equal(new[] { "5-А", "6-Б" }, Ui.Items(form, "comboClass"));
                // isLocal is expected to be true after OK with the fields as they stood.
                Assert.True(FormPersonification.isLocal);
                form.Close();
            });
        }
    }
}
