/*
 * Edits the class, user and lesson lists that FormPersonification holds. Classes and users are
 * Class and User elements of a shared XML document. Users also get copybook folders on disk, and
 * lessons are HTML files in those folders. On load the form points the shared Translator at its
 * own resources, translates its controls, fills the three lists and selects the first class. From
 * there, each class selection reloads the users through FormPersonification.GetUsers, and each
 * user selection reloads the lessons through GetLessons. Each add or delete handler writes its
 * change straight into the document, the static collections or the files, and nothing waits for OK
 * or Cancel.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

namespace Personification
{
    public class FormEdit : Form
    {
        private Label lblNewClass;
        private ListBox listBoxClasses;
        private Button btnAddClass;
        private Button btnDelClass;
        private Label lblNewUser;
        private ListBox listBoxUsers;
        private Button btnAddUser;
        private Button btnDelUser;
        private Label lblNewLesson;
        private ListBox listBoxLessons;
        private Button btnAddLesson;
        private Button btnDelLesson;
        private Button btnOK;
        private Button btnCancel;

        private Label lblClasses;
        private Label lblUsers;
        private Label lblLessons;

        private TextBox txtBoxClass;
        private TextBox txtBoxUser;
        private TextBox txtBoxLesson;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer definition

		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEdit));
            this.lblNewClass = new System.Windows.Forms.Label();
            this.listBoxClasses = new System.Windows.Forms.ListBox();
            this.btnAddClass = new System.Windows.Forms.Button();
            this.btnDelClass = new System.Windows.Forms.Button();
            this.lblNewUser = new System.Windows.Forms.Label();
            this.listBoxUsers = new System.Windows.Forms.ListBox();
            this.btnAddUser = new System.Windows.Forms.Button();
            this.btnDelUser = new System.Windows.Forms.Button();
            this.lblNewLesson = new System.Windows.Forms.Label();
            this.listBoxLessons = new System.Windows.Forms.ListBox();
            this.btnAddLesson = new System.Windows.Forms.Button();
            this.btnDelLesson = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblClasses = new System.Windows.Forms.Label();
            this.lblUsers = new System.Windows.Forms.Label();
            this.lblLessons = new System.Windows.Forms.Label();
            this.txtBoxClass = new System.Windows.Forms.TextBox();
            this.txtBoxUser = new System.Windows.Forms.TextBox();
            this.txtBoxLesson = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblNewClass
            // 
            this.lblNewClass.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblNewClass, "lblNewClass");
            this.lblNewClass.Name = "lblNewClass";
            // 
            // listBoxClasses
            // 
            this.listBoxClasses.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxClasses, "listBoxClasses");
            this.listBoxClasses.Name = "listBoxClasses";
            this.listBoxClasses.SelectedIndexChanged += new System.EventHandler(this.listBoxClasses_SelectedIndexChanged);
            // 
            // btnAddClass
            // 
            this.btnAddClass.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnAddClass, "btnAddClass");
            this.btnAddClass.Name = "btnAddClass";
            this.btnAddClass.UseVisualStyleBackColor = true;
            this.btnAddClass.Click += new System.EventHandler(this.btnAddClass_Click);
            // 
            // btnDelClass
            // 
            this.btnDelClass.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnDelClass, "btnDelClass");
            this.btnDelClass.Name = "btnDelClass";
            this.btnDelClass.UseVisualStyleBackColor = true;
            this.btnDelClass.Click += new System.EventHandler(this.btnDelClass_Click);
            // 
            // lblNewUser
            // 
            this.lblNewUser.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblNewUser, "lblNewUser");
            this.lblNewUser.Name = "lblNewUser";
            // 
            // listBoxUsers
            // 
            resources.ApplyResources(this.listBoxUsers, "listBoxUsers");
            this.listBoxUsers.Name = "listBoxUsers";
            this.listBoxUsers.SelectedIndexChanged += new System.EventHandler(this.listBoxUsers_SelectedIndexChanged);
            // 
            // btnAddUser
            // 
            this.btnAddUser.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnAddUser, "btnAddUser");
            this.btnAddUser.Name = "btnAddUser";
            this.btnAddUser.UseVisualStyleBackColor = true;
            this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
            // 
            // btnDelUser
            // 
            this.btnDelUser.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnDelUser, "btnDelUser");
            this.btnDelUser.Name = "btnDelUser";
            this.btnDelUser.UseVisualStyleBackColor = true;
            this.btnDelUser.Click += new System.EventHandler(this.btnDelUser_Click);
            // 
            // lblNewLesson
            // 
            this.lblNewLesson.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblNewLesson, "lblNewLesson");
            this.lblNewLesson.Name = "lblNewLesson";
            // 
            // listBoxLessons
            // 
            resources.ApplyResources(this.listBoxLessons, "listBoxLessons");
            this.listBoxLessons.Name = "listBoxLessons";
            this.listBoxLessons.SelectedIndexChanged += new System.EventHandler(this.listBoxLessons_SelectedIndexChanged);
            // 
            // btnAddLesson
            // 
            this.btnAddLesson.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnAddLesson, "btnAddLesson");
            this.btnAddLesson.Name = "btnAddLesson";
            this.btnAddLesson.UseVisualStyleBackColor = true;
            this.btnAddLesson.Click += new System.EventHandler(this.btnAddLesson_Click);
            // 
            // btnDelLesson
            // 
            this.btnDelLesson.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnDelLesson, "btnDelLesson");
            this.btnDelLesson.Name = "btnDelLesson";
            this.btnDelLesson.UseVisualStyleBackColor = true;
            this.btnDelLesson.Click += new System.EventHandler(this.btnDelLesson_Click);
            // 
            // btnOK
            // 
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblClasses
            // 
            resources.ApplyResources(this.lblClasses, "lblClasses");
            this.lblClasses.Name = "lblClasses";
            // 
            // lblUsers
            // 
            resources.ApplyResources(this.lblUsers, "lblUsers");
            this.lblUsers.Name = "lblUsers";
            // 
            // lblLessons
            // 
            resources.ApplyResources(this.lblLessons, "lblLessons");
            this.lblLessons.Name = "lblLessons";
            // 
            // txtBoxClass
            // 
            resources.ApplyResources(this.txtBoxClass, "txtBoxClass");
            this.txtBoxClass.Name = "txtBoxClass";
            this.txtBoxClass.TextChanged += new System.EventHandler(this.txtBoxClass_TextChanged);
            // 
            // txtBoxUser
            // 
            resources.ApplyResources(this.txtBoxUser, "txtBoxUser");
            this.txtBoxUser.Name = "txtBoxUser";
            this.txtBoxUser.TextChanged += new System.EventHandler(this.txtBoxUser_TextChanged);
            // 
            // txtBoxLesson
            // 
            resources.ApplyResources(this.txtBoxLesson, "txtBoxLesson");
            this.txtBoxLesson.Name = "txtBoxLesson";
            this.txtBoxLesson.TextChanged += new System.EventHandler(this.txtBoxLesson_TextChanged);
            // 
            // FormEdit
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.txtBoxClass);
            this.Controls.Add(this.txtBoxUser);
            this.Controls.Add(this.txtBoxLesson);
            this.Controls.Add(this.lblLessons);
            this.Controls.Add(this.lblUsers);
            this.Controls.Add(this.lblClasses);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDelLesson);
            this.Controls.Add(this.btnDelUser);
            this.Controls.Add(this.btnDelClass);
            this.Controls.Add(this.btnAddLesson);
            this.Controls.Add(this.btnAddUser);
            this.Controls.Add(this.btnAddClass);
            this.Controls.Add(this.listBoxLessons);
            this.Controls.Add(this.lblNewLesson);
            this.Controls.Add(this.listBoxUsers);
            this.Controls.Add(this.lblNewUser);
            this.Controls.Add(this.listBoxClasses);
            this.Controls.Add(this.lblNewClass);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormEdit";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.FormEdit_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Taken from FormPersonification when the form is constructed, before InitializeComponent
        /// runs; every XML edit below goes through this reference.
        /// </summary>
        XmlDocument document = FormPersonification.Document;

        public FormEdit()
        {
            InitializeComponent();
        }

        private void FormEdit_Load(object sender, EventArgs e)
        {                        
            // Translator.resMan is static, so this replaces whatever another form set; the message
            // lookups in the handlers below read the same field and use these resources only while
            // no other form replaces it.
            Localizing.Translator.resMan =new System.Resources.ResourceManager("Personification.FormEdit" , System.Reflection.Assembly.GetExecutingAssembly());
            // Passing this.Controls makes the form the collection's owner, so the form title is
            // also set from "$this.Text", besides every nested control's text.
            Localizing.Translator.Translate(this.Controls);

            
			// With no classes nothing is listed. Otherwise the lists are filled from the static
			// collections, and setting index 0 raises listBoxClasses_SelectedIndexChanged, which
			// clears the user and lesson lists and refills them for the first class.
			if(FormPersonification.classes.Count != 0)
            {
                foreach(string  copybook_class in  FormPersonification.classes)
                {
                    listBoxClasses.Items.Add(copybook_class);
                }
                foreach(string  copybook_user in  FormPersonification.users)
                {
                    listBoxUsers.Items.Add(copybook_user); 
                }
                foreach(String copybook_fileName in  FormPersonification.fileNames)
                {
                    listBoxLessons.Items.Add(copybook_fileName);
                }
                listBoxClasses.SelectedIndex = 0 ;
            }

        }
        /// <summary>
        /// Returns the files directly inside the Templates folder under copybookPath;
        /// DirectoryInfo.GetFiles throws if that folder does not exist.
        /// </summary>
        private FileInfo[] GetTemplates()
        {
            DirectoryInfo dir = new DirectoryInfo(FormPersonification.copybookPath + "\\Templates");
            return dir.GetFiles();
        }
       
        /// <summary>
        /// Unlike btnOK, which carries DialogResult.OK and has no handler, this only closes the
        /// form; changes already made by the handlers stay in place.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clears both dependent lists and loads the users of listBoxClasses.Text; selecting user 0
        /// then raises listBoxUsers_SelectedIndexChanged, which loads that user's lessons. A class
        /// with no users leaves the lesson list empty.
        /// </summary>
        private void listBoxClasses_SelectedIndexChanged(object sender, EventArgs e)
        {
            listBoxUsers.Items.Clear();
            listBoxLessons.Items.Clear();
            StringCollection col = FormPersonification.GetUsers(listBoxClasses.Text);
            if(col.Count != 0) 
            {
                foreach(string user in col)
                {
                    listBoxUsers.Items.Add(user);
                } 
                listBoxUsers.SelectedIndex = 0;
            }
            // Delete is enabled only while exactly one class is selected; a deselect (index -1)
            // disables it.
            btnDelClass.Enabled = (listBoxClasses.SelectedItems.Count == 1);
        }
        
        private void listBoxUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            listBoxLessons.Items.Clear();
            // Lessons are looked up by the pair of class text and user text, so both selections
            // must belong together.
            StringCollection col = FormPersonification.GetLessons(listBoxClasses.Text, listBoxUsers.Text);
            if(col.Count != 0)
            {
                foreach(string lesson in col)
                {
                    listBoxLessons.Items.Add(lesson);
                }
                listBoxLessons.SelectedIndex = 0;
            }
            btnDelUser.Enabled = (listBoxUsers.SelectedItems.Count == 1);
        }

        private void listBoxLessons_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnDelLesson.Enabled = (listBoxLessons.SelectedItems.Count == 1);
        }

        #region Manage Classes
        private void btnAddClass_Click(object sender, EventArgs e)
        {
            // Only names shown in the list are compared, by case-sensitive string equality; on a
            // match the name is reported, the box is cleared and nothing is added.
            if(listBoxClasses.Items.Contains(txtBoxClass.Text))
            {
                MessageBox.Show(
                    String.Format(Localizing.Translator.resMan.GetString("ClassExists", Localizing.Translator.currentCulture), txtBoxClass.Text),
                    "Personificattion.Admin",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                txtBoxClass.Text = "";
                return;
            }
            XmlElement elem = document.CreateElement("Class");
            elem.SetAttribute("id", txtBoxClass.Text);
            // The class is appended under the root element named Classes, with its name in the id
            // attribute.
            document.SelectSingleNode("Classes").AppendChild(elem);
            listBoxClasses.Items.Add(txtBoxClass.Text);
            // With 3 classes before the add, Count is now 4, so index 2 is selected and then index
            // 3, the new class, whose selection reloads the user and lesson lists. If the list had
            // been empty, Count-2 is -1 and clears the selection first.
            listBoxClasses.SelectedIndex = listBoxClasses.Items.Count - 2;
            listBoxClasses.SelectedIndex = listBoxClasses.Items.Count - 1;
            FormPersonification.xmlText = document.InnerXml;
            FormPersonification.classes.Add(txtBoxClass.Text);
            txtBoxClass.Text = "";
        }
        private void btnDelClass_Click(object sender, EventArgs e)
        {
            // The class element is removed before the question is asked, so answering No still
            // drops it from the XML and the lists; the answer only decides whether the copybook
            // folder is deleted too.
            XmlNode node = document.SelectSingleNode(String.Format("/Classes/Class[@id={0}]",FormPersonification.XPathLiteral(listBoxClasses.Text)));
            if(node != null)
                document.SelectSingleNode("/Classes").RemoveChild(node);
            if(MessageBox.Show(
                Localizing.Translator.resMan.GetString("ClassDelAsk", Localizing.Translator.currentCulture),
                "Personification.Admin",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Only the folder for the current language and version (Lang and _dif) is deleted,
                // recursively, with every user's copybook inside it.
                string dirPath = FormPersonification.dataPath + "\\" + FormPersonification.Lang + "\\" + FormPersonification._dif + "\\Copybooks\\" + listBoxClasses.Text;
                if(Directory.Exists(dirPath))
                    Directory.Delete(dirPath,true);
            }
            // The static collection is updated first because removing the list item changes the
            // selection and so listBoxClasses.Text.
            FormPersonification.classes.Remove(listBoxClasses.Text);
            listBoxClasses.Items.Remove(listBoxClasses.Text);
        }
        #endregion
        #region Manage Users
         
        private void btnAddUser_Click(object sender, EventArgs e)
        {
            // Any exception from here on, such as an IO failure while copying templates, is caught
            // and ignored; steps already done stay done and the text box keeps its text.
            try{
                // The check covers only the users of the selected class, because the list holds
                // just those.
                if(listBoxUsers.Items.Contains(txtBoxUser.Text)) 
                {
                    MessageBox.Show(
                        String.Format(Localizing.Translator.resMan.GetString("UserExists", Localizing.Translator.currentCulture), txtBoxUser.Text),
                        "Personificattion.Admin",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    txtBoxUser.Text = "";
                    return;
                }
                // With no class selected there is no node: the user is told, and nothing changes.
                XmlNode node = document.SelectSingleNode(String.Format("/Classes/Class[@id={0}]",FormPersonification.XPathLiteral(listBoxClasses.Text)));
                if(node == null)
                {
                    MessageBox.Show(
                        Localizing.Translator.resMan.GetString("ClassNotSelected", Localizing.Translator.currentCulture),
                        "Personificattion.Admin",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return;
                }
                XmlElement elem = document.CreateElement("User");
                XmlAttribute attr = document.CreateAttribute("name");
                attr.Value = txtBoxUser.Text;
                elem.SetAttributeNode(attr);
                node.AppendChild(elem);
                listBoxUsers.Items.Add(txtBoxUser.Text);
                FormPersonification.xmlText = document.InnerXml;
                FormPersonification.users.Add(txtBoxUser.Text);
                #region  Temporary storeg
                // A copybook folder is prepared in every version folder of each of the three
                // languages, not only the current one, so it exists whichever language and version
                // is chosen later.
                string[] langs = new string[]{"uk","ru","en"};
                foreach(string lang in langs)
                {
                    System.Collections.Generic.List<string> versNames = new System.Collections.Generic.List<string>();
                    string verspath = FormPersonification.dataPath + "\\" + lang;
                    if(Directory.Exists(verspath))
                    {
                        string[] vers = Directory.GetDirectories(verspath);
                        foreach(string ver in vers)
                        {
                            versNames.Add(Path.GetFileName(ver));
                        }
                    }
                    foreach(string ver in versNames.ToArray()) 
                    {
                        // Example: for language en, version folder V, class 5A and user U, the
                        // folder is dataPath\en\V\Copybooks\5A\U_Copybook\.
                        string destFolder = FormPersonification.dataPath + "\\" + lang + "\\" + ver + "\\Copybooks\\" + listBoxClasses.Text + "\\" + txtBoxUser.Text + "_Copybook\\";
                        if(!Directory.Exists(destFolder))
                            Directory.CreateDirectory(destFolder);
                        string templatesFolder = FormPersonification.dataPath + "\\" + lang + "\\" + ver + "\\Copybooks" + "\\Templates";
                        DirectoryInfo dir = new DirectoryInfo(templatesFolder);
                        // A version with no Templates folder gets an empty copybook folder.
                        FileInfo[] files = dir.Exists ? dir.GetFiles() : new FileInfo[0];
                        foreach(FileInfo file in files)
                        {
                            // Each template overwrites any file of the same name already in the
                            // copybook folder.
                            File.Copy(file.FullName,destFolder + file.Name,true); 
                        }
                    }
                }
                #endregion
                txtBoxUser.Text = "";
            }
            catch(Exception)
            {}
        }

        private void btnDelUser_Click(object sender, EventArgs e)
        {
            // The question comes first here; answering No changes nothing.
            if(MessageBox.Show(
                Localizing.Translator.resMan.GetString("UserDelAsk", Localizing.Translator.currentCulture),
                "Personification.Admin",
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                XmlNode user = document.SelectSingleNode(String.Format(@"/Classes/Class[@id={0}]/User[@name={1}]",FormPersonification.XPathLiteral(listBoxClasses.Text),FormPersonification.XPathLiteral(listBoxUsers.Text)));
                // When the user element was found, its class matched the same path, so the parent
                // lookup below finds the class element.
                if(user != null)
                    document.SelectSingleNode(String.Format(@"/Classes/Class[@id={0}]",FormPersonification.XPathLiteral(listBoxClasses.Text))).RemoveChild(user); 
                #region Temporary storage
                // Walks languages and versions the same way as btnAddUser_Click and deletes the
                // user's copybook folder, lesson files included, from every version.
                string[] langs = new string[]{"uk","ru","en"};
                foreach(string lang in langs)
                {
                    System.Collections.Generic.List<string> versNames = new System.Collections.Generic.List<string>();
                    string verspath = FormPersonification.dataPath + "\\" + lang;
                    if(Directory.Exists(verspath))
                    {
                        string[] vers = Directory.GetDirectories(verspath);
                        foreach(string ver in vers)
                        {
                            versNames.Add(Path.GetFileName(ver));
                        }
                    }
                    foreach(string ver in versNames.ToArray()) 
                    {
                        string dirPath = FormPersonification.dataPath + "\\" + lang + "\\" + ver + "\\Copybooks\\" + listBoxClasses.Text + "\\" + listBoxUsers.Text + "_Copybook\\";
                        if(Directory.Exists(dirPath))
                            Directory.Delete(dirPath,true);
                    }
                }
                #endregion
                // Runs before the list removal for the same reason as with classes: removing the
                // list item changes listBoxUsers.Text.
                FormPersonification.users.Remove(listBoxUsers.Text);
                listBoxUsers.Items.Remove(listBoxUsers.Text);
            }
            
        }
        #endregion
        #region Manage Lessons
        /// <summary>
        /// Lessons exist only as HTML files and no XML element is written. The file goes into the
        /// user's copybook folder for the current language and version only, named after the lesson
        /// plus .html.
        /// </summary>
        private void btnAddLesson_Click(object sender, EventArgs e)
        {
            string fileText = "<HTML><HEAD><META http-equiv=Content-Type content=\\'text/html; charset=unicode\\'></HEAD><BODY></BODY></HTML>";
            string destFolder = FormPersonification.dataPath + "\\" + FormPersonification.Lang + "\\" + FormPersonification._dif + "\\Copybooks\\" + listBoxClasses.Text + "\\" + listBoxUsers.Text + "_Copybook\\";
            string filePath = destFolder + txtBoxLesson.Text + ".html";
            // An existing file is reported and left untouched.
            if(File.Exists(filePath))
            {
                MessageBox.Show(
                    String.Format(Localizing.Translator.resMan.GetString("LessonExists", Localizing.Translator.currentCulture), txtBoxLesson.Text));
            }
            else
            {
                if(!Directory.Exists(destFolder))
                    Directory.CreateDirectory(destFolder);
                // StreamWriter(path) writes UTF-8 by default; the file is known not to exist at
                // this point.
                StreamWriter sw = new StreamWriter(filePath);
                sw.WriteLine(fileText);
                sw.Flush();
                sw.Close();
                listBoxLessons.Items.Add(txtBoxLesson.Text);
                // Selecting the new last item raises listBoxLessons_SelectedIndexChanged, which
                // enables its delete button.
                listBoxLessons.SelectedIndex = listBoxLessons.Items.Count - 1;
                FormPersonification.fileNames.Add(txtBoxLesson.Text);
                txtBoxLesson.Text = "";
            }
        }

        private void btnDelLesson_Click(object sender, EventArgs e)
        {
            if(MessageBox.Show(
                Localizing.Translator.resMan.GetString("LessonDelAsk", Localizing.Translator.currentCulture),
                "Personification.Admin",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The file is located under copybookPath by class, user and lesson name; a missing
                // file is skipped and the lesson is still removed from the lists.
                string filePath = FormPersonification.copybookPath + "\\" + listBoxClasses.Text + "\\" + listBoxUsers.Text + "_Copybook\\" + listBoxLessons.Text + ".html";
                if(File.Exists(filePath))
                    File.Delete(filePath);
                FormPersonification.fileNames.Remove(listBoxLessons.Text);
                listBoxLessons.Items.Remove(listBoxLessons.Text);
                // The last remaining lesson is selected: with 3 lessons, one deleted leaves 2, so
                // index 1 is selected; when none remain, -1 leaves nothing selected.
                listBoxLessons.SelectedIndex = listBoxLessons.Items.Count - 1;
            }
        }
        #endregion
        #region  manage buttons
        private void txtBoxClass_TextChanged(object sender, EventArgs e)
        {
            // Each Add button is enabled only while its box holds at least one character; spaces
            // count, so a name of only spaces can still be added.
            btnAddClass.Enabled = (txtBoxClass.Text.Length>0);
        }

        private void txtBoxUser_TextChanged(object sender, EventArgs e)
        {
            btnAddUser.Enabled = (txtBoxUser.Text.Length>0);   
        }

        private void txtBoxLesson_TextChanged(object sender, EventArgs e)
        {
            btnAddLesson.Enabled = (txtBoxLesson.Text.Length>0);
        }
        #endregion
    }
}
