/*
 * Shows a launcher dialog that finds the data folder, loads a pupil roster from users.xml and
 * stores the pupil's chosen class, name, lesson, difficulty and language in the registry. The
 * constructor reads the saved server and language settings, and SelectLocalOrLanWork then picks
 * either the local data folder or a server share, setting dataPath and isLocal. On load,
 * InitializeClassesUsersLessons reads the roster into the shared static XmlDocument and fills the
 * class and difficulty lists. In LAN mode the server grants use of the file before it is read and
 * is told when reading ends. Picking a class fills the names, and a change of name, difficulty or
 * language refills the lessons from the copybook folder. Run writes the choices and posts a
 * message to the window named on the command line.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Localizing;

namespace Personification
{
	/// <summary>
	/// Launcher dialog where the pupil picks class, name, lesson, difficulty and language. The
	/// choice is saved under HKCU\Software\SelviLix\VBL10\User, and the calling window is then told
	/// to start.
	/// </summary>
	public class FormPersonification : System.Windows.Forms.Form
	{
		/// <summary>
		/// Server connection, created in SelectLocalOrLanWork; isLocal is false only after its
		/// Connect succeeded, so it is used only while isLocal is false.
		/// </summary>
		public static GarneTra.VBL10.Common.ClientClass _client;
		/// <summary>
		/// dataPath is either "&lt;startup folder&gt;\data" or "\\&lt;server&gt;\data";
		/// copybookPath is dataPath\&lt;language&gt;\&lt;difficulty&gt;\Copybooks.
		/// </summary>
		public static string dataPath, copybookPath;
		public static bool isLocal;
		public static string _dif;
		/// <summary>
		/// Roster loaded from users.xml, shaped as a root Classes element holding Class elements
		/// with an id, whose children carry a name attribute.
		/// </summary>
		static XmlDocument _document = new XmlDocument();
		public static XmlDocument Document
            {get{return _document;}}

		public static string xmlText;
		public static StringCollection classes;
		public static StringCollection users;
		public static StringCollection fileNames;
		public static string Lang
		{
			// Two-letter code cut from the culture name, e.g. "ru-RU" gives "ru"; it names the
			// language folder under dataPath.
			get{return Translator.currentCulture.Name.Substring(0,2);}
		}
		/// <summary>
		/// Server address from the registry or the settings dialog, or "(local)"; IPComp below is
		/// the address actually in use after the check.
		/// </summary>
		private string LastValidIP = "(local)";
		private string IPComp = "(local)";
		/// <summary>
		/// Kept as text and parsed only when connecting.
		/// </summary>
		private string PortComp = "666";

		private string Language = "uk";

		private System.Windows.Forms.ComboBox comboUsers;
		private System.Windows.Forms.ComboBox comboLessons;
		private System.Windows.Forms.Label lblClass;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblLesson;
		private System.Windows.Forms.RadioButton radioUkr;
		private System.Windows.Forms.RadioButton radioRus;
		private System.Windows.Forms.RadioButton radioEng;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnRun;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox comboClass;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label lblDifficulty;
		private System.Windows.Forms.ComboBox comboDifficulty;
		private System.Windows.Forms.Button btnEditServerSettings;
		private System.Windows.Forms.Button btnEdit;
		
		/// <summary>
		/// Each missing registry value is written with its default, so later reads, such as the
		/// language read on load, find a value; on a permission error the field defaults stay.
		/// </summary>
		public FormPersonification()
		{
			InitializeComponent();
			RegistryKey key;
			try
			{
				key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10", true); 
				if (key == null) 
					key = Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10");
				if (key.GetValue("LastValidIP") != null)
					LastValidIP = key.GetValue("LastValidIP").ToString();
				else
					key.SetValue("LastValidIP", "(local)");
				if (key.GetValue("IP") != null)
					IPComp = key.GetValue("IP").ToString();
				else
					key.SetValue("IP", "(local)");
				if (key.GetValue("Port") != null)
					PortComp = key.GetValue("Port").ToString();
				else
					key.SetValue("Port", PortComp);
				key.Close();
			

				key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10\\User", true);
				if (key == null) 
					key = Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10\\User");
				if (key.GetValue("Language") != null)
					Language = key.GetValue("Language").ToString();
				else
					key.SetValue("Language", "uk");
				key.Close();
			}
			catch (System.Security.SecurityException e)
			{
				MessageBox.Show("You don't have the permissions required to read the registry key", "Access Denied" , 
					MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
			catch (System.UnauthorizedAccessException e)
			{
				MessageBox.Show("You don't have the permissions required to write values to the registry key", "Access Denied" , 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}


			// The resource manager must be set before SelectLocalOrLanWork, whose failure message
			// takes its text from it.
			Translator.resMan = new System.Resources.ResourceManager("Personification.FormPersonification", System.Reflection.Assembly.GetExecutingAssembly()); 

			// Any other stored value leaves Translator.currentCulture as it was.
			switch (Language)
			{
				case "uk":
					Translator.currentCulture = new System.Globalization.CultureInfo("uk-UA"); 	
					break;
				case "ru":
					Translator.currentCulture = new System.Globalization.CultureInfo("ru-RU"); 
					break;
				case "en":
					Translator.currentCulture = new System.Globalization.CultureInfo("uk-UA"); 
					break;
			}

			SelectLocalOrLanWork();


		
	
		
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPersonification));
			this.comboUsers = new System.Windows.Forms.ComboBox();
			this.comboLessons = new System.Windows.Forms.ComboBox();
			this.lblClass = new System.Windows.Forms.Label();
			this.lblUser = new System.Windows.Forms.Label();
			this.lblLesson = new System.Windows.Forms.Label();
			this.radioUkr = new System.Windows.Forms.RadioButton();
			this.radioRus = new System.Windows.Forms.RadioButton();
			this.radioEng = new System.Windows.Forms.RadioButton();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnRun = new System.Windows.Forms.Button();
			this.comboClass = new System.Windows.Forms.ComboBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.comboDifficulty = new System.Windows.Forms.ComboBox();
			this.lblDifficulty = new System.Windows.Forms.Label();
			this.btnEditServerSettings = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// comboUsers
			// 
			this.comboUsers.Cursor = System.Windows.Forms.Cursors.Hand;
			this.comboUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUsers.FormattingEnabled = true;
			this.errorProvider1.SetIconAlignment(this.comboUsers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboUsers.IconAlignment"))));
			resources.ApplyResources(this.comboUsers, "comboUsers");
			this.comboUsers.Name = "comboUsers";
			this.comboUsers.SelectedIndexChanged += new System.EventHandler(this.comboUsers_SelectedIndexChanged);
			this.comboUsers.DropDownClosed += new System.EventHandler(this.comboUsers_DropDownClosed);
			this.comboUsers.DropDown += new System.EventHandler(this.comboUsers_DropDown);
			// 
			// comboLessons
			// 
			resources.ApplyResources(this.comboLessons, "comboLessons");
			this.comboLessons.Name = "comboLessons";
			this.errorProvider1.SetIconAlignment(this.comboLessons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboLessons.IconAlignment"))));
			this.comboLessons.DropDownClosed += new System.EventHandler(this.comboLessons_DropDownClosed);
			this.comboLessons.DropDown += new System.EventHandler(this.comboLessons_DropDown);
			// 
			// lblClass
			// 
			resources.ApplyResources(this.lblClass, "lblClass");
			this.lblClass.Name = "lblClass";
			this.errorProvider1.SetIconAlignment(this.lblClass, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblClass.IconAlignment"))));
			// 
			// lblUser
			// 
			resources.ApplyResources(this.lblUser, "lblUser");
			this.lblUser.Name = "lblUser";
			this.errorProvider1.SetIconAlignment(this.lblUser, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblUser.IconAlignment"))));
			// 
			// lblLesson
			// 
			resources.ApplyResources(this.lblLesson, "lblLesson");
			this.lblLesson.Name = "lblLesson";
			this.errorProvider1.SetIconAlignment(this.lblLesson, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblLesson.IconAlignment"))));
			// 
			// radioUkr
			// 
			resources.ApplyResources(this.radioUkr, "radioUkr");
			this.radioUkr.Name = "radioUkr";
			this.errorProvider1.SetIconAlignment(this.radioUkr, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("radioUkr.IconAlignment"))));
			this.radioUkr.CheckedChanged += new System.EventHandler(this.radioButtonUA_Checked);
			// 
			// radioRus
			// 
			resources.ApplyResources(this.radioRus, "radioRus");
			this.radioRus.Name = "radioRus";
			this.errorProvider1.SetIconAlignment(this.radioRus, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("radioRus.IconAlignment"))));
			this.radioRus.CheckedChanged += new System.EventHandler(this.radioButtonRU_CheckedChanged);
			// 
			// radioEng
			// 
			resources.ApplyResources(this.radioEng, "radioEng");
			this.radioEng.Name = "radioEng";
			this.errorProvider1.SetIconAlignment(this.radioEng, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("radioEng.IconAlignment"))));
			this.radioEng.CheckedChanged += new System.EventHandler(this.radioButtonEN_CheckedChanged);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.errorProvider1.SetIconAlignment(this.btnCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("btnCancel.IconAlignment"))));
			this.btnCancel.Image = global::Personification.Properties.Resources.Cancel;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnRun
			// 
			resources.ApplyResources(this.btnRun, "btnRun");
			this.btnRun.Name = "btnRun";
			this.errorProvider1.SetIconAlignment(this.btnRun, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("btnRun.IconAlignment"))));
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// comboClass
			// 
			resources.ApplyResources(this.comboClass, "comboClass");
			this.comboClass.Name = "comboClass";
			this.errorProvider1.SetError(this.comboClass, resources.GetString("comboClass.Error"));
			this.errorProvider1.SetIconAlignment(this.comboClass, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboClass.IconAlignment"))));
			this.comboClass.SelectedIndexChanged += new System.EventHandler(this.comboClass_SelectedIndexChanged);
			this.comboClass.DropDownClosed += new System.EventHandler(this.comboClass_DropDownClosed);
			this.comboClass.DropDown += new System.EventHandler(this.comboClass_DropDown);
			// 
			// errorProvider1
			// 
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			this.errorProvider1.ContainerControl = this;
			// 
			// comboDifficulty
			// 
			resources.ApplyResources(this.comboDifficulty, "comboDifficulty");
			this.comboDifficulty.Name = "comboDifficulty";
			this.comboDifficulty.DropDownClosed += new System.EventHandler(this.comboDifficulty_DropDownClosed);
			// 
			// lblDifficulty
			// 
			resources.ApplyResources(this.lblDifficulty, "lblDifficulty");
			this.lblDifficulty.Name = "lblDifficulty";
			// 
			// btnEditServerSettings
			// 
			this.btnEditServerSettings.Image = global::Personification.Properties.Resources.Edit;
			resources.ApplyResources(this.btnEditServerSettings, "btnEditServerSettings");
			this.btnEditServerSettings.Name = "btnEditServerSettings";
			this.btnEditServerSettings.Click += new System.EventHandler(this.btnEditServerSettings_Click);
			// 
			// btnEdit
			// 
			resources.ApplyResources(this.btnEdit, "btnEdit");
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// FormPersonification
			// 
			this.AcceptButton = this.btnRun;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnEditServerSettings);
			this.Controls.Add(this.lblDifficulty);
			this.Controls.Add(this.comboDifficulty);
			this.Controls.Add(this.btnRun);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.radioEng);
			this.Controls.Add(this.radioRus);
			this.Controls.Add(this.radioUkr);
			this.Controls.Add(this.lblLesson);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.lblClass);
			this.Controls.Add(this.comboLessons);
			this.Controls.Add(this.comboClass);
			this.Controls.Add(this.comboUsers);
			this.Load += new System.EventHandler(this.frmPersonLoad);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Decides where the data lives and sets dataPath and isLocal; any failure on the way falls
		/// back to local work.
		/// </summary>
		private void SelectLocalOrLanWork()
		{
			// IP Computer
			if (LastValidIP != "(local)")
			{

				// GetAccessControl throws when the \\server\data share can't be reached, and
				// Int32.Parse throws on a non-numeric port, so both cases land in the catch and
				// switch to local work.
				try
				{
					// Perform check if IPComp not seted (local) value.
					System.Security.AccessControl.DirectorySecurity ds = 
						Directory.GetAccessControl(@"\\" + LastValidIP + "\\data", System.Security.AccessControl.AccessControlSections.All); 
					_client = new GarneTra.VBL10.Common.ClientClass();
					_client.IP = LastValidIP;
					_client.Port = Int32.Parse(PortComp);
					if (!_client.Connect())
					{
						throw new ArgumentException("Server not eneble");
					}
					// Only a reachable share plus a successful Connect make the server address the
					// one in use.
					IPComp = LastValidIP;
					
				}
				catch (Exception excpt)
				{
					MessageBox.Show(Translator.resMan.GetString("ServerNotEnable", Translator.currentCulture), "Personification VBL10");
					IPComp = "(local)";
				}
			}
			else
			{
				IPComp = "(local)";
			}


			// if connection local or failed
			if (IPComp == "(local)")
			{
				// For example, a program started from C:\App reads C:\App\data.
				dataPath = Application.StartupPath + @"\data";
				isLocal = true;
			}
				// else work through lan
			else 
			{
				dataPath = @"\\" + IPComp + @"\data";
				isLocal = false;
			}
            
		
		}

		/// <summary>
		/// Returns the id of each child of the root Classes element. The static classes collection
		/// is cleared and refilled, so it must exist first (InitializeClassesUsersLessons creates
		/// it), and every call returns that same object.
		/// </summary>
		public StringCollection GetClasses()
		{
			classes.Clear();

			XmlNode node = _document.SelectSingleNode("/Classes");
			if (node != null)
				foreach(XmlElement elem in node.ChildNodes)
					classes.Add(elem.GetAttribute("id"));
			return classes;
		}

		/// <summary>
		/// An unknown class gives an empty list. The static users collection is cleared on each
		/// call, so a caller must copy the result before calling again.
		/// </summary>
		public static StringCollection GetUsers(string classID)
		{
			users.Clear();

			XmlNode node = _document.SelectSingleNode("/Classes/Class[@id=" + XPathLiteral(classID) + "]");

			if (node != null)
				foreach(XmlElement elem in node.ChildNodes)
					users.Add(elem.GetAttribute("name"));
			return users;
		}

		/// <summary>
		/// A name as an XPath string. XPath has no escape inside quotes, so an apostrophe, as in
		/// "Мар'яна", is joined in with concat().
		/// </summary>
		public static string XPathLiteral(string text)
		{
			return text.Contains("'") ? "concat('" + text.Replace("'", "', \"'\", '") + "')" : "'" + text + "'";
		}

		/// <summary>
		/// Lists lesson files in copybookPath\&lt;class&gt;\&lt;user&gt;_Copybook with the
		/// extension removed, e.g. "Lesson1.htm" gives "Lesson1". content.html and other extensions
		/// are left out, and the comparison is case-sensitive, so ".HTM" is skipped. A missing
		/// folder gives an empty list.
		/// </summary>
		public static StringCollection GetLessons(string classID, string user)
		{
			fileNames = new StringCollection();
			DirectoryInfo di = new DirectoryInfo(copybookPath + @"\" + classID + @"\" + user + "_Copybook");
			if (di.Exists)
			{
				FileInfo[] fi = di.GetFiles();
				for(int i=0; i<fi.Length; i++)
					if (fi[i].Extension == ".xml" || fi[i].Extension == ".htm" || fi[i].Extension == ".html")
					if (fi[i].Name != "content.html")
						fileNames.Add(fi[i].Name.Remove(fi[i].Name.Length-fi[i].Extension.Length));
			}
			return fileNames;
		}

		/// <summary>
		/// Difficulty levels are the subfolder names of dataPath\&lt;language&gt;; a missing
		/// language folder gives an empty array.
		/// </summary>
		private string[] GetDifficulties()
		{
			var difficulties = new System.Collections.Generic.List<string>();
			string localizationDir = dataPath + @"\" + Lang;
			if (Directory.Exists(localizationDir))
			{
				var directories = Directory.GetDirectories(localizationDir);
				foreach (var dir in directories)
				{
					difficulties.Add(Path.GetFileName(dir));
				}
			}
			return difficulties.ToArray();
		}

		private void frmPersonLoad(object sender, System.EventArgs e)
		{
            InitializeClassesUsersLessons();
        }

	    private void InitializeClassesUsersLessons()
	    {

	        // On the LAN the server must grant use of users.xml first; a refusal returns and
	        // leaves the lists as they were.
	        if (!isLocal)
                if (!_client.IsXmlAvailable("CanUse_users.xml")) return;

			// Without a roster the dialog can't work, so the lock is released and the form closes.
			if (!File.Exists(dataPath + @"\users.xml"))
			{
				MessageBox.Show("Файл журнала не найден", "Personification: Ошибка",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (!isLocal) _client.EndUseXml("EndUse_users.xml");
				this.Close();
				return;
			}

			// With no resolver, external resources such as a DTD are not fetched while loading.
			_document.XmlResolver = null;
			_document.Load(dataPath+@"\users.xml");
			// The lock is held only while the file is read.
			if (!isLocal) _client.EndUseXml("EndUse_users.xml");
			xmlText = _document.OuterXml;
			// Fresh collections must exist before GetClasses and GetUsers clear them.
			classes = new StringCollection();
			users = new StringCollection();
			fileNames = new StringCollection();
			comboDifficulty.Items.Clear();
			comboDifficulty.Items.AddRange(GetDifficulties());

	        // Relies on the Language value written by the constructor.
	        RegistryKey key;
			key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10\\User"); 
			string userLang = key.GetValue("Language").ToString();
			key.Close();
			switch (userLang)
			{
				case "uk":
					radioUkr.Select();
					break;
				case "ru":
					radioRus.Select();
					break;
				case "en":
					radioEng.Select();
					break;
			}
			if (comboDifficulty.Items.Count > 0)
			{
				comboDifficulty.SelectedIndex = 0;
				_dif = comboDifficulty.Text;
				copybookPath = dataPath + @"\" + Lang + @"\" + _dif + @"\Copybooks";
			}
			comboClass.Items.Clear();
			comboUsers.Items.Clear();
			comboLessons.Items.Clear();
			// Users and lessons of the first class are loaded into the static collections, but
			// only the class list reaches a combo; the name and lesson combos are filled by the
			// selection handlers.
			classes = this.GetClasses();
			if (classes == null || classes.Count == 0)
				return;
			users = GetUsers(classes[0]);
			if (users.Count > 0) fileNames = GetLessons(classes[0], users[0]);
			foreach (string itm in classes)
				comboClass.Items.Add(itm);
		}

		private void btnRun_Click(object sender, System.EventArgs e)
		{
			// An error text on a combo blocks the run. The class combo starts with one from the
			// resources, which is cleared when its list is first opened.
			if  (errorProvider1.GetError(comboClass) != "")
				return;
			if  (errorProvider1.GetError(comboUsers) != "")
				return;
			if  (errorProvider1.GetError(comboLessons) != "")
				return;
			try
			{
				RegistryKey key;
				key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10", true); 
				if (key == null) 
					key = Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10");
				// A local run stores "(local)" as the address in use, and LastValidIP is updated
				// only for a server run.
				key.SetValue("IP", isLocal ? "(local)" : LastValidIP);
				if (!isLocal) key.SetValue("LastValidIP", LastValidIP);
				// Closing writes the values out at once, before the calling window reads them.
				key.Close();

				key = Registry.CurrentUser.OpenSubKey("Software\\SelviLix\\VBL10\\User", true);
				if (key == null) 
					key = Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10\\User");
			

				key.SetValue("Class", comboClass.Text);
				key.SetValue("UserName", comboUsers.Text);
				key.SetValue("Copybook", comboLessons.Text);
				key.SetValue("Scladnist", comboDifficulty.Text);
				// The language is stored as two letters, the same form the constructor reads back.
				key.SetValue("Language", Translator.currentCulture.Name.Substring(0,2));
				key.Close();
			}
			catch (System.Security.SecurityException exc)
			{
				MessageBox.Show("You don't have the permissions required to read the registry key", "Access Denied" , 
					MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
			catch (System.UnauthorizedAccessException exc)
			{
				MessageBox.Show("You don't have the permissions required to write values to the registry key", "Access Denied" , 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Element 0 is the program path, so a length of 2 means exactly one argument: the
			// title of the window to notify.
			if (Environment.GetCommandLineArgs().Length == 2 && Environment.GetCommandLineArgs()[1].Length != 0){
				IntPtr handle = Win32.FindWindow(null, Environment.GetCommandLineArgs()[1]);
				// Posts message 10002 with zero parameters and does not wait for it to be handled.
				Win32.PostMessage(handle, 10002, 0, 0);
			}

			this.Close();
		}


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Refills the names from the roster for the class now shown.
		/// </summary>
		private void comboClass_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			comboUsers.Items.Clear();
			foreach(string itm in GetUsers(comboClass.Text))
				comboUsers.Items.Add(itm);
		}

		/// <summary>
		/// Lessons depend on class, name and the current copybookPath.
		/// </summary>
		private void comboUsers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			comboLessons.Items.Clear();
			foreach(string itm in GetLessons(comboClass.Text, comboUsers.Text))
				comboLessons.Items.Add(itm);
		}

		/// <summary>
		/// Opening the list clears its error mark, which unblocks Run for this combo.
		/// </summary>
		private void comboClass_DropDown(object sender, System.EventArgs e)
		{
			if (errorProvider1.GetError(comboClass).Length != 0)
				errorProvider1.SetError(comboClass, "");
		}

		/// <summary>
		/// Closing the list without a choice picks the first item, if there is one.
		/// </summary>
		private void comboClass_DropDownClosed(object sender, System.EventArgs e)
		{
			if ((comboClass.Text == "")&&(comboClass.Items.Count != 0))
				comboClass.SelectedIndex = 0;
		}

		/// <summary>
		/// Asking for names with no class chosen marks the class combo instead.
		/// </summary>
		private void comboUsers_DropDown(object sender, System.EventArgs e)
		{
			if (errorProvider1.GetError(comboUsers).Length != 0)
				errorProvider1.SetError(comboUsers, "");
			if (comboClass.Text.Length == 0)
				errorProvider1.SetError(comboClass, Translator.resMan.GetString("comboClass.Error"));
		}

		private void comboUsers_DropDownClosed(object sender, System.EventArgs e)
		{
			if ((comboUsers.Text == "")&&(comboUsers.Items.Count != 0))
				comboUsers.SelectedIndex = 0;
		}

		/// <summary>
		/// Opening lessons marks each missing earlier choice, class and name, so Run stays blocked
		/// until they are made.
		/// </summary>
		private void comboLessons_DropDown(object sender, System.EventArgs e)
		{
			if (errorProvider1.GetError(comboLessons).Length != 0)
				errorProvider1.SetError(comboLessons, "");
			if (comboClass.Text.Length == 0)
				errorProvider1.SetError(comboClass, "Необхідно обрати клас");
			if (comboUsers.Text.Length == 0)
				errorProvider1.SetError(comboUsers, "Необхідно обрати користувача");
			
		}

		private void comboLessons_DropDownClosed(object sender, System.EventArgs e)
		{
			if ((comboLessons.Text == "") && (comboLessons.Items.Count != 0))
				comboLessons.SelectedIndex = 0;
			// Run is enabled only once the lesson list has been closed or the difficulty changed.
			ValidateRunBtn();
		}

		private void comboDifficulty_DropDownClosed(object sender, EventArgs e)
		{
			// Lessons lie in a folder of each level, so the chosen pupil's list is read again.
			_dif = comboDifficulty.Text;
			// For example, dataPath C:\App\data, language "ru" and level "B" give
			// C:\App\data\ru\B\Copybooks.
			copybookPath = dataPath + @"\" + Lang + @"\" + _dif + @"\Copybooks";
			comboUsers_SelectedIndexChanged(sender, e);
			ValidateRunBtn();
		}

		/// <summary>
		/// Run is enabled only when all four combos show text.
		/// </summary>
		private void ValidateRunBtn()
		{
			btnRun.Enabled = comboClass.Text != string.Empty;
			btnRun.Enabled &= comboUsers.Text != string.Empty;
			btnRun.Enabled &= comboLessons.Text != string.Empty;
			btnRun.Enabled &= comboDifficulty.Text != string.Empty;
		}

		/// <summary>
		/// The handler doesn't test Checked, so it runs on both checking and unchecking. It sets
		/// Ukrainian, re-translates the controls, reloads the difficulty levels from that
		/// language's folder and refreshes the lessons for the first level.
		/// </summary>
		private void radioButtonUA_Checked(object sender, System.EventArgs e)
		{
			Translator.resMan = new System.Resources.ResourceManager("Personification.FormPersonification", System.Reflection.Assembly.GetExecutingAssembly()); 
			Translator.currentCulture = new System.Globalization.CultureInfo("uk-UA"); 
			Translator.Translate(Controls);
			comboDifficulty.Items.Clear();
			comboDifficulty.Items.AddRange(GetDifficulties());
			if (comboDifficulty.Items.Count > 0)
			{
				comboDifficulty.SelectedIndex = 0;
				_dif = comboDifficulty.Text;
				copybookPath = dataPath + @"\" + Lang + @"\" + _dif + @"\Copybooks";
				comboUsers_SelectedIndexChanged(sender, e);
			}
		}

		/// <summary>
		/// Same steps as the Ukrainian handler, for Russian.
		/// </summary>
		private void radioButtonRU_CheckedChanged(object sender, System.EventArgs e)
		{
			Translator.resMan = new System.Resources.ResourceManager("Personification.FormPersonification", System.Reflection.Assembly.GetExecutingAssembly()); 
			Translator.currentCulture = new System.Globalization.CultureInfo("ru-RU"); 
			Translator.Translate(Controls);
			comboDifficulty.Items.Clear();
			comboDifficulty.Items.AddRange(GetDifficulties());
			if (comboDifficulty.Items.Count > 0)
			{
				comboDifficulty.SelectedIndex = 0;
				_dif = comboDifficulty.Text;
				copybookPath = dataPath + @"\" + Lang + @"\" + _dif + @"\Copybooks";
				comboUsers_SelectedIndexChanged(sender, e);
			}
		}

		/// <summary>
		/// Choosing English switches back to Ukrainian and shows a notice instead.
		/// </summary>
		private void radioButtonEN_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioEng.Checked)
			{
				radioUkr.Checked = true;
				MessageBox.Show(Translator.resMan.GetString("EngLangAlert", Translator.currentCulture), "Personificattion.Admin", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// The dialog edits the server address and port. On OK the connection is tried again and
		/// the roster reloaded, and Run stays off until a new choice completes it.
		/// </summary>
		private void btnEditServerSettings_Click(object sender, EventArgs e)
		{
			frmServerSettings frm = new frmServerSettings();
			frm.IPComp = this.LastValidIP;
			frm.PortComp = this.PortComp;
			if (frm.ShowDialog() == DialogResult.OK)
			{
				LastValidIP = frm.IPComp;
				PortComp = frm.PortComp;
				this.SelectLocalOrLanWork();
                InitializeClassesUsersLessons();
				this.btnRun.Enabled = false;
			}
		}

		/// <summary>
		/// The roster editor works on the shared document; on OK the document is saved and the
		/// lists reloaded.
		/// </summary>
		private void btnEdit_Click(object sender, EventArgs e)
		{
			DialogResult result = new FormEdit().ShowDialog();
			// FormEdit has pointed the translator at its own resources.
			Translator.resMan = new System.Resources.ResourceManager("Personification.FormPersonification", System.Reflection.Assembly.GetExecutingAssembly()); 
			if (result != DialogResult.OK)
				return;
			// The roster is written back the way it is read: on the LAN only while the server
			// grants use of users.xml.
			if (!isLocal)
				if (!_client.IsXmlAvailable("CanUse_users.xml")) return;
			// Overwrites users.xml in the current data folder, local or on the server share.
			_document.Save(dataPath + @"\users.xml");
			if (!isLocal) _client.EndUseXml("EndUse_users.xml");
			InitializeClassesUsersLessons();
			this.btnRun.Enabled = false;
		}
	}
}
