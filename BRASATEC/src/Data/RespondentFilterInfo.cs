/*
 * Filters respondents on their demographic values. Each RespondentFilter compares one value with a
 * constant, and RespondentFilterInfo holds an ordered list of filters, edited by index, that a
 * respondent must pass in full. Filters whose variable is below 1 are skipped when qualifying, and
 * QueryErrors reports them as information while filtering is enabled. Each editing method marks
 * the object dirty and returns IsDirty. GetFilterSummary writes one line per filter and uses the
 * demographic label for the variable where there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data
{
	/// <summary>
	/// Keeps respondents whose demographic variable compares as given with CompareValue. Variable
	/// is 1-based: variable 1 is the first demographic value.
	/// </summary>
	public class RespondentFilter
	{
		public int Variable { get; set; }
		public RespondentFilterComparator Comparator { get; set; }
		public double CompareValue { get; set; }

		/// <summary>
		/// Only the lower bound is checked here; IsQualified handles a variable past the end of the
		/// values.
		/// </summary>
		[XmlIgnore]
		public bool IsValid { get { return Variable >= 1; } }

		public bool IsQualified(double[] adVariables)
		{
			// A variable past the end of the respondent's values disqualifies the respondent
			// instead of throwing; with three values, variable 4 returns false.
			if (Variable > adVariables.Length)
				return false;
			double dValue = adVariables[Variable - 1];
			switch (Comparator)
			{
				case RespondentFilterComparator.Equal: return dValue == CompareValue;
				case RespondentFilterComparator.NotEqual: return dValue != CompareValue;
				case RespondentFilterComparator.GreaterThan: return dValue > CompareValue;
				case RespondentFilterComparator.LessThan: return dValue < CompareValue;
				case RespondentFilterComparator.GreaterThanOrEqual: return dValue >= CompareValue;
				// Any comparator not matched above is treated as less than or equal.
				default: return dValue <= CompareValue;
			}
		}
	}

	/// <summary>
	/// A respondent qualifies when every valid filter keeps it.
	/// </summary>
	public class RespondentFilterInfo : DirtyEventSource, IRespondentFilterInfo, ISupportErrorQueries
	{
		private List<RespondentFilter> lstFilters = new List<RespondentFilter>();

		public bool Enabled { get; set; }
		public RespondentFilter[] Filters { get { return lstFilters.ToArray(); } set { lstFilters = new List<RespondentFilter>(value ?? new RespondentFilter[0]); } }

		[XmlIgnore]
		public IEnumerable<int> FilterVariables { get { return lstFilters.Select(f => f.Variable); } }
		[XmlIgnore]
		public int FilterCount { get { return lstFilters.Count; } }

		public string GetFilterSummary(bool bIncludeHeader, IDemographicData demographics)
		{
			StringBuilder sb = new StringBuilder();
			if (bIncludeHeader)
				sb.AppendLine("Respondent Filters");
			string[] astrLabels = demographics == null ? new string[0] : demographics.DemographicLabels.ToArray();
			foreach (RespondentFilter filter in lstFilters)
			{
				// Labels are indexed from 0 while the variable counts from 1, so variable 2 uses
				// label index 1. With no demographics, or a variable out of range, the text reads,
				// for example, "Variable 7".
				string strVariable = filter.Variable >= 1 && filter.Variable <= astrLabels.Length ? astrLabels[filter.Variable - 1] : string.Format("Variable {0}", filter.Variable);
				sb.AppendFormat("({0}) {1} {2}", strVariable, filter.Comparator.ToDescription(), filter.CompareValue);
				sb.AppendLine();
			}
			return sb.ToString();
		}

		public void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue)
		{
			iVariable = lstFilters[iIdx].Variable;
			comparator = lstFilters[iIdx].Comparator;
			dCompareValue = lstFilters[iIdx].CompareValue;
		}

		public bool SetRespondentFilter(int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue)
		{
			lstFilters[iIdx] = new RespondentFilter { Variable = iVariable, Comparator = comparator, CompareValue = dCompareValue };
			SetDirty();
			return IsDirty;
		}

		public bool AddRespondentFilter(RespondentFilter filter)
		{
			lstFilters.Add(filter);
			SetDirty();
			return IsDirty;
		}

		public bool AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue)
		{
			return AddRespondentFilter(new RespondentFilter { Variable = iVariable, Comparator = comparator, CompareValue = dCompareValue });
		}

		public bool RemoveRespondentFilter(int iIdx)
		{
			lstFilters.RemoveAt(iIdx);
			SetDirty();
			return IsDirty;
		}

		public bool IsQualified(double[] adVariables)
		{
			// With no filters, or only invalid ones, All over the empty sequence returns true, so
			// every respondent qualifies.
			return lstFilters.Where(f => f.IsValid).All(f => f.IsQualified(adVariables));
		}

		public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
		{
			ErrorQueryList lstErrors = new ErrorQueryList();
			if (Enabled)
			{
				// The message numbers filters from 1, so the first entry in the list is reported
				// as #1.
				for (int i = 0; i < lstFilters.Count; i++)
					if (!lstFilters[i].IsValid)
						lstErrors.Add(ErrorQueryType.Information, "Warning: Ignoring respondent filter #{0} because its variable does not exist.", i + 1);
			}
			return lstErrors;
		}
	}
}
