/*
 * Holds saved project parameter sets in three layouts and upgrades older ones to the v5.5.0
 * layout. A v4.0.0 or v5.0.0 object reaches v5.5.0 through explicit casts that step through v5.0.0
 * and v5.4.0. Only the v5.4.0-to-v5.5.0 step changes the shape of the data: it turns the
 * CBCDataConverter kept by older layouts into a CBCData through ToCBCData. Every other step
 * assigns object fields by reference and copies each setting's Value into the new object's own
 * setting. CopyValues does the same between two objects of one layout.
 */
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;

namespace BRASATEC.Analysis.CBC.HB {
  /// <summary>
  /// Keeps the CBC data description in the shape the older layouts store it, with its own file-type
  /// enum, and turns it into a current CBCData during an upgrade.
  /// </summary>
  public class CBCDataConverter {
    /// <summary>
    /// LegacyCho and LegacyChoice are separate values here, but ToCBCData maps both of them to the
    /// same CBCData file type.
    /// </summary>
    public enum DataFileTypes {
      LegacyCho,
      LegacyChoice,
      SingleCSV,
      DualCSV
    };

    public DataFileTypes DataFileType { get; set; }
    public string DataFile { get; set; }
    public string RespondentFile { get; set; }
    public ChoiceTaskResponseType ResponseType { get; set; }
    public ChoiceTaskNoneOption NoneType { get; set; }
    public CBCData.ChoiceTaskListItem[] TaskInfoList { get; set; }

    /// <summary>
    /// Builds a new CBCData from these properties. The TaskInfoList array is handed over by
    /// reference, so later edits to its items show in both objects.
    /// </summary>
    public CBCData ToCBCData() {
      var data = new CBCData {
        DataFile = DataFile,
        RespondentFile = RespondentFile,
        ResponseType = ResponseType,
        NoneType = NoneType,
        TaskInfoList = TaskInfoList
      };
      // Maps one enum to the other case by case, e.g. SingleCSV becomes SingleCsv. A DataFileType
      // outside the four named values matches no case, so data.DataFileType keeps whatever CBCData
      // assigns when it is constructed.
      switch (DataFileType) {
      case DataFileTypes.LegacyCho:
      case DataFileTypes.LegacyChoice:
        data.DataFileType = BRASATEC.Data.CBC.DataFileTypes.LegacyCbc;
        break;
      case DataFileTypes.SingleCSV:
        data.DataFileType = BRASATEC.Data.CBC.DataFileTypes.SingleCsv;
        break;
      case DataFileTypes.DualCSV:
        data.DataFileType = BRASATEC.Data.CBC.DataFileTypes.DualCsv;
        break;
      }
      return data;
    }
  }

  /// <summary>
  /// Current layout. It stores a CBCData directly, and its constructor numbers for
  /// NumBurnInIterations, NumSavedDraws, SkipDraw, SkipGraph and PriorVariance differ from those in
  /// v5.4.0.
  /// </summary>
  public class CBCHBProjectParams_v5_5_0 {
    public CBCData CBCData = new CBCData();
    public DemographicData DemographicData = new DemographicData();
    public AttributeTable AttributeTable = new AttributeTable();
    /// <summary>
    /// Each setting object is created per instance, so CopyValues and the casts write into these
    /// objects instead of replacing them.
    /// </summary>
    public IntegerSetting NumBurnInIterations = new IntegerSetting(10000, 0, 10000000);
    public IntegerSetting NumSavedDraws = new IntegerSetting(10000, 1, 10000000);
    public IntegerSetting SkipDraw = new IntegerSetting(5, 1, 1000);
    public IntegerSetting SkipGraph = new IntegerSetting(1, 1, 10000);
    public IntegerSetting SkipLog = new IntegerSetting(100, 1, 100000);
    public BooleanSetting SaveDraws = new BooleanSetting(false);
    public DoubleSetting TaskWeight = new DoubleSetting(1, 1, 10);
    public BooleanSetting EstimateNoneIfPresent = new BooleanSetting(true);
    /// <summary>
    /// Has no initializer, so a new object holds the enum's zero value until CopyValues or a cast
    /// sets it.
    /// </summary>
    public BestWorstBuildOptions BestWorstTaskType;
    public ConstraintInfo ConstraintList = new ConstraintInfo();
    public RespondentFilterInfo RespondentFilterList = new RespondentFilterInfo();
    public VariableCodingMethod VariableCoding = VariableCodingMethod.Zpw;
    public IntegerSetting PriorDegreesOfFreedom = new IntegerSetting(5, 2, 100000);
    public DoubleSetting PriorVariance = new DoubleSetting(1, 0.05, 100);
    public PriorCovarianceMatrix PriorCovarianceMatrix = new PriorCovarianceMatrix();
    public DoubleSetting TargetAcceptance = new DoubleSetting(0.3, 0.01, 0.99);
    public IntegerSetting RandomSeed = new IntegerSetting(1, 0, 10000);
    public AlphaMatrix AlphaMatrix = new AlphaMatrix();
    public string Notes = string.Empty;

