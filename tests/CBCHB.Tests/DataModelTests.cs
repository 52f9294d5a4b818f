/*
 * Unit tests for the data model objects of a project, each built directly and checked through its
 * public members. They cover reading a demographic file, coding covariates, respondent filters,
 * attribute tables with their parameter counts and centred level values, constraints, and the
 * prior covariance matrix. Only the demographic test reads files, through the TestFiles helper.
 * ThreeAttributes builds a fresh table for each of the two attribute-table tests, so neither sees
 * the other's edits.
 */
using System;
using System.IO;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;
using Xunit;

namespace CBCHB.Tests
{
	public class DataModelTests
	{
		[Fact]
		public void ReadsADemographicFile()
		{
			DemographicData demo = new DemographicData();
			bool bChanged = false;
			// The handler only sets a flag, so the next assertion shows that SetDemographicFile
			// raised DemographicFileChanged and also left the object dirty.
			demo.DemographicFileChanged += (s, e) => bChanged = true;
			demo.SetDemographicFile(TestFiles.Data("study_demo.csv"));

			Assert.True(bChanged && demo.IsDirty && demo.IsDemographicDataAvailable);
			Assert.Equal(new[] { "Region", "Income" }, demo.DemographicLabels);
			// whole numbers of 1 or more are categories; Income is continuous
			Assert.Equal(new[] { 3, -1 }, demo.DemographicCategories);
			Assert.Equal(new[] { "1001", "1002", "1003" }, demo.RespondentIDs);
			double[] values;
			Assert.True(demo.GetRespondent("1002", out values));
			// Values come back as doubles in column order, so Region 2 and Income 40 form one
			// array.
			Assert.Equal(new[] { 2, 40.0 }, values);
			Assert.False(demo.GetRespondent("9999", out values));
			Assert.Empty(demo.QueryErrors());

			// A file in a brand-new folder cannot exist, so loading it clears the available data
			// and leaves exactly one error.
			demo.SetDemographicFile(Path.Combine(TestFiles.NewFolder(), "missing.csv"));
			Assert.False(demo.IsDemographicDataAvailable);
			Assert.Contains("could not be found", Assert.Single(demo.QueryErrors()).Text);
		}

		[Fact]
		public void CodesCovariates()
		{
			AlphaMatrix alpha = new AlphaMatrix();
			alpha.SetCovariates(new[]
			{
				new CovariateVariableInfo { Label = "Region", Include = true, Type = CovariateTypes.Categorical, NumCategories = 3 },
				new CovariateVariableInfo { Label = "Skipped", Include = false, Type = CovariateTypes.Continuous },
				new CovariateVariableInfo { Label = "Income", Include = true, Type = CovariateTypes.Continuous },
			});

			// Only the two included covariates count here, while the excluded one is left out.
			Assert.Equal(2, alpha.NumCovariates);
			// Coded columns are the intercept, two dummies for Region's three categories, and
			// Income, giving 4. The input keeps a slot for every covariate, so the 99 of the
			// excluded one never reaches the output.
			Assert.Equal(4, alpha.NumCodedCovariates);
			// intercept, Region 2 of 3 as dummies, Income as it is
			Assert.Equal(new[] { 1, 0, 1, 40.0 }, alpha.CodeCovariates(new[] { 2, 99, 40.0 }));
			// the last category is the reference
			Assert.Equal(new[] { 1, 0, 0, 52.5 }, alpha.CodeCovariates(new[] { 3, 99, 52.5 }));
		}

