using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data.HierarchicalBayes
{
	/// <summary>
	/// A demographic variable offered as a covariate; it is variable i of the demographic file.
	/// </summary>
	public class CovariateVariableInfo
	{
		public string Label { get; set; }
		public bool Include { get; set; }
		public CovariateTypes Type { get; set; }
		public int NumCategories { get; set; }

		/// <summary>
		/// A categorical covariate of k categories takes k-1 columns, a continuous one takes one.
		/// </summary>
		[XmlIgnore]
		public int NumCodedColumns { get { return Type == CovariateTypes.Categorical ? NumCategories - 1 : 1; } }
	}

	/// <summary>
	/// The prior of the population means: the default, custom means and variances, or covariates.
	/// </summary>
	public class AlphaMatrix : DirtyEventSource, IAlphaMatrixInfo, ISupportErrorQueries
	{
		private List<CovariateVariableInfo> lstCovariates = new List<CovariateVariableInfo>();

		public AlphaMatrixTypes Type { get; set; }
		public double[] CustomPriorAlphaMeans { get; set; }
		/// <summary>
		/// The custom variances as rows, so that they can be written to a project file.
		/// </summary>
		public double[][] CustomPriorAlphaVariances { get; set; }
		public CovariateVariableInfo[] Covariates { get { return lstCovariates.ToArray(); } set { lstCovariates = new List<CovariateVariableInfo>(value ?? new CovariateVariableInfo[0]); } }

		public AlphaMatrixTypes GetAlphaMatrixType()
		{
			return Type;
		}

		public AlphaMatrixTypes GetAlphaMatrixType(ref AlphaMatrixTypes enumDefault)
		{
			enumDefault = AlphaMatrixTypes.Default;
			return Type;
		}

		public bool SetAlphaMatrixType(AlphaMatrixTypes enumType)
		{
			if (enumType != Type) { Type = enumType; SetDirty(); }
			return IsDirty;
		}

		public double[] GetCustomPriorAlphaMeans()
		{
			return CustomPriorAlphaMeans;
		}

		public bool SetCustomPriorAlphaMeans(double[] means)
		{
			CustomPriorAlphaMeans = means;
			SetDirty();
			return IsDirty;
		}

		public double[,] GetCustomPriorAlphaVariances()
		{
			return CustomPriorAlphaVariances == null ? null : MatrixRows.ToMatrix(CustomPriorAlphaVariances);
		}

		public bool SetCustomPriorAlphaVariances(double[,] variances)
		{
			CustomPriorAlphaVariances = MatrixRows.ToRows(variances, "The custom prior alpha variances must be a square matrix.");
			SetDirty();
			return IsDirty;
		}

		/// <summary>
		/// The number of covariates selected for estimation.
		/// </summary>
		[XmlIgnore]
		public int NumCovariates { get { return lstCovariates.Count(c => c.Include); } }

		public IEnumerable<CovariateVariableInfo> GetCovariates()
		{
			return lstCovariates;
		}

		public bool SetCovariates(IEnumerable<CovariateVariableInfo> covariates)
		{
			lstCovariates = covariates.ToList();
			SetDirty();
			return IsDirty;
		}

		public bool SetCovariate(int iIdx, bool bInclude, string strLabel, CovariateTypes enumType, int iNumCategories)
		{
			lstCovariates[iIdx] = new CovariateVariableInfo { Include = bInclude, Label = strLabel, Type = enumType, NumCategories = iNumCategories };
			SetDirty();
			return IsDirty;
		}

		/// <summary>
		/// The intercept column plus the columns of every included covariate.
		/// </summary>
		[XmlIgnore]
		public int NumCodedCovariates { get { return 1 + lstCovariates.Where(c => c.Include).Sum(c => c.NumCodedColumns); } }

		/// <summary>
		/// Column 0 is the intercept, 1. Each included covariate follows in order: a continuous one as
		/// its value, a categorical one of k categories as k-1 dummy columns for categories 1 to k-1,
		/// so that category k is the reference and codes as all zeros.
		/// </summary>
		public double[] CodeCovariates(double[] adVariables)
		{
			List<double> coded = new List<double> { 1.0 };
			for (int i = 0; i < lstCovariates.Count; i++)
			{
				CovariateVariableInfo covariate = lstCovariates[i];
				if (!covariate.Include)
					continue;
				if (covariate.Type == CovariateTypes.Continuous)
					coded.Add(adVariables[i]);
				else
					for (int c = 1; c < covariate.NumCategories; c++)
						coded.Add(adVariables[i] == c ? 1.0 : 0.0);
			}
			return coded.ToArray();
		}

		/// <summary>
		/// The project checks the sizes against the parameters it estimates.
		/// </summary>
		public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
		{
			return new ErrorQueryList();
		}
	}
}
