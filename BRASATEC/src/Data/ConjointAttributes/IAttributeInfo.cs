/*
 * Declares how conjoint attributes are described and edited. Enums give each attribute's coding
 * method and the rank order of its levels. The interface finds attributes by position and their
 * levels by position within an attribute. Interactions are pairs of attributes, found either by
 * their place in the interaction list or by the two attribute indexes. Every Set, Add and Remove
 * method returns a bool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRASATEC.Application;

namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// Members have explicit values, so their numbers do not follow declaration order: Excluded is
    /// 3 though listed last, after LogLinear at 4 and Piecewise at 5. Each Description gives a
    /// readable label.
    /// </summary>
    public enum AttributeCodingMethod
    {
		[Description("Part Worth")]
        PartWorth = 0,
		[Description("Linear")]
        Linear = 1,
		[Description("User-specified")]
		UserSpecified = 2,
		[Description("Log-linear")]			
		LogLinear = 4,
		[Description("Piecewise")]
		Piecewise = 5,
		[Description("Excluded")]
		Excluded = 3
    }

	/// <summary>
	/// Values are implicit, 0 to 2 in declaration order.
	/// </summary>
	public enum AttributeRankOrder
	{
		[Description("None")]
		None,
		[Description("Best to Worst")]
		BestToWorst,
		[Description("Worst to Best")]
		WorstToBest
	}

    public interface IAttributeInfo
    {
        int AttributeCount { get; }
        string GetAttributeLabel(int iAtt);
        bool SetAttributeLabel(int iAtt, string strLabel);

        AttributeCodingMethod GetAttributeCodingMethod(int iAtt);
		bool SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding);

		AttributeRankOrder GetAttributeRankOrder(int iAtt);
		bool SetAttributeRankOrder(int iAtt, AttributeRankOrder order);
		
		bool AddAttribute(Attribute att);
		bool AddAttribute(string strLabel, AttributeCodingMethod coding, AttributeRankOrder order);
        bool RemoveAttribute(int iAtt);

        string GetAttributeSummary(int iAtt);
		int GetAttributeLevelCount(int iAtt);
        IEnumerable<string> GetAttributeLevelLabels(int iAtt);
		/// <summary>
		/// bCenter defaults to false, so calls that omit it pass false.
		/// </summary>
		IEnumerable<double> GetAttributeLevelValues(int iAtt, bool bCenter = false);

		string GetAttributeLevelLabel(int iAtt, int iLev);
		bool SetAttributeLevelLabel(int iAtt, int iLev, string strLabel);
		double GetAttributeLevelValue(int iAtt, int iLev, bool bCenter = false);
		bool SetAttributeLevelValue(int iAtt, int iLev, double dValue);
		bool AddAttributeLevel(int iAtt, string strLabel, double dValue);
		bool RemoveAttributeLevel(int iAtt, int iLev);

        int InteractionCount { get; }
		/// <summary>
		/// Both attribute indexes come back through ref arguments, so the caller must assign the
		/// two variables before the call.
		/// </summary>
		void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2);
		bool SetInteraction(int iIdx, int iAtt1, int iAtt2);
		bool AddInteraction(int iAtt1, int iAtt2);
		bool RemoveInteraction(int iIdx);
		bool DoesInteractionExist(int iAtt1, int iAtt2);
		int GetInteractionIdx(int iAtt1, int iAtt2);
		/// <summary>
		/// Overloaded below: one form takes the interaction's list position, the other its two
		/// attribute indexes.
		/// </summary>
		int GetInteractionTermCount(int iIdx);
		int GetInteractionTermCount(int iAtt1, int iAtt2);
		int GetTotalInteractionTerms();


        IEnumerable<AttributeCodingMethod> AvailableCodingMethods { get; set; }
		int GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded);
        /// <summary>
        /// Overload without an attribute index; bIncludeNone defaults to false.
        /// </summary>
        int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone = false);
    }
}
