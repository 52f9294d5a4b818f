/*
 * Declares the contract for a project: it joins the application's project, dirty-event and
 * error-query interfaces with estimation settings and VAL file export, and it exposes each project
 * section as a read-only property.
 */
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data;

namespace CBCHBWin.CBCHBProject
{
  /// <summary>
  /// Implementers must also supply every getter and setter pair of IEstimationSettings and
  /// CreateVALFile.
  /// </summary>
  public interface ICBCHBProject :
    BRASATEC.Application.IProject,
    IEstimationSettings,
    IExportLegacyFiles,
    BRASATEC.Application.ISupportDirtyEvents,
    BRASATEC.Application.ISupportErrorQueries
  {
    void UIInitialize(bool bInitialize);

    void BuildAttributesFromDataFile();
    void BuildCovariatesFromDemographicData();

    // Project Sections
    ICBCData DataInfo { get; }
    IDemographicData DemographicData { get; }
    IChoiceTaskListInfo TaskListInfo { get; }
    IAttributeInfo AttributeInfo { get; }
    ICBCConstraintInfo ConstraintInfo { get; }
    IRespondentFilterInfo RespondentFilterInfo { get; }
    BRASATEC.Data.HierarchicalBayes.IPriorCovarianceMatrixInfo PriorCovarianceMatrixInfo { get; }
    BRASATEC.Data.HierarchicalBayes.IAlphaMatrixInfo AlphaMatrixInfo { get; }
  }

  public interface IExportLegacyFiles
  {
    /// <summary>
    /// Takes a status object and a callback for interface requests made during the export.
    /// </summary>
    void CreateVALFile(BRASATEC.Application.IStatus status, BRASATEC.Application.IInterfaceRequest callback);
  }
}
