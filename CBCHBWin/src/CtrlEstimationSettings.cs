/*
 * Lets the user view and edit a project's estimation settings: four whole-number iteration
 * settings, a decimal task weight and four on/off options. Load reads each value, together with
 * its default and range, from the project. Each change handler then writes the new value back
 * through the matching project setter, ORs the setter's result into a dirty flag and broadcasts
 * that flag through DirtyChanged. Two summary labels are rebuilt from the current boxes, and their
 * handlers are attached only after Load has filled the values. Restore Defaults re-assigns the
 * stored defaults so that the same handlers push them into the project, and a one-second timer
 * keeps the task weight box's enabled state in step with the project's data type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using CBCHBWin.CBCHBProject;
using CBCHBWin.CBCHBCommon;
using BRASATEC.Application;

namespace CBCHBWin
{
	/// <summary>
	/// Settings panel bound to one project. Every edit is written to the project at once, and
	/// DirtyChanged reports whether anything has changed since the control was created.
	/// </summary>
	public class CtrlEstimationSettings : System.Windows.Forms.UserControl
	{
		#region Data
		/// <summary>
		/// Used when draws are not saved: {0} is burn-in, {1} is the number of draws and {2} is
		/// their sum.
		/// </summary>
		const string strIterationSummary = "Estimation will run {0} iterations before assuming convergence, and then {1} iterations for a total of {2} iterations.";
		/// <summary>
		/// Used when draws are saved: {1} is draws times skip, {2} is the skip factor and {3} adds
		/// burn-in to {1}.
		/// </summary>
		const string strSaveDrawsIterationSummary = "Estimation will run {0} iterations before assuming convergence, and then {1} iterations while saving each {2} iteration(s), for a total of {3} iterations.";
		/// <summary>
		/// Each count is passed as zero when its checkbox is unchecked.
		/// </summary>
		const string strDataSummary = "Estimation will use {0} constraint(s) and {1} respondent filter(s).";
		/// <summary>
		/// Shown whenever the burn-in, draws or skip-draws box fails the extender's validation.
		/// </summary>
		const string strSummaryError = "The summary cannot be shown while some settings are invalid.";
        private System.Windows.Forms.GroupBox groupBoxIterationSettings;
		private System.Windows.Forms.TextBox textBoxBurnInIters;
		private System.Windows.Forms.TextBox textBoxSavedDraws;
		private System.Windows.Forms.TextBox textBoxSkipDraws;
		private System.Windows.Forms.TextBox textBoxSkipLog;
		private System.Windows.Forms.Label lblBurnInIters;
		private System.Windows.Forms.Label lblSavedDraws;
		private System.Windows.Forms.Label lblSkipDraws;
		private System.Windows.Forms.Label lblSkipLog;
		private System.Windows.Forms.CheckBox checkBoxSaveRandomDraws;
		private System.Windows.Forms.Label lblSaveRandomDraws;
		private System.Windows.Forms.Label lblIterSummary;
        private System.Windows.Forms.GroupBox groupBoxDataSettings;
        private System.Windows.Forms.TextBox textBoxTaskWeight;
        private System.Windows.Forms.CheckBox checkBoxEstimateNone;
        private System.Windows.Forms.Label lblTaskWeight;
        private System.Windows.Forms.Label lblEstimateNone;
        private System.Windows.Forms.Button btConstraints;
        private System.Windows.Forms.Button btRespFilters;
        private System.Windows.Forms.CheckBox checkBoxUseConstraints;
        private System.Windows.Forms.CheckBox checkBoxRespFilters;
		private System.Windows.Forms.Label lblDataSummary;
		private System.Windows.Forms.GroupBox groupBoxDefaults;
		private System.Windows.Forms.Button btRestoreDefaults;
		/// <summary>
		/// Keeps per-box settings: decimals allowed, negatives allowed, default, min and max. Load
		/// replaces the designer's default, min and max with the project's values, Restore Defaults
		/// reads Default back, and the iteration summary asks it whether each box is valid.
		/// </summary>
		private CBCHBCommon.NumericTextBoxExtender numericTextBoxExtender;
		/// <summary>
		/// Ticks every 1000 ms once Load enables it. It is never started when there is no project.
		/// </summary>
		private System.Windows.Forms.Timer timerTaskWeightCheck;

		/// <summary>
		/// Stays null until Project is assigned. Load does nothing at all while it is null.
		/// </summary>
		private ICBCHBProject IProject = null;

		/// <summary>
		/// Starts false and only ever becomes true, through a setter result or a subform report.
		/// </summary>
		private bool bIsDirty = false;
		/// <summary>
		/// These four checkbox defaults are overwritten through ref by the project's getters in
		/// Load. Restore Defaults reads them back.
		/// </summary>
		private bool bEstimateNoneDefault = true;
		private bool bSaveDrawsDefault = false;
		private bool bUseConstraintsDefault = false;
		private bool bUseRespFilterDefault = false;

		/// <summary>
		/// Must be set before the control loads. The change handlers use the project without a null
		/// check.
		/// </summary>
		public ICBCHBProject Project
		{
			// The setter only stores the reference, so assigning a project after Load does not
			// refill the controls.
			set { IProject = value; }
		}

        /// <summary>
        /// Null while nobody is subscribed. FireDirtyChanged checks for this before invoking.
        /// </summary>
        private DirtyEventHandler hDirtyChanged = null;

        public event DirtyEventHandler DirtyChanged
        {
            // Synchronized accessors lock on this instance while adding or removing handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { hDirtyChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { hDirtyChanged -= value; }
        }

        /// <summary>
        /// Owns the extender and the timer, so disposing it releases both.
        /// </summary>
        private System.ComponentModel.IContainer components;

		#endregion // Data


		#region Constructor

		/// <summary>
		/// Only builds the controls. Project values arrive later, in Load.
		/// </summary>
		public CtrlEstimationSettings()
		{
			InitializeComponent();
		}


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.groupBoxIterationSettings = new System.Windows.Forms.GroupBox();
            this.lblIterSummary = new System.Windows.Forms.Label();
            this.lblSaveRandomDraws = new System.Windows.Forms.Label();
            this.checkBoxSaveRandomDraws = new System.Windows.Forms.CheckBox();
            this.lblSkipLog = new System.Windows.Forms.Label();
            this.lblSkipDraws = new System.Windows.Forms.Label();
            this.lblSavedDraws = new System.Windows.Forms.Label();
            this.lblBurnInIters = new System.Windows.Forms.Label();
            this.textBoxSkipLog = new System.Windows.Forms.TextBox();
            this.textBoxSkipDraws = new System.Windows.Forms.TextBox();
            this.textBoxSavedDraws = new System.Windows.Forms.TextBox();
            this.textBoxBurnInIters = new System.Windows.Forms.TextBox();
            this.groupBoxDataSettings = new System.Windows.Forms.GroupBox();
            this.lblDataSummary = new System.Windows.Forms.Label();
            this.checkBoxRespFilters = new System.Windows.Forms.CheckBox();
            this.checkBoxUseConstraints = new System.Windows.Forms.CheckBox();
            this.lblEstimateNone = new System.Windows.Forms.Label();
            this.lblTaskWeight = new System.Windows.Forms.Label();
            this.btRespFilters = new System.Windows.Forms.Button();
            this.btConstraints = new System.Windows.Forms.Button();
            this.checkBoxEstimateNone = new System.Windows.Forms.CheckBox();
            this.textBoxTaskWeight = new System.Windows.Forms.TextBox();
            this.groupBoxDefaults = new System.Windows.Forms.GroupBox();
            this.btRestoreDefaults = new System.Windows.Forms.Button();
            this.numericTextBoxExtender = new CBCHBWin.CBCHBCommon.NumericTextBoxExtender(this.components);
            this.timerTaskWeightCheck = new System.Windows.Forms.Timer(this.components);

            this.groupBoxIterationSettings.SuspendLayout();
            this.groupBoxDataSettings.SuspendLayout();
            this.groupBoxDefaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxIterationSettings
            // 
            this.groupBoxIterationSettings.Controls.Add(this.lblIterSummary);
            this.groupBoxIterationSettings.Controls.Add(this.lblSaveRandomDraws);
            this.groupBoxIterationSettings.Controls.Add(this.checkBoxSaveRandomDraws);
            this.groupBoxIterationSettings.Controls.Add(this.lblSkipLog);
            this.groupBoxIterationSettings.Controls.Add(this.lblSkipDraws);
            this.groupBoxIterationSettings.Controls.Add(this.lblSavedDraws);
            this.groupBoxIterationSettings.Controls.Add(this.lblBurnInIters);
            this.groupBoxIterationSettings.Controls.Add(this.textBoxSkipLog);
            this.groupBoxIterationSettings.Controls.Add(this.textBoxSkipDraws);
            this.groupBoxIterationSettings.Controls.Add(this.textBoxSavedDraws);
            this.groupBoxIterationSettings.Controls.Add(this.textBoxBurnInIters);
            this.groupBoxIterationSettings.Location = new System.Drawing.Point(0, 0);
            this.groupBoxIterationSettings.Name = "groupBoxIterationSettings";
            this.groupBoxIterationSettings.Size = new System.Drawing.Size(352, 200);
            this.groupBoxIterationSettings.TabIndex = 0;
            this.groupBoxIterationSettings.TabStop = false;
            this.groupBoxIterationSettings.Text = "Iterations";
            // 
            // lblIterSummary
            // 
            this.lblIterSummary.BackColor = System.Drawing.SystemColors.Control;
            this.lblIterSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblIterSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblIterSummary.Location = new System.Drawing.Point(8, 144);
            this.lblIterSummary.Name = "lblIterSummary";
            this.lblIterSummary.Size = new System.Drawing.Size(336, 48);
            this.lblIterSummary.TabIndex = 10;
            this.lblIterSummary.Text = "Estimation will run xxxxxxx iterations before assuming convergence, and then xxxxxx" +
                "x iterations while saving each xth iteration, for a total of xxxxxx iterations.";
            // 
            // lblSaveRandomDraws
            // 
            this.lblSaveRandomDraws.Location = new System.Drawing.Point(8, 64);
            this.lblSaveRandomDraws.Name = "lblSaveRandomDraws";
            this.lblSaveRandomDraws.Size = new System.Drawing.Size(256, 20);
            this.lblSaveRandomDraws.TabIndex = 4;
            this.lblSaveRandomDraws.Text = "Save random draws";
            this.lblSaveRandomDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkBoxSaveRandomDraws
            // 
            this.checkBoxSaveRandomDraws.Location = new System.Drawing.Point(272, 64);
            this.checkBoxSaveRandomDraws.Name = "checkBoxSaveRandomDraws";
            this.checkBoxSaveRandomDraws.Size = new System.Drawing.Size(16, 20);
            this.checkBoxSaveRandomDraws.TabIndex = 5;
            this.checkBoxSaveRandomDraws.CheckedChanged += new System.EventHandler(this.checkBoxSaveRandomDraws_CheckedChanged);
            // 
            // lblSkipLog
            // 
            this.lblSkipLog.Location = new System.Drawing.Point(8, 112);
            this.lblSkipLog.Name = "lblSkipLog";
            this.lblSkipLog.Size = new System.Drawing.Size(256, 20);
            this.lblSkipLog.TabIndex = 8;
            this.lblSkipLog.Text = "Skip factor for printing in log file";
            this.lblSkipLog.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSkipDraws
            // 
            this.lblSkipDraws.Location = new System.Drawing.Point(8, 88);
            this.lblSkipDraws.Name = "lblSkipDraws";
            this.lblSkipDraws.Size = new System.Drawing.Size(256, 20);
            this.lblSkipDraws.TabIndex = 6;
            this.lblSkipDraws.Text = "Skip factor for using draws (if saving draws)";
            this.lblSkipDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSavedDraws
            // 
            this.lblSavedDraws.Location = new System.Drawing.Point(8, 40);
            this.lblSavedDraws.Name = "lblSavedDraws";
            this.lblSavedDraws.Size = new System.Drawing.Size(256, 20);
            this.lblSavedDraws.TabIndex = 2;
            this.lblSavedDraws.Text = "Number of draws to be used for each respondent";
            this.lblSavedDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblBurnInIters
            // 
            this.lblBurnInIters.Location = new System.Drawing.Point(8, 16);
            this.lblBurnInIters.Name = "lblBurnInIters";
            this.lblBurnInIters.Size = new System.Drawing.Size(256, 20);
            this.lblBurnInIters.TabIndex = 0;
            this.lblBurnInIters.Text = "Number of iterations before using results";
            this.lblBurnInIters.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxSkipLog
            // 
            this.numericTextBoxExtender.SetAllowDecimal(this.textBoxSkipLog, false);
            this.numericTextBoxExtender.SetAllowNegative(this.textBoxSkipLog, false);
            this.numericTextBoxExtender.SetDefault(this.textBoxSkipLog, 0);
            this.numericTextBoxExtender.SetEnabled(this.textBoxSkipLog, true);
            this.numericTextBoxExtender.SetErrorColor(this.textBoxSkipLog, System.Drawing.Color.Red);
            this.textBoxSkipLog.Location = new System.Drawing.Point(272, 112);
            this.numericTextBoxExtender.SetMax(this.textBoxSkipLog, 100000);
            this.numericTextBoxExtender.SetMin(this.textBoxSkipLog, 1);
            this.textBoxSkipLog.Name = "textBoxSkipLog";
            this.textBoxSkipLog.Size = new System.Drawing.Size(72, 20);
            this.textBoxSkipLog.TabIndex = 9;
            this.textBoxSkipLog.Text = "";
            this.textBoxSkipLog.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxSkipLog.TextChanged += new System.EventHandler(this.textBoxSkipLog_TextChanged);
            // 
            // textBoxSkipDraws
            // 
            this.numericTextBoxExtender.SetAllowDecimal(this.textBoxSkipDraws, false);
            this.numericTextBoxExtender.SetAllowNegative(this.textBoxSkipDraws, false);
            this.numericTextBoxExtender.SetDefault(this.textBoxSkipDraws, 0);
            this.numericTextBoxExtender.SetEnabled(this.textBoxSkipDraws, true);
            this.numericTextBoxExtender.SetErrorColor(this.textBoxSkipDraws, System.Drawing.Color.Red);
            this.textBoxSkipDraws.Location = new System.Drawing.Point(272, 88);
            this.numericTextBoxExtender.SetMax(this.textBoxSkipDraws, 100);
            this.numericTextBoxExtender.SetMin(this.textBoxSkipDraws, 1);
            this.textBoxSkipDraws.Name = "textBoxSkipDraws";
            this.textBoxSkipDraws.Size = new System.Drawing.Size(72, 20);
            this.textBoxSkipDraws.TabIndex = 7;
            this.textBoxSkipDraws.Text = "";
            this.textBoxSkipDraws.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxSkipDraws.TextChanged += new System.EventHandler(this.textBoxSkipDraws_TextChanged);
            // 
            // textBoxSavedDraws
            // 
            this.numericTextBoxExtender.SetAllowDecimal(this.textBoxSavedDraws, false);
            this.numericTextBoxExtender.SetAllowNegative(this.textBoxSavedDraws, false);
            this.numericTextBoxExtender.SetDefault(this.textBoxSavedDraws, 0);
            this.numericTextBoxExtender.SetEnabled(this.textBoxSavedDraws, true);
            this.numericTextBoxExtender.SetErrorColor(this.textBoxSavedDraws, System.Drawing.Color.Red);
            this.textBoxSavedDraws.Location = new System.Drawing.Point(272, 40);
            this.numericTextBoxExtender.SetMax(this.textBoxSavedDraws, 100000);
            this.numericTextBoxExtender.SetMin(this.textBoxSavedDraws, 1);
            this.textBoxSavedDraws.Name = "textBoxSavedDraws";
            this.textBoxSavedDraws.Size = new System.Drawing.Size(72, 20);
            this.textBoxSavedDraws.TabIndex = 3;
            this.textBoxSavedDraws.Text = "";
            this.textBoxSavedDraws.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxSavedDraws.TextChanged += new System.EventHandler(this.textBoxSavedDraws_TextChanged);
            // 
            // textBoxBurnInIters
            // 
            this.numericTextBoxExtender.SetAllowDecimal(this.textBoxBurnInIters, false);
            this.numericTextBoxExtender.SetAllowNegative(this.textBoxBurnInIters, false);
            this.numericTextBoxExtender.SetDefault(this.textBoxBurnInIters, 0);
            this.numericTextBoxExtender.SetEnabled(this.textBoxBurnInIters, true);
            this.numericTextBoxExtender.SetErrorColor(this.textBoxBurnInIters, System.Drawing.Color.Red);
            this.textBoxBurnInIters.Location = new System.Drawing.Point(272, 16);
            this.numericTextBoxExtender.SetMax(this.textBoxBurnInIters, 1000000);
            this.numericTextBoxExtender.SetMin(this.textBoxBurnInIters, 0);
            this.textBoxBurnInIters.Name = "textBoxBurnInIters";
            this.textBoxBurnInIters.Size = new System.Drawing.Size(72, 20);
            this.textBoxBurnInIters.TabIndex = 1;
            this.textBoxBurnInIters.Text = "";
            this.textBoxBurnInIters.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxBurnInIters.TextChanged += new System.EventHandler(this.textBoxBurnInIters_TextChanged);
            // 
            // groupBoxDataSettings
            // 
            this.groupBoxDataSettings.Controls.Add(this.lblDataSummary);
            this.groupBoxDataSettings.Controls.Add(this.checkBoxRespFilters);
            this.groupBoxDataSettings.Controls.Add(this.checkBoxUseConstraints);
            this.groupBoxDataSettings.Controls.Add(this.lblEstimateNone);
            this.groupBoxDataSettings.Controls.Add(this.lblTaskWeight);
            this.groupBoxDataSettings.Controls.Add(this.btRespFilters);
            this.groupBoxDataSettings.Controls.Add(this.btConstraints);
            this.groupBoxDataSettings.Controls.Add(this.checkBoxEstimateNone);
            this.groupBoxDataSettings.Controls.Add(this.textBoxTaskWeight);
            this.groupBoxDataSettings.Location = new System.Drawing.Point(0, 200);
            this.groupBoxDataSettings.Name = "groupBoxDataSettings";
            this.groupBoxDataSettings.Size = new System.Drawing.Size(352, 152);
            this.groupBoxDataSettings.TabIndex = 1;
            this.groupBoxDataSettings.TabStop = false;
            this.groupBoxDataSettings.Text = "Data";
            // 
            // lblDataSummary
            // 
            this.lblDataSummary.BackColor = System.Drawing.SystemColors.Control;
            this.lblDataSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblDataSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblDataSummary.Location = new System.Drawing.Point(8, 120);
            this.lblDataSummary.Name = "lblDataSummary";
            this.lblDataSummary.Size = new System.Drawing.Size(336, 24);
            this.lblDataSummary.TabIndex = 8;
            this.lblDataSummary.Text = "Estimation will use xx constraints and xx respondent filters.";
            // 
            // checkBoxRespFilters
            // 
            this.checkBoxRespFilters.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxRespFilters.Location = new System.Drawing.Point(104, 88);
            this.checkBoxRespFilters.Name = "checkBoxRespFilters";
            this.checkBoxRespFilters.Size = new System.Drawing.Size(160, 20);
            this.checkBoxRespFilters.TabIndex = 6;
            this.checkBoxRespFilters.Text = "Use respondent filters";
            this.checkBoxRespFilters.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxRespFilters.CheckedChanged += new System.EventHandler(this.checkBoxRespFilters_CheckedChanged);
            // 
            // checkBoxUseConstraints
            // 
            this.checkBoxUseConstraints.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxUseConstraints.Location = new System.Drawing.Point(160, 64);
            this.checkBoxUseConstraints.Name = "checkBoxUseConstraints";
            this.checkBoxUseConstraints.Size = new System.Drawing.Size(104, 20);
            this.checkBoxUseConstraints.TabIndex = 4;
            this.checkBoxUseConstraints.Text = "Use constraints";
            this.checkBoxUseConstraints.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxUseConstraints.CheckedChanged += new System.EventHandler(this.checkBoxUseConstraints_CheckedChanged);
            // 
            // lblEstimateNone
            // 
            this.lblEstimateNone.Location = new System.Drawing.Point(8, 40);
            this.lblEstimateNone.Name = "lblEstimateNone";
            this.lblEstimateNone.Size = new System.Drawing.Size(256, 20);
            this.lblEstimateNone.TabIndex = 2;
            this.lblEstimateNone.Text = "Estimate \'none\' parameter (if present)";
            this.lblEstimateNone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTaskWeight
            // 
            this.lblTaskWeight.Location = new System.Drawing.Point(8, 16);
            this.lblTaskWeight.Name = "lblTaskWeight";
            this.lblTaskWeight.Size = new System.Drawing.Size(256, 20);
            this.lblTaskWeight.TabIndex = 0;
            this.lblTaskWeight.Text = "Total task weight (constant sum data only)";
            this.lblTaskWeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btRespFilters
            // 
            this.btRespFilters.Location = new System.Drawing.Point(272, 88);
            this.btRespFilters.Name = "btRespFilters";
            this.btRespFilters.Size = new System.Drawing.Size(72, 20);
            this.btRespFilters.TabIndex = 7;
            this.btRespFilters.Text = "Edit...";
            this.btRespFilters.Click += new System.EventHandler(this.btRespFilters_Click);
            // 
            // btConstraints
            // 
            this.btConstraints.Location = new System.Drawing.Point(272, 64);
            this.btConstraints.Name = "btConstraints";
            this.btConstraints.Size = new System.Drawing.Size(72, 20);
            this.btConstraints.TabIndex = 5;
            this.btConstraints.Text = "Edit...";
            this.btConstraints.Click += new System.EventHandler(this.btConstraints_Click);
            // 
            // checkBoxEstimateNone
            // 
            this.checkBoxEstimateNone.Location = new System.Drawing.Point(272, 40);
            this.checkBoxEstimateNone.Name = "checkBoxEstimateNone";
            this.checkBoxEstimateNone.Size = new System.Drawing.Size(16, 20);
            this.checkBoxEstimateNone.TabIndex = 3;
            this.checkBoxEstimateNone.CheckedChanged += new System.EventHandler(this.checkBoxEstimateNone_CheckedChanged);
            // 
            // textBoxTaskWeight
            // 
            this.numericTextBoxExtender.SetAllowDecimal(this.textBoxTaskWeight, true);
            this.numericTextBoxExtender.SetAllowNegative(this.textBoxTaskWeight, false);
            this.numericTextBoxExtender.SetDefault(this.textBoxTaskWeight, 0);
            this.numericTextBoxExtender.SetEnabled(this.textBoxTaskWeight, true);
            this.numericTextBoxExtender.SetErrorColor(this.textBoxTaskWeight, System.Drawing.Color.Red);
            this.textBoxTaskWeight.Location = new System.Drawing.Point(272, 16);
            this.numericTextBoxExtender.SetMax(this.textBoxTaskWeight, 10);
            this.numericTextBoxExtender.SetMin(this.textBoxTaskWeight, 1);
            this.textBoxTaskWeight.Name = "textBoxTaskWeight";
            this.textBoxTaskWeight.Size = new System.Drawing.Size(72, 20);
            this.textBoxTaskWeight.TabIndex = 1;
            this.textBoxTaskWeight.Text = "";
            this.textBoxTaskWeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxTaskWeight.TextChanged += new System.EventHandler(this.textBoxTaskWeight_TextChanged);
            // 
            // groupBoxDefaults
            // 
            this.groupBoxDefaults.Controls.Add(this.btRestoreDefaults);
            this.groupBoxDefaults.Location = new System.Drawing.Point(0, 352);
            this.groupBoxDefaults.Name = "groupBoxDefaults";
            this.groupBoxDefaults.Size = new System.Drawing.Size(352, 48);
            this.groupBoxDefaults.TabIndex = 2;
            this.groupBoxDefaults.TabStop = false;
            this.groupBoxDefaults.Text = "Restore Defaults";
            // 
            // btRestoreDefaults
            // 
            this.btRestoreDefaults.Location = new System.Drawing.Point(8, 16);
            this.btRestoreDefaults.Name = "btRestoreDefaults";
            this.btRestoreDefaults.Size = new System.Drawing.Size(336, 23);
            this.btRestoreDefaults.TabIndex = 0;
            this.btRestoreDefaults.Text = "Restore defaults";
            this.btRestoreDefaults.Click += new System.EventHandler(this.btRestoreDefaults_Click);
            // 
            // timerTaskWeightCheck
            // 
            this.timerTaskWeightCheck.Interval = 1000;
            this.timerTaskWeightCheck.Tick += new System.EventHandler(this.timerTaskWeightCheck_Tick);
            // 
            // CtrlEstimationSettings
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.groupBoxDefaults);
            this.Controls.Add(this.groupBoxDataSettings);
            this.Controls.Add(this.groupBoxIterationSettings);
            this.Name = "CtrlEstimationSettings";
            this.Size = new System.Drawing.Size(352, 400);
            this.Load += new System.EventHandler(this.CtrlEstimationSettings_Load);
            this.groupBoxIterationSettings.ResumeLayout(false);
            this.groupBoxDataSettings.ResumeLayout(false);
            this.groupBoxDefaults.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion //Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				// Disposing the container also disposes the timer, which stops its ticks.
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion // Constructor


		#region Event Handlers

		/// <summary>
		/// Without a project the controls keep the designer's placeholder text.
		/// </summary>
		private void CtrlEstimationSettings_Load(object sender, System.EventArgs e)
		{
			// fill in values from project file
			if (IProject != null)
			{
				// Burn-in
				int iValue = 0;
				// The same four variables are reused for every integer setting, and each Get call
				// overwrites all of them.
				int iDefault = 0;
				int iMin = 0;
				int iMax = 0;
				// Filling the box raises textBoxBurnInIters_TextChanged, so the loaded value is
				// immediately written back to the project. Whether that marks the control dirty
				// depends on the setter's return value.
				IProject.GetBurnInIterations(ref iValue, ref iDefault, ref iMin, ref iMax);
				// The ints widen to double here, because one helper serves both integer and
				// decimal boxes.
				SetTextBoxExtenderProperties(textBoxBurnInIters, iValue, iDefault, iMin, iMax);
				// The summary handler is attached only after the value is set. Otherwise it would
				// run while the later boxes are still empty and show the error text. The calls at
				// the end of Load produce the first summary.
				textBoxBurnInIters.TextChanged += new System.EventHandler(this.UpdateIterationSummary);

				// Draws
				IProject.GetSavedDraws(ref iValue, ref iDefault, ref iMin, ref iMax);
				SetTextBoxExtenderProperties(textBoxSavedDraws, iValue, iDefault, iMin, iMax);
				textBoxSavedDraws.TextChanged += new System.EventHandler(this.UpdateIterationSummary);

				// Skip Draws
				IProject.GetSkipDraws(ref iValue, ref iDefault, ref iMin, ref iMax);
				SetTextBoxExtenderProperties(textBoxSkipDraws, iValue, iDefault, iMin, iMax);
				textBoxSkipDraws.TextChanged += new System.EventHandler(this.UpdateIterationSummary);

				// Skip Log
				IProject.GetSkipLog(ref iValue, ref iDefault, ref iMin, ref iMax);
				// No summary handler is attached, because the skip log factor is not part of any
				// summary.
				SetTextBoxExtenderProperties(textBoxSkipLog, iValue, iDefault, iMin, iMax);

				// Save Draws
				bool bValue = false;
				// The default goes straight into the field that Restore Defaults later uses.
				IProject.GetSaveRandomDraws(ref bValue, ref bSaveDrawsDefault);
				checkBoxSaveRandomDraws.Checked = bValue;
				checkBoxSaveRandomDraws.CheckedChanged += new System.EventHandler(this.UpdateIterationSummary);
				// Assigning Checked raises CheckedChanged only when the value actually changes. So
				// enablement is set here explicitly rather than left to the handler.
				textBoxSkipDraws.Enabled = bValue;

				// Task Weight
				double dValue = 0;
				double dDefault = 0;
				double dMin = 0;
				double dMax = 0;
				// The task weight box allows decimals, so a whole value such as 5 is shown with a
				// separator and a trailing zero.
				IProject.GetTaskWeight(ref dValue, ref dDefault, ref dMin, ref dMax);
				SetTextBoxExtenderProperties(textBoxTaskWeight, dValue, dDefault, dMin, dMax);

				// Enable only for constant sum data, and keep checking for changes
				textBoxTaskWeight.Enabled = IProject.DataInfo.IsConstantSumData();
				// Started only once the project is set, because each tick queries it. It polls
				// every second so the box follows constant-sum changes made elsewhere.
				timerTaskWeightCheck.Enabled = true;

				// Estimate None

				IProject.GetEstimateNone(ref bValue, ref bEstimateNoneDefault);
				// Estimate-none affects no summary, so only its designer-wired handler runs on
				// changes.
				checkBoxEstimateNone.Checked = bValue;

				// Constraints

				IProject.GetUseConstraints(ref bValue, ref bUseConstraintsDefault);
				checkBoxUseConstraints.Checked = bValue;
				// Same reason as above: the handler may not run if the loaded value equals the
				// current state.
				btConstraints.Enabled = bValue;
				// Attached after Checked is set, so the load itself does not rebuild the data
				// summary.
				checkBoxUseConstraints.CheckedChanged += new System.EventHandler(this.UpdateDataSummary);

				// Respondent Filters

				IProject.GetUseRespondentFilter(ref bValue, ref bUseRespFilterDefault);
				checkBoxRespFilters.Checked = bValue;
				btRespFilters.Enabled = bValue;
				checkBoxRespFilters.CheckedChanged += new System.EventHandler(this.UpdateDataSummary);

				// Every box now holds a value, so both summaries can be built once explicitly.
				UpdateIterationSummary(this, System.EventArgs.Empty);
				UpdateDataSummary(this, System.EventArgs.Empty);
			} // if not null project)
		}

		private void btRestoreDefaults_Click(object sender, System.EventArgs e)
		{
			// The only other answer to a YesNo box is Yes. No leaves every setting untouched.
			if (MessageBox.Show("Restoring the default settings will replace your current settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}

			// Each assignment fires its change handler, which writes the default into the project
			// and may mark the control dirty.
			SetTextBoxString(textBoxBurnInIters, numericTextBoxExtender[textBoxBurnInIters].Default);
			// An assignment that leaves the text unchanged raises no TextChanged. A setting
			// already at its default is therefore not written again.
			SetTextBoxString(textBoxSavedDraws, numericTextBoxExtender[textBoxSavedDraws].Default);
			SetTextBoxString(textBoxSkipDraws, numericTextBoxExtender[textBoxSkipDraws].Default);
			SetTextBoxString(textBoxSkipLog, numericTextBoxExtender[textBoxSkipLog].Default);
			// The checkbox defaults are the ones the project reported at load.
			checkBoxSaveRandomDraws.Checked = bSaveDrawsDefault;
			// The decimal default is shown with a fraction, which can raise TextChanged twice.
			SetTextBoxString(textBoxTaskWeight, numericTextBoxExtender[textBoxTaskWeight].Default);
			checkBoxEstimateNone.Checked = bEstimateNoneDefault;
			checkBoxUseConstraints.Checked = bUseConstraintsDefault;
			// A checkbox already equal to its default raises no CheckedChanged, so its project
			// value and button enablement are left as they are.
			checkBoxRespFilters.Checked = bUseRespFilterDefault;

		} // btRestoreDefaults_Click

		/// <summary>
		/// Runs on every keystroke, so partial entries typed on the way to the final value are also
		/// converted and sent to the project.
		/// </summary>
		private void textBoxBurnInIters_TextChanged(object sender, System.EventArgs e)
		{
			// OR-ing makes the flag sticky. Nothing in this control clears it once it is set.
			bIsDirty |= IProject.SetBurnInIterations(SafeConvert.ToInt32(textBoxBurnInIters.Text));
			// Fired after every edit, even when the flag did not change.
			FireDirtyChanged();
		}

		private void textBoxSavedDraws_TextChanged(object sender, System.EventArgs e)
		{
			bIsDirty |= IProject.SetSavedDraws(SafeConvert.ToInt32(textBoxSavedDraws.Text));
			FireDirtyChanged();
		}

		private void textBoxSkipDraws_TextChanged(object sender, System.EventArgs e)
		{
			bIsDirty |= IProject.SetSkipDraws(SafeConvert.ToInt32(textBoxSkipDraws.Text));
			FireDirtyChanged();
		}

		private void textBoxSkipLog_TextChanged(object sender, System.EventArgs e)
		{
			bIsDirty |= IProject.SetSkipLog(SafeConvert.ToInt32(textBoxSkipLog.Text));
			FireDirtyChanged();
		}

		private void checkBoxSaveRandomDraws_CheckedChanged(object sender, System.EventArgs e)
		{
			// The setter's return value decides whether this toggle counts as a change.
			bIsDirty |= IProject.SetSaveRandomDraws(checkBoxSaveRandomDraws.Checked);
			FireDirtyChanged();

			// The skip factor only applies while draws are saved.
			textBoxSkipDraws.Enabled = checkBoxSaveRandomDraws.Checked;
		}

		private void textBoxTaskWeight_TextChanged(object sender, System.EventArgs e)
		{
			// Converted as a double, because this box allows decimals.
			bIsDirty |= IProject.SetTaskWeight(SafeConvert.ToDouble(textBoxTaskWeight.Text));
			FireDirtyChanged();
		}

		private void checkBoxEstimateNone_CheckedChanged(object sender, System.EventArgs e)
		{
			bIsDirty |= IProject.SetEstimateNone(checkBoxEstimateNone.Checked);
			FireDirtyChanged();
		}

		private void checkBoxUseConstraints_CheckedChanged(object sender, System.EventArgs e)
		{
			// The Edit button follows the checkbox, so constraints can be edited only while they
			// are in use.
			btConstraints.Enabled = checkBoxUseConstraints.Checked;

			bIsDirty |= IProject.SetUseConstraints(checkBoxUseConstraints.Checked);
			FireDirtyChanged();
		}

		private void btConstraints_Click(object sender, System.EventArgs e)
		{
			// The dialog works on the same project instance, so its edits take effect directly in
			// that project.
			FormConstraints fConstraints = new FormConstraints();
			fConstraints.Project = IProject;
			fConstraints.DirtyChanged += new DirtyEventHandler(this.SubForm_DirtyChanged);
			// ShowDialog blocks until the dialog closes. Dirty reports made in the meantime reach
			// SubForm_DirtyChanged.
			fConstraints.ShowDialog();
			fConstraints.Dispose();

			// Also need to update our own summary info.
			UpdateDataSummary(this, System.EventArgs.Empty);
		}

		private void checkBoxRespFilters_CheckedChanged(object sender, System.EventArgs e)
		{
			btRespFilters.Enabled = checkBoxRespFilters.Checked;

			bIsDirty |= IProject.SetUseRespondentFilter(checkBoxRespFilters.Checked);
			FireDirtyChanged();
		}

		private void btRespFilters_Click(object sender, System.EventArgs e)
		{
			FormEditRespFilter fRespFilters = new FormEditRespFilter();
			fRespFilters.Project = IProject;
			fRespFilters.DirtyChanged += new DirtyEventHandler(this.SubForm_DirtyChanged);
			fRespFilters.ShowDialog();
			fRespFilters.Dispose();

			// Also need to update our own summary info.
			UpdateDataSummary(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Shared by the constraints and respondent filter dialogs.
		/// </summary>
		private void SubForm_DirtyChanged(object sender, DirtyEventArgs e)
		{
			// A subform reporting "not dirty" does not clear changes already made here.
			bIsDirty |= e.IsDirty;
			FireDirtyChanged();
		}

		private void timerTaskWeightCheck_Tick(object sender, System.EventArgs e)
		{
			// Queries the project on each tick. This relies on the timer being started only from
			// Load with a project set.
			textBoxTaskWeight.Enabled = IProject.DataInfo.IsConstantSumData();
		}

		#endregion // Event Handlers


		#region Private Functions

		/// <summary>
		/// Used both at load and on restore, so the displayed format is the same in both paths.
		/// </summary>
		private void SetTextBoxString(TextBox box, double dValue)
		{
			// Formats with the current culture, which matches the separator check below.
			box.Text = dValue.ToString();
			// Decimal boxes always show a fraction. For example, 5 becomes "5.0" under a "."
			// separator. This raises TextChanged a second time.
			if (numericTextBoxExtender[box].AllowDecimal && (box.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) == -1))
			{
				// For example, "5" becomes "5" + separator + "0". The value is unchanged; only the
				// text gains a fraction.
				box.Text = box.Text + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0";
			} // if decimals but no separator
		}

		/// <summary>
		/// The text is set before Default, Min and Max are replaced. At that first TextChanged the
		/// extender still holds the designer's ranges.
		/// </summary>
		private void SetTextBoxExtenderProperties(TextBox box, double dValue, double dDefault, double dMin, double dMax)
		{
			SetTextBoxString(box, dValue);
			numericTextBoxExtender[box].Default = dDefault;
			numericTextBoxExtender[box].Min = dMin;
			numericTextBoxExtender[box].Max = dMax;
		}

		private void UpdateIterationSummary(object sender, System.EventArgs e)
		{
			// Skip draws is validated even when saving is off, so an invalid skip factor hides the
			// summary either way. Skip log is not part of the summary.
			bool bValid = numericTextBoxExtender.IsValid(textBoxBurnInIters);
			// The && stops checking at the first invalid box.
			bValid = bValid && numericTextBoxExtender.IsValid(textBoxSavedDraws);
			bValid = bValid && numericTextBoxExtender.IsValid(textBoxSkipDraws);

			if (bValid)
			{
				if (!checkBoxSaveRandomDraws.Checked)
				{
					// Safe to parse directly because IsValid accepted the text.
					int iBurnInIters = Convert.ToInt32(textBoxBurnInIters.Text);
					// With saving off, the skip factor is read for validation but not used in the
					// total.
					int iSaveDraws = Convert.ToInt32(textBoxSavedDraws.Text);

					// Without saving, the total is burn-in plus draws. For example, 10000 + 1000
					// gives 11000.
					lblIterSummary.Text = String.Format(strIterationSummary,
						iBurnInIters, iSaveDraws, iSaveDraws + iBurnInIters);
				}
				else
				{
					int iBurnInIters = Convert.ToInt32(textBoxBurnInIters.Text);
					int iSaveDraws = Convert.ToInt32(textBoxSavedDraws.Text);
					// With saving on, each kept draw costs skip iterations. For example, 1000
					// draws with skip 10 give 10000.
					int iSkipDraws = Convert.ToInt32(textBoxSkipDraws.Text);

					// With saving, each kept draw costs "skip" iterations. For example, burn-in
					// 10000, 1000 draws and skip 10 give 10000 more iterations and a total of
					// 20000.
					lblIterSummary.Text = String.Format(strSaveDrawsIterationSummary,
						iBurnInIters, iSaveDraws * iSkipDraws, iSkipDraws, iSaveDraws * iSkipDraws + iBurnInIters);
				}
			} // if valid
			else
			{
				// The label keeps this text until all three boxes are valid again.
				lblIterSummary.Text = strSummaryError;
			} // if invalid
		} // UpdateIterationSummary

		private void UpdateDataSummary(object sender, System.EventArgs e)
		{
			// Unchecked options count as zero even if constraints or filters exist in the project.
			int iConsCount = checkBoxUseConstraints.Checked ? IProject.ConstraintInfo.GetConstraintCount() : 0;
			// Unlike the iteration summary, this one reads counts from the project rather than
			// from text boxes.
			int iRespFiltCount = checkBoxRespFilters.Checked ? IProject.RespondentFilterInfo.FilterCount : 0;

			lblDataSummary.Text = String.Format(strDataSummary, iConsCount, iRespFiltCount);
		} // UpdateDataSummary

        /// <summary>
        /// This is the single place the event is raised. Every setter handler and the subform
        /// handler funnel through here.
        /// </summary>
        private void FireDirtyChanged()
		{
			// Checked first, because invoking a null delegate would throw.
			if (hDirtyChanged != null)
			{
				// Sends the cumulative state, not whether this particular change altered anything.
				hDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		#endregion // Private Functions
    }
}
