using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using CBCHBWin.CBCHBCommon;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin
{
	/// <summary>
	/// Summary description for FormTieDraws.
	/// </summary>
	public class FormTieDraws : System.Windows.Forms.Form
	{
		#region Private Members...

		/// <summary>
		/// The project to use for getting at the data and switches.
		/// </summary>
		private ICBCHBProject IProject;

		/// <summary>
		/// The mdi parent of this form.
		/// </summary>
		private Form frmMdiParent;

		#endregion

		#region Controls...

		private System.Windows.Forms.Label lblDesc1;
		private System.Windows.Forms.Label lblDesc2;
		private System.Windows.Forms.Label lblDesc3;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btTieDraws;
		private System.Windows.Forms.GroupBox groupBoxHBU;
		private System.Windows.Forms.Button btBrowseHbu;
		private System.Windows.Forms.TextBox textBoxHbu;
		private System.Windows.Forms.GroupBox groupBoxDrawFile;
		private System.Windows.Forms.Button btBrowseDra;
		private System.Windows.Forms.TextBox textBoxDra;
		private CBCHBWin.CBCHBCommon.FileNameTextBoxExtender fileNameTextBoxExtender;
		private System.Windows.Forms.CheckBox ckUseConstraints;

		/// <summary>
		/// Required designer variable.
		/// </summary>		
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructor...
		/// <summary>
		/// Constructor.
		/// </summary>
		public FormTieDraws()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblDesc1 = new System.Windows.Forms.Label();
			this.lblDesc2 = new System.Windows.Forms.Label();
			this.lblDesc3 = new System.Windows.Forms.Label();
			this.groupBoxHBU = new System.Windows.Forms.GroupBox();
			this.btBrowseHbu = new System.Windows.Forms.Button();
			this.textBoxHbu = new System.Windows.Forms.TextBox();
			this.groupBoxDrawFile = new System.Windows.Forms.GroupBox();
			this.btBrowseDra = new System.Windows.Forms.Button();
			this.textBoxDra = new System.Windows.Forms.TextBox();
			this.btTieDraws = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.ckUseConstraints = new System.Windows.Forms.CheckBox();
			this.fileNameTextBoxExtender = new CBCHBWin.CBCHBCommon.FileNameTextBoxExtender(this.components);
			this.groupBoxHBU.SuspendLayout();
			this.groupBoxDrawFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblDesc1
			// 
			this.lblDesc1.Location = new System.Drawing.Point(8, 4);
			this.lblDesc1.Name = "lblDesc1";
			this.lblDesc1.Size = new System.Drawing.Size(420, 40);
			this.lblDesc1.TabIndex = 2;
			this.lblDesc1.Text = "Tying draws is done by recursively tying each of the random draws of part worths " +
				"for each respondent and then averaging them to get an estimate of that respondent" +
				"\'s constrained part worths.";
			// 
			// lblDesc2
			// 
			this.lblDesc2.Location = new System.Drawing.Point(8, 48);
			this.lblDesc2.Name = "lblDesc2";
			this.lblDesc2.Size = new System.Drawing.Size(420, 40);
			this.lblDesc2.TabIndex = 3;
			this.lblDesc2.Text = "Constraining can be done using the same constraints used for Simultaneous Tying, " +
				"but is done using unconstrained part worths after estimation.  It also requires " +
				"that random draws have been saved during estimation.";
			// 
			// lblDesc3
			// 
			this.lblDesc3.Location = new System.Drawing.Point(8, 92);
			this.lblDesc3.Name = "lblDesc3";
			this.lblDesc3.Size = new System.Drawing.Size(420, 40);
			this.lblDesc3.TabIndex = 4;
			this.lblDesc3.Text = "The output file will be the same as the part worths file (*.hbu), but the name wi" +
				"ll be appended with \"_tiedraws\".  For example, if the part worths file were name" +
				"d \"project.hbu\", the output file would be named \"project_tiedraws.hbu\".";
			// 
			// groupBoxHBU
			// 
			this.groupBoxHBU.Controls.Add(this.btBrowseHbu);
			this.groupBoxHBU.Controls.Add(this.textBoxHbu);
			this.groupBoxHBU.Location = new System.Drawing.Point(8, 136);
			this.groupBoxHBU.Name = "groupBoxHBU";
			this.groupBoxHBU.Size = new System.Drawing.Size(420, 52);
			this.groupBoxHBU.TabIndex = 5;
			this.groupBoxHBU.TabStop = false;
			this.groupBoxHBU.Text = "Part Worths File (*.hbu)";
			// 
			// btBrowseHbu
			// 
			this.btBrowseHbu.Location = new System.Drawing.Point(336, 19);
			this.btBrowseHbu.Name = "btBrowseHbu";
			this.btBrowseHbu.TabIndex = 1;
			this.btBrowseHbu.Text = "Browse...";
			this.btBrowseHbu.Click += new System.EventHandler(this.btBrowseHbu_Click);
			// 
			// textBoxHbu
			// 
			this.fileNameTextBoxExtender.SetEnabled(this.textBoxHbu, true);
			this.fileNameTextBoxExtender.SetErrorColor(this.textBoxHbu, System.Drawing.Color.Red);
			this.fileNameTextBoxExtender.SetExtensions(this.textBoxHbu, ".hbu");
			this.textBoxHbu.Location = new System.Drawing.Point(8, 20);
			this.textBoxHbu.Name = "textBoxHbu";
			this.textBoxHbu.Size = new System.Drawing.Size(320, 20);
			this.textBoxHbu.TabIndex = 0;
			this.textBoxHbu.Text = "";
			this.textBoxHbu.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// groupBoxDrawFile
			// 
			this.groupBoxDrawFile.Controls.Add(this.btBrowseDra);
			this.groupBoxDrawFile.Controls.Add(this.textBoxDra);
			this.groupBoxDrawFile.Location = new System.Drawing.Point(8, 192);
			this.groupBoxDrawFile.Name = "groupBoxDrawFile";
			this.groupBoxDrawFile.Size = new System.Drawing.Size(420, 52);
			this.groupBoxDrawFile.TabIndex = 6;
			this.groupBoxDrawFile.TabStop = false;
			this.groupBoxDrawFile.Text = "Random Draws File (*.dra)";
			// 
			// btBrowseDra
			// 
			this.btBrowseDra.Location = new System.Drawing.Point(336, 19);
			this.btBrowseDra.Name = "btBrowseDra";
			this.btBrowseDra.TabIndex = 1;
			this.btBrowseDra.Text = "Browse...";
			this.btBrowseDra.Click += new System.EventHandler(this.btBrowseDra_Click);
			// 
			// textBoxDra
			// 
			this.fileNameTextBoxExtender.SetEnabled(this.textBoxDra, true);
			this.fileNameTextBoxExtender.SetErrorColor(this.textBoxDra, System.Drawing.Color.Red);
			this.fileNameTextBoxExtender.SetExtensions(this.textBoxDra, ".dra");
			this.textBoxDra.Location = new System.Drawing.Point(8, 20);
			this.textBoxDra.Name = "textBoxDra";
			this.textBoxDra.Size = new System.Drawing.Size(320, 20);
			this.textBoxDra.TabIndex = 0;
			this.textBoxDra.Text = "";
			this.textBoxDra.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// btTieDraws
			// 
			this.btTieDraws.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btTieDraws.Enabled = false;
			this.btTieDraws.Location = new System.Drawing.Point(268, 280);
			this.btTieDraws.Name = "btTieDraws";
			this.btTieDraws.Size = new System.Drawing.Size(72, 23);
			this.btTieDraws.TabIndex = 0;
			this.btTieDraws.Text = "Begin";
			this.btTieDraws.Click += new System.EventHandler(this.btTieDraws_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(348, 280);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(72, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			// 
			// ckUseConstraints
			// 
			this.ckUseConstraints.Checked = true;
			this.ckUseConstraints.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckUseConstraints.Location = new System.Drawing.Point(8, 248);
			this.ckUseConstraints.Name = "ckUseConstraints";
			this.ckUseConstraints.Size = new System.Drawing.Size(252, 24);
			this.ckUseConstraints.TabIndex = 7;
			this.ckUseConstraints.Text = "Use the constraints found in the project";
			// 
			// FormTieDraws
			// 
			this.AcceptButton = this.btTieDraws;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(434, 312);
			this.Controls.Add(this.ckUseConstraints);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btTieDraws);
			this.Controls.Add(this.groupBoxHBU);
			this.Controls.Add(this.lblDesc3);
			this.Controls.Add(this.lblDesc2);
			this.Controls.Add(this.lblDesc1);
			this.Controls.Add(this.groupBoxDrawFile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTieDraws";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Tie Draws";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormTieDraws_KeyUp);
			this.groupBoxHBU.ResumeLayout(false);
			this.groupBoxDrawFile.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Finialization...

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Properties...

		/// <summary>
		/// Set the project to get at the data and switches.
		/// </summary>
		public ICBCHBProject Project
		{
			set
			{
				IProject = value;
			}
		}

		/// <summary>
		/// Set the mdi parent of this form.
		/// </summary>
		public Form ReportMdiParent
		{
			set
			{
				frmMdiParent = value;
			}
		}

		#endregion

		#region Action methods...

		private void btBrowseHbu_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Part Worths (*.hbu)|*.hbu||";
			openFileDialog.CheckFileExists = true;
			openFileDialog.AddExtension = true;
			openFileDialog.DefaultExt = "hbu";
			openFileDialog.InitialDirectory = IProject.GetProjectPath();
			openFileDialog.RestoreDirectory = true;
			openFileDialog.Title = "Browse to the location of the part worths file";

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				textBoxHbu.Text = openFileDialog.FileName;
				string dra = Path.ChangeExtension(openFileDialog.FileName, ".dra");
				if (File.Exists(dra))
                {
					textBoxDra.Text = dra;
                }
			}
		}

		private void btBrowseDra_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Random Draws (*.dra)|*.dra||";
			openFileDialog.CheckFileExists = true;
			openFileDialog.AddExtension = true;
			openFileDialog.DefaultExt = "dra";
			openFileDialog.InitialDirectory = IProject.GetProjectPath();
			openFileDialog.RestoreDirectory = true;
			openFileDialog.Title = "Browse to the location of the random draws file";

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				textBoxDra.Text = openFileDialog.FileName;
			}
		}

		private void textBox_TextChanged(object sender, System.EventArgs e)
		{
			btTieDraws.Enabled = (fileNameTextBoxExtender.IsValid(textBoxHbu) && fileNameTextBoxExtender.IsValid(textBoxDra));
		}

		private void btTieDraws_Click(object sender, System.EventArgs e)
		{
			string pathHbu = textBoxHbu.Text.Trim();
			string pathDra = textBoxDra.Text.Trim();
			string report = string.Empty;

			this.Enabled = false;

			if (!TieDraws.DoTieDraws(pathHbu, pathDra, ckUseConstraints.Checked, IProject, ref report))
            {
				MessageBox.Show(report, "Tie Draws");
				this.Enabled = true;
				return;
			}

			// Mono does not close a disabled dialog, so it is enabled again first.
			this.Enabled = true;
			Close();

			FormTextReport formTextReport = new FormTextReport();
			formTextReport.TextReport = report;
			formTextReport.MdiParent = frmMdiParent;
			formTextReport.Show();
		}

		private void FormTieDraws_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//display help if user says
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("FormConstraints");
				e.Handled = true;
			}
		}
		#endregion
	}
}
