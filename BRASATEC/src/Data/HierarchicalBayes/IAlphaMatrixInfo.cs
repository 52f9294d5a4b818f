/*
 * Declares three alpha matrix setups: default, a custom prior with means and variances, or
 * covariates. The interface reads and sets that choice. Covariates are categorical or continuous.
 * They can be set as a whole collection or one at a time by index.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BRASATEC.Data.HierarchicalBayes
{
	public enum AlphaMatrixTypes
    {
		Default,
		CustomPrior,
		Covariates
    }

	public enum CovariateTypes
	{
		[Description("Categorical")]
		Categorical,
		[Description("Continuous")]
		Continuous
	}

	public interface IAlphaMatrixInfo
    {
		AlphaMatrixTypes GetAlphaMatrixType();
		/// <summary>
		/// Overload that takes a default by ref; the variable must be assigned before the call.
		/// </summary>
		AlphaMatrixTypes GetAlphaMatrixType(ref AlphaMatrixTypes enumDefault);
		bool SetAlphaMatrixType(AlphaMatrixTypes enumType);

		double[] GetCustomPriorAlphaMeans();
		bool SetCustomPriorAlphaMeans(double[] means);
		double[,] GetCustomPriorAlphaVariances();
		bool SetCustomPriorAlphaVariances(double[,] variances);

		int NumCovariates { get; }
		IEnumerable<CovariateVariableInfo> GetCovariates();
		bool SetCovariates(IEnumerable<CovariateVariableInfo> covariates);
		bool SetCovariate(int iIdx, bool bInclude, string strLabel, CovariateTypes enumType, int iNumCategories);
		int NumCodedCovariates { get; }
		double[] CodeCovariates(double[] adVariables);
	}
}
