/*
 * Holds the settings of a v4 project as public fields and nested types and converts them into a
 * CBCHBProjectParams_v5_0_0 through an implicit operator. The conversion first fixes the data file
 * and its type, then rebuilds attributes with their levels, interactions and choice tasks. It then
 * copies the estimation values, constraints, respondent filters, variable coding, prior settings,
 * seed and notes. Each v4 enum is mapped case by case onto the matching library enum, and
 * constraint attribute and level numbers are shifted from 1-based to 0-based on the way.
 */
namespace CBCHBWin.CBCHBProject
{
//============================= Legacy class

  public class CBCHBProjectParams_v4_0_0
  {
    // data files
    public string DataFile = string.Empty;

    // attribute info
    public AttributeTableClass  AttributeTable =
      new AttributeTableClass();

    // choice task list
    public ChoiceTaskListClass TaskList =
      new ChoiceTaskListClass();

    // estimation settings
    public int NumBurnInIterations = 10000;
    public int NumSavedDraws       = 10000;
    public int SkipDraw            = 5;
    public int SkipLog             = 100;
    /// <summary>
    /// Left unassigned, so a new object starts with false.
    /// </summary>
    public bool SaveDraws;
    public double TaskWeight       = 5.0;
    public bool EstimateNoneIfPresent = true;
    public ConstraintListClass ConstraintList =
      new ConstraintListClass();
    public RespondentFilterListClass RespondentFilterList =
      new RespondentFilterListClass();
    public bool UseSmartStart      = true;
    /// <summary>
    /// Left unassigned, so it starts as Effects, the enum's zero value.
    /// </summary>
    public VariableCodingEnum VariableCoding;
    public int PriorDegreesOfFreedom = 5;
    public double PriorVariance = 2.0;
    public PriorCovarianceMatrixClass PriorCovarianceMatrix =
      new PriorCovarianceMatrixClass();
    /// <summary>
    /// Left unassigned, so a new object starts with 0; the conversion copies whatever value is
    /// here.
    /// </summary>
    public int RandomSeed;

    // project notes
    public string Notes = string.Empty;

    public enum VariableCodingEnum
    {
      Effects,
      Dummy
    }

    public class AttributeTableClass
    {
      public Attribute[] Attributes { get; set; }
      public AttributeInteraction[] Interactions { get; set; }
    }
    public class ChoiceTaskListClass
    {
      public ChoiceTaskListItem[] Tasks { get; set; }

      public class ChoiceTaskListItem
      {
        public string TaskLabel;
        /// <summary>
        /// Uses the library task type directly; the conversion keeps only Random and Holdout and
        /// turns any other value into Random.
        /// </summary>
        public BRASATEC.Data.CBC.ChoiceTaskType TaskType;
        public bool IncludeTask;
      }
    }

    public enum AttributeCodingMethod
    {
      PartWorth,
      Linear,
      UserSpecified,
      Excluded
    };
    public enum AttributeRankOrder
    {
      None,
      BestToWorst,
      WorstToBest
    };
    
    public class AttributeLevel
    {
      public string Label { get; set; }
      public double Value { get; set; }
    }
    public class Attribute
    {
      public AttributeLevel[] Levels { get; set; }
      public string Label { get; set; }
      public AttributeCodingMethod CodingMethod { get; set; }
      public AttributeRankOrder RankOrder { get; set; }
    }
    public class AttributeInteraction
    {
      /// <summary>
      /// The conversion passes these two numbers to v5 unchanged, while constraint attribute
      /// numbers are lowered by one.
      /// </summary>
      public int Attribute1 { get; set; }
      public int Attribute2 { get; set; }
    }
    
    /// <summary>
    /// These attributes let XmlSerializer write and read the three concrete subclasses through the
    /// abstract Constraint array.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(TwoLinearsConstraint))]
    [System.Xml.Serialization.XmlInclude(typeof(LevelConstraint))]
    [System.Xml.Serialization.XmlInclude(typeof(LinearZeroConstraint))]
    public abstract class Constraint
    {
      /// <summary>
      /// Set only by each subclass constructor; being protected, it is not serialized, so its value
      /// comes back when the subclass is constructed during reading.
      /// </summary>
      protected ConstraintType enumType;
      public ConstraintComparator Comparator { get; set; }

