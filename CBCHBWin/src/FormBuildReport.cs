/*
 * Builds the build-report dialog in code. The caller sets the report text, its font and whether
 * Continue shows, then reads the dialog result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CBCHBWin
{
	/// <summary>
	/// Shows the build report before estimation. Continue returns OK; Cancel, the only button when
	/// the build cannot continue, returns Cancel.
	/// </summary>
	public class FormBuildReport : Form
	{
		private RichTextBox richTextBoxReport = new RichTextBox();
		private Button btContinue = new Button();
		private Button btCancel = new Button();

		public FormBuildReport()
		{
			Text = "Build Report";
			ClientSize = new Size(600, 420);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			ShowInTaskbar = false;
			richTextBoxReport.Bounds = new Rectangle(8, 8, 584, 370);
			// Anchored on all sides, the report grows with the window while the buttons stay
			// bottom-right.
			richTextBoxReport.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			richTextBoxReport.ReadOnly = true;
			// Without wrapping, long report lines stay whole and scroll sideways.
			richTextBoxReport.WordWrap = false;
			btContinue.Bounds = new Rectangle(424, 386, 80, 26);
			btContinue.Text = "Continue";
			btContinue.DialogResult = DialogResult.OK;
			btCancel.Bounds = new Rectangle(512, 386, 80, 26);
			btCancel.Text = "Cancel";
			btCancel.DialogResult = DialogResult.Cancel;
			foreach (Button bt in new[] { btContinue, btCancel })
				bt.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { richTextBoxReport, btContinue, btCancel });
			AcceptButton = btContinue;
			CancelButton = btCancel;
		}

		public string BuildReport { set { richTextBoxReport.Text = value; } }
		/// <summary>
		/// When false, Continue is hidden and Cancel is left as the only way out.
		/// </summary>
		public bool AllowContinue { set { btContinue.Visible = value; } }
		public Font DataFont { set { richTextBoxReport.Font = value; } }
	}
}