		[Fact]
		public void QualifiesRespondentsWithFilters()
		{
			RespondentFilterInfo filters = new RespondentFilterInfo();
			// Filter variables are one-based: variable 1 tests the first value, so {2, 40} passes
			// Equal 2 and {1, 40} fails.
			filters.AddRespondentFilter(1, RespondentFilterComparator.Equal, 2);
			Assert.True(filters.IsQualified(new[] { 2, 40.0 }));
			Assert.False(filters.IsQualified(new[] { 1, 40.0 }));

			// every filter must keep the respondent
			filters.AddRespondentFilter(2, RespondentFilterComparator.GreaterThanOrEqual, 45);
			Assert.False(filters.IsQualified(new[] { 2, 40.0 }));
			Assert.True(filters.IsQualified(new[] { 2, 45.0 }));

			// a variable the respondent lacks does not qualify; variable 0 is invalid and ignored
			filters.SetRespondentFilter(1, 3, RespondentFilterComparator.LessThan, 1);
			// SetRespondentFilter's first argument is the zero-based filter position, so the call
			// above rewrote the second filter. Its variable 3 lies past the respondent's two
			// values.
			Assert.False(filters.IsQualified(new[] { 2, 45.0 }));
			filters.SetRespondentFilter(1, 0, RespondentFilterComparator.NotEqual, 1);
			Assert.True(filters.IsQualified(new[] { 2, 45.0 }));
			// With Enabled set, QueryErrors reports the filter on variable 0 and numbers it
			// one-based as #2.
			filters.Enabled = true;
			Assert.Contains("respondent filter #2", Assert.Single(filters.QueryErrors()).Text);
		}

		/// <summary>
		/// Brand and Size are part worth with three and two levels, and Price is linear with three.
		/// Values 1, 2, 6 and 10, 20, 60 make the centred results uneven and easy to check.
		/// </summary>
		static AttributeTable ThreeAttributes()
		{
			AttributeTable table = new AttributeTable();
			table.AddAttribute("Brand", AttributeCodingMethod.PartWorth, AttributeRankOrder.None);
			table.AddAttribute("Price", AttributeCodingMethod.Linear, AttributeRankOrder.None);
			table.AddAttribute("Size", AttributeCodingMethod.PartWorth, AttributeRankOrder.None);
			foreach (double d in new[] { 1.0, 2, 6 }) table.AddAttributeLevel(0, "B" + d, d);
			foreach (double d in new[] { 10.0, 20, 60 }) table.AddAttributeLevel(1, "P" + d, d);
			foreach (double d in new[] { 1.0, 2 }) table.AddAttributeLevel(2, "S" + d, d);
			return table;
		}

		[Fact]
		public void CountsCodedParametersByCodingMethod()
		{
			AttributeTable table = ThreeAttributes();
			// 3-level part worth 2, linear 1, 2-level part worth 1
			Assert.Equal(4, table.GetCodedParameterCount(VariableCodingMethod.Effects, false));
			// Full dummy coding keeps every level of a part-worth attribute: 3 + 1 + 2 = 6.
			Assert.Equal(6, table.GetCodedParameterCount(VariableCodingMethod.DummyFull, false));
			// The third argument set to true gives one parameter more than the same call without
			// it, 5 instead of 4.
			Assert.Equal(5, table.GetCodedParameterCount(VariableCodingMethod.Effects, false, true));

			// Adding the pair in both orders leaves one interaction. Its 6 terms are Brand's 3
			// levels times Size's 2, and effects coding adds (3-1)×(2-1) = 2 parameters.
			table.AddInteraction(2, 0);
			table.AddInteraction(0, 2);
			Assert.Equal(1, table.InteractionCount);
			Assert.Equal(6, table.GetInteractionTermCount(0));
			Assert.Equal(4 + 2, table.GetCodedParameterCount(VariableCodingMethod.Effects, false));

			// Excluding Size drops its own parameter and the interaction's 2, leaving Brand's 2
			// and Price's 1. QueryErrors then reports one error that mentions the exclusion.
			table.SetAttributeCodingMethod(2, AttributeCodingMethod.Excluded);
			Assert.Equal(3, table.GetCodedParameterCount(VariableCodingMethod.Effects, false));
			Assert.Contains("excluded", Assert.Single(table.QueryErrors()).Text);

			// pairs of the same attributes are one key, and none equals null
			Assert.Single(new System.Collections.Generic.HashSet<AttributeInteraction> { new AttributeInteraction(0, 2), new AttributeInteraction(2, 0) });
			Assert.True(new AttributeInteraction(0, 2) != null);
			// the coding methods offered can be narrowed from the ones offered now
			table.AvailableCodingMethods = table.AvailableCodingMethods.Where(c => c != AttributeCodingMethod.Excluded);
			// The setter takes a sequence built from the current one, and five methods remain once
			// Excluded is filtered out.
			Assert.Equal(5, table.AvailableCodingMethods.Count());
		}