      /// <summary>
      /// Read-only and excluded from XML; the conversion switches on it to pick the matching v5
      /// constraint method.
      /// </summary>
      [System.Xml.Serialization.XmlIgnore]
      public ConstraintType CType { get { return this.enumType; } }
    }

    public enum ConstraintComparator
    {
      LessThan,
      GreaterThan
    }
    public enum ConstraintType
    {
      Level,
      LinearZero,
      TwoLinears
    }
    public class LevelConstraint : Constraint
    {
      public int Attribute { get; set; }
      public int Level1 { get; set; }
      public int Level2 { get; set; }

      /// <summary>
      /// Comparator is set to GreaterThan here, but the conversion passes no comparator for level
      /// constraints.
      /// </summary>
      public LevelConstraint()
      {
        enumType = ConstraintType.Level;
        Comparator = ConstraintComparator.GreaterThan;
      }
    }
    public class LinearZeroConstraint : Constraint
    {
      public int Attribute { get; set; }
      public LinearZeroConstraint()
      {
        // Comparator is not set, so it stays LessThan, the enum's zero value, unless a value is
        // assigned or read from XML.
        enumType = ConstraintType.LinearZero;
      }
    }
    public class TwoLinearsConstraint : Constraint
    {
      public int Attribute1 { get; set; }
      public int Attribute2 { get; set; }
      public TwoLinearsConstraint()
      {
        enumType = ConstraintType.TwoLinears;
      }
    }
    /// <summary>
    /// The constraints are converted whether Enabled is true or false; the flag is copied on its
    /// own.
    /// </summary>
    public class ConstraintListClass
    {
      public Constraint[] Constraints { get; set; }
      public bool Enabled { get; set; }
    }

    // Demographic Filters
    public enum RespondentFilterComparator
    {
      Equal,
      NotEqual,
      GreaterThan,
      LessThan,
      GreaterThanOrEqual,
      LessThanOrEqual
    }
    public class RespondentFilter
    {
      /// <summary>
      /// Passed to v5 unchanged, with no shift from 1-based numbering.
      /// </summary>
      public int Variable { get; set; }
      public RespondentFilterComparator Comparator { get; set; }
      public double CompareValue { get; set; }
    }
    public class RespondentFilterListClass
    {
      public RespondentFilter[] Filters { get; set; }
      public bool Enabled { get; set; }
    }

    // prior covariance matrix
    public class PriorCovarianceMatrixClass
    {
      public double[][] Matrix { get; set; }
      public bool Enabled { get; set; }
    }