    /// <summary>
    /// Makes this object mirror oParams in two ways. Object fields such as CBCData, AttributeTable
    /// and AlphaMatrix are assigned by reference, so both objects share them afterwards and a
    /// change made through either one shows in the other. Settings copy only their Value, so this
    /// object keeps its own setting instances and the numbers they were constructed with.
    /// </summary>
    public void CopyValues(CBCHBProjectParams_v5_5_0 oParams) {
      CBCData = oParams.CBCData;
      DemographicData = oParams.DemographicData;
      AttributeTable = oParams.AttributeTable;
      NumBurnInIterations.Value = oParams.NumBurnInIterations.Value;
      NumSavedDraws.Value = oParams.NumSavedDraws.Value;
      SkipDraw.Value = oParams.SkipDraw.Value;
      SkipGraph.Value = oParams.SkipGraph.Value;
      SkipLog.Value = oParams.SkipLog.Value;
      SaveDraws.Value = oParams.SaveDraws.Value;
      TaskWeight.Value = oParams.TaskWeight.Value;
      this.EstimateNoneIfPresent.Value = oParams.EstimateNoneIfPresent.Value;
      this.BestWorstTaskType = oParams.BestWorstTaskType;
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

    /// <summary>
    /// C# applies only one user-defined conversion per cast, so the route is written out here:
    /// first v4.0.0 to v5.0.0 through that type's conversion, then on through the v5.0.0 operator
    /// below.
    /// </summary>
    public static explicit operator CBCHBProjectParams_v5_5_0(CBCHBProjectParams_v4_0_0 oOldSettings) {
      return (CBCHBProjectParams_v5_5_0)(CBCHBProjectParams_v5_0_0)oOldSettings;
    }
    
    /// <summary>
    /// Steps through v5.4.0, whose operator below does the field-by-field work, so the CBCData
    /// rebuild happens in one place.
    /// </summary>
    public static explicit operator CBCHBProjectParams_v5_5_0(CBCHBProjectParams_v5_0_0 oOldSettings) {
      return (CBCHBProjectParams_v5_5_0)(CBCHBProjectParams_v5_4_0)oOldSettings;
    }
    
    /// <summary>
    /// Builds a fresh v5.5.0 object and fills it from the v5.4.0 one.
    /// </summary>
    public static explicit operator CBCHBProjectParams_v5_5_0(CBCHBProjectParams_v5_4_0 oldsettings) {
      var newSettings = new CBCHBProjectParams_v5_5_0();
      // This is the only field whose type changes. ToCBCData returns a new CBCData, so unlike the
      // other object fields it is not shared with oldsettings.
      newSettings.CBCData = oldsettings.CBCData.ToCBCData();
      newSettings.DemographicData = oldsettings.DemographicData;
      newSettings.AttributeTable = oldsettings.AttributeTable;
      // Copying Value leaves the new object's own setting in place. For example,
      // NumBurnInIterations keeps the 10000000 passed by its v5.5.0 constructor while it takes
      // over the old count.
      newSettings.NumBurnInIterations.Value = oldsettings.NumBurnInIterations.Value;
      newSettings.NumSavedDraws.Value = oldsettings.NumSavedDraws.Value;
      newSettings.SkipDraw.Value = oldsettings.SkipDraw.Value;
      newSettings.SkipGraph.Value = oldsettings.SkipGraph.Value;
      newSettings.SkipLog.Value = oldsettings.SkipLog.Value;
      newSettings.SaveDraws.Value = oldsettings.SaveDraws.Value;
      newSettings.TaskWeight.Value = oldsettings.TaskWeight.Value;
      newSettings.EstimateNoneIfPresent.Value = oldsettings.EstimateNoneIfPresent.Value;
      newSettings.BestWorstTaskType = oldsettings.BestWorstTaskType;
      newSettings.ConstraintList = oldsettings.ConstraintList;
      newSettings.RespondentFilterList = oldsettings.RespondentFilterList;
      newSettings.VariableCoding = oldsettings.VariableCoding;
      newSettings.PriorDegreesOfFreedom.Value = oldsettings.PriorDegreesOfFreedom.Value;
      newSettings.PriorVariance.Value = oldsettings.PriorVariance.Value;
      newSettings.PriorCovarianceMatrix = oldsettings.PriorCovarianceMatrix;
      newSettings.TargetAcceptance.Value = oldsettings.TargetAcceptance;
      newSettings.RandomSeed.Value = oldsettings.RandomSeed.Value;
      newSettings.AlphaMatrix = oldsettings.AlphaMatrix;
      newSettings.Notes = oldsettings.Notes;
      return newSettings;
    }
  }

