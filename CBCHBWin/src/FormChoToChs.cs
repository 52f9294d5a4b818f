/*
 * Converts a .cho file to a .chs file through a temporary file. It reads respondents one at a time
 * from the chosen file and writes each to a temporary file. The result is copied beside the source
 * under the same name with the .chs extension, and the temporary file is removed afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Data.CBC;

namespace CBCHBWin
{
	/// <summary>
	/// Converts a .cho file to a .chs file of the same name: each chosen concept gets the whole
	/// amount of its task.
	/// </summary>
	public class FormChoToChs : Form
	{
		private TextBox textBoxCho = new TextBox();
		private Button btConvert = new Button { Text = "Convert" };
		/// <summary>
		/// Only used as the browse dialog's starting folder.
		/// </summary>
		private string strProjectFolder = string.Empty;

		public FormChoToChs()
		{
			Text = "Convert CHO to CHS";
			ClientSize = new Size(460, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Controls.Add(new Label { Bounds = new Rectangle(12, 12, 436, 18), Text = "Choice data file (*.cho)" });
			textBoxCho.Bounds = new Rectangle(12, 34, 350, 20);
			// Convert is enabled only while the text names an existing file.
			textBoxCho.TextChanged += (s, e) => btConvert.Enabled = File.Exists(textBoxCho.Text);
			Button btBrowse = new Button { Bounds = new Rectangle(368, 32, 80, 24), Text = "Browse..." };
			btBrowse.Click += btBrowse_Click;
			btConvert.Bounds = new Rectangle(282, 74, 80, 26);
			btConvert.Enabled = false;
			btConvert.Click += btConvert_Click;
			Button btClose = new Button { Bounds = new Rectangle(368, 74, 80, 26), Text = "Close", DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { textBoxCho, btBrowse, btConvert, btClose });
			CancelButton = btClose;
		}

		public string ProjectFolder
		{
			set { strProjectFolder = value; }
		}

		private void btBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog { Filter = LegacyChoiceFileReader.ChoFileFilter, InitialDirectory = strProjectFolder, RestoreDirectory = true };
			if (dlg.ShowDialog(this) == DialogResult.OK)
				textBoxCho.Text = dlg.FileName;
		}

		private void btConvert_Click(object sender, EventArgs e)
		{
			// Keeps the folder and name of the source and changes only its extension to the
			// writer's.
			string strChs = Path.ChangeExtension(textBoxCho.Text, LegacyChoiceFileWriter.ChsFileExtension);
			// Written aside first, so a refused conversion leaves no file and keeps one already there.
			string strTemp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + LegacyChoiceFileWriter.ChsFileExtension);
			try
			{
				int iRespondents = 0;
				// Both files are closed at the end of the using blocks, before the copy reads the
				// finished temporary file.
				using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.OpenFile(textBoxCho.Text))
				using (LegacyChoiceFileWriter writer = LegacyChoiceFileWriter.Create(strTemp))
				{
					CBCRespondent resp;
					while (reader.ReadNextRespondent(out resp))
					{
						writer.AddRespondent(resp);
						iRespondents++;
					}
				}
				// Overwrite is on, so an existing .chs is replaced only once the whole file was
				// written.
				File.Copy(strTemp, strChs, true);
				MessageBox.Show(this, string.Format("The file '{0}' was written with {1} respondent(s).", strChs, iRespondents), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, string.Format("The file could not be converted.  {0}", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			finally
			{
				// Runs after success or failure; File.Delete does not throw when the file is
				// absent.
				File.Delete(strTemp);
			}
		}
	}
}
