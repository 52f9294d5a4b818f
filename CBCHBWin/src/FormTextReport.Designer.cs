using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin
{
	/// <summary>
	/// Summary description for FormTextReport.
	/// </summary>
	public class FormTextReport : System.Windows.Forms.Form
	{
		#region Constructor...

		/// <summary>
		/// Constructor.
		/// </summary>
		public FormTextReport()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

		#region Controls...

		private System.Windows.Forms.RichTextBox richTextBoxDataFile;
		private System.Windows.Forms.Button btClose;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormTextReport));
			this.richTextBoxDataFile = new System.Windows.Forms.RichTextBox();
			this.btClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// richTextBoxDataFile
			// 
			this.richTextBoxDataFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.richTextBoxDataFile.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextBoxDataFile.Location = new System.Drawing.Point(0, 0);
			this.richTextBoxDataFile.Name = "richTextBoxDataFile";
			this.richTextBoxDataFile.ReadOnly = true;
			this.richTextBoxDataFile.Size = new System.Drawing.Size(592, 328);
			this.richTextBoxDataFile.TabIndex = 1;
			this.richTextBoxDataFile.Text = "";
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btClose.Location = new System.Drawing.Point(508, 336);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(72, 23);
			this.btClose.TabIndex = 0;
			this.btClose.Text = "Close";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// FormTextReport
			// 
			this.AcceptButton = this.btClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btClose;
			this.ClientSize = new System.Drawing.Size(592, 366);
			this.Controls.Add(this.btClose);
			this.Controls.Add(this.richTextBoxDataFile);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTextReport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Text Report";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormTextReport_KeyUp);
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
		/// Set the text of the title bar.
		/// </summary>
		public string Title
		{
			set
			{
				this.Text = value.Trim();
			}
		}

		/// <summary>
		/// Set the text report.
		/// </summary>
		public string TextReport
		{
			set
			{
				richTextBoxDataFile.Text = value.Trim();
			}
		}

		/// <summary>
		/// Sets the font of the text.
		/// </summary>
		public Font DataFont
		{
			set
			{
				richTextBoxDataFile.Font = value;
			}
		}

		#endregion

		#region Action methods...

		private void btClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void FormTextReport_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//display help if user says
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("Introduction");
				e.Handled = true;
			}
		}
		#endregion
	}
}