  /// <summary>
  /// Intermediate layout. It still keeps the converter type for CBCData and adds BestWorstTaskType
  /// to the v5.0.0 fields.
  /// </summary>
  public class CBCHBProjectParams_v5_4_0 {
    public CBCDataConverter CBCData = new CBCDataConverter();
    public DemographicData DemographicData = new DemographicData();
    public AttributeTable AttributeTable = new AttributeTable();
    public IntegerSetting NumBurnInIterations = new IntegerSetting(10000, 0, 1000000);
    public IntegerSetting NumSavedDraws = new IntegerSetting(10000, 1, 1000000);
    public IntegerSetting SkipDraw = new IntegerSetting(5, 1, 100);
    public IntegerSetting SkipGraph = new IntegerSetting(1, 1, 1000);
    public IntegerSetting SkipLog = new IntegerSetting(100, 1, 100000);
    public BooleanSetting SaveDraws = new BooleanSetting(false);
    public DoubleSetting TaskWeight = new DoubleSetting(1, 1, 10);
    public BooleanSetting EstimateNoneIfPresent = new BooleanSetting(true);
    public BestWorstBuildOptions BestWorstTaskType;
    public ConstraintInfo ConstraintList = new ConstraintInfo();
    public RespondentFilterInfo RespondentFilterList = new RespondentFilterInfo();
    public VariableCodingMethod VariableCoding = VariableCodingMethod.Zpw;
    public IntegerSetting PriorDegreesOfFreedom = new IntegerSetting(5, 2, 100000);
    public DoubleSetting PriorVariance = new DoubleSetting(2, 0.1, 100);
    public PriorCovarianceMatrix PriorCovarianceMatrix = new PriorCovarianceMatrix();
    public DoubleSetting TargetAcceptance = new DoubleSetting(0.3, 0.01, 0.99);
    public IntegerSetting RandomSeed = new IntegerSetting(1, 0, 10000);
    public AlphaMatrix AlphaMatrix = new AlphaMatrix();
    public string Notes = string.Empty;

