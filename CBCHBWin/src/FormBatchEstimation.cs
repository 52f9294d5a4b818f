/*
 * Lets the user build a list of project files and estimate each one in turn, showing a per-row
 * result. Add appends rows marked Ready, and Estimate walks the rows on the UI thread, passing
 * this form to each estimation as its status and progress sink. iCurrentRunningItem links the two:
 * it is set to the row before each estimation starts and reset to -1 after the loop, and the
 * callbacks write their messages only into that row's Status cell. The Add, Remove and Estimate
 * buttons are disabled while the loop runs and enabled again when it finishes.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using CBCHBWin.CBCHBCommon;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin
{
	/// <summary>
	/// Acts as both the status and the progress sink for estimation, so each file's messages appear
	/// in its own Status cell.
	/// </summary>
	public class FormBatchEstimation : System.Windows.Forms.Form, IStatus, IProgressMeter
	{
		//////////////////// Controls		

		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Button btExecute;
		private System.Windows.Forms.ListView listViewBatch;
		private System.Windows.Forms.ColumnHeader columnHeaderFile;
		private System.Windows.Forms.ColumnHeader columnHeaderStatus;
		private System.ComponentModel.Container components;
		
		//////////////////// Members

		private ApplicationSettings oAppSettings;
		/// <summary>
		/// Row being estimated. It is -1 outside a run, so that status callbacks then leave the
		/// list untouched.
		/// </summary>
		private int iCurrentRunningItem = -1;

		//////////////////// Code
		
		public FormBatchEstimation(ApplicationSettings oAppSettings)
		{
			InitializeComponent();
			// Supplies the starting folder for browsing and is handed to every estimation run.
			this.oAppSettings = oAppSettings;
		}

		private void InitializeComponent()
		{
			this.btClose = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.btExecute = new System.Windows.Forms.Button();
			this.listViewBatch = new System.Windows.Forms.ListView();
			this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.Location = new System.Drawing.Point(694, 532);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(72, 23);
			this.btClose.TabIndex = 0;
			this.btClose.Text = "Close";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// btAdd
			// 
			this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btAdd.Location = new System.Drawing.Point(8, 532);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(64, 23);
			this.btAdd.TabIndex = 1;
			this.btAdd.Text = "Add...";
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btRemove
			// 
			this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btRemove.Location = new System.Drawing.Point(80, 532);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(64, 23);
			this.btRemove.TabIndex = 2;
			this.btRemove.Text = "Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// btExecute
			// 
			this.btExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btExecute.Location = new System.Drawing.Point(152, 532);
			this.btExecute.Name = "btExecute";
			this.btExecute.Size = new System.Drawing.Size(64, 23);
			this.btExecute.TabIndex = 3;
			this.btExecute.Text = "Estimate";
			this.btExecute.Click += new System.EventHandler(this.btExecute_Click);
			// 
			// listViewBatch
			// 
			this.listViewBatch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewBatch.AutoArrange = false;
			this.listViewBatch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeaderFile,
																							this.columnHeaderStatus});
			this.listViewBatch.FullRowSelect = true;
			this.listViewBatch.LabelWrap = false;
			this.listViewBatch.Location = new System.Drawing.Point(8, 8);
			this.listViewBatch.MultiSelect = false;
			this.listViewBatch.Name = "listViewBatch";
			this.listViewBatch.Size = new System.Drawing.Size(766, 516);
			this.listViewBatch.TabIndex = 4;
			this.listViewBatch.UseCompatibleStateImageBehavior = false;
			this.listViewBatch.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderFile
			// 
			this.columnHeaderFile.Text = "Project";
			this.columnHeaderFile.Width = 500;
			// 
			// columnHeaderStatus
			// 
			this.columnHeaderStatus.Text = "Status";
			this.columnHeaderStatus.Width = 250;
			// 
			// FormBatchEstimation
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 564);
			this.Controls.Add(this.listViewBatch);
			this.Controls.Add(this.btExecute);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.btClose);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormBatchEstimation";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Batch Estimation";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormBatchEstimation_KeyUp);
			this.ResumeLayout(false);

		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void btAdd_Click(object sender, System.EventArgs e)
		{
			// Browse for the Project we want to open
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = CBCHBProject.CBCHBProject.ProjectFilter;
			fileDialog.CheckFileExists = true;
			fileDialog.AddExtension = true;
			fileDialog.DefaultExt = "cbchb";
			fileDialog.InitialDirectory = oAppSettings.ProjectFolder;
			fileDialog.RestoreDirectory = true;
			fileDialog.Title = "Browse to the location of the project(s)";
			// With Multiselect on, one confirmation can add several projects, each as its own row
			// in the order FileNames returns them.
			fileDialog.Multiselect = true;

			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				foreach (String strProjectPath in fileDialog.FileNames)
				{
					// Every file starts as Ready. The same path can be added more than once, and
					// each copy is estimated.
					ListViewItem oItem = new ListViewItem(new string[] { strProjectPath, "Ready" });
					this.listViewBatch.Items.Add(oItem);
				}
			}
			// Disposed here whichever button closed the dialog, since nothing keeps a reference to
			// it afterwards.
			fileDialog.Dispose();
		}

		private void btRemove_Click(object sender, System.EventArgs e)
		{
			if (listViewBatch.SelectedIndices.Count > 0)
			{
				if (MessageBox.Show("Are you sure you want to remove the selected Project from the list?", "Remove Project", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// MultiSelect is off, so the first selected index is the only one.
					listViewBatch.Items.RemoveAt(listViewBatch.SelectedIndices[0]);
				}
			}
			else
			{
				CMessageBeep.Beep();
			}
		}

		private void btExecute_Click(object sender, System.EventArgs e)
		{
			if (listViewBatch.Items.Count > 0)
			{
				Cursor = Cursors.WaitCursor;
				// The list stays as it is while the batch runs, as the DoEvents calls in the
				// callbacks below would let these buttons work.
				btAdd.Enabled = btRemove.Enabled = btExecute.Enabled = false;
				
				// Runs on the UI thread. The window repaints only through the DoEvents calls in
				// the callbacks below.
				for (int i=0; i<listViewBatch.Items.Count; i++)
				{
					listViewBatch.Items[i].SubItems[1].Text = "Running";
					iCurrentRunningItem = i;
					
					Cursor = Cursors.WaitCursor;
					// Each project gets new lock and license objects; a false result marks the row
					// as failed, and the next row still runs.
					bool bResult = CBCHBProject.CBCHBProject.EstimateProject(listViewBatch.Items[i].SubItems[0].Text, new CBCHBWin.CBCHBProjectLock(), new UserIDLicense(new CBCHBWin.CBCHBv4UserID()), oAppSettings, this);
					if (bResult)
					{
						listViewBatch.Items[i].SubItems[1].Text = "Success";
					}
					else
					{
						// The Status cell still holds the last message the estimation sent, so the
						// failure shows as "Failed (last message)".
						listViewBatch.Items[i].SubItems[1].Text = string.Format("Failed ({0})", listViewBatch.Items[i].SubItems[1].Text);
					}
				}

				// Reset so later callbacks cannot overwrite a finished row's result.
				iCurrentRunningItem = -1;
				btAdd.Enabled = btRemove.Enabled = btExecute.Enabled = true;
				Cursor = Cursors.Default;
			}
			else
			{
				CMessageBeep.Beep();
			}
		}

		private void btClose_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult is what closes the form when it was shown with ShowDialog, and
			// the caller gets OK back.
			this.DialogResult = DialogResult.OK;
		}
		
		private void FormBatchEstimation_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				// KeyPreview is on, so F1 reaches this handler even when the list has focus.
				CBCHBApplication.ShowHelpTopic("Introduction");
				e.Handled = true;
			}
		}
		
        #region IStatus Members

        /// <summary>
        /// The message text is ignored; only SetMessage and the message overloads of SetPosition
        /// and IncrementPosition change the Status cell.
        /// </summary>
        public void SetDefaultMessage(string strMsg)
        {
            // These callbacks only pump messages, so the window keeps repainting during a long
            // estimation.
            Application.DoEvents();
        }

        /// <summary>
        /// Whatever this writes last is what the Failed text in btExecute_Click wraps. For example,
        /// a final message "Reading data" turns into "Failed (Reading data)".
        /// </summary>
        public void SetMessage(string strMsg)
        {
            if (iCurrentRunningItem != -1)
            {
                listViewBatch.Items[iCurrentRunningItem].SubItems[1].Text = strMsg;
            }

            Application.DoEvents();
        }

        public void RestoreDefaultMessage()
        {
            Application.DoEvents();
        }

        #endregion

        #region IProgressMeter Members

        public void Begin()
        {
            Application.DoEvents();
        }

        public void End()
        {
            Application.DoEvents();
        }

        public void EnableVisualProgress(bool bEnable)
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Returns true whatever bEnable is, and does not record the setting.
        /// </summary>
        public bool EnableCancel(bool bEnable)
        {
            Application.DoEvents();
            return true;
        }

        public void SetParameters(int iMin, int iMax)
        {
            // The range is ignored because this sink draws no progress bar; the same holds for the
            // overload with an increment.
            Application.DoEvents();
        }

        public void SetParameters(int iMin, int iMax, int iIncrement)
        {
            Application.DoEvents();
        }

        public void SetPosition(int iPosition)
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Only the message is used; the position value is dropped. Outside a run, when
        /// iCurrentRunningItem is -1, the call only pumps messages.
        /// </summary>
        public void SetPosition(int iPosition, string strMsg)
        {
            if (iCurrentRunningItem != -1)
            {
                listViewBatch.Items[iCurrentRunningItem].SubItems[1].Text = strMsg;
            }

            Application.DoEvents();
        }

        public void IncrementPosition()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Writes into the same Status cell as SetMessage, so the latest of these calls decides
        /// what a failed row shows.
        /// </summary>
        public void IncrementPosition(string strMsg)
        {
            if (iCurrentRunningItem != -1)
            {
                listViewBatch.Items[iCurrentRunningItem].SubItems[1].Text = strMsg;
            }

            Application.DoEvents();
        }

        public bool CheckForCancel()
        {
            // Always false, so a running batch cannot be cancelled from here.
            return false;
        }

        #endregion
    }
}
