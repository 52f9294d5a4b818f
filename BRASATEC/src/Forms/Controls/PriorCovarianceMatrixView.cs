/*
 * Shows the square matrix that an IPriorCovarianceMatrixInfo returns as a grid with 1-based
 * headers, and its size in an up-down box. Changing the size calls SetNumVariables, and ending a
 * cell edit writes the whole matrix back with SetPriorCovarianceMatrix. Both then rebuild the grid
 * from info through RefreshDisplay. While RefreshDisplay runs, bLoading stops the size box's event
 * from writing back the size it is only showing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BRASATEC.Data.HierarchicalBayes;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// Edits a square matrix in a grid: the number of variables, then each value. A symmetric
	/// matrix mirrors each edit across the diagonal. Every edit is written back at once.
	/// </summary>
	public class PriorCovarianceMatrixView : UserControl
	{
		private Label lblTitle = new Label();
		private Label lblVariables = new Label();
		private NumericUpDown numVariables = new NumericUpDown();
		private DataGridView grid = new DataGridView();
		private IPriorCovarianceMatrixInfo info;
		private bool bLoading;

		public PriorCovarianceMatrixView()
		{
			lblTitle.Bounds = new Rectangle(3, 3, 300, 18);
			lblVariables.Bounds = new Rectangle(3, 27, 90, 20);
			lblVariables.TextAlign = ContentAlignment.MiddleLeft;
			numVariables.Bounds = new Rectangle(96, 27, 60, 20);
			numVariables.Maximum = 1000;
			numVariables.ValueChanged += numVariables_ValueChanged;
			grid.Bounds = new Rectangle(3, 52, Width - 6, Height - 55);
			grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.AllowUserToResizeRows = false;
			grid.RowHeadersWidth = 50;
			grid.CellEndEdit += grid_CellEndEdit;
			Controls.AddRange(new Control[] { lblTitle, lblVariables, numVariables, grid });
			VariableText = "Variables";
		}

		public bool IsSymmetric { get; set; }

		public string VariableText { get { return lblVariables.Text; } set { lblVariables.Text = value; } }

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text { get { return lblTitle.Text; } set { lblTitle.Text = value; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IPriorCovarianceMatrixInfo PriorCovarianceMatrixInfo
		{
			// RefreshDisplay reads info at once, so the value set here must not be null.
			set { info = value; RefreshDisplay(); }
		}

		public void RefreshDisplay()
		{
			bLoading = true;
			// A null matrix shows as zero variables and an empty grid.
			double[,] matrix = info.GetPriorCovarianceMatrix() ?? new double[0, 0];
			int n = matrix.GetLength(0);
			numVariables.Value = n;
			grid.Columns.Clear();
			for (int j = 0; j < n; j++)
				grid.Columns.Add("c" + j, (j + 1).ToString());
			for (int i = 0; i < n; i++)
			{
				grid.Rows.Add();
				grid.Rows[i].HeaderCell.Value = (i + 1).ToString();
				for (int j = 0; j < n; j++)
					grid[j, i].Value = matrix[i, j].ToString(CultureInfo.CurrentCulture);
			}
			bLoading = false;
		}

		private void numVariables_ValueChanged(object sender, EventArgs e)
		{
			if (bLoading || info == null)
				return;
			info.SetNumVariables((int)numVariables.Value);
			RefreshDisplay();
		}

		private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			double[,] matrix = info.GetPriorCovarianceMatrix();
			double dValue;
			// Text that does not parse changes nothing, and the refresh below puts the stored
			// value back into the cell.
			if (double.TryParse(Convert.ToString(grid[e.ColumnIndex, e.RowIndex].Value), NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
			{
				matrix[e.RowIndex, e.ColumnIndex] = dValue;
				if (IsSymmetric)
					matrix[e.ColumnIndex, e.RowIndex] = dValue;
				info.SetPriorCovarianceMatrix(matrix);
			}
			RefreshDisplay();
		}
	}
}
