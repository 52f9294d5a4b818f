/*
 * Edits the project's prior covariance matrix as plain text and writes it back when OK is clicked.
 * Project must be assigned before the form loads; Load then prints the matrix in right-aligned
 * columns of equal width. Each text change checks that the non-blank lines form a square of
 * parseable numbers and enables or disables OK and Align Matrix to match. OK parses the text into
 * a square double array and gives it to the project. If the project reports a change, DirtyChanged
 * is raised. GetLines and Tokenize ignore blank lines and runs of whitespace everywhere.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using CBCHBWin.CBCHBCommon;
using BRASATEC.Application;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin
{
	public class FormEditPriorCovarianceMatrix : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox richTextBoxMatrix;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.ToolTip toolTipError;
		/// <summary>
		/// Assigned only through Project. While it is null, Load leaves the text box empty.
		/// </summary>
		private CBCHBProject.ICBCHBProject IProject;
		private System.Windows.Forms.Button btReformat;
		private System.Windows.Forms.Label lblLineInfo;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set by every TextChanged, including the fill done in Load. Load clears it afterwards, so
		/// OK without any edit writes nothing.
		/// </summary>
		private bool bTextChanged;

		#region Events

		private DirtyEventHandler dirtyChangedHandler;
		/// <summary>
		/// The add and remove accessors are marked Synchronized, so they lock on the form instance
		/// while changing the handler list.
		/// </summary>
		public event DirtyEventHandler DirtyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				dirtyChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				dirtyChangedHandler -= value;
			}
		}

		#endregion

		#region Public Properties

		public ICBCHBProject Project
		{
			set
			{
				IProject = value;
			}
		}

		#endregion

		#region Form Construction

		public FormEditPriorCovarianceMatrix()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormEditPriorCovarianceMatrix));
			this.richTextBoxMatrix = new System.Windows.Forms.RichTextBox();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.lblDesc = new System.Windows.Forms.Label();
			this.toolTipError = new System.Windows.Forms.ToolTip(this.components);
			this.btReformat = new System.Windows.Forms.Button();
			this.lblLineInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// richTextBoxMatrix
			// 
			this.richTextBoxMatrix.AcceptsTab = true;
			this.richTextBoxMatrix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.richTextBoxMatrix.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextBoxMatrix.Location = new System.Drawing.Point(8, 32);
			this.richTextBoxMatrix.Name = "richTextBoxMatrix";
			this.richTextBoxMatrix.Size = new System.Drawing.Size(576, 284);
			this.richTextBoxMatrix.TabIndex = 3;
			this.richTextBoxMatrix.Text = "";
			this.richTextBoxMatrix.WordWrap = false;
			this.richTextBoxMatrix.TextChanged += new System.EventHandler(this.richTextBoxMatrix_TextChanged);
			this.richTextBoxMatrix.SelectionChanged += new System.EventHandler(this.richTextBoxMatrix_SelectionChanged);
			// 
			// btOK
			// 
			this.btOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(416, 332);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(72, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(496, 332);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			// 
			// lblDesc
			// 
			this.lblDesc.Location = new System.Drawing.Point(8, 4);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(576, 24);
			this.lblDesc.TabIndex = 2;
			this.lblDesc.Text = "Edit your prior covariance matrix here by specifying the matrix as text.";
			// 
			// btReformat
			// 
			this.btReformat.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btReformat.Location = new System.Drawing.Point(12, 332);
			this.btReformat.Name = "btReformat";
			this.btReformat.Size = new System.Drawing.Size(80, 23);
			this.btReformat.TabIndex = 4;
			this.btReformat.Text = "Align Matrix";
			this.btReformat.Click += new System.EventHandler(this.btReformat_Click);
			// 
			// lblLineInfo
			// 
			this.lblLineInfo.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.lblLineInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLineInfo.Location = new System.Drawing.Point(104, 332);
			this.lblLineInfo.Name = "lblLineInfo";
			this.lblLineInfo.Size = new System.Drawing.Size(124, 23);
			this.lblLineInfo.TabIndex = 5;
			this.lblLineInfo.Text = "Line 0: 10 values";
			this.lblLineInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FormEditPriorCovarianceMatrix
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(592, 366);
			this.Controls.Add(this.lblLineInfo);
			this.Controls.Add(this.btReformat);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.richTextBoxMatrix);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(600, 400);
			this.Name = "FormEditPriorCovarianceMatrix";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Prior Covariance Matrix";
			this.Load += new System.EventHandler(this.FormEditPriorCovarianceMatrix_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormEditPriorCovarianceMatrix_KeyUp);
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

		private void FormEditPriorCovarianceMatrix_Load(object sender, System.EventArgs e)
		{
			if (IProject != null)
			{
				richTextBoxMatrix.Text = string.Empty;
				double[,] priorCovarianceMatrix = IProject.PriorCovarianceMatrixInfo.GetPriorCovarianceMatrix();
				if (priorCovarianceMatrix != null)
				{
					StringBuilder sb = new StringBuilder();
					// The field width starts at 10 and grows by one whenever any value in round-trip
					// ("R") format, which keeps every digit, so that OK stores the values unchanged,
					// is not strictly shorter than it, and then the whole text is rebuilt.
					// A value printing as "12345.67891" (11 chars) gives width 12, which keeps at
					// least one leading space between columns.
					int valueSize = 10;
					while (true)
					{
						bool success = true;
						for (int i = 0; i < priorCovarianceMatrix.GetLength(0); i++)
						{
							for (int j = 0; j < priorCovarianceMatrix.GetLength(1); j++)
							{
								if (priorCovarianceMatrix[i,j].ToString("R").Length < valueSize)
								{
									sb.Append(priorCovarianceMatrix[i,j].ToString("R").PadLeft(valueSize));
								}
								else
								{
									// Oops!  Need to start over with a larger field width
									success = false;
									break;
								}
							}

							if (!success)
								break;

							sb.Append("\r\n");
						}

						if (success)
							break;
						else
						{
							valueSize++;
							sb.Remove(0, sb.Length);
						}
					}

					richTextBoxMatrix.Text = sb.ToString();
				}

				// Calling both handlers directly sets the button states and the line label for the
				// loaded text. The flag must be reset after these calls because TextChanged sets
				// it.
				richTextBoxMatrix_TextChanged(this, EventArgs.Empty);
				richTextBoxMatrix_SelectionChanged(this, EventArgs.Empty);
				bTextChanged = false;
			}
		}

		private void richTextBoxMatrix_TextChanged(object sender, System.EventArgs e)
		{
			bTextChanged = true;
			// Square means every non-blank line has as many tokens as there are non-blank lines.
			// Three lines of "1 2 3" pass, but a two-token line fails. A parse error disables both
			// buttons, while a non-square matrix disables only OK.
			int lineCount = GetLineCount();
			if (lineCount > 0)
			{
				bool success = true;
				bool parseSuccess = true;

				foreach (string line in GetLines())
				{
					string[] tokens = Tokenize(line);
					if (tokens.Length != lineCount)
					{
						success = false;
						toolTipError.SetToolTip(richTextBoxMatrix, "The current matrix is not square.");
						break;
					}

					foreach (string token in tokens)
					{
						try
						{
							// Double.Parse follows the current culture, so the decimal separator
							// it accepts depends on the machine's settings.
							Double.Parse(token);
						}
						catch
						{
							success = false;
							parseSuccess = false;
							toolTipError.SetToolTip(richTextBoxMatrix, string.Format("The value '{0}' is invalid.", token));
							break;
						}
					}

					if (!success)
						break;
				}

				btOK.Enabled = success;
				btReformat.Enabled = parseSuccess;

				if (success)
					toolTipError.SetToolTip(richTextBoxMatrix, string.Empty);
			}
			else
			{
				// With no non-blank lines OK stays enabled, and OK then stores a 0x0 matrix.
				btOK.Enabled = true;
				btReformat.Enabled = false;
				toolTipError.SetToolTip(richTextBoxMatrix, string.Empty);
			}
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			if (!bTextChanged)
				return;

			bool bDirty = false;
			string[] lines = GetLines();
			int size = lines.Length;
			double[,] matrix = new double[size, size];
			for (int i = 0; i < size; i++)
			{
				string[] tokens = Tokenize(lines[i]);
				for (int j = 0; j < size; j++)
				{
					matrix[i, j] = Convert.ToDouble(tokens[j]);
				}
			}

			// The bool that SetPriorCovarianceMatrix returns is what decides whether DirtyChanged
			// fires.
			bDirty |= IProject.PriorCovarianceMatrixInfo.SetPriorCovarianceMatrix(matrix);

			if (bDirty && dirtyChangedHandler != null)
			{
				dirtyChangedHandler(this, DirtyEventArgs.Dirty);
			}
		}

		private void richTextBoxMatrix_SelectionChanged(object sender, System.EventArgs e)
		{
			int selStart = richTextBoxMatrix.SelectionStart;
			string str = richTextBoxMatrix.Text.Substring(0, selStart);
			int line = str.Length - str.Replace("\n", "").Length;
			int values = 0;
			// When the caret is past the last non-blank line, the label reports 0 values.
			if (line < GetLineCount())
			{
				values = Tokenize(GetLines()[line]).Length;
			}

			lblLineInfo.Text = string.Format("Line {0}: {1} values", line + 1, values);
		}

		private void btReformat_Click(object sender, System.EventArgs e)
		{
			// Blank lines are dropped and every row ends in "\r\n". Width starts at 10 and each
			// pass restarts from an empty builder.
			int valueSize = 10;
			int lineCount = GetLineCount();
			string[] lines = GetLines();
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				bool success = true;
				for (int lineNumber = 0; lineNumber < lineCount; lineNumber++)
				{
					string[] tokens = Tokenize(lines[lineNumber]);
					foreach (string token in tokens)
					{
						try
						{
							double value = Convert.ToDouble(token);
							// Same width rule as on load. Tokens that fail to convert are kept as
							// typed, after a space, and never force a wider field.
							if (value.ToString("R").Length < valueSize)
							{
								sb.Append(value.ToString("R").PadLeft(valueSize));
							}
							else
							{
								// Oops!  Need to start over with a larger field width
								success = false;
								break;
							}
						}
						catch
						{
							string sText = " " + token;
							sb.Append(sText.PadLeft(valueSize));
						}
					}

					if (!success)
						break;

					sb.Append("\r\n");
				}

				if (success)
					break;
				else
				{
					valueSize++;
					sb.Remove(0, sb.Length);
				}
			}

			richTextBoxMatrix.Text = sb.ToString();
			// Setting Text above already raised TextChanged, which revalidated the matrix and set
			// bTextChanged. As a result OK saves the aligned text even if no number changed.
			richTextBoxMatrix_SelectionChanged(this, EventArgs.Empty);
		}

		int GetLineCount()
		{
			int count = 0;
			foreach (string s in richTextBoxMatrix.Lines)
			{
				if (s.Trim().Length > 0)
					count++;
			}

			return count;
		}

		string[] GetLines()
		{
			// The array is sized by a separate counting pass, so both passes must use the same
			// Trim test.
			string[] lines = new string[GetLineCount()];
			int iLine = 0;
			foreach (string line in richTextBoxMatrix.Lines)
			{
				if (line.Trim().Length > 0)
					lines[iLine++] = line;
			}

			return lines;
		}

		string[] Tokenize(string str)
		{
			int count = 0;
			// Split() with no arguments splits on whitespace and yields empty strings between
			// adjacent separators. Those are skipped, so "  1.5  -2 " gives {"1.5", "-2"}.
			foreach (string token in str.Split())
			{
				if (token.Trim().Length > 0)
					count++;
			}

			string[] tokens = new string[count];
			int iToken = 0;
			foreach (string token in str.Split())
			{
				if (token.Trim().Length > 0)
					tokens[iToken++] = token;
			}

			return tokens;
		}

		private void FormEditPriorCovarianceMatrix_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				// Here the form itself is passed to ShowHelpTopic, not a topic name.
				CBCHBApplication.ShowHelpTopic(this);
				e.Handled = true;
			}
		}

	}
}
