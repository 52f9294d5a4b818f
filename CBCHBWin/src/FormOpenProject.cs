/*
 * Shows a modal wizard page offering three ways to start: create a project from a data file, open
 * a project file, or import a data file. Each option has its own radio button, text box and browse
 * button. Each radio's CheckedChanged handler enables only its own group and then calls that
 * group's TextChanged handler. The TextChanged handler sets btOK's caption and enabled state, but
 * only while its own radio is checked. Clicking btOK copies the chosen option and path into the
 * fields behind OpenType and DataFile.
 */
namespace CBCHBWin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CBCHBProject;
	using CBCHBCommon;

	/// <summary>
	/// First page of the project wizard. After a DialogResult of OK, the caller reads OpenType and
	/// DataFile. ProjectFolder only sets where the browse dialogs start.
	/// </summary>
	public class FormOpenProject : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProjectOptions;
		private System.Windows.Forms.RadioButton rdOpenDataFile;
		private System.Windows.Forms.TextBox textBoxDataFile;
		private System.Windows.Forms.Button btBrowseDataFile;
		private System.Windows.Forms.Label lblDataFileDesc;
		private System.Windows.Forms.RadioButton rdOpenProjectFile;
		private System.Windows.Forms.TextBox textBoxProjectFile;
		private System.Windows.Forms.Button btBrowseProjectFile;
		private System.Windows.Forms.RadioButton rdImportFile;
		private System.Windows.Forms.Button btBrowseImportFile;
		private System.Windows.Forms.TextBox textBoxImportFile;
		private System.Windows.Forms.Label lblProjectFileDesc;
		private System.Windows.Forms.Label lblImportDesc;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.ErrorProvider errorProviderOK;
		/// <summary>
		/// Holds per-box settings (enabled flag, error color, extensions), and its IsValid result
		/// decides btOK's enabled state for the data and project boxes.
		/// </summary>
		private CBCHBCommon.FileNameTextBoxExtender fileNameTextBoxExtender;

		/// <summary>
		/// CreateNew goes with rdOpenDataFile, OpenCurrent with rdOpenProjectFile and ImportNew
		/// with rdImportFile, as mapped in btOK_Click.
		/// </summary>
		public enum OpenTypes {CreateNew, OpenCurrent, ImportNew};

		/// <summary>
		/// Used as InitialDirectory by all three browse dialogs.
		/// </summary>
		private string strProjectFolder = string.Empty;
		/// <summary>
		/// Stays empty unless btOK_Click runs, so a cancelled dialog leaves DataFile empty.
		/// </summary>
		private string strDataFile = string.Empty;
		/// <summary>
		/// Until btOK_Click assigns it, this holds the enum's default, CreateNew, the member with
		/// value 0.
		/// </summary>
		private FormOpenProject.OpenTypes enumOpenType;
		/// <summary>
		/// Owns the extender, which is created with this container, so Dispose releases it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Where to look for files.
		/// </summary>
		public string ProjectFolder
		{
			set {strProjectFolder = value;}
		}

		/// <summary>
		/// What the user selected.
		/// </summary>
		public FormOpenProject.OpenTypes OpenType
		{
			get { return enumOpenType; }
		}

		/// <summary>
		/// The file to open.
		/// </summary>
		public string DataFile
		{
			get { return strDataFile; }
		}

		public FormOpenProject()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// rdOpenDataFile.Checked is set to true before its CheckedChanged handler is attached, so
		/// no event fires here. That is why the Load handler calls the three radio handlers itself.
		/// The import radio, text box, button and label all start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormOpenProject));
			this.lblProjectOptions = new System.Windows.Forms.Label();
			this.rdOpenDataFile = new System.Windows.Forms.RadioButton();
			this.textBoxDataFile = new System.Windows.Forms.TextBox();
			this.btBrowseDataFile = new System.Windows.Forms.Button();
			this.lblDataFileDesc = new System.Windows.Forms.Label();
			this.rdOpenProjectFile = new System.Windows.Forms.RadioButton();
			this.textBoxProjectFile = new System.Windows.Forms.TextBox();
			this.btBrowseProjectFile = new System.Windows.Forms.Button();
			this.rdImportFile = new System.Windows.Forms.RadioButton();
			this.btBrowseImportFile = new System.Windows.Forms.Button();
			this.textBoxImportFile = new System.Windows.Forms.TextBox();
			this.lblProjectFileDesc = new System.Windows.Forms.Label();
			this.lblImportDesc = new System.Windows.Forms.Label();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.errorProviderOK = new System.Windows.Forms.ErrorProvider();
			this.fileNameTextBoxExtender = new CBCHBWin.CBCHBCommon.FileNameTextBoxExtender(this.components);
			this.SuspendLayout();
			// 
			// lblProjectOptions
			// 
			this.lblProjectOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblProjectOptions.Location = new System.Drawing.Point(8, 8);
			this.lblProjectOptions.Name = "lblProjectOptions";
			this.lblProjectOptions.Size = new System.Drawing.Size(456, 16);
			this.lblProjectOptions.TabIndex = 0;
			this.lblProjectOptions.Text = "To begin using CBC/HB, please choose from the following options:";
			// 
			// rdOpenDataFile
			// 
			this.rdOpenDataFile.Checked = true;
			this.rdOpenDataFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdOpenDataFile.Location = new System.Drawing.Point(24, 40);
			this.rdOpenDataFile.Name = "rdOpenDataFile";
			this.rdOpenDataFile.Size = new System.Drawing.Size(440, 16);
			this.rdOpenDataFile.TabIndex = 1;
			this.rdOpenDataFile.TabStop = true;
			this.rdOpenDataFile.Text = "Open a data file in the CHO or CHS format:";
			this.rdOpenDataFile.CheckedChanged += new System.EventHandler(this.rdOpenDataFile_CheckedChanged);
			// 
			// textBoxDataFile
			// 
			this.fileNameTextBoxExtender.SetEnabled(this.textBoxDataFile, true);
			this.fileNameTextBoxExtender.SetErrorColor(this.textBoxDataFile, System.Drawing.Color.Red);
			this.fileNameTextBoxExtender.SetExtensions(this.textBoxDataFile, ".cho; .chs");
			this.textBoxDataFile.Location = new System.Drawing.Point(40, 56);
			this.textBoxDataFile.Name = "textBoxDataFile";
			this.textBoxDataFile.Size = new System.Drawing.Size(360, 20);
			this.textBoxDataFile.TabIndex = 2;
			this.textBoxDataFile.Text = "";
			this.textBoxDataFile.TextChanged += new System.EventHandler(this.textBoxDataFile_TextChanged);
			// 
			// btBrowseDataFile
			// 
			this.btBrowseDataFile.Location = new System.Drawing.Point(408, 56);
			this.btBrowseDataFile.Name = "btBrowseDataFile";
			this.btBrowseDataFile.Size = new System.Drawing.Size(80, 20);
			this.btBrowseDataFile.TabIndex = 3;
			this.btBrowseDataFile.Text = "Browse...";
			this.btBrowseDataFile.Click += new System.EventHandler(this.btBrowseDataFile_Click);
			// 
			// lblDataFileDesc
			// 
			this.lblDataFileDesc.Location = new System.Drawing.Point(40, 80);
			this.lblDataFileDesc.Name = "lblDataFileDesc";
			this.lblDataFileDesc.Size = new System.Drawing.Size(392, 40);
			this.lblDataFileDesc.TabIndex = 4;
			this.lblDataFileDesc.Text = @"A project settings (.cbchb) file will be created in the same location and with the same name as the data file.  If an attribute information (.att) file is present, it will be imported into the project settings.";
			// 
			// rdOpenProjectFile
			// 
			this.rdOpenProjectFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdOpenProjectFile.Location = new System.Drawing.Point(24, 136);
			this.rdOpenProjectFile.Name = "rdOpenProjectFile";
			this.rdOpenProjectFile.Size = new System.Drawing.Size(440, 16);
			this.rdOpenProjectFile.TabIndex = 5;
			this.rdOpenProjectFile.Text = "Open an existing CBC/HB project:";
			this.rdOpenProjectFile.CheckedChanged += new System.EventHandler(this.rdOpenProjectFile_CheckedChanged);
			// 
			// textBoxProjectFile
			// 
			this.fileNameTextBoxExtender.SetEnabled(this.textBoxProjectFile, true);
			this.fileNameTextBoxExtender.SetErrorColor(this.textBoxProjectFile, System.Drawing.Color.Red);
			this.fileNameTextBoxExtender.SetExtensions(this.textBoxProjectFile, ".cbchb");
			this.textBoxProjectFile.Location = new System.Drawing.Point(40, 152);
			this.textBoxProjectFile.Name = "textBoxProjectFile";
			this.textBoxProjectFile.Size = new System.Drawing.Size(360, 20);
			this.textBoxProjectFile.TabIndex = 6;
			this.textBoxProjectFile.Text = "";
			this.textBoxProjectFile.TextChanged += new System.EventHandler(this.textBoxProjectFile_TextChanged);
			// 
			// btBrowseProjectFile
			// 
			this.btBrowseProjectFile.Location = new System.Drawing.Point(408, 152);
			this.btBrowseProjectFile.Name = "btBrowseProjectFile";
			this.btBrowseProjectFile.Size = new System.Drawing.Size(80, 20);
			this.btBrowseProjectFile.TabIndex = 7;
			this.btBrowseProjectFile.Text = "Browse...";
			this.btBrowseProjectFile.Click += new System.EventHandler(this.btBrowseProjectFile_Click);
			// 
			// rdImportFile
			// 
			this.rdImportFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdImportFile.Location = new System.Drawing.Point(24, 224);
			this.rdImportFile.Name = "rdImportFile";
			this.rdImportFile.Size = new System.Drawing.Size(440, 16);
			this.rdImportFile.TabIndex = 9;
			this.rdImportFile.Text = "Import settings from a previous version of CBC/HB:";
			this.rdImportFile.Visible = false;
			this.rdImportFile.CheckedChanged += new System.EventHandler(this.rdImportFile_CheckedChanged);
			// 
			// btBrowseImportFile
			// 
			this.btBrowseImportFile.Location = new System.Drawing.Point(408, 240);
			this.btBrowseImportFile.Name = "btBrowseImportFile";
			this.btBrowseImportFile.Size = new System.Drawing.Size(80, 20);
			this.btBrowseImportFile.TabIndex = 11;
			this.btBrowseImportFile.Text = "Browse...";
			this.btBrowseImportFile.Visible = false;
			this.btBrowseImportFile.Click += new System.EventHandler(this.btBrowseImportFile_Click);
			// 
			// textBoxImportFile
			// 
			this.fileNameTextBoxExtender.SetEnabled(this.textBoxImportFile, false);
			this.fileNameTextBoxExtender.SetErrorColor(this.textBoxImportFile, System.Drawing.Color.Red);
			this.fileNameTextBoxExtender.SetExtensions(this.textBoxImportFile, "");
			this.textBoxImportFile.Location = new System.Drawing.Point(40, 240);
			this.textBoxImportFile.Name = "textBoxImportFile";
			this.textBoxImportFile.Size = new System.Drawing.Size(360, 20);
			this.textBoxImportFile.TabIndex = 10;
			this.textBoxImportFile.Text = "";
			this.textBoxImportFile.Visible = false;
			this.textBoxImportFile.TextChanged += new System.EventHandler(this.textBoxImportFile_TextChanged);
			// 
			// lblProjectFileDesc
			// 
			this.lblProjectFileDesc.Location = new System.Drawing.Point(40, 176);
			this.lblProjectFileDesc.Name = "lblProjectFileDesc";
			this.lblProjectFileDesc.Size = new System.Drawing.Size(392, 32);
			this.lblProjectFileDesc.TabIndex = 8;
			this.lblProjectFileDesc.Text = @"Project settings (.cbchb) files contain all information (except choice data) about the project and run specifications.";
			// 
			// lblImportDesc
			// 
			this.lblImportDesc.Location = new System.Drawing.Point(40, 264);
			this.lblImportDesc.Name = "lblImportDesc";
			this.lblImportDesc.Size = new System.Drawing.Size(392, 40);
			this.lblImportDesc.TabIndex = 12;
			this.lblImportDesc.Text = @"Previous versions of CBC/HB used multiple text-only input files (.eff, .val, etc).  You can create a new project based on these files by selecting the data (.cho or .chs) file associated with these files.";
			this.lblImportDesc.Visible = false;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(304, 224);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(80, 23);
			this.btCancel.TabIndex = 13;
			this.btCancel.Text = "Cancel";
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.errorProviderOK.SetError(this.btOK, "To continue, a file must be specified.");
			this.errorProviderOK.SetIconPadding(this.btOK, 8);
			this.btOK.Location = new System.Drawing.Point(392, 224);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(80, 23);
			this.btOK.TabIndex = 14;
			this.btOK.Text = "Finish";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			this.btOK.EnabledChanged += new System.EventHandler(this.btOK_EnabledChanged);
			// 
			// errorProviderOK
			// 
			this.errorProviderOK.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProviderOK.ContainerControl = this;
			this.errorProviderOK.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProviderOK.Icon")));
			// 
			// FormOpenProject
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(506, 256);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.lblImportDesc);
			this.Controls.Add(this.lblProjectFileDesc);
			this.Controls.Add(this.btBrowseImportFile);
			this.Controls.Add(this.textBoxImportFile);
			this.Controls.Add(this.textBoxProjectFile);
			this.Controls.Add(this.textBoxDataFile);
			this.Controls.Add(this.rdOpenDataFile);
			this.Controls.Add(this.rdImportFile);
			this.Controls.Add(this.btBrowseProjectFile);
			this.Controls.Add(this.rdOpenProjectFile);
			this.Controls.Add(this.lblDataFileDesc);
			this.Controls.Add(this.btBrowseDataFile);
			this.Controls.Add(this.lblProjectOptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOpenProject";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Project Wizard";
			this.Load += new System.EventHandler(this.FormOpenProject_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormOpenProject_KeyUp);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are only released on an explicit dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Events

		private void FormOpenProject_Load(object sender, System.EventArgs e)
		{
			// Each radio handler sets its own group's enabled state. Only the handler whose radio
			// is checked writes btOK, so these three calls can run in any order.
			rdOpenDataFile_CheckedChanged(this, EventArgs.Empty);
			rdOpenProjectFile_CheckedChanged(this, EventArgs.Empty);
			rdImportFile_CheckedChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// btOK has no DialogResult in the designer. Setting DialogResult here is what closes the
		/// dialog.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{

			// The radios share one container, so checking one unchecks the others and at most one
			// branch runs.
			if (rdOpenDataFile.Checked)
			{
				enumOpenType = OpenTypes.CreateNew;
				strDataFile = textBoxDataFile.Text;
			}
			else if (rdOpenProjectFile.Checked)
			{
				enumOpenType = OpenTypes.OpenCurrent;
				// DataFile holds whichever path was chosen, so for OpenCurrent it is the project
				// file path rather than a data file.
				strDataFile = textBoxProjectFile.Text;
			}
			else if (rdImportFile.Checked)
			{
				enumOpenType = OpenTypes.ImportNew;
				strDataFile = textBoxImportFile.Text;
			}

			// On a modal form, a non-None DialogResult closes the form after this handler returns.
			DialogResult = DialogResult.OK;
		}

		#region Select mode

		/// <summary>
		/// CheckedChanged fires on the radio that was unchecked as well as on the one now checked.
		/// Re-running the TextChanged handler re-evaluates btOK for the new mode.
		/// </summary>
		private void rdOpenDataFile_CheckedChanged(object sender, System.EventArgs e)
		{
			// The description label is dimmed together with its inputs, so only the chosen option
			// reads as active.
			textBoxDataFile.Enabled = rdOpenDataFile.Checked;
			btBrowseDataFile.Enabled = rdOpenDataFile.Checked;
			lblDataFileDesc.Enabled = rdOpenDataFile.Checked;

			// The sender passed here is ignored by the TextChanged handler.
			textBoxDataFile_TextChanged(this, EventArgs.Empty);
		}

		#region Open data file
		private void textBoxDataFile_TextChanged(object sender, System.EventArgs e)
		{
			if (rdOpenDataFile.Checked)
			{
				btOK.Text = "Next >";
				// Validity comes from the extender, which was given ".cho; .chs" for this box.
				btOK.Enabled = fileNameTextBoxExtender.IsValid(textBoxDataFile);
			}
		}

		private void btBrowseDataFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			// CheckFileExists rejects names that do not exist on disk. AddExtension with
			// DefaultExt appends ".cho" when a typed name has no extension; for example, "survey"
			// becomes "survey.cho".
			dlg.Filter = BRASATEC.Data.CBC.LegacyChoiceFileReader.FileFilter;
			dlg.CheckFileExists = true;
			dlg.AddExtension = true;
			dlg.DefaultExt = "cho";
			// strProjectFolder starts as an empty string until ProjectFolder is set.
			// RestoreDirectory puts the process's current directory back after the dialog closes.
			dlg.InitialDirectory = strProjectFolder;
			dlg.RestoreDirectory = true;
			dlg.Title = "Browse to the location of the data file";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Assigning Text raises TextChanged, which re-checks btOK for the chosen file.
				textBoxDataFile.Text = dlg.FileName;
			}
		}
		#endregion
	
		private void rdOpenProjectFile_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxProjectFile.Enabled = rdOpenProjectFile.Checked;
			btBrowseProjectFile.Enabled = rdOpenProjectFile.Checked;
			lblProjectFileDesc.Enabled = rdOpenProjectFile.Checked;

			textBoxProjectFile_TextChanged(this, EventArgs.Empty);
		}

		#region Open project file
		private void textBoxProjectFile_TextChanged(object sender, System.EventArgs e)
		{
			if (rdOpenProjectFile.Checked)
			{
				// The caption is "Finish" for this option and "Next >" for the other two.
				btOK.Text = "Finish";
				btOK.Enabled = fileNameTextBoxExtender.IsValid(textBoxProjectFile);
			}
		}

		private void btBrowseProjectFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			// The filter comes from the project class, while the data and import dialogs use the
			// legacy reader's filter.
			dlg.Filter = CBCHBProject.CBCHBProject.ProjectFilter;
			dlg.CheckFileExists = true;
			dlg.AddExtension = true;
			dlg.DefaultExt = "cbchb";
			dlg.InitialDirectory = strProjectFolder;
			dlg.RestoreDirectory = true;
			dlg.Title = "Browse to the location of the project file";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				textBoxProjectFile.Text = dlg.FileName;
			}
		}
		#endregion
	
		private void rdImportFile_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxImportFile.Enabled = rdImportFile.Checked;
			btBrowseImportFile.Enabled = rdImportFile.Checked;
			lblImportDesc.Enabled = rdImportFile.Checked;

			textBoxImportFile_TextChanged(this, EventArgs.Empty);
		}

		#region Import data file
		private void textBoxImportFile_TextChanged(object sender, System.EventArgs e)
		{
			if (rdImportFile.Checked)
			{
				btOK.Text = "Next >";
				// The extender is disabled for this box and has no extensions, so the only test
				// here is non-blank text after trimming.
				btOK.Enabled = (textBoxImportFile.Text.Trim().Length > 0);
			}
		}

		private void btBrowseImportFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			// Uses the same filter and default extension as the data-file browse, because import
			// also starts from a .cho or .chs file.
			dlg.Filter = BRASATEC.Data.CBC.LegacyChoiceFileReader.FileFilter;
			dlg.CheckFileExists = true;
			dlg.AddExtension = true;
			dlg.DefaultExt = "cho";
			dlg.InitialDirectory = strProjectFolder;
			dlg.RestoreDirectory = true;
			dlg.Title = "Browse to the location of the data file";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				textBoxImportFile.Text = dlg.FileName;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Shows the error icon beside btOK exactly while it is disabled. The designer sets the
		/// same message up front, so the icon already shows before this first fires.
		/// </summary>
		private void btOK_EnabledChanged(object sender, System.EventArgs e)
		{
			if (btOK.Enabled)
			{
				// An empty message clears the icon beside btOK.
				errorProviderOK.SetError(btOK, "");
			}
			else
			{
				errorProviderOK.SetError(btOK, "To continue, a file must be specified.");
			}
		}

		#region F1 for Help
		private void FormOpenProject_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so F1 reaches the form even when a child control has focus.
			if (e.KeyCode == Keys.F1)
			{
				// Marking the key handled stops further processing of this F1 press.
				CBCHBApplication.ShowHelpTopic("Introduction");
				e.Handled = true;
			}
		}
		#endregion

		#endregion
	}
}
