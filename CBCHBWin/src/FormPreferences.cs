/*
 * Modal dialog for editing user settings: the default project folder, the data editor font, which
 * extra output files to create, the memory scheme and three file sizes, update checks and the
 * graph mode. Each public property reads or writes a control directly, except the font, which
 * lives in the FontDialog component, and the three sizes, which live in fields. The Load handler
 * turns the font into label text, and the font button calls that handler again after a new font is
 * picked. The sizes are changed only through FormMemoryThrottle, whose button is enabled only
 * while automatic memory management is unchecked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using CBCHBWin;
using CBCHBWin.CBCHBProject;
using CBCHBWin.CBCHBCommon;

namespace CBCHBWin
{
	/// <summary>
	/// Callers set the properties before showing the dialog and read them back after it returns OK.
	/// </summary>
	public class FormPreferences : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.GroupBox groupBoxProjectFolder;
		private System.Windows.Forms.Label lblProjectFolder;
		private System.Windows.Forms.TextBox textBoxProjectFolder;
		private System.Windows.Forms.GroupBox groupBoxTextEditor;
		private System.Windows.Forms.Button btChangeFont;
		private System.Windows.Forms.Label lblDataEditorFont;
		private System.Windows.Forms.FontDialog fontDialogDataEditor;
		private System.Windows.Forms.GroupBox groupBoxOutputFiles;
		private System.Windows.Forms.Label lblOutputFiles;
		private System.Windows.Forms.CheckBox ckCSV;
		private System.Windows.Forms.CheckBox ckSTD;
		private System.Windows.Forms.CheckBox ckLAY;
		private System.Windows.Forms.CheckBox ckALP;
		private System.Windows.Forms.CheckBox ckBET;
		private System.Windows.Forms.CheckBox ckCOV;
		private System.Windows.Forms.CheckBox ckSUM;
		private System.Windows.Forms.CheckBox ckPRC;
		private System.Windows.Forms.GroupBox groupBoxMemFileSize;
		private System.Windows.Forms.GroupBox groupBoxUpdates;
		private System.Windows.Forms.CheckBox ckUpdates;
		private System.Windows.Forms.CheckBox ckAutoMemManagement;
		private System.Windows.Forms.Button btManMemMangement;
		private System.Windows.Forms.Button btBrowseProjectFolder;
		private System.Windows.Forms.GroupBox groupBoxGraph;
		private System.Windows.Forms.RadioButton rdGraphExpAverages;
		private System.Windows.Forms.RadioButton rdGraphNormal;
		private System.Windows.Forms.CheckBox ckHBU;
		private System.Windows.Forms.CheckBox ckRES;
		private System.Windows.Forms.CheckBox ckLOG;

		/// <summary>
		/// Backing values for the three size properties; they stay 0 unless a caller sets them, and
		/// inside the form only btManMemMangement_Click changes them.
		/// </summary>
		private int iDataFileSize;
		private int iCurFileSize;
		private int iCumFileSize;

		private System.ComponentModel.Container components = null;

		#region Properties
		public string ProjectFolder {
			get { return this.textBoxProjectFolder.Text.Trim(); }
			// Trims the value, so a null value throws here.
			set { this.textBoxProjectFolder.Text = value.Trim(); }
		}

		public Font DataEditorFont      {
			// Returns the dialog's current font, so after an OK in btChangeFont_Click it gives the
			// newly chosen font; setting it does not refresh the label, which Load does.
			get { return this.fontDialogDataEditor.Font; }
			set { this.fontDialogDataEditor.Font = value; }
		}

		/// <summary>
		/// This and each flag through RES mirrors one checkbox's Checked state with no other logic.
		/// </summary>
		public bool HBU {
			get { return ckHBU.Checked; }
			set { ckHBU.Checked = value; }
		}

		public bool CSV {
			get { return ckCSV.Checked; }
			set { ckCSV.Checked = value; }
		}

		public bool STD  {
			get { return ckSTD.Checked; }
			set { ckSTD.Checked = value; }
		}

		public bool LAY {
			get { return ckLAY.Checked; }
			set { ckLAY.Checked = value; }
		}

		public bool ALP {
			get { return ckALP.Checked; }
			set { ckALP.Checked = value; }
		}

		public bool BET {
			get { return ckBET.Checked; }
			set { ckBET.Checked = value; }
		}

		public bool COV {
			get { return ckCOV.Checked; }
			set { ckCOV.Checked = value; }
		}

		public bool SUM {
			get { return ckSUM.Checked; }
			set { ckSUM.Checked = value; }
		}

		public bool PRC {
			get { return ckPRC.Checked; }
			set { ckPRC.Checked = value; }
		}

		public bool LOG {
			get { return ckLOG.Checked; }
			set { ckLOG.Checked = value; }
		}

		public bool RES {
			get { return ckRES.Checked; }
			set { ckRES.Checked = value; }
		}

		public MemoryManagementScheme MemScheme {
			get {
				// A checked box maps to AUTOMATIC and an unchecked box to CUSTOMIZED.
				if (ckAutoMemManagement.Checked == true)
					return MemoryManagementScheme.AUTOMATIC ;
				else
					return MemoryManagementScheme.CUSTOMIZED ;
			}
			set {
				// Any value other than AUTOMATIC unchecks the box.
				ckAutoMemManagement.Checked = (value == MemoryManagementScheme.AUTOMATIC ) ;
				// Sets the button state here too, because assigning the value the box already
				// holds raises no CheckedChanged event.
				btManMemMangement.Enabled = ! ckAutoMemManagement.Checked;
			}
		}

		/// <summary>
		/// The three sizes have no control on this form and are only passed to and from the custom
		/// memory dialog.
		/// </summary>
		public int DataFileSize  {
			get { return iDataFileSize; }
			set { iDataFileSize = value; }
		}

		public int CurBetasFileSize  {
			get { return iCurFileSize; }
			set { iCurFileSize = value; }
		}

		public int CumBetasFileSize  {
			get { return iCumFileSize; }
			set { iCumFileSize = value; }
		}

		public bool WebUpdates {
			get { return ckUpdates.Checked; }
			set { ckUpdates.Checked = value; }
		}

		/// <summary>
		/// Neither radio button starts checked, so until a caller sets this property the getter's
		/// fallback returns AVERAGES.
		/// </summary>
		public GraphData GraphData {
			get {
				// Falls back to AVERAGES when neither radio button is checked.
				if      (rdGraphNormal.Checked      == true) return GraphData.AVERAGES ;
				else if (rdGraphExpAverages.Checked == true) return GraphData.EXPONENTIAL_AVERAGES ;
				else                                         return GraphData.AVERAGES ;
			}
			set {
				// Any other value leaves the current radio selection unchanged.
				if (value == GraphData.AVERAGES )
					rdGraphNormal.Checked = true ;
				else if (value == GraphData.EXPONENTIAL_AVERAGES )
					rdGraphExpAverages.Checked = true ;
			}
		}
		#endregion Properties

		public FormPreferences()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds the controls and wires the handlers; auto memory starts checked with the Custom
		/// button disabled, and the font label's placeholder text is replaced when Load runs.
		/// </summary>
		private void InitializeComponent() {
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.groupBoxProjectFolder = new System.Windows.Forms.GroupBox();
			this.btBrowseProjectFolder = new System.Windows.Forms.Button();
			this.textBoxProjectFolder = new System.Windows.Forms.TextBox();
			this.lblProjectFolder = new System.Windows.Forms.Label();
			this.groupBoxTextEditor = new System.Windows.Forms.GroupBox();
			this.lblDataEditorFont = new System.Windows.Forms.Label();
			this.btChangeFont = new System.Windows.Forms.Button();
			this.fontDialogDataEditor = new System.Windows.Forms.FontDialog();
			this.groupBoxOutputFiles = new System.Windows.Forms.GroupBox();
			this.ckRES = new System.Windows.Forms.CheckBox();
			this.ckLOG = new System.Windows.Forms.CheckBox();
			this.ckHBU = new System.Windows.Forms.CheckBox();
			this.ckPRC = new System.Windows.Forms.CheckBox();
			this.ckSUM = new System.Windows.Forms.CheckBox();
			this.ckCOV = new System.Windows.Forms.CheckBox();
			this.ckBET = new System.Windows.Forms.CheckBox();
			this.ckALP = new System.Windows.Forms.CheckBox();
			this.ckLAY = new System.Windows.Forms.CheckBox();
			this.ckSTD = new System.Windows.Forms.CheckBox();
			this.ckCSV = new System.Windows.Forms.CheckBox();
			this.lblOutputFiles = new System.Windows.Forms.Label();
			this.groupBoxMemFileSize = new System.Windows.Forms.GroupBox();
			this.btManMemMangement = new System.Windows.Forms.Button();
			this.ckAutoMemManagement = new System.Windows.Forms.CheckBox();
			this.groupBoxUpdates = new System.Windows.Forms.GroupBox();
			this.ckUpdates = new System.Windows.Forms.CheckBox();
			this.groupBoxGraph = new System.Windows.Forms.GroupBox();
			this.rdGraphExpAverages = new System.Windows.Forms.RadioButton();
			this.rdGraphNormal = new System.Windows.Forms.RadioButton();
			this.groupBoxProjectFolder.SuspendLayout();
			this.groupBoxTextEditor.SuspendLayout();
			this.groupBoxOutputFiles.SuspendLayout();
			this.groupBoxMemFileSize.SuspendLayout();
			this.groupBoxUpdates.SuspendLayout();
			this.groupBoxGraph.SuspendLayout();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point(288, 600);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(72, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(368, 600);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(72, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// groupBoxProjectFolder
			// 
			this.groupBoxProjectFolder.Controls.Add(this.btBrowseProjectFolder);
			this.groupBoxProjectFolder.Controls.Add(this.textBoxProjectFolder);
			this.groupBoxProjectFolder.Controls.Add(this.lblProjectFolder);
			this.groupBoxProjectFolder.Location = new System.Drawing.Point(8, 4);
			this.groupBoxProjectFolder.Name = "groupBoxProjectFolder";
			this.groupBoxProjectFolder.Size = new System.Drawing.Size(444, 72);
			this.groupBoxProjectFolder.TabIndex = 2;
			this.groupBoxProjectFolder.TabStop = false;
			this.groupBoxProjectFolder.Text = "Project Folder";
			// 
			// btBrowseProjectFolder
			// 
			this.btBrowseProjectFolder.Location = new System.Drawing.Point(364, 40);
			this.btBrowseProjectFolder.Name = "btBrowseProjectFolder";
			this.btBrowseProjectFolder.Size = new System.Drawing.Size(72, 23);
			this.btBrowseProjectFolder.TabIndex = 2;
			this.btBrowseProjectFolder.Text = "Browse...";
			this.btBrowseProjectFolder.Click += new System.EventHandler(this.btBrowseProjectFolder_Click);
			// 
			// textBoxProjectFolder
			// 
			this.textBoxProjectFolder.Location = new System.Drawing.Point(8, 40);
			this.textBoxProjectFolder.Name = "textBoxProjectFolder";
			this.textBoxProjectFolder.Size = new System.Drawing.Size(348, 20);
			this.textBoxProjectFolder.TabIndex = 1;
			this.textBoxProjectFolder.Text = "";
			// 
			// lblProjectFolder
			// 
			this.lblProjectFolder.Location = new System.Drawing.Point(8, 16);
			this.lblProjectFolder.Name = "lblProjectFolder";
			this.lblProjectFolder.Size = new System.Drawing.Size(288, 16);
			this.lblProjectFolder.TabIndex = 0;
			this.lblProjectFolder.Text = "Use this folder as the default for new projects:";
			// 
			// groupBoxTextEditor
			// 
			this.groupBoxTextEditor.Controls.Add(this.lblDataEditorFont);
			this.groupBoxTextEditor.Controls.Add(this.btChangeFont);
			this.groupBoxTextEditor.Location = new System.Drawing.Point(8, 80);
			this.groupBoxTextEditor.Name = "groupBoxTextEditor";
			this.groupBoxTextEditor.Size = new System.Drawing.Size(444, 56);
			this.groupBoxTextEditor.TabIndex = 3;
			this.groupBoxTextEditor.TabStop = false;
			this.groupBoxTextEditor.Text = "Data File Editor";
			// 
			// lblDataEditorFont
			// 
			this.lblDataEditorFont.Location = new System.Drawing.Point(112, 24);
			this.lblDataEditorFont.Name = "lblDataEditorFont";
			this.lblDataEditorFont.Size = new System.Drawing.Size(324, 23);
			this.lblDataEditorFont.TabIndex = 1;
			this.lblDataEditorFont.Text = "Courier New, 12 pt";
			this.lblDataEditorFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btChangeFont
			// 
			this.btChangeFont.Location = new System.Drawing.Point(8, 24);
			this.btChangeFont.Name = "btChangeFont";
			this.btChangeFont.Size = new System.Drawing.Size(96, 23);
			this.btChangeFont.TabIndex = 0;
			this.btChangeFont.Text = "Change Font...";
			this.btChangeFont.Click += new System.EventHandler(this.btChangeFont_Click);
			// 
			// fontDialogDataEditor
			// 
			this.fontDialogDataEditor.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.fontDialogDataEditor.FontMustExist = true;
			this.fontDialogDataEditor.ShowEffects = false;
			// 
			// groupBoxOutputFiles
			// 
			this.groupBoxOutputFiles.Controls.Add(this.ckRES);
			this.groupBoxOutputFiles.Controls.Add(this.ckLOG);
			this.groupBoxOutputFiles.Controls.Add(this.ckHBU);
			this.groupBoxOutputFiles.Controls.Add(this.ckPRC);
			this.groupBoxOutputFiles.Controls.Add(this.ckSUM);
			this.groupBoxOutputFiles.Controls.Add(this.ckCOV);
			this.groupBoxOutputFiles.Controls.Add(this.ckBET);
			this.groupBoxOutputFiles.Controls.Add(this.ckALP);
			this.groupBoxOutputFiles.Controls.Add(this.ckLAY);
			this.groupBoxOutputFiles.Controls.Add(this.ckSTD);
			this.groupBoxOutputFiles.Controls.Add(this.ckCSV);
			this.groupBoxOutputFiles.Controls.Add(this.lblOutputFiles);
			this.groupBoxOutputFiles.Location = new System.Drawing.Point(8, 140);
			this.groupBoxOutputFiles.Name = "groupBoxOutputFiles";
			this.groupBoxOutputFiles.Size = new System.Drawing.Size(444, 268);
			this.groupBoxOutputFiles.TabIndex = 4;
			this.groupBoxOutputFiles.TabStop = false;
			this.groupBoxOutputFiles.Text = "Output Files";
			// 
			// ckRES
			// 
			this.ckRES.Location = new System.Drawing.Point(16, 240);
			this.ckRES.Name = "ckRES";
			this.ckRES.Size = new System.Drawing.Size(420, 16);
			this.ckRES.TabIndex = 11;
			this.ckRES.Text = "Restart (Information to restart previous runs)";
			// 
			// ckLOG
			// 
			this.ckLOG.Location = new System.Drawing.Point(16, 220);
			this.ckLOG.Name = "ckLOG";
			this.ckLOG.Size = new System.Drawing.Size(420, 16);
			this.ckLOG.TabIndex = 10;
			this.ckLOG.Text = "LOG (Estimation history)";
			// 
			// ckHBU
			// 
			this.ckHBU.Location = new System.Drawing.Point(16, 40);
			this.ckHBU.Name = "ckHBU";
			this.ckHBU.Size = new System.Drawing.Size(420, 16);
			this.ckHBU.TabIndex = 1;
			this.ckHBU.Text = "HBU (Average part-worth estimates)";
			// 
			// ckPRC
			// 
			this.ckPRC.Location = new System.Drawing.Point(16, 200);
			this.ckPRC.Name = "ckPRC";
			this.ckPRC.Size = new System.Drawing.Size(420, 16);
			this.ckPRC.TabIndex = 9;
			this.ckPRC.Text = "PRC (Prior covariance matrix)";
			// 
			// ckSUM
			// 
			this.ckSUM.Location = new System.Drawing.Point(16, 180);
			this.ckSUM.Name = "ckSUM";
			this.ckSUM.Size = new System.Drawing.Size(420, 16);
			this.ckSUM.TabIndex = 8;
			this.ckSUM.Text = "SUM (Various final population estimates)";
			// 
			// ckCOV
			// 
			this.ckCOV.Location = new System.Drawing.Point(16, 160);
			this.ckCOV.Name = "ckCOV";
			this.ckCOV.Size = new System.Drawing.Size(420, 16);
			this.ckCOV.TabIndex = 7;
			this.ckCOV.Text = "COV (Variance-covariance matrix of unconstrained population part-worths)";
			// 
			// ckBET
			// 
			this.ckBET.Location = new System.Drawing.Point(16, 140);
			this.ckBET.Name = "ckBET";
			this.ckBET.Size = new System.Drawing.Size(420, 16);
			this.ckBET.TabIndex = 6;
			this.ckBET.Text = "BET (Successive mean constrained part-worth estimates)";
			// 
			// ckALP
			// 
			this.ckALP.Location = new System.Drawing.Point(16, 120);
			this.ckALP.Name = "ckALP";
			this.ckALP.Size = new System.Drawing.Size(420, 16);
			this.ckALP.TabIndex = 5;
			this.ckALP.Text = "ALP (Successive mean part-worth estimates)";
			// 
			// ckLAY
			// 
			this.ckLAY.Location = new System.Drawing.Point(16, 100);
			this.ckLAY.Name = "ckLAY";
			this.ckLAY.Size = new System.Drawing.Size(420, 16);
			this.ckLAY.TabIndex = 4;
			this.ckLAY.Text = "LAY (Description of part-worth files)";
			// 
			// ckSTD
			// 
			this.ckSTD.Location = new System.Drawing.Point(16, 80);
			this.ckSTD.Name = "ckSTD";
			this.ckSTD.Size = new System.Drawing.Size(420, 16);
			this.ckSTD.TabIndex = 3;
			this.ckSTD.Text = "STD (Standard deviations of random draws)";
			// 
			// ckCSV
			// 
			this.ckCSV.Location = new System.Drawing.Point(16, 60);
			this.ckCSV.Name = "ckCSV";
			this.ckCSV.Size = new System.Drawing.Size(420, 16);
			this.ckCSV.TabIndex = 2;
			this.ckCSV.Text = "CSV (Comma-separated part-worths)";
			// 
			// lblOutputFiles
			// 
			this.lblOutputFiles.Location = new System.Drawing.Point(8, 20);
			this.lblOutputFiles.Name = "lblOutputFiles";
			this.lblOutputFiles.Size = new System.Drawing.Size(428, 16);
			this.lblOutputFiles.TabIndex = 0;
			this.lblOutputFiles.Text = "In addition to the standard output, create the following files during/after estim" +
				"ation:";
			// 
			// groupBoxMemFileSize
			// 
			this.groupBoxMemFileSize.Controls.Add(this.btManMemMangement);
			this.groupBoxMemFileSize.Controls.Add(this.ckAutoMemManagement);
			this.groupBoxMemFileSize.Location = new System.Drawing.Point(8, 412);
			this.groupBoxMemFileSize.Name = "groupBoxMemFileSize";
			this.groupBoxMemFileSize.Size = new System.Drawing.Size(444, 48);
			this.groupBoxMemFileSize.TabIndex = 5;
			this.groupBoxMemFileSize.TabStop = false;
			this.groupBoxMemFileSize.Text = "Memory Usage (Advanced)";
			// 
			// btManMemMangement
			// 
			this.btManMemMangement.Enabled = false;
			this.btManMemMangement.Location = new System.Drawing.Point(360, 16);
			this.btManMemMangement.Name = "btManMemMangement";
			this.btManMemMangement.TabIndex = 1;
			this.btManMemMangement.Text = "Custom...";
			this.btManMemMangement.Click += new System.EventHandler(this.btManMemMangement_Click);
			// 
			// ckAutoMemManagement
			// 
			this.ckAutoMemManagement.Checked = true;
			this.ckAutoMemManagement.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckAutoMemManagement.Location = new System.Drawing.Point(8, 20);
			this.ckAutoMemManagement.Name = "ckAutoMemManagement";
			this.ckAutoMemManagement.Size = new System.Drawing.Size(344, 16);
			this.ckAutoMemManagement.TabIndex = 0;
			this.ckAutoMemManagement.Text = "Automatically determine memory usage (recommended)";
			this.ckAutoMemManagement.CheckedChanged += new System.EventHandler(this.ckAutoMemManagement_CheckedChanged);
			// 
			// groupBoxUpdates
			// 
			this.groupBoxUpdates.Controls.Add(this.ckUpdates);
			this.groupBoxUpdates.Location = new System.Drawing.Point(8, 464);
			this.groupBoxUpdates.Name = "groupBoxUpdates";
			this.groupBoxUpdates.Size = new System.Drawing.Size(444, 48);
			this.groupBoxUpdates.TabIndex = 6;
			this.groupBoxUpdates.TabStop = false;
			this.groupBoxUpdates.Text = "Software Updates";
			// 
			// ckUpdates
			// 
			this.ckUpdates.Location = new System.Drawing.Point(8, 20);
			this.ckUpdates.Name = "ckUpdates";
			this.ckUpdates.Size = new System.Drawing.Size(428, 16);
			this.ckUpdates.TabIndex = 0;
			this.ckUpdates.Text = "Check the Internet for updates when software loads";
			// 
			// groupBoxGraph
			// 
			this.groupBoxGraph.Controls.Add(this.rdGraphExpAverages);
			this.groupBoxGraph.Controls.Add(this.rdGraphNormal);
			this.groupBoxGraph.Location = new System.Drawing.Point(8, 516);
			this.groupBoxGraph.Name = "groupBoxGraph";
			this.groupBoxGraph.Size = new System.Drawing.Size(444, 72);
			this.groupBoxGraph.TabIndex = 7;
			this.groupBoxGraph.TabStop = false;
			this.groupBoxGraph.Text = "Graph";
			// 
			// rdGraphExpAverages
			// 
			this.rdGraphExpAverages.Location = new System.Drawing.Point(8, 44);
			this.rdGraphExpAverages.Name = "rdGraphExpAverages";
			this.rdGraphExpAverages.Size = new System.Drawing.Size(428, 20);
			this.rdGraphExpAverages.TabIndex = 1;
			this.rdGraphExpAverages.Text = "Population exponential moving averages";
			// 
			// rdGraphNormal
			// 
			this.rdGraphNormal.Location = new System.Drawing.Point(8, 20);
			this.rdGraphNormal.Name = "rdGraphNormal";
			this.rdGraphNormal.Size = new System.Drawing.Size(428, 20);
			this.rdGraphNormal.TabIndex = 0;
			this.rdGraphNormal.Text = "Population averages";
			// 
			// FormPreferences
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(458, 632);
			this.Controls.Add(this.groupBoxGraph);
			this.Controls.Add(this.groupBoxUpdates);
			this.Controls.Add(this.groupBoxMemFileSize);
			this.Controls.Add(this.groupBoxOutputFiles);
			this.Controls.Add(this.groupBoxTextEditor);
			this.Controls.Add(this.groupBoxProjectFolder);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPreferences";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Preferences";
			this.Load += new System.EventHandler(this.FormPreferences_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormPreferences_KeyUp);
			this.groupBoxProjectFolder.ResumeLayout(false);
			this.groupBoxTextEditor.ResumeLayout(false);
			this.groupBoxOutputFiles.ResumeLayout(false);
			this.groupBoxMemFileSize.ResumeLayout(false);
			this.groupBoxUpdates.ResumeLayout(false);
			this.groupBoxGraph.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing);
		}
		#endregion
		#region Controls handling
		/// <summary>
		/// Runs when the dialog first loads, after callers have set DataEditorFont. For example,
		/// Courier New at 8.25 pt in bold gives "Courier New, 8.25 pt (Bold)", and 12 pt bold
		/// italic gives "Courier New, 12 pt (Bold, Italic)".
		/// </summary>
		private void FormPreferences_Load(object sender, System.EventArgs e)
		{
			// display the font in the label
			string s = DataEditorFont.SizeInPoints.ToString("f2");
			// Drops trailing zeros, then a bare decimal separator, so 12.00 becomes "12", 10.50
			// becomes "10.5" and 8.25 stays "8.25".
			s = s.TrimEnd('0');
			// Uses the current culture's separator, the same one "f2" wrote, so this works where
			// the separator is a comma.
			s = s.TrimEnd(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.ToCharArray());
			string sFontName = DataEditorFont.Name + ", " + s + " pt";
			// The style suffix lists Bold, Italic, or "Bold, Italic" in that order.
			if ( DataEditorFont.Bold || DataEditorFont.Italic )
			{
				sFontName += " (";
				if ( DataEditorFont.Bold )
				{
					sFontName += "Bold";
				}
				if ( DataEditorFont.Bold && DataEditorFont.Italic )
				{
					sFontName += ", ";
				}
				if ( DataEditorFont.Italic ) 
				{
					sFontName += "Italic";
				}
				sFontName += ")";
			}
			lblDataEditorFont.Text = sFontName;
		}

		/// <summary>
		/// No field is checked before closing, so ProjectFolder returns whatever was typed,
		/// trimmed.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog with that result.
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			// btCancel also has DialogResult Cancel set in InitializeComponent, so this assigns
			// the same value.
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void btBrowseProjectFolder_Click(object sender, System.EventArgs e)
		{
			// A new browser is created for each click and disposed after it closes.
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			// The folder text is replaced only when the browser returns OK.
			if ( fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK ) 
			{
				textBoxProjectFolder.Text = fbd.SelectedPath;
			}
			fbd.Dispose();
		}

		private void btChangeFont_Click(object sender, System.EventArgs e)
		{
			// When the dialog is cancelled the label is left as it was.
			if ( fontDialogDataEditor.ShowDialog() == System.Windows.Forms.DialogResult.OK ) 
			{
				// Reuses the Load handler to rebuild the font label after a new font is picked.
				FormPreferences_Load(this, EventArgs.Empty);
			}
		}

		private void btManMemMangement_Click(object sender, System.EventArgs e)
		{
			// A fresh dialog is seeded from the current fields each time, so a second visit starts
			// from the values accepted on the first.
			FormMemoryThrottle frm = new FormMemoryThrottle();
			frm.DataFileSize      = iDataFileSize;
			frm.CurBetasFileSize  = iCurFileSize;
			frm.CumBetasFileSize  = iCumFileSize;
			// The three sizes are copied back only on OK, so Cancel keeps the earlier values.
			if ( frm.ShowDialog() == System.Windows.Forms.DialogResult.OK ) 
			{
				iDataFileSize       = frm.DataFileSize;
				iCurFileSize        = frm.CurBetasFileSize;
				iCumFileSize        = frm.CumBetasFileSize;
			}
			frm.Dispose();
		}

		private void ckAutoMemManagement_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the Custom button enabled only while the scheme is CUSTOMIZED.
			btManMemMangement.Enabled = ! ckAutoMemManagement.Checked;
		}

		private void FormPreferences_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// This only fires for F1 pressed over a child control because KeyPreview is set on the
			// form.
			if ( e.KeyCode == Keys.F1 ) {
				CBCHBApplication.ShowHelpTopic("Introduction");
				// Marks the key as handled once the help topic has been requested.
				e.Handled = true;
			}
		}
		#endregion Controls handling
	}
}