    /// <summary>
    /// Uses the same split as the v5.5.0 CopyValues: object fields are shared by reference, and
    /// settings copy only their Value.
    /// </summary>
    public void CopyValues(CBCHBProjectParams_v5_4_0 oParams) {
      CBCData = oParams.CBCData;
      DemographicData = oParams.DemographicData;
      AttributeTable = oParams.AttributeTable;
      NumBurnInIterations.Value = oParams.NumBurnInIterations.Value;
      NumSavedDraws.Value = oParams.NumSavedDraws.Value;
      SkipDraw.Value = oParams.SkipDraw.Value;
      SkipGraph.Value = oParams.SkipGraph.Value;
      SkipLog.Value = oParams.SkipLog.Value;
      SaveDraws.Value = oParams.SaveDraws.Value;
      TaskWeight.Value = oParams.TaskWeight.Value;
      this.EstimateNoneIfPresent.Value = oParams.EstimateNoneIfPresent.Value;
      this.BestWorstTaskType = oParams.BestWorstTaskType;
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

    /// <summary>
    /// Goes through v5.0.0 for the same reason as the v5.5.0 operator: C# applies only one
    /// user-defined conversion per cast.
    /// </summary>
    public static explicit operator CBCHBProjectParams_v5_4_0(CBCHBProjectParams_v4_0_0 oOldSettings) {
      return (CBCHBProjectParams_v5_4_0)(CBCHBProjectParams_v5_0_0)oOldSettings;
    }
    
    /// <summary>
    /// Copies the v5.0.0 fields one to one. CBCData is not copied, so the old and new objects hold
    /// the same converter instance.
    /// </summary>
    public static explicit operator CBCHBProjectParams_v5_4_0(CBCHBProjectParams_v5_0_0 oldsettings) {
      var newSettings = new CBCHBProjectParams_v5_4_0();
      newSettings.CBCData = oldsettings.CBCData;
      newSettings.DemographicData = oldsettings.DemographicData;
      newSettings.AttributeTable = oldsettings.AttributeTable;
      newSettings.NumBurnInIterations.Value = oldsettings.NumBurnInIterations.Value;
      newSettings.NumSavedDraws.Value = oldsettings.NumSavedDraws.Value;
      newSettings.SkipDraw.Value = oldsettings.SkipDraw.Value;
      newSettings.SkipGraph.Value = oldsettings.SkipGraph.Value;
      newSettings.SkipLog.Value = oldsettings.SkipLog.Value;
      newSettings.SaveDraws.Value = oldsettings.SaveDraws.Value;
      newSettings.TaskWeight.Value = oldsettings.TaskWeight.Value;
      newSettings.EstimateNoneIfPresent.Value = oldsettings.EstimateNoneIfPresent.Value;
      // v5.0.0 has no BestWorstTaskType, so the result keeps that field at the enum's zero value.
      newSettings.ConstraintList = oldsettings.ConstraintList;
      newSettings.RespondentFilterList = oldsettings.RespondentFilterList;
      newSettings.VariableCoding = oldsettings.VariableCoding;
      newSettings.PriorDegreesOfFreedom.Value = oldsettings.PriorDegreesOfFreedom.Value;
      newSettings.PriorVariance.Value = oldsettings.PriorVariance.Value;
      newSettings.PriorCovarianceMatrix = oldsettings.PriorCovarianceMatrix;
      newSettings.TargetAcceptance.Value = oldsettings.TargetAcceptance;
      // Takes the old Value, so a v5.0.0 seed ends up in the result rather than this layout's
      // first constructor argument of 1. v5.0.0 passes 0 in that position.
      newSettings.RandomSeed.Value = oldsettings.RandomSeed.Value;
      newSettings.AlphaMatrix = oldsettings.AlphaMatrix;
      newSettings.Notes = oldsettings.Notes;
      return newSettings;
    }
  }

  /// <summary>
  /// Oldest layout here. It has no BestWorstTaskType and no conversion operators of its own, and it
  /// reaches the newer layouts only through their casts.
  /// </summary>
  public class CBCHBProjectParams_v5_0_0 {
    public CBCDataConverter CBCData = new CBCDataConverter();
    public DemographicData DemographicData = new DemographicData();
    public AttributeTable AttributeTable = new AttributeTable();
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
    public VariableCodingMethod VariableCoding = VariableCodingMethod.Zpw;
    public IntegerSetting PriorDegreesOfFreedom = new IntegerSetting(5, 2, 100000);
    public DoubleSetting PriorVariance = new DoubleSetting(2, 0.1, 100);
    public PriorCovarianceMatrix PriorCovarianceMatrix = new PriorCovarianceMatrix();
    public DoubleSetting TargetAcceptance = new DoubleSetting(0.3, 0.01, 0.99);
    /// <summary>
    /// Passes 0 as the first argument, where v5.4.0 and v5.5.0 pass 1.
    /// </summary>
    public IntegerSetting RandomSeed = new IntegerSetting(0, 0, 10000);
    public AlphaMatrix AlphaMatrix = new AlphaMatrix();
    public string Notes = string.Empty;

    /// <summary>
    /// Mirrors oParams in the same way as the newer CopyValues methods, but only over the v5.0.0
    /// fields, so shared object fields stay linked between the two objects afterwards.
    /// </summary>
    public void CopyValues(CBCHBProjectParams_v5_0_0 oParams) {
      CBCData = oParams.CBCData;
      DemographicData = oParams.DemographicData;
      AttributeTable = oParams.AttributeTable;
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
