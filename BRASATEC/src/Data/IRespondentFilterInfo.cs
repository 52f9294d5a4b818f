/*
 * Declares comparison operators and a list of respondent filters. Each filter is a variable index,
 * a comparator and a compare value, read and written by position. Enabled switches filtering on or
 * off as a whole. IsQualified takes a respondent's variable array and returns a bool.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BRASATEC.Data
{
	/// <summary>
	/// Each Description is the comparison's symbol; values are implicit, 0 to 5 in declaration
	/// order.
	/// </summary>
	public enum RespondentFilterComparator
    {
		[Description("=")]
        Equal,
		[Description("!=")]
		NotEqual,
		[Description(">")]
        GreaterThan,
		[Description("<")]
        LessThan,
		[Description(">=")]
        GreaterThanOrEqual,
		[Description("<=")]
        LessThanOrEqual
    }

    public interface IRespondentFilterInfo
    {
        bool Enabled { get; set; }
        
		IEnumerable<int> FilterVariables { get; }
        int FilterCount { get; }

        string GetFilterSummary(bool bIncludeHeader, IDemographicData demographics);
        void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue);
        bool SetRespondentFilter(int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue);
        bool AddRespondentFilter(RespondentFilter filter);
        bool AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue);
        bool RemoveRespondentFilter(int iIdx);

        bool IsQualified(double[] adVariables);
    }
}
