/*
 * Shows an import dialog for the chosen data file and lists files beside it that share its base
 * name and carry the required or optional extensions supplied by ImportFileInfoFactory. DataFile
 * must be set before the form loads, because Load uses it to fill the text box and to build the
 * sibling file names. Required files appear locked in the Indeterminate state, and optional files
 * start checked. After the dialog closes, the caller reads ImportFiles, which checks the disk
 * again for required files and adds the optional files the user left checked, and
 * AddBakExtensions.
 */
namespace CBCHBWin
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using CBCHBProject;
	using CBCHBCommon;

	public class FormImport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxDataFile;
		private System.Windows.Forms.GroupBox groupBoxOldFiles;
		private System.Windows.Forms.CheckedListBox checkedListBoxFiles;
		private System.Windows.Forms.Label lblSuppFileDesc;
		private System.Windows.Forms.Label lblDataFile;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.TextBox textBoxDataFile;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.CheckBox ckBackup;
		private System.Windows.Forms.ToolTip toolTipImport;

		/// <summary>
		/// Set while Load fills the list, so the ItemCheck handler does not act on the initial
		/// states.
		/// </summary>
		private bool bLoading = false;
		private string strDataFile = "";
		private System.ComponentModel.IContainer components;

		public string DataFile
		{
			set {strDataFile = value;}
		}

		public string[] ImportFiles
		{
			get 
			{
				// The data file goes first, then the required files, then the checked optional
				// files.
				ArrayList alFiles = new ArrayList();

				// Add the data file to the list of files:
				alFiles.Add(strDataFile);

				// Add any required files:
				IImportFileInfo importInfo = ImportFileInfoFactory.CreateImportFileInfo();
				string strFile;

				foreach (string strReq in importInfo.GetRequiredExtensions())
				{
					// Required files are looked up on disk again because their list entries carry
					// a " (Required)" suffix and are not usable paths.
					strFile = Path.ChangeExtension(strDataFile, strReq);
					if (File.Exists(strFile))
					{
						alFiles.Add(strFile);
					}
				}

				// Add any optional files that were marked for import:
				for (int i=0; i < checkedListBoxFiles.Items.Count; i++)
				{
					// Required entries are Indeterminate and were already added above, so only
					// checked optional entries pass here.
					if (checkedListBoxFiles.GetItemCheckState(i) != CheckState.Indeterminate && 
						checkedListBoxFiles.GetItemCheckState(i) == CheckState.Checked)
					{
						// The "as" cast skips any item that is not a string.
						strFile = checkedListBoxFiles.Items[i] as string;
						if (strFile != null)
							alFiles.Add(strFile);
					}
				}

				string[] strAllFiles = new string[alFiles.Count];
				alFiles.CopyTo(strAllFiles);
				return strAllFiles;
			}
		}

		/// <summary>
		/// This form only reports the checkbox and renames nothing itself.
		/// </summary>
		public bool AddBakExtensions
		{
			get {return ckBackup.Checked;}
		}

		public FormImport()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Events

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxDataFile = new System.Windows.Forms.GroupBox();
			this.textBoxDataFile = new System.Windows.Forms.TextBox();
			this.lblDataFile = new System.Windows.Forms.Label();
			this.groupBoxOldFiles = new System.Windows.Forms.GroupBox();
			this.lblSuppFileDesc = new System.Windows.Forms.Label();
			this.checkedListBoxFiles = new System.Windows.Forms.CheckedListBox();
			this.ckBackup = new System.Windows.Forms.CheckBox();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.toolTipImport = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxDataFile.SuspendLayout();
			this.groupBoxOldFiles.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxDataFile
			// 
			this.groupBoxDataFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBoxDataFile.Controls.Add(this.textBoxDataFile);
			this.groupBoxDataFile.Controls.Add(this.lblDataFile);
			this.groupBoxDataFile.Location = new System.Drawing.Point(8, 8);
			this.groupBoxDataFile.Name = "groupBoxDataFile";
			this.groupBoxDataFile.Size = new System.Drawing.Size(448, 64);
			this.groupBoxDataFile.TabIndex = 2;
			this.groupBoxDataFile.TabStop = false;
			this.groupBoxDataFile.Text = "Choice data file";
			// 
			// textBoxDataFile
			// 
			this.textBoxDataFile.Location = new System.Drawing.Point(8, 32);
			this.textBoxDataFile.Name = "textBoxDataFile";
			this.textBoxDataFile.ReadOnly = true;
			this.textBoxDataFile.Size = new System.Drawing.Size(432, 20);
			this.textBoxDataFile.TabIndex = 1;
			this.textBoxDataFile.Text = "";
			this.toolTipImport.SetToolTip(this.textBoxDataFile, "The data file specified by the Project Wizard.  It should contain choice data.");
			// 
			// lblDataFile
			// 
			this.lblDataFile.Location = new System.Drawing.Point(8, 16);
			this.lblDataFile.Name = "lblDataFile";
			this.lblDataFile.Size = new System.Drawing.Size(432, 16);
			this.lblDataFile.TabIndex = 0;
			this.lblDataFile.Text = "Data File (*.cho; *.chs)";
			// 
			// groupBoxOldFiles
			// 
			this.groupBoxOldFiles.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBoxOldFiles.Controls.Add(this.lblSuppFileDesc);
			this.groupBoxOldFiles.Controls.Add(this.checkedListBoxFiles);
			this.groupBoxOldFiles.Controls.Add(this.ckBackup);
			this.groupBoxOldFiles.Location = new System.Drawing.Point(8, 72);
			this.groupBoxOldFiles.Name = "groupBoxOldFiles";
			this.groupBoxOldFiles.Size = new System.Drawing.Size(448, 256);
			this.groupBoxOldFiles.TabIndex = 3;
			this.groupBoxOldFiles.TabStop = false;
			this.groupBoxOldFiles.Text = "Additional Files";
			// 
			// lblSuppFileDesc
			// 
			this.lblSuppFileDesc.Location = new System.Drawing.Point(8, 16);
			this.lblSuppFileDesc.Name = "lblSuppFileDesc";
			this.lblSuppFileDesc.Size = new System.Drawing.Size(432, 40);
			this.lblSuppFileDesc.TabIndex = 0;
			this.lblSuppFileDesc.Text = @"These optional files were found in the same folder as your data file, and can be imported into your new project.  Uncheck any files you do not wish to import.  Following import, these files will not be used again.";
			// 
			// checkedListBoxFiles
			// 
			this.checkedListBoxFiles.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.checkedListBoxFiles.CheckOnClick = true;
			this.checkedListBoxFiles.Location = new System.Drawing.Point(8, 56);
			this.checkedListBoxFiles.Name = "checkedListBoxFiles";
			this.checkedListBoxFiles.ScrollAlwaysVisible = true;
			this.checkedListBoxFiles.Size = new System.Drawing.Size(432, 169);
			this.checkedListBoxFiles.Sorted = true;
			this.checkedListBoxFiles.TabIndex = 1;
			this.checkedListBoxFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxFiles_ItemCheck);
			// 
			// ckBackup
			// 
			this.ckBackup.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.ckBackup.Location = new System.Drawing.Point(8, 232);
			this.ckBackup.Name = "ckBackup";
			this.ckBackup.Size = new System.Drawing.Size(208, 16);
			this.ckBackup.TabIndex = 2;
			this.ckBackup.Text = "Add .bak extension to imported files";
			this.toolTipImport.SetToolTip(this.ckBackup, "After importing, these optional files will no longer be used.  To avoid later conf" +
				"usion, these can be renamed with a .bak extension.");
			// 
			// btOk
			// 
			this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.Location = new System.Drawing.Point(352, 344);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(80, 23);
			this.btOk.TabIndex = 0;
			this.btOk.Text = "Finish";
			this.toolTipImport.SetToolTip(this.btOk, "Import the selected files into a new project.");
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(264, 344);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(80, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "< Back";
			this.toolTipImport.SetToolTip(this.btCancel, "Stop the import and return to the Project Wizard.");
			// 
			// FormImport
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(462, 376);
			this.ControlBox = false;
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.groupBoxOldFiles);
			this.Controls.Add(this.groupBoxDataFile);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(470, 410);
			this.Name = "FormImport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Project";
			this.Load += new System.EventHandler(this.FormImport_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormImport_KeyUp);
			this.groupBoxDataFile.ResumeLayout(false);
			this.groupBoxOldFiles.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void FormImport_Load(object sender, System.EventArgs e)
		{
			bLoading = true;

			// Set the text of the data file box:
			textBoxDataFile.Text = strDataFile;

			// Fill the listbox with any required and optional files in this folder:
			checkedListBoxFiles.Items.Clear();
			IImportFileInfo importInfo = ImportFileInfoFactory.CreateImportFileInfo();
			string strFile;
			foreach (string strReq in importInfo.GetRequiredExtensions())
			{
				strFile = Path.ChangeExtension(strDataFile, strReq);
				if (File.Exists(strFile))
				{
					// Indeterminate marks the entry as required, and the ItemCheck handler then
					// keeps the user from changing it.
					checkedListBoxFiles.Items.Add(strFile + " (Required)", CheckState.Indeterminate);
				}
			}
			foreach (string strOpt in importInfo.GetOptionalExtensions())
			{
				strFile = Path.ChangeExtension(strDataFile, strOpt);
				if (File.Exists(strFile))
				{
					checkedListBoxFiles.Items.Add(strFile, CheckState.Checked);
				}
			}

			bLoading = false;
		}

		private void checkedListBoxFiles_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// After loading, any click on an Indeterminate entry is reverted, so required files
			// cannot be unchecked.
			if (!bLoading && e.CurrentValue == CheckState.Indeterminate)
			{
				e.NewValue = CheckState.Indeterminate;
			}
		}

		#region F1 for Help
		/// <summary>
		/// KeyPreview is on, so F1 reaches this handler whichever control has focus.
		/// </summary>
		private void FormImport_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("Introduction");
				e.Handled = true;
			}
		}
		#endregion
		
		#endregion
	}
}
