/*
 * Holds everything a project stores: the CBCData and DemographicData objects, the attribute table,
 * the estimation settings, the constraint and respondent filter lists, the prior settings and
 * matrices, and notes. Each field starts from an initializer, so a new instance carries defaults
 * before anything is loaded. CopyValues takes over another instance's contents. Object fields are
 * assigned whole, while each setting object stays in place and takes only the other's Value.
 */
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;

namespace CBCHBWin.CBCHBProject {
  public class CBCHBProjectParams_v5_0_0 {
    public CBCData CBCData = new CBCData();
    public DemographicData DemographicData = new DemographicData();
    public AttributeTable AttributeTable = new AttributeTable();
    /// <summary>
    /// The setting objects are created here, and CopyValues writes only into their Value.
    /// </summary>
    public IntegerSetting NumBurnInIterations = new IntegerSetting(10000, 0, 1000000);
    public IntegerSetting NumSavedDraws = new IntegerSetting(10000, 1, 1000000);
    public IntegerSetting SkipDraw = new IntegerSetting(5, 1, 100);
    public IntegerSetting SkipGraph = new IntegerSetting(1, 1, 1000);
    public IntegerSetting SkipLog = new IntegerSetting(100, 1, 100000);
    public BooleanSetting SaveDraws = new BooleanSetting(false);
    public DoubleSetting TaskWeight = new DoubleSetting(1, 1, 10);
    public BooleanSetting EstimateNoneIfPresent = new BooleanSetting(true);
    public ConstraintInfo ConstraintList = new ConstraintInfo();
    public RespondentFilterInfo RespondentFilterList = new RespondentFilterInfo();
    /// <summary>
    /// A plain enum value, so CopyValues assigns it directly rather than through Value.
    /// </summary>
    public VariableCodingMethod VariableCoding = VariableCodingMethod.Effects;
    public IntegerSetting PriorDegreesOfFreedom = new IntegerSetting(5, 2, 100000);
    public DoubleSetting PriorVariance = new DoubleSetting(2, 0.1, 100);
    public PriorCovarianceMatrix PriorCovarianceMatrix = new PriorCovarianceMatrix();
    public DoubleSetting TargetAcceptance = new DoubleSetting(0.3, 0.01, 0.99);
    public IntegerSetting RandomSeed = new IntegerSetting(0, 0, 10000);
    public AlphaMatrix AlphaMatrix = new AlphaMatrix();
    public string Notes = string.Empty;

    public void CopyValues(CBCHBProjectParams_v5_0_0 oParams) {
      CBCData = oParams.CBCData;
      DemographicData = oParams.DemographicData;
      AttributeTable = oParams.AttributeTable;
      // Settings are copied one by one, so a setting field added above also needs its own line
      // here or it keeps its current value.
      NumBurnInIterations.Value = oParams.NumBurnInIterations.Value;
      NumSavedDraws.Value = oParams.NumSavedDraws.Value;
      SkipDraw.Value = oParams.SkipDraw.Value;
      SkipGraph.Value = oParams.SkipGraph.Value;
      SkipLog.Value = oParams.SkipLog.Value;
      SaveDraws.Value = oParams.SaveDraws.Value;
      TaskWeight.Value = oParams.TaskWeight.Value;
      this.EstimateNoneIfPresent.Value = oParams.EstimateNoneIfPresent.Value;
      ConstraintList = oParams.ConstraintList;
      RespondentFilterList = oParams.RespondentFilterList;
      VariableCoding = oParams.VariableCoding;
      PriorDegreesOfFreedom.Value = oParams.PriorDegreesOfFreedom.Value;
      PriorVariance.Value = oParams.PriorVariance.Value;
      PriorCovarianceMatrix = oParams.PriorCovarianceMatrix;
      TargetAcceptance.Value = oParams.TargetAcceptance;
      RandomSeed.Value = oParams.RandomSeed.Value;
      AlphaMatrix = oParams.AlphaMatrix;
      Notes = oParams.Notes;
    }
  }
}
