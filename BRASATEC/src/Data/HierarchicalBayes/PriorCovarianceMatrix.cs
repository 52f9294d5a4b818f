using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data.HierarchicalBayes
{
	/// <summary>
	/// A square prior covariance matrix, one row and column per estimated parameter. It is held as
	/// rows so that it can be written to a project file.
	/// </summary>
	public class PriorCovarianceMatrix : DirtyEventSource, IPriorCovarianceMatrixInfo, ISupportErrorQueries
	{
		public bool Enabled { get; set; }
		public double[][] Matrix { get; set; }

		[XmlIgnore]
		public int NumVariables { get { return Matrix == null ? 0 : Matrix.Length; } }
		public double this[int iRow, int iColumn] { get { return Matrix[iRow][iColumn]; } }

		public int GetNumVariables()
		{
			return NumVariables;
		}

		/// <summary>
		/// Keeps the values that still fit; new cells are 0.
		/// </summary>
		public bool SetNumVariables(int iNumVariables)
		{
			if (iNumVariables != NumVariables)
			{
				double[][] matrix = new double[iNumVariables][];
				for (int i = 0; i < iNumVariables; i++)
				{
					matrix[i] = new double[iNumVariables];
					for (int j = 0; j < iNumVariables; j++)
						if (i < NumVariables && j < NumVariables)
							matrix[i][j] = Matrix[i][j];
				}
				Matrix = matrix;
				SetDirty();
			}
			return IsDirty;
		}

		public double[,] GetPriorCovarianceMatrix()
		{
			return MatrixRows.ToMatrix(Matrix ?? new double[0][]);
		}

		public bool SetPriorCovarianceMatrix(double[,] matrix)
		{
			Matrix = MatrixRows.ToRows(matrix, "The prior covariance matrix must be square.");
			SetDirty();
			return IsDirty;
		}

		/// <summary>
		/// The project checks the size against the parameters it estimates.
		/// </summary>
		public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
		{
			return new ErrorQueryList();
		}
	}

	/// <summary>
	/// Square matrices as rows, the form a project file can hold.
	/// </summary>
	internal static class MatrixRows
	{
		public static double[][] ToRows(double[,] matrix, string strNotSquare)
		{
			if (matrix.GetLength(0) != matrix.GetLength(1))
				throw new System.ArgumentException(strNotSquare);
			return Enumerable.Range(0, matrix.GetLength(0)).Select(i => Enumerable.Range(0, matrix.GetLength(1)).Select(j => matrix[i, j]).ToArray()).ToArray();
		}

		public static double[,] ToMatrix(double[][] rows)
		{
			double[,] matrix = new double[rows.Length, rows.Length];
			for (int i = 0; i < rows.Length; i++)
				for (int j = 0; j < rows.Length; j++)
					matrix[i, j] = rows[i][j];
			return matrix;
		}
	}
}
