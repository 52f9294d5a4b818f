using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin
{
	/// <summary>
	/// Ties each respondent's random draws by the project's constraints and averages them.
	/// The part worths file (.hbu) has a header line of tab-separated column labels, Respondent
	/// first, then a line a respondent of its ID and values; the draws file (.dra) has the same
	/// header, then a line a draw, a respondent's draws one after another. The first columns after
	/// the ID are the main effects in attribute order: one a level of a part-worth attribute, one
	/// for a linear or user-specified attribute, none for an excluded one. Columns after them are
	/// averaged untied.
	/// </summary>
	public static class TieDraws
	{
		private const int iMaxPasses = 1000;

		public static bool DoTieDraws(string strHbu, string strDra, bool bUseConstraints, ICBCHBProject project, ref string strReport)
		{
			StringBuilder report = new StringBuilder();
			try
			{
				string[] hbuLines = ReadLines(strHbu);
				string[] draLines = ReadLines(strDra);
				int[] aiColumns = MainEffectColumns(project.AttributeInfo);
				int iColumns = hbuLines[0].Split('\t').Length - 1;
				if (aiColumns.Last() > iColumns || draLines[0].Split('\t').Length - 1 != iColumns)
					throw new Exception("The part worths and draws files do not hold the project's parameters.");

				Dictionary<string, List<double[]>> draws = new Dictionary<string, List<double[]>>();
				foreach (string strLine in draLines.Skip(1))
				{
					string[] cells = strLine.Split('\t');
					if (cells.Length != iColumns + 1)
						throw new Exception(string.Format("A draw of respondent {0} does not have {1} values.", cells[0], iColumns));
					if (!draws.ContainsKey(cells[0]))
						draws[cells[0]] = new List<double[]>();
					draws[cells[0]].Add(cells.Skip(1).Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray());
				}

				int iConstraints = bUseConstraints ? project.ConstraintInfo.GetConstraintCount() : 0;
				string strOutput = Path.Combine(Path.GetDirectoryName(strHbu), Path.GetFileNameWithoutExtension(strHbu) + "_tiedraws.hbu");
				int iUntied = 0, iDraws = 0;
				using (StreamWriter writer = new StreamWriter(strOutput))
				{
					writer.WriteLine(hbuLines[0]);
					foreach (string strLine in hbuLines.Skip(1))
					{
						string strID = strLine.Split('\t')[0];
						List<double[]> respDraws;
						if (!draws.TryGetValue(strID, out respDraws))
							throw new Exception(string.Format("The draws file holds no draws for respondent {0}.", strID));
						foreach (double[] draw in respDraws)
							if (!Tie(draw, project, aiColumns, iConstraints))
								iUntied++;
						iDraws += respDraws.Count;
						double[] average = Enumerable.Range(0, iColumns).Select(c => respDraws.Average(d => d[c])).ToArray();
						writer.WriteLine(strID + "\t" + string.Join("\t", average.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
					}
				}

				report.AppendFormat("Tie Draws\r\n=========\r\nPart worths file: {0}\r\nDraws file: {1}\r\n", strHbu, strDra);
				report.AppendFormat("Constraints used: {0}\r\n", iConstraints);
				report.AppendFormat("Respondents: {0}\r\nDraws tied and averaged: {1}\r\n", hbuLines.Length - 1, iDraws);
				if (iUntied > 0)
					report.AppendFormat("Warning: {0} draw(s) still broke a constraint after {1} passes.\r\n", iUntied, iMaxPasses);
				report.AppendFormat("Output file: {0}\r\n", strOutput);
				strReport = report.ToString();
				return true;
			}
			catch (Exception ex)
			{
				strReport = string.Format("The draws could not be tied.  {0}", ex.Message);
				return false;
			}
		}

		private static string[] ReadLines(string strFile)
		{
			string[] lines = File.ReadAllLines(strFile).Where(l => l.Trim().Length > 0).ToArray();
			if (lines.Length == 0)
				throw new Exception(string.Format("The file '{0}' is empty.", strFile));
			return lines;
		}

		/// <summary>
		/// The 0-based value column of each attribute's first main effect; the last entry is the
		/// number of main-effect columns.
		/// </summary>
		private static int[] MainEffectColumns(IAttributeInfo attributes)
		{
			int[] aiColumns = new int[attributes.AttributeCount + 1];
			for (int a = 0; a < attributes.AttributeCount; a++)
				aiColumns[a + 1] = aiColumns[a] + attributes.GetCodedParameterCount(a, BRASATEC.Data.VariableCodingMethod.Effects, true);
			return aiColumns;
		}

		/// <summary>
		/// Pools each pair of values that breaks a constraint at their mean (a linear coefficient
		/// on the wrong side of zero is set to zero), pass after pass until none is broken. False
		/// when some are still broken after the last pass.
		/// </summary>
		private static bool Tie(double[] draw, ICBCHBProject project, int[] aiColumns, int iConstraints)
		{
			for (int iPass = 0; iPass < iMaxPasses; iPass++)
			{
				bool bBroken = false;
				for (int c = 0; c < iConstraints; c++)
				{
					int a = 0, b = 0, l1 = 0, l2 = 0;
					ConstraintComparator comparator = ConstraintComparator.GreaterThan;
					switch (project.ConstraintInfo.GetConstraintType(c))
					{
						case ConstraintType.Level:
							project.ConstraintInfo.GetLevelConstraint(c, ref a, ref l1, ref l2);
							if (IsCoded(project, a, true))
								bBroken |= Pool(draw, aiColumns[a] + l1, aiColumns[a] + l2);
							break;
						case ConstraintType.Linear:
							project.ConstraintInfo.GetLinearZeroConstraint(c, ref a, ref comparator);
							double d = IsCoded(project, a, false) ? draw[aiColumns[a]] : 0;
							if (comparator == ConstraintComparator.GreaterThan ? d < 0 : d > 0)
							{
								draw[aiColumns[a]] = 0;
								bBroken = true;
							}
							break;
						case ConstraintType.Linears:
							project.ConstraintInfo.GetTwoLinearsConstraint(c, ref a, ref comparator, ref b);
							if (IsCoded(project, a, false) && IsCoded(project, b, false))
								bBroken |= comparator == ConstraintComparator.GreaterThan ? Pool(draw, aiColumns[a], aiColumns[b]) : Pool(draw, aiColumns[b], aiColumns[a]);
							break;
					}
				}
				if (!bBroken)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the attribute has the coding a constraint needs: part worth for level
		/// constraints, linear or user-specified for the others. Other constraints are ignored, as
		/// in estimation.
		/// </summary>
		private static bool IsCoded(ICBCHBProject project, int iAtt, bool bPartWorth)
		{
			if (iAtt < 0 || iAtt >= project.AttributeInfo.AttributeCount)
				return false;
			AttributeCodingMethod coding = project.AttributeInfo.GetAttributeCodingMethod(iAtt);
			return bPartWorth ? coding == AttributeCodingMethod.PartWorth
				: coding == AttributeCodingMethod.Linear || coding == AttributeCodingMethod.UserSpecified;
		}

		/// <summary>
		/// Where the value at iHigh should be at least the value at iLow but is not, both take
		/// their mean.
		/// </summary>
		private static bool Pool(double[] draw, int iHigh, int iLow)
		{
			if (draw[iHigh] >= draw[iLow])
				return false;
			draw[iHigh] = draw[iLow] = (draw[iHigh] + draw[iLow]) / 2;
			return true;
		}
	}
}
