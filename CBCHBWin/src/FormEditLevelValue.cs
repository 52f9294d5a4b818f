/*
 * A small fixed-size dialog for entering one number. The caller sets LevelValue, shows the form
 * modally and reads LevelValue back after the OK or Cancel button sets the DialogResult. The text
 * box is set up through a numeric extender that allows decimals, negatives and the full double
 * range, with 0 as its default. F1 opens a help topic.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CBCHBWin.CBCHBCommon;

namespace CBCHBWin
{
	public class FormEditLevelValue : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.TextBox textBoxValue;
		private CBCHBWin.CBCHBCommon.NumericTextBoxExtender numericTextBoxExtender;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Nothing is cached: the getter converts the box's current text with SafeConvert on every
		/// read, and the setter writes value.ToString(), which uses the current culture's format.
		/// </summary>
		public double LevelValue
		{
			get
			{
				return SafeConvert.ToDouble(textBoxValue.Text);
			}

			set
			{
				textBoxValue.Text = value.ToString();
			}
		}

		public FormEditLevelValue()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.textBoxValue = new System.Windows.Forms.TextBox();
			this.numericTextBoxExtender = new CBCHBWin.CBCHBCommon.NumericTextBoxExtender(this.components);
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(8, 40);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(56, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(72, 40);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(56, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			// 
			// textBoxValue
			// 
			this.numericTextBoxExtender.SetAllowDecimal(this.textBoxValue, true);
			this.numericTextBoxExtender.SetAllowNegative(this.textBoxValue, true);
			this.numericTextBoxExtender.SetDefault(this.textBoxValue, 0);
			this.numericTextBoxExtender.SetEnabled(this.textBoxValue, true);
			this.numericTextBoxExtender.SetErrorColor(this.textBoxValue, System.Drawing.Color.Red);
			this.textBoxValue.Location = new System.Drawing.Point(8, 8);
			this.numericTextBoxExtender.SetMax(this.textBoxValue, 1.7976931348623157E+308);
			this.numericTextBoxExtender.SetMin(this.textBoxValue, -1.7976931348623157E+308);
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Size = new System.Drawing.Size(120, 20);
			this.textBoxValue.TabIndex = 2;
			this.textBoxValue.Text = "";
			this.textBoxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxValue.WordWrap = false;
			// 
			// FormEditLevelValue
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(138, 72);
			this.Controls.Add(this.textBoxValue);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormEditLevelValue";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Level Value";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormEditLevelValue_KeyUp);
			this.ResumeLayout(false);

		}
		#endregion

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

		private void FormEditLevelValue_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The form sees this key even when the text box has focus because KeyPreview is set in
			// InitializeComponent. Marking it handled stops further processing of the key.
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("tabPageAttributes");
				e.Handled = true;
			}
		}
	}
}
