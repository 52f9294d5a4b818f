/*
 * Keeps the conjoint attributes and the pairwise interactions between them, and answers questions
 * about their coding: labels, levels, summaries and how many regression parameters each term
 * needs. Callers address attributes and levels by zero-based index. The Set, Add and Remove
 * methods mark the table dirty when they change something, which raises DirtyChanged. Interactions
 * are re-sorted after each add, set or bulk assignment, so an interaction's index follows sort
 * order, not insertion order. XML serialization goes through the Attributes and Interactions
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BRASATEC.Application;    // necessary for ISupportErrorQueries

namespace BRASATEC.Data.ConjointAttributes
{
  public class AttributeTable : IAttributeInfo, ISupportDirtyEvents, ISupportErrorQueries
  {
    #region Public Properties

    /// <summary>
    /// The getter builds a new array on each call, so changing that array leaves the table's list
    /// alone, though the Attribute objects themselves are shared. The setter copies the value into
    /// a new list and does not mark the table dirty.
    /// </summary>
    public Attribute[] Attributes { get { return (this.lstAttributes.ToArray()); } set { this.lstAttributes = new List<Attribute>(value); } }
    /// <summary>
    /// The setter re-sorts the copied pairs, so pairs loaded in any order end up ascending.
    /// </summary>
    public AttributeInteraction[] Interactions { get { return (this.lstInteractions.ToArray()); } set { this.lstInteractions = new List<AttributeInteraction>(value); SortInteractions(); } }

    /// <summary>
    /// The indexer setter replaces an attribute without marking the table dirty.
    /// </summary>
    [XmlIgnore]
    public Attribute this[int iIdx] { get { return (this.lstAttributes[iIdx]); } set { this.lstAttributes[iIdx] = value; } }
    /// <summary>
    /// Returns true only when every attribute reports LevelValuesInitialized, and false when none
    /// do or the table is empty. A mix throws: with three attributes of which one is initialized,
    /// the getter throws.
    /// </summary>
    [XmlIgnore]
    public bool AttributeLevelValuesInitialized
    {
      get
      {
        int iCount = 0;
        for (int iAtt = 0; iAtt < this.lstAttributes.Count; iAtt++) if (this[iAtt].LevelValuesInitialized) iCount++;
        if (iCount > 0 && iCount != this.lstAttributes.Count)
          throw new Exception("Some attributes have initialized level values while others do not.  This is usually caused by an invalid ATT file.");
        return (iCount > 0);
      }
    }
    /// <summary>
    /// Uses the same all-or-none rule, counting a label as set when it is non-null and non-empty.
    /// </summary>
    [XmlIgnore]
    public bool AttributeLabelsInitialized
    {
      get
      {
        int iCount = 0;
        for (int iAtt = 0; iAtt < this.lstAttributes.Count; iAtt++) if (this[iAtt].Label != null && this[iAtt].Label.Length > 0) iCount++;
        if (iCount > 0 && iCount != this.lstAttributes.Count)
          throw new Exception("Some attributes have initialized labels while others do not.  This is usually caused by an invalid ATT file.");
        return (iCount > 0);
      }
    }
    #endregion

    #region Protected Collections

    protected List<Attribute> lstAttributes = new List<Attribute>();
    protected List<AttributeInteraction> lstInteractions = new List<AttributeInteraction>();
    /// <summary>
    /// Starts with every value EnumerationExtensions.GetValues gives for AttributeCodingMethod;
    /// only the AvailableCodingMethods setter changes it.
    /// </summary>
    protected List<AttributeCodingMethod> lstAvailableCodings = new List<AttributeCodingMethod>(EnumerationExtensions.GetValues<AttributeCodingMethod>());

    #endregion

    public AttributeTable()
    {
    }

    [XmlIgnore]
    public int AttributeCount { get { return (this.lstAttributes.Count); } }
    public string GetAttributeLabel(int iAtt)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      return (this.lstAttributes[iAtt].Label); }
    /// <summary>
    /// Compares and stores the trimmed text, so writing "Price " over "Price" is no change. Like
    /// the other Set, Add and Remove methods, it returns the table's dirty flag, which stays true
    /// after any earlier change, so true does not show that this call changed anything.
    /// </summary>
    public bool SetAttributeLabel(int iAtt, string strLabel)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      if (strLabel.Trim() != this.lstAttributes[iAtt].Label) { this.lstAttributes[iAtt].Label = strLabel.Trim(); this.SetDirty(); }
      return (this.bIsDirty); }

    public AttributeCodingMethod GetAttributeCodingMethod(int iAtt)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      return (this.lstAttributes[iAtt].CodingMethod); }
    public bool SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      if (coding != this.lstAttributes[iAtt].CodingMethod) { this.lstAttributes[iAtt].CodingMethod = coding; this.SetDirty(); }
      return (this.bIsDirty); }

    public AttributeRankOrder GetAttributeRankOrder(int iAtt)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      return (this.lstAttributes[iAtt].RankOrder); }
    public bool SetAttributeRankOrder(int iAtt, AttributeRankOrder order)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      if (order != this.lstAttributes[iAtt].RankOrder) { this.lstAttributes[iAtt].RankOrder = order; this.SetDirty(); }
      return (this.bIsDirty); }

    /// <summary>
    /// Appends at the end, so the new attribute's index is the old AttributeCount, and the table is
    /// marked dirty on every call.
    /// </summary>
    public bool AddAttribute(Attribute att)
    {
      this.lstAttributes.Add(att); this.SetDirty();
      return (this.bIsDirty);
    }
    public bool AddAttribute(string strLabel, AttributeCodingMethod coding, AttributeRankOrder order)
    {
      return (this.AddAttribute(new Attribute(strLabel, coding, order)));
    }

    /// <summary>
    /// Later attributes move down one index, but stored interactions keep their indices, so a pair
    /// may then point at a different attribute or past the end.
    /// </summary>
    public bool RemoveAttribute(int iAtt)
    {
      if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      this.lstAttributes.RemoveAt(iAtt);
      this.SetDirty();
      return (this.bIsDirty);
    }

    /// <summary>
    /// PartWorth and Piecewise summaries show the label, the coding description and the level count
    /// in brackets. Other listed codings show only the label and the description, and an unlisted
    /// coding throws.
    /// </summary>
    public string GetAttributeSummary(int iAtt)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      string strLabel = this.lstAttributes[iAtt].Label;
      switch (this.lstAttributes[iAtt].CodingMethod)
      { case AttributeCodingMethod.PartWorth:
        case AttributeCodingMethod.Piecewise:   return (string.Format("{0} [{1}, {2} levels]", strLabel, this.GetAttributeCodingMethod(iAtt).ToDescription(), this.GetAttributeLevelCount(iAtt)));
        case AttributeCodingMethod.Linear:
        case AttributeCodingMethod.LogLinear:   return (string.Format("{0} [{1}]", strLabel, this.GetAttributeCodingMethod(iAtt).ToDescription()));
        case AttributeCodingMethod.UserSpecified: return (string.Format("{0} [{1}]", strLabel, this.GetAttributeCodingMethod(iAtt).ToDescription()));
        case AttributeCodingMethod.Excluded:    return (string.Format("{0} [{1}]", strLabel, this.GetAttributeCodingMethod(iAtt).ToDescription()));
        default:                                throw new Exception("The attribute coding method is invalid."); } }

    /// <summary>
    /// These level readers do not check their indices; any range error comes from the underlying
    /// indexing.
    /// </summary>
    public int GetAttributeLevelCount(int iAtt)
    { return (this.lstAttributes[iAtt].LevelCount); }
    public IEnumerable<string> GetAttributeLevelLabels(int iAtt)
    { return (from l in this.lstAttributes[iAtt].Levels select l.Label); }
    /// <summary>
    /// Centering subtracts the mean of all level values: 10, 20 and 30 have a mean of 20 and come
    /// back as -10, 0 and 10. The mean is computed at the call and throws for an attribute with no
    /// levels. The returned sequence is read lazily, so later value changes show up in it but the
    /// mean does not move.
    /// </summary>
    public IEnumerable<double> GetAttributeLevelValues(int iAtt, bool bCenter=false)
    { if (bCenter)
      { double dAvg = (from l in this.lstAttributes[iAtt].Levels select l.Value).Average();
        return (from l in this.lstAttributes[iAtt].Levels select (l.Value - dAvg)); }
      else return (from l in this.lstAttributes[iAtt].Levels select l.Value); }
    public string GetAttributeLevelLabel(int iAtt, int iLev)
    { return (this.lstAttributes[iAtt][iLev].Label); }
    public bool SetAttributeLevelLabel(int iAtt, int iLev, string strLabel)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      if (iLev < 0 || iLev >= this.lstAttributes[iAtt].LevelCount) throw new ArgumentException();
      if (strLabel.Trim() != this.lstAttributes[iAtt][iLev].Label) { this.lstAttributes[iAtt][iLev].Label = strLabel.Trim(); this.SetDirty(); }
      return (this.bIsDirty); }
    public double GetAttributeLevelValue(int iAtt, int iLev, bool bCenter=false)
    { if (bCenter) return (this.lstAttributes[iAtt][iLev].Value - (from l in this.lstAttributes[iAtt].Levels select l.Value).Average());
      return (this.lstAttributes[iAtt][iLev].Value); }
    public bool SetAttributeLevelValue(int iAtt, int iLev, double dValue)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      if (iLev < 0 || iLev >= this.lstAttributes[iAtt].LevelCount) throw new ArgumentException();
      if (dValue != this.lstAttributes[iAtt][iLev].Value) { this.lstAttributes[iAtt][iLev].Value = dValue; this.SetDirty(); }
      return (this.bIsDirty); }

    /// <summary>
    /// Marks the table dirty on every call; unlike SetAttributeLevelLabel, it does not trim the
    /// label.
    /// </summary>
    public bool AddAttributeLevel(int iAtt, string strLabel, double dValue)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      this.lstAttributes[iAtt].AddLevel(new AttributeLevel { Label = strLabel, Value = dValue });
      this.SetDirty();
      return (this.bIsDirty); }
    public bool RemoveAttributeLevel(int iAtt, int iLev)
    { if (iAtt < 0 || iAtt >= this.AttributeCount) throw new ArgumentException();
      if (iLev < 0 || iLev >= this.lstAttributes[iAtt].LevelCount) throw new ArgumentException();
      this.lstAttributes[iAtt].RemoveLevel(iLev);
      this.SetDirty();
      return (this.bIsDirty); }

    [XmlIgnore]
    public int InteractionCount { get { return (this.lstInteractions.Count); } }
    public void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2)
    { if (iIdx < 0 || iIdx >= this.InteractionCount) throw new ArgumentException();
      iAtt1 = this.Interactions[iIdx].Attribute1; iAtt2 = this.Interactions[iIdx].Attribute2; }
    /// <summary>
    /// Writes through the pair objects held in the list and then re-sorts, so the pair may move to
    /// another index. The two values are stored as given, without the smaller-first swap the
    /// constructor makes.
    /// </summary>
    public bool SetInteraction(int iIdx, int iAtt1, int iAtt2)
    { if (iIdx < 0 || iIdx >= this.InteractionCount) throw new ArgumentException();
      if (iAtt1 != Interactions[iIdx].Attribute1 || iAtt2 != Interactions[iIdx].Attribute2)
      { Interactions[iIdx].Attribute1 = iAtt1; Interactions[iIdx].Attribute2 = iAtt2; this.SetDirty(); }
      this.SortInteractions();
      return (this.bIsDirty); }

    /// <summary>
    /// The constructor puts the smaller index first, so adding (4, 1) after (1, 4) finds the
    /// duplicate and returns the current flag without marking dirty. A new pair is sorted into
    /// place, so indices returned earlier by GetInteractionIdx can shift.
    /// </summary>
    public bool AddInteraction(int iAtt1, int iAtt2)
    { AttributeInteraction ai = new AttributeInteraction(iAtt1, iAtt2);
      foreach (AttributeInteraction ai2 in this.lstInteractions) if (ai == ai2) return (this.bIsDirty);
      this.lstInteractions.Add(ai);
      this.SortInteractions();
      this.SetDirty();
      return (this.bIsDirty); }
    public bool RemoveInteraction(int iIdx)
    { if (iIdx < 0 || iIdx >= this.InteractionCount) throw new ArgumentException();
      this.lstInteractions.RemoveAt(iIdx);
      this.SetDirty();
      return (this.bIsDirty); }
    /// <summary>
    /// The probe pair is built smaller-first, so a call with (3, 1) matches a stored (1, 3).
    /// </summary>
    public bool DoesInteractionExist(int iAtt1, int iAtt2)
    { AttributeInteraction ai = new AttributeInteraction(iAtt1, iAtt2);
      foreach (AttributeInteraction ai2 in this.lstInteractions) if (ai == ai2) return (true);
      return (false); }

    /// <summary>
    /// Returns the pair's position in the sorted list, or -1 when it is absent.
    /// </summary>
    public int GetInteractionIdx(int iAtt1, int iAtt2)
    { AttributeInteraction ai = new AttributeInteraction(iAtt1, iAtt2);
      for (int i=0; i<this.lstInteractions.Count; i++) if (ai == this.lstInteractions[i]) return (i);
      return (-1); }
    public int GetInteractionTermCount(int iIdx)
    { if (iIdx < 0 || iIdx >= this.InteractionCount) throw new ArgumentException();
      return (this.GetInteractionTermCount(this.lstInteractions[iIdx].Attribute1, this.lstInteractions[iIdx].Attribute2)); }
    /// <summary>
    /// Multiplies a size for each side: PartWorth gives its level count, Linear and UserSpecified
    /// give 1, and any other coding leaves 0. A 3-level PartWorth with a Linear attribute gives 3,
    /// while any pair that involves Piecewise, LogLinear or Excluded gives 0. No reference level is
    /// dropped here.
    /// </summary>
    public int GetInteractionTermCount(int iAtt1, int iAtt2)
    { int iAtt1Lev=0, iAtt2Lev=0;
      switch (this.lstAttributes[iAtt1].CodingMethod)
      { case AttributeCodingMethod.PartWorth:   iAtt1Lev = this.lstAttributes[iAtt1].LevelCount; break;
        case AttributeCodingMethod.Linear:      iAtt1Lev = 1; break;
        case AttributeCodingMethod.UserSpecified: iAtt1Lev = 1; break; }
      switch (this.lstAttributes[iAtt2].CodingMethod)
      { case AttributeCodingMethod.PartWorth:   iAtt2Lev = this.lstAttributes[iAtt2].LevelCount; break;
        case AttributeCodingMethod.Linear:      iAtt2Lev = 1; break;
        case AttributeCodingMethod.UserSpecified: iAtt2Lev = 1; break; }
      return (iAtt1Lev * iAtt2Lev); }
    public int GetTotalInteractionTerms()
    { int iTerms = 0;
      for (int iIdx=0; iIdx<this.InteractionCount; iIdx++) iTerms += this.GetInteractionTermCount(iIdx);
      return (iTerms); }


    #region Available Coding Methods

    [XmlIgnore]
    public IEnumerable<AttributeCodingMethod> AvailableCodingMethods
    {
      get { return (this.lstAvailableCodings); }
      // A new list is made from the value, so a value drawn from the getter keeps its methods. A
      // null value leaves no coding methods available.
      set { this.lstAvailableCodings = (value != null) ? value.ToList() : new List<AttributeCodingMethod>(); }
    }

    #endregion

    #region Regression Parameters

    /// <summary>
    /// PartWorth and Piecewise give one column per level minus a dropped reference level, unless
    /// bExpanded is set or varcoding is DummyFull: 4 levels give 3, or 4 when expanded. Linear,
    /// UserSpecified and LogLinear give 1, Excluded gives 0, and any other value throws.
    /// </summary>
    public int GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded)
    { switch (this.Attributes[iAtt].CodingMethod)
      { case AttributeCodingMethod.PartWorth:  return (this.Attributes[iAtt].LevelCount - ((bExpanded || varcoding == VariableCodingMethod.DummyFull) ? 0 : 1));
        case AttributeCodingMethod.Piecewise:  return (this.Attributes[iAtt].LevelCount - ((bExpanded || varcoding == VariableCodingMethod.DummyFull) ? 0 : 1));
        case AttributeCodingMethod.Linear:     return (1);
        case AttributeCodingMethod.UserSpecified: return (1);
        case AttributeCodingMethod.LogLinear:  return (1);
        case AttributeCodingMethod.Excluded:   return (0);
        default: throw new Exception("An invalid attribute coding was specified"); } }
    /// <summary>
    /// Adds each attribute's count by the same rule. Each interaction then adds the product of its
    /// two sides, so a 3-level PartWorth with a Linear attribute adds 2 times 1 = 2 when a level is
    /// dropped. An Excluded side gives 0, so its pair adds nothing. In this overload an unlisted
    /// coding adds nothing instead of throwing, and bIncludeNone adds one more column.
    /// </summary>
    public int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone = false)
    { int iDummyDrop = (varcoding == VariableCodingMethod.DummyFull || bExpanded) ? 0 : 1, res = 0;
      foreach (Attribute att in this.lstAttributes)
        switch (att.CodingMethod)
        { case AttributeCodingMethod.PartWorth: res += att.LevelCount - iDummyDrop; break;
          case AttributeCodingMethod.Piecewise: res += att.LevelCount - iDummyDrop; break;
          case AttributeCodingMethod.Linear: res += 1; break;
          case AttributeCodingMethod.UserSpecified: res += 1; break;
          case AttributeCodingMethod.LogLinear: res += 1; break;
          case AttributeCodingMethod.Excluded: break; }
      foreach (AttributeInteraction interaction in this.lstInteractions)
      { int iLexp = 0, iRexp = 0;
        // A pair left behind by RemoveAttribute is ignored, as QueryErrors warns.
        if (interaction.Attribute1 >= this.AttributeCount || interaction.Attribute2 >= this.AttributeCount) continue;
        switch (lstAttributes[interaction.Attribute1].CodingMethod)
        { case AttributeCodingMethod.PartWorth:  iLexp = this.lstAttributes[interaction.Attribute1].LevelCount - iDummyDrop; break;
          case AttributeCodingMethod.Piecewise:  iLexp = this.lstAttributes[interaction.Attribute1].LevelCount - iDummyDrop; break;
          case AttributeCodingMethod.Linear:     iLexp = 1; break;
          case AttributeCodingMethod.UserSpecified: iLexp = 1; break;
          case AttributeCodingMethod.LogLinear:  iLexp = 1; break; }
        switch (lstAttributes[interaction.Attribute2].CodingMethod)
        { case AttributeCodingMethod.PartWorth:  iRexp = this.lstAttributes[interaction.Attribute2].LevelCount - iDummyDrop; break;
          case AttributeCodingMethod.Piecewise:  iRexp = this.lstAttributes[interaction.Attribute2].LevelCount - iDummyDrop; break;
          case AttributeCodingMethod.Linear:     iRexp = 1; break;
          case AttributeCodingMethod.UserSpecified: iRexp = 1; break;
          case AttributeCodingMethod.LogLinear:  iRexp = 1; break; }
        res += iLexp * iRexp; }
      if (bIncludeNone) res++;
      return (res); }

    #endregion

    #region ISupportDirtyEvents

    /// <summary>
    /// SetDirty and ClearDirty raise this on every call, even when the flag already had that value.
    /// </summary>
    public event DirtyEventHandler DirtyChanged;

    private bool bIsDirty;

    [XmlIgnore]
    public bool IsDirty { get { return (this.bIsDirty); } }
    public void SetDirty() { this.bIsDirty = true; if (DirtyChanged != null) DirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty); }
    public void ClearDirty() { this.bIsDirty = false; if (DirtyChanged != null) DirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty); }

    /// <summary>
    /// Exchange sort: position i is compared with each later j and swapped when larger, which
    /// leaves the smallest remaining pair at i. For example, (2,3), (1,4), (1,2) becomes (1,2),
    /// (2,3), (1,4) after i = 0, and (1,2), (1,4), (2,3) after i = 1.
    /// </summary>
    private void SortInteractions()
    {
      for (int i = 0; i < this.lstInteractions.Count - 1; i++)
        for (int j = i + 1; j < this.lstInteractions.Count; j++)
          if (this.lstInteractions[i].CompareTo(this.lstInteractions[j]) > 0)
          {
            AttributeInteraction tmp = this.lstInteractions[i];
            this.lstInteractions[i] = this.lstInteractions[j];
            this.lstInteractions[j] = tmp;
          }
    }

    #endregion

    #region ISupportErrorQueries

    /// <summary>
    /// Collects errors and warnings without throwing and ignores obj. Level checks cover only
    /// PartWorth, which needs two levels, and Linear, which also needs level values. An empty table
    /// gives one error, and every interaction then gets a warning, since no index can be in range.
    /// </summary>
    public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
    {
      ErrorQueryList lstErrors = new ErrorQueryList();

      // Basic syntax checks
      if (this.AttributeCount > 0)
      {
        foreach (Attribute att in this.Attributes)
          switch (att.CodingMethod)
          { case AttributeCodingMethod.UserSpecified: break;
            case AttributeCodingMethod.Excluded: break;
            case AttributeCodingMethod.PartWorth:
              if (att.LevelCount < 2) lstErrors.Add("Error: '{0}' [Part Worth] requires at least two levels to be defined.", att.Label);
              break;
            case AttributeCodingMethod.Linear:
              if (att.LevelCount < 2) lstErrors.Add("Error: '{0}' [Linear] requires at least two levels to be defined.", att.Label);
              else if (!att.LevelValuesInitialized) lstErrors.Add("Error: '{0}' [Linear] requires the level values to be defined.", att.Label);
              break;
          }
      }
      else lstErrors.Add("Error: There are no defined attributes.");

      // Look for any interactions that cannot be implemented
      for (int i = 0; i < this.InteractionCount; i++)
      {
        // Each interaction gets at most one warning, checked in order: an out-of-range index, then
        // an excluded first attribute, then an excluded second one. The number shown is the
        // interaction's 1-based position.
        AttributeInteraction interaction = this.Interactions[i];
        if (interaction.Attribute1 < 0 || interaction.Attribute1 >= this.AttributeCount ||
            interaction.Attribute2 < 0 || interaction.Attribute2 >= this.AttributeCount)
          lstErrors.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the  " +
                                                "attributes does not exist.", i + 1);
        else if (this.Attributes[interaction.Attribute1].CodingMethod == AttributeCodingMethod.Excluded)
          lstErrors.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the " +
                                                "attributes is excluded.", i + 1);
        else if (this.Attributes[interaction.Attribute2].CodingMethod == AttributeCodingMethod.Excluded)
          lstErrors.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the " +
                                                "attributes is excluded.", i + 1);
      }

      return (lstErrors);
    }

    #endregion
  }
}