    /// <summary>
    /// Converts a legacy v4 project into v5 settings. The target data file type is always set to
    /// Legacy here, as v4 projects read .cho and .chs files. A project saved without
    /// interactions, constraints or filters has no array for them, which converts as none; null
    /// arrays for attributes, levels or tasks throw NullReferenceException and stop the conversion.
    /// </summary>
    public static implicit operator CBCHBProjectParams_v5_0_0(CBCHBProjectParams_v4_0_0 oV4)
    {
      CBCHBProjectParams_v5_0_0                 oV5 =
        new CBCHBProjectParams_v5_0_0();
      // The file type is set before the data file is assigned, so the file is read as a legacy
      // choice file from the start.
      oV5.CBCData.SetFileType(BRASATEC.Data.CBC.CBCDataFileTypes.Legacy);
      oV5.CBCData.SetDataFile(oV4.DataFile);

      // The loop index att is passed to AddAttributeLevel as the attribute's index, so the
      // attributes are added in v4 order, each followed at once by its own levels.
      for (int att = 0; att < oV4.AttributeTable.Attributes.Length; ++att)
      {
        Attribute                               oAttributeV4 =
          oV4.AttributeTable.Attributes[att];

        // Starts at PartWorth, so a value outside the four cases, such as an integer cast to the
        // enum, converts as PartWorth.
        BRASATEC.Data.ConjointAttributes.AttributeCodingMethod CodingMethod =
          BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.PartWorth;

        switch (oAttributeV4.CodingMethod)
        {
          case AttributeCodingMethod.PartWorth:
            CodingMethod = BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.PartWorth;
            break;
          case AttributeCodingMethod.Linear:
            CodingMethod = BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.Linear;
            break;
          case AttributeCodingMethod.UserSpecified:
            CodingMethod = BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.UserSpecified;
            break;
          case AttributeCodingMethod.Excluded:
            CodingMethod = BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.Excluded;
            break;
        }

        // Starts at None, so a value outside the three cases converts as None.
        BRASATEC.Data.ConjointAttributes.AttributeRankOrder RankOrder =
          BRASATEC.Data.ConjointAttributes.AttributeRankOrder.None;
        switch (oAttributeV4.RankOrder)
        {
          case AttributeRankOrder.None:
            RankOrder = BRASATEC.Data.ConjointAttributes.AttributeRankOrder.None;
            break;
          case AttributeRankOrder.BestToWorst:
            RankOrder = BRASATEC.Data.ConjointAttributes.AttributeRankOrder.BestToWorst;
            break;
          case AttributeRankOrder.WorstToBest:
            RankOrder = BRASATEC.Data.ConjointAttributes.AttributeRankOrder.WorstToBest;
            break;
        }

        oV5.AttributeTable.AddAttribute(
            oAttributeV4.Label, 
            CodingMethod, 
            RankOrder
          );

        for (int lev = 0; lev < oAttributeV4.Levels.Length; ++lev)
        {
          oV5.AttributeTable.AddAttributeLevel(
              att,
              oAttributeV4.Levels[lev].Label,
              oAttributeV4.Levels[lev].Value
            );
        }
      }

      // A null Interactions array converts as no interactions; each pair is added with its
      // attribute numbers unchanged.
      foreach (AttributeInteraction oInteraction in
        oV4.AttributeTable.Interactions ?? new AttributeInteraction[0])
      {
        oV5.AttributeTable.AddInteraction(
            oInteraction.Attribute1,
            oInteraction.Attribute2
          );
      }

      foreach (ChoiceTaskListClass.ChoiceTaskListItem oTask in
        oV4.TaskList.Tasks)
      {
        // Starts at Random (v4's Standard), so a task type other than Random or Holdout is stored
        // as Random.
        BRASATEC.Data.CBC.ChoiceTaskType oNewTaskType = 
          BRASATEC.Data.CBC.ChoiceTaskType.Random;
        switch (oTask.TaskType)
        {
          case BRASATEC.Data.CBC.ChoiceTaskType.Random:
            oNewTaskType = BRASATEC.Data.CBC.ChoiceTaskType.Random;
            break;
          case BRASATEC.Data.CBC.ChoiceTaskType.Holdout:
            oNewTaskType = BRASATEC.Data.CBC.ChoiceTaskType.Holdout;
            break;
        }

        oV5.CBCData.AddTask(
            oTask.TaskLabel,
            oNewTaskType,
            oTask.IncludeTask
          );
      }

      // Each plain v4 value is written into the Value of the matching v5 setting.
      oV5.NumBurnInIterations.Value = oV4.NumBurnInIterations;
      oV5.NumSavedDraws.Value       = oV4.NumSavedDraws;
      oV5.SkipDraw.Value            = oV4.SkipDraw;
      oV5.SkipLog.Value             = oV4.SkipLog;
      oV5.SaveDraws.Value           = oV4.SaveDraws;
      oV5.TaskWeight.Value          = oV4.TaskWeight;

      oV5.EstimateNoneIfPresent.Value =
        oV4.EstimateNoneIfPresent;

      // The flag is copied on its own, and the loop below converts every constraint even when the
      // list is disabled.
      oV5.ConstraintList.Enabled    =
        oV4.ConstraintList.Enabled;
      foreach (Constraint oC in
        oV4.ConstraintList.Constraints ?? new Constraint[0])
      {
        // Dispatches on the type stored by each subclass constructor, then casts with as to read
        // that subclass's fields.
        switch (oC.CType)
        {
          case ConstraintType.Level:
            LevelConstraint oLevel = oC as LevelConstraint;

            // v4 numbers attributes and levels from 1, v5 from 0: attribute 3 with levels 1 and 2
            // becomes (2, 0, 1).
            oV5.ConstraintList.AddLevelConstraint(
                oLevel.Attribute - 1,
                oLevel.Level1 - 1,
                oLevel.Level2 - 1
              );
            break;
          case ConstraintType.LinearZero:
            {
              LinearZeroConstraint oLinear =
                oC as LinearZeroConstraint;

              // Starts at GreaterThan, so a value outside the two cases converts as GreaterThan.
              BRASATEC.Data.CBC.ConstraintComparator oCompare =
                BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;

              switch (oLinear.Comparator)
              {
                case ConstraintComparator.LessThan:
                  oCompare =BRASATEC.Data.CBC.ConstraintComparator.LessThan;
                  break;
                case ConstraintComparator.GreaterThan:
                  oCompare =BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;
                  break;
              }

              // Example: attribute 4 with LessThan becomes (3, LessThan).
              oV5.ConstraintList.AddLinearZeroConstraint(
                oLinear.Attribute - 1,
                oCompare
              );
            }
            break;
            
          case ConstraintType.TwoLinears:
            
            TwoLinearsConstraint oTwo =
              oC as TwoLinearsConstraint;

            // Starts at GreaterThan, so a value outside the two cases converts as GreaterThan.
            BRASATEC.Data.CBC.ConstraintComparator oTwoComparator =
              BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;

            switch (oTwo.Comparator)
            {
              case ConstraintComparator.LessThan:
                oTwoComparator = BRASATEC.Data.CBC.ConstraintComparator.LessThan;
                break;
              case ConstraintComparator.GreaterThan:
                oTwoComparator = BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;
                break;
            }

            // The comparator sits between the two attributes: attributes 2 and 4 with LessThan
            // become (1, LessThan, 3).
            oV5.ConstraintList.AddTwoLinearsConstraint(
                oTwo.Attribute1 - 1,
                oTwoComparator,
                oTwo.Attribute2 - 1
              );
            break;
        }
      }
      // The flag is copied on its own, and every filter is converted whether or not the list is
      // enabled.
      oV5.RespondentFilterList.Enabled  =
        oV4.RespondentFilterList.Enabled;
      foreach (RespondentFilter oRF in
        oV4.RespondentFilterList.Filters ?? new RespondentFilter[0])
      {
        // Starts at Equal, so a value outside the six cases converts as Equal.
        BRASATEC.Data.RespondentFilterComparator oRFComp =
          BRASATEC.Data.RespondentFilterComparator.Equal;

        switch (oRF.Comparator)
        {
          case RespondentFilterComparator.Equal:
            oRFComp = BRASATEC.Data.RespondentFilterComparator.Equal;
            break;
          case RespondentFilterComparator.NotEqual:
            oRFComp = BRASATEC.Data.RespondentFilterComparator.NotEqual;
            break;
          case RespondentFilterComparator.GreaterThan:
            oRFComp = BRASATEC.Data.RespondentFilterComparator.GreaterThan;
            break;
          case RespondentFilterComparator.LessThan:
            oRFComp = BRASATEC.Data.RespondentFilterComparator.LessThan;
            break;
          case RespondentFilterComparator.GreaterThanOrEqual:
            oRFComp = BRASATEC.Data.RespondentFilterComparator.GreaterThanOrEqual;
            break;
          case RespondentFilterComparator.LessThanOrEqual:
            oRFComp = BRASATEC.Data.RespondentFilterComparator.LessThanOrEqual;
            break;
        }

        // The variable number and compare value are passed unchanged; only the comparator is
        // mapped.
        oV5.RespondentFilterList.AddRespondentFilter(
            oRF.Variable,
            oRFComp,
            oRF.CompareValue
          );
      }


      // Only Dummy and Effects are handled; for any other value v5 keeps the coding it started
      // with.
      switch (oV4.VariableCoding)
      {
        case VariableCodingEnum.Dummy:
          oV5.VariableCoding = BRASATEC.Data.VariableCodingMethod.Dummy;
          break;
        case VariableCodingEnum.Effects:
          oV5.VariableCoding = BRASATEC.Data.VariableCodingMethod.Effects;
          break;
      }

      // The prior settings are copied value for value; the matrix goes over together with its own
      // Enabled flag.
      oV5.PriorDegreesOfFreedom.Value       = oV4.PriorDegreesOfFreedom;
      oV5.PriorVariance.Value               = oV4.PriorVariance;
      oV5.PriorCovarianceMatrix.Enabled     =
        oV4.PriorCovarianceMatrix.Enabled;
      oV5.PriorCovarianceMatrix.Matrix      =
        oV4.PriorCovarianceMatrix.Matrix;
      // The v4 seed, 0 unless one was set, becomes the v5 seed.
      oV5.RandomSeed.Value                  = oV4.RandomSeed;

      // Notes are copied last, and the finished v5 object is returned.
      oV5.Notes = oV4.Notes;

      return oV5;
    }
  }
}
