/*
 * Builds the About dialog in code. It fills the three user-ID boxes from the registration held
 * when the form is made. Register or Import hands the entry to that registration and then refills
 * the boxes from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CBCHBWin.CBCHBCommon;

namespace CBCHBWin
{
	/// <summary>
	/// Shows the program's version and the registered user ID, and takes a new user ID, typed or
	/// from a file, which the user-ID verifier checks.
	/// </summary>
	public class FormAbout : Form
	{
		private IUserID userID = new CBCHBv4UserID();
		private TextBox textBoxLine1 = new TextBox();
		private TextBox textBoxLine2 = new TextBox();
		private TextBox textBoxSerial = new TextBox();

		public FormAbout()
		{
			Text = "About CBC/HB / User ID";
			ClientSize = new Size(420, 250);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			Label lblProduct = new Label { Bounds = new Rectangle(12, 12, 396, 20), Font = new Font(Font, FontStyle.Bold), Text = "CBC/HB" };
			Label lblVersion = new Label { Bounds = new Rectangle(12, 34, 396, 20), Text = "Version " + Application.ProductVersion };
			Label lblUserID = new Label { Bounds = new Rectangle(12, 64, 396, 20), Text = "User ID" };
			int y = 86;
			// Each tuple holds a row's caption, its box and the box's starting text.
			foreach (var field in new[] { Tuple.Create("Name", textBoxLine1, userID.Line1), Tuple.Create("Company", textBoxLine2, userID.Line2), Tuple.Create("Serial", textBoxSerial, userID.Serial) })
			{
				Controls.Add(new Label { Bounds = new Rectangle(12, y + 3, 80, 20), Text = field.Item1 });
				field.Item2.Bounds = new Rectangle(96, y, 312, 20);
				field.Item2.Text = field.Item3;
				Controls.Add(field.Item2);
				// Rows sit 26 pixels apart, at y 86, 112 and 138.
				y += 26;
			}
			Button btRegister = new Button { Bounds = new Rectangle(12, 212, 110, 26), Text = "Register" };
			Button btImport = new Button { Bounds = new Rectangle(128, 212, 110, 26), Text = "Import..." };
			Button btOK = new Button { Bounds = new Rectangle(328, 212, 80, 26), Text = "OK", DialogResult = DialogResult.OK };
			btRegister.Click += btRegister_Click;
			btImport.Click += btImport_Click;
			Controls.AddRange(new Control[] { lblProduct, lblVersion, lblUserID, btRegister, btImport, btOK });
			// OK is both accept and cancel button, so Enter and Esc close the dialog the same way.
			AcceptButton = CancelButton = btOK;
		}

		private void btRegister_Click(object sender, EventArgs e)
		{
			ShowResult(userID.SetUserIdInfo(textBoxLine1.Text, textBoxLine2.Text, textBoxSerial.Text));
		}

		private void btImport_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog { Filter = "User ID files (*.userid;*.txt)|*.userid;*.txt|All files (*.*)|*.*", Title = "Import User ID" };
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;
			try
			{
				// Reading the chosen file can throw; its message is shown instead of a result.
				ShowResult(userID.ImportFromFile(dlg.FileName));
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Import User ID", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void ShowResult(bool bAccepted)
		{
			if (bAccepted)
				MessageBox.Show(this, "The user ID was registered.", "User ID", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show(this, "The user ID is not valid.", "User ID", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			// The boxes are refilled from the registration after either outcome, so a refused
			// entry is replaced by what is held.
			textBoxLine1.Text = userID.Line1;
			textBoxLine2.Text = userID.Line2;
			textBoxSerial.Text = userID.Serial;
		}
	}
}