		[Fact]
		public void CentresLevelValues()
		{
			AttributeTable table = ThreeAttributes();
			// Centring subtracts the mean. Brand's 1, 2, 6 average 3, giving -2, -1, 3, and
			// Price's 20 minus its mean of 30 gives -10.
			Assert.Equal(new[] { -2, -1, 3.0 }, table.GetAttributeLevelValues(0, true));
			Assert.Equal(20.0, table.GetAttributeLevelValue(1, 1));
			Assert.Equal(-10.0, table.GetAttributeLevelValue(1, 1, true));
			Assert.Equal("Brand [Part Worth, 3 levels]", table.GetAttributeSummary(0));
			table.SetAttributeCodingMethod(0, AttributeCodingMethod.Piecewise);
			Assert.Equal("Brand [Piecewise, 3 levels]", table.GetAttributeSummary(0));
			// Only attributes 0 to 2 exist, so index 3 is refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => table.SetAttributeLabel(3, "x"));
		}

		[Fact]
		public void KeepsConstraintsOneBasedBehindAZeroBasedInterface()
		{
			ConstraintInfo constraints = new ConstraintInfo();
			// Arguments are zero-based (attribute 2, levels 0 and 1). The stored LevelConstraint
			// holds them one-based as 3, 1 and 2, and the getters convert them back.
			constraints.AddLevelConstraint(2, 0, 1);
			constraints.AddLinearZeroConstraint(1, ConstraintComparator.LessThan);
			constraints.AddTwoLinearsConstraint(0, ConstraintComparator.GreaterThan, 1);

			LevelConstraint level = (LevelConstraint)constraints[0];
			Assert.Equal(new[] { 3, 1, 2 }, new[] { level.Attribute, level.Level1, level.Level2 });
			int a = 0, l1 = 0, l2 = 0, a2 = 0;
			ConstraintComparator comparator = ConstraintComparator.GreaterThan;
			constraints.GetLevelConstraint(0, ref a, ref l1, ref l2);
			Assert.Equal(new[] { 2, 0, 1 }, new[] { a, l1, l2 });
			constraints.GetLinearZeroConstraint(1, ref a, ref comparator);
			Assert.Equal(1, a);
			Assert.Equal(ConstraintComparator.LessThan, comparator);
			Assert.Equal(ConstraintType.Linears, constraints.GetConstraintType(2));
			constraints.GetTwoLinearsConstraint(2, ref a, ref comparator, ref a2);
			Assert.Equal(new[] { 0, 1 }, new[] { a, a2 });

			// Removing index 0 shifts the rest down, so the linear-zero constraint that was second
			// is now first.
			constraints.RemoveConstraint(0);
			Assert.Equal(2, constraints.GetConstraintCount());
			Assert.Equal(ConstraintType.Linear, constraints[0].Type);
		}

		[Fact]
		public void HoldsASquarePriorCovarianceMatrix()
		{
			PriorCovarianceMatrix matrix = new PriorCovarianceMatrix();
			matrix.SetPriorCovarianceMatrix(new double[,] { { 2, 0.5 }, { 0.5, 2 } });
			Assert.Equal(2, matrix.NumVariables);
			Assert.Equal(0.5, matrix[1, 0]);

			// Growing to three variables keeps the old 2×2 block and fills the new row and column
			// with zeros.
			matrix.SetNumVariables(3);
			Assert.Equal(new double[,] { { 2, 0.5, 0 }, { 0.5, 2, 0 }, { 0, 0, 0 } }, matrix.GetPriorCovarianceMatrix());
			// A 2×3 array is not square and is refused.
			Assert.Throws<ArgumentException>(() => matrix.SetPriorCovarianceMatrix(new double[2, 3]));
		}
	}
}
