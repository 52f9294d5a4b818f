/*
 * Holds one conjoint attribute: its label, coding method and rank order, plus an ordered list of
 * labelled levels that carry values. The Levels property copies the list out and replaces it
 * whole, which lets XML serialization write and read it. AddLevel, RemoveLevel and the indexer
 * work on the list in place.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BRASATEC.Data.ConjointAttributes
{
	public class AttributeLevel
	{
		public string Label { get; set; }
		public double Value { get; set; }
	}

	public class Attribute
	{
		private List<AttributeLevel> lstLevels = new List<AttributeLevel>();

		public Attribute()
		{
		}

		public Attribute(string strLabel, AttributeCodingMethod coding, AttributeRankOrder order)
		{
			Label = strLabel;
			CodingMethod = coding;
			RankOrder = order;
		}

		public string Label { get; set; }
		public AttributeCodingMethod CodingMethod { get; set; }
		public AttributeRankOrder RankOrder { get; set; }
		/// <summary>
		/// Each read returns a new array, so adding to or removing from that array leaves the
		/// attribute's levels unchanged. Setting null empties the list instead of failing.
		/// </summary>
		public AttributeLevel[] Levels { get { return lstLevels.ToArray(); } set { lstLevels = new List<AttributeLevel>(value ?? new AttributeLevel[0]); } }

		[XmlIgnore]
		public int LevelCount { get { return lstLevels.Count; } }
		public AttributeLevel this[int iLevel] { get { return lstLevels[iLevel]; } }

		/// <summary>
		/// Every level carries a value, so the values are defined once the attribute has levels.
		/// </summary>
		[XmlIgnore]
		public bool LevelValuesInitialized { get { return lstLevels.Count > 0; } }

		public void AddLevel(AttributeLevel level)
		{
			lstLevels.Add(level);
		}

		public void RemoveLevel(int iLevel)
		{
			lstLevels.RemoveAt(iLevel);
		}
	}
}
