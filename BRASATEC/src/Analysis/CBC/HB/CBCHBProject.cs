/*
 * Manages one choice-based hierarchical Bayes project. It holds a versioned parameter object that
 * is read from and written to XML, exposes its settings through ICBCHBProject with dirty tracking,
 * checks them for errors, and runs estimation. The static Create and Open methods give Parameters
 * its value and then call ConnectProjectHooks, which wires each child object's dirty event and
 * application settings; the hooks need Parameters to be set first. EstimateProject checks an
 * unlock handshake and runs QueryErrors. It then streams respondents into a temporary build file
 * that carries a serialized settings block, passes that file to the COM estimation engine, and
 * deletes it afterwards. Parameters, the project path and the dirty flag are the shared state, and
 * bUIInitialize can stop the dirty flag from being set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data.IO;
using BRASATEC.Analysis.HB;
using CoCBCHBEngineLib;
using BRASATECUnlockModuleLib;
using CoUtilGraphLib;
using Attribute = BRASATEC.Data.Conjoint.Attribute;

namespace BRASATEC.Analysis.CBC.HB
{
    /// <summary>
    /// The constructor is protected, so instances come only from the static factory and open
    /// methods. Parameters stays null until Load or an importer assigns it, so any property or
    /// method that reads it needs one of those paths to run first.
    /// </summary>
    public class CBCHBProject : ICBCHBProject
    {
        [XmlIgnore]
        public const string ProjectExtension = ".cbchb";
        [XmlIgnore]
        public const string ProjectFilter = "CBC/HB Project (*.cbchb)|*.cbchb||";

        /// <summary>
        /// ConnectProjectHooks assigns this array to AttributeInfo.AvailableCodingMethods, so every
        /// project that is created or opened offers exactly these four coding methods.
        /// </summary>
        [XmlIgnore]
        public static readonly AttributeCodingMethod[] AvailableAttributeCodings = new AttributeCodingMethod[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear, AttributeCodingMethod.UserSpecified, AttributeCodingMethod.Excluded };

        #region Parameters
        /// <summary>
        /// Always the newest parameter type. Load copies older file versions into it through
        /// CopyValues, and Save writes this type only, so an older project saved again is stored
        /// with the newer root element.
        /// </summary>
        public CBCHBProjectParams_v5_5_0 Parameters { get; private set; }
        #endregion

        #region Private Members
        /// <summary>
        /// Path used by Save and by the second read inside Load. It is also the base for the .val,
        /// .restart, .res and .log files, which are derived with Path.ChangeExtension.
        /// </summary>
        private string strProjectFile = string.Empty;
        /// <summary>
        /// Starts as true, so a project built by an importer counts as unsaved until Save runs or
        /// Load clears the flag for a current-version file.
        /// </summary>
        private bool bIsDirty = true;
        /// <summary>
        /// While this is true, SetDirty does nothing. A UI can then fill its controls through the
        /// property setters without marking the project changed. ClearDirty ignores this flag.
        /// </summary>
        private bool bUIInitialize = false;
        private IApplicationSettings appsettings = null;
        #endregion

        #region Constructor
        protected CBCHBProject() { }
        #endregion

        #region Loading Functions

        /// <summary>
        /// Reads the file once as an XmlDocument only to learn the root element name. LastChild is
        /// used so that a leading XML declaration is passed over. It then picks the parameter type
        /// named by that root and deserializes the file again from the same path. A current-version
        /// file is left clean; the three older versions are marked dirty so that the next Save
        /// rewrites them in the current layout. If the root matches no known type, Parameters stays
        /// a fresh default object. The method returns true on every path that does not throw, and
        /// XML or file errors propagate to the caller.
        /// </summary>
        protected bool Load(string strProjectFile, IInterfaceRequest request)
        {
            this.strProjectFile = strProjectFile;
            Parameters = new CBCHBProjectParams_v5_5_0();

            XmlDocument doc = new XmlDocument();
            doc.Load(this.strProjectFile);
            string root = doc.LastChild.Name;
            if (root == typeof(CBCHBProjectParams_v5_5_0).Name)
            {
                // The default namespace "CBCHBProject" is the same one Save passes to its
                // serializer.
                XmlSerializer xs = new XmlSerializer(typeof(CBCHBProjectParams_v5_5_0), "CBCHBProject");
                // GetProjectFileName returns the path assigned at the top of this method, so this
                // reads the same file the XmlDocument just loaded.
                XmlTextReader tr = new XmlTextReader(GetProjectFileName());
                CBCHBProjectParams_v5_5_0 temp = xs.Deserialize(tr) as CBCHBProjectParams_v5_5_0;
                tr.Close();

                // Values are copied into the Parameters instance created above, not swapped in, so
                // Parameters keeps the newest type whatever version the file was.
                Parameters.CopyValues(temp);
                ClearDirty();
            }
            else if (root == typeof(CBCHBProjectParams_v5_4_0).Name)
            {
                // request is null in batch estimation, so the notice is skipped and loading goes
                // on without asking.
                if (request != null)
                    request.Request("This project was created using an earlier version of CBC/HB v5.  The project can be opened, however if saved within this version it will be upgraded and will not open in previous versions.", "Previous version", MessageBoxButtons.OK, MessageBoxIcon.Information);

                XmlSerializer xs = new XmlSerializer(typeof(CBCHBProjectParams_v5_4_0), "CBCHBProject");
                XmlTextReader tr = new XmlTextReader(GetProjectFileName());
                CBCHBProjectParams_v5_4_0 temp = xs.Deserialize(tr) as CBCHBProjectParams_v5_4_0;
                tr.Close();

                Parameters.CopyValues(temp);
                // No handlers are attached to DirtyChanged yet, because ConnectProjectHooks runs
                // after Load, so marking the project dirty here raises no visible event.
                SetDirty();
            }
            else if (root == typeof(CBCHBProjectParams_v5_0_0).Name)
            {
                if (request != null)
                    request.Request("This project was created using an earlier version of CBC/HB v5.  The project can be opened, however if saved within this version it will be upgraded and will not open in previous versions.", "Previous version", MessageBoxButtons.OK, MessageBoxIcon.Information);

                XmlSerializer xs = new XmlSerializer(typeof(CBCHBProjectParams_v5_0_0), "CBCHBProject");
                XmlTextReader tr = new XmlTextReader(GetProjectFileName());
                CBCHBProjectParams_v5_0_0 temp = xs.Deserialize(tr) as CBCHBProjectParams_v5_0_0;
                tr.Close();

                Parameters.CopyValues(temp);
                SetDirty();
            }
            else if (root == typeof(CBCHBProjectParams_v4_0_0).Name)
            {
                if (request != null)
                    request.Request("This project was created using CBC/HB v4.  The project can be opened, however if saved within this version it will be upgraded and will not open in v4.", "Previous version", MessageBoxButtons.OK, MessageBoxIcon.Information);

                XmlSerializer xs = new XmlSerializer(typeof(CBCHBProjectParams_v4_0_0), "CBCHBProject");
                XmlTextReader tr = new XmlTextReader(GetProjectFileName());
                CBCHBProjectParams_v4_0_0 temp = xs.Deserialize(tr) as CBCHBProjectParams_v4_0_0;
                tr.Close();

                Parameters.CopyValues(temp);
                SetDirty();
            }

            return true;
        }

        #endregion

        #region Build Functions

        /// <summary>
        /// A caller that passes true must pass false again afterwards. Otherwise later edits
        /// through the setters never mark the project dirty, and the next Save writes nothing.
        /// </summary>
        public void UIInitialize(bool bInitialize)
        {
            bUIInitialize = bInitialize;
        }

        /// <summary>
        /// Asks the data file for a level count and coding method per attribute, plus labels for
        /// the two CSV formats. It then builds a new AttributeTable and replaces the current one.
        /// For example, level counts {3, 2} from a legacy file give "Attribute 1" with "Level
        /// 1".."Level 3" valued 1, 2, 3 and "Attribute 2" with two levels valued 1 and 2. The
        /// legacy reader returns no labels, so asAttributeLabels stays null and the default names
        /// are used.
        /// </summary>
        public void BuildAttributesFromDataFile()
        {
            int[] alAttributeLevels = null;
            AttributeCodingMethod[] aeAttributeCodingMethods = null;
            string[] asAttributeLabels = null;

            // Any file type other than Legacy or CSV is handled by the dual-file CSV reader.
            DataFileTypes enumType = Parameters.CBCData.GetFileType();
            if (enumType == DataFileTypes.Legacy)
                LegacyChoiceFileReader.BuildAttributeTable(Parameters.CBCData.DataFile, ref alAttributeLevels, ref aeAttributeCodingMethods);
            else if (enumType == DataFileTypes.CSV)
                CSVChoiceFile.BuildAttributeTable(Parameters.CBCData.DataFile, Parameters.CBCData.ApplicationSettings.CurrentCulture, ref alAttributeLevels, ref aeAttributeCodingMethods, ref asAttributeLabels);
            else
                DualCSVChoiceFile.BuildAttributeTable(Parameters.CBCData.DataFile, Parameters.CBCData.ApplicationSettings.CurrentCulture, ref alAttributeLevels, ref aeAttributeCodingMethods, ref asAttributeLabels);

            AttributeTable atable = new AttributeTable();

            for (int i = 0; i < alAttributeLevels.Length; i++)
            {
                string strAttributeLabel = String.Format("Attribute {0}", i + 1);
                // Labels replace the defaults only when the reader returned them, and they are
                // indexed in step with alAttributeLevels.
                if (asAttributeLabels != null)
                    strAttributeLabel = asAttributeLabels[i];

                // Every rebuilt attribute starts with no rank order, whatever the previous table
                // held.
                Attribute attribute = new Attribute(strAttributeLabel, aeAttributeCodingMethods[i], AttributeRankOrder.None);

                // Level values run from 1, not 0, while the labels count the same way, so "Level
                // 1" has Value 1.
                for (int j = 0; j < alAttributeLevels[i]; j++)
                    attribute.AddLevel(new AttributeLevel() { Label = String.Format("Level {0}", j + 1), Value = (j + 1) });

                atable.AddAttribute(attribute);
            }

            Parameters.AttributeTable = atable;
        }

        private void DemographicData_DemographicFileChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Turns the parallel demographic label and category lists into covariate entries for the
        /// alpha matrix. A negative category count marks a continuous covariate; zero or more marks
        /// a categorical one with that many categories. Every entry starts with Include false, so a
        /// rebuild clears any earlier selection. For example, labels {Age, Region} with categories
        /// {-1, 4} give a continuous Age and a four-category Region. An empty label list leaves the
        /// existing CovariateInfo as it was.
        /// </summary>
        public void BuildCovariatesFromDemographicData()
        {
            // Will cause an exception if the the data file is null or the file doesn't exist
            if (!System.IO.File.Exists(DemographicData.GetDemographicFile()) && DataInfo.GetFileType() != DataFileTypes.Legacy)
                return;
            
            string[] labels = DemographicData.DemographicLabels.ToArray();
            int[] categories = DemographicData.DemographicCategories.ToArray();
            // The two lists must run in parallel. A length mismatch throws instead of building
            // partial covariate info.
            if (categories.Length != labels.Length)
                throw new Exception("The number of variable labels does not match the number of variables in the categories list.");

            if (labels.Length > 0)
            {
                CovariateVariableInfo[] covariateLabels = new CovariateVariableInfo[labels.Length];
                for (int i = 0; i < labels.Length; i++)
                {
                    covariateLabels[i] = new CovariateVariableInfo();
                    covariateLabels[i].Label = labels[i];
                    covariateLabels[i].Include = false;
                    // A category count of exactly zero takes the categorical branch, not the
                    // continuous one.
                    if (categories[i] < 0)
                        covariateLabels[i].Type = CovariateType.Continuous;
                    else
                    {
                        covariateLabels[i].Type = CovariateType.Categorical;
                        covariateLabels[i].NumCategories = categories[i];
                    }
                }
                AlphaMatrixInfo.CovariateInfo = covariateLabels;
            }
        }

        #endregion

        #region ICBCHBProject Members

        #region Project
        public string GetProjectFileName()
        {
            // string.Copy returns a separate string instance with the same text as the stored
            // path.
            return string.Copy(strProjectFile);
        }
        public string GetProjectPath()
        {
            // Only the directory part is returned, so a bare file name with no folder gives an
            // empty string.
            return Path.GetDirectoryName(strProjectFile);
        }
        public string GetNotes()
        {
            return Parameters.Notes;
        }
        /// <summary>
        /// Marks the project dirty only when the text differs under String.Compare. The return
        /// value is IsDirty, so it can be true from earlier changes even when the notes did not
        /// change.
        /// </summary>
        public bool SetNotes(string strNotes)
        {
            if (String.Compare(Parameters.Notes, strNotes) != 0)
            {
                Parameters.Notes = strNotes;
                SetDirty();
            }

            return IsDirty;
        }
        /// <summary>
        /// Writes only when the project is dirty; a clean project returns OK without touching the
        /// file. With a request, the user is asked first, and No or Cancel is returned without
        /// writing. With Yes, or with no request at all, Parameters is written as indented UTF-8
        /// XML and the dirty flag is cleared. A serialization error propagates before ClearDirty,
        /// so the project stays dirty.
        /// </summary>
        public DialogResult Save(IInterfaceRequest request = null)
        {
            if (IsDirty)
            {
                if (request != null)
                {
                    DialogResult result = request.Request(string.Format("The project '{0}' has changed.  Would you like to save your changes?", strProjectFile), "Save Project", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.No || result == DialogResult.Cancel)
                        return result;
                }

                CBCHBProjectParams_v5_5_0 p = Parameters;

                XmlSerializer xs = new XmlSerializer(typeof(CBCHBProjectParams_v5_5_0), "CBCHBProject");
                XmlTextWriter tw = new XmlTextWriter(GetProjectFileName(), Encoding.UTF8);
                tw.Formatting = Formatting.Indented;
                xs.Serialize(tw, p);
                tw.Close();

                ClearDirty();
            }

            return DialogResult.OK;
        }
        /// <summary>
        /// Switches the path first and forces the dirty flag so that Save writes even an unchanged
        /// project. Save is then called with no request, so there is no prompt. The return value is
        /// false after a successful write, because Save clears the flag.
        /// </summary>
        public bool SaveAs(string strNewProjectFile)
        {
            this.strProjectFile = strNewProjectFile;
            SetDirty();

            Save();

            return IsDirty;
        }
        #endregion

        #region Dirty Events
        public bool GetDirtyStatus()
        {
            return IsDirty;
        }
        #endregion

        #region Interface Parameters

        /// <summary>
        /// Holds no UI location; the getter always returns an empty string and the setter discards
        /// its value.
        /// </summary>
        public string UILocation
        {
            get { return string.Empty; }
            set { }
        }

        #endregion

        #region Data File Parameters

        /// <summary>
        /// These properties hand out the child objects of Parameters directly. DataInfo and
        /// TaskListInfo are the same CBCData object seen through two interfaces.
        /// </summary>
        public ICBCData DataInfo { get { return Parameters.CBCData; } }
        public IDemographicData DemographicData { get { return Parameters.DemographicData; } }
        public IChoiceTaskListInfo TaskListInfo { get { return Parameters.CBCData; } }
        public IAttributeInfo AttributeInfo { get { return Parameters.AttributeTable; } }

        #endregion

        #region Estimation Parameters

        /// <summary>
        /// Every numeric setting below follows one pattern. The getter reads a range-carrying
        /// parameter object through its conversion to the plain type. The setter writes .Value only
        /// when the value differs and then marks the project dirty. This setter checks no range
        /// itself; QueryErrors reports out-of-range values through IsValid.
        /// </summary>
        public int BurnInIterations
        {
            get { return Parameters.NumBurnInIterations; }
            set
            {
                if (value != Parameters.NumBurnInIterations)
                {
                    Parameters.NumBurnInIterations.Value = value;
                    SetDirty();
                }
            }
        }
        /// <summary>
        /// Every Get...Default method of this shape fills its three ref arguments from the
        /// parameter's Default, Min and Max, for example to set up an input control's range.
        /// </summary>
        public void GetBurnInIterationsDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.NumBurnInIterations.Default;
            iMin = Parameters.NumBurnInIterations.Min;
            iMax = Parameters.NumBurnInIterations.Max;
        }

        public int SavedDraws
        {
            get { return Parameters.NumSavedDraws; }
            set
            {
                if (value != Parameters.NumSavedDraws)
                {
                    Parameters.NumSavedDraws.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetSavedDrawsDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.NumSavedDraws.Default;
            iMin = Parameters.NumSavedDraws.Min;
            iMax = Parameters.NumSavedDraws.Max;
        }

        public int SkipDraws
        {
            get { return Parameters.SkipDraw; }
            set
            {
                if (value != Parameters.SkipDraw)
                {
                    Parameters.SkipDraw.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetSkipDrawsDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.SkipDraw.Default;
            iMin = Parameters.SkipDraw.Min;
            iMax = Parameters.SkipDraw.Max;
        }

        public int SkipGraph
        {
            get { return Parameters.SkipGraph; }
            set
            {
                if (value != Parameters.SkipGraph)
                {
                    Parameters.SkipGraph.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetSkipGraphDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.SkipGraph.Default;
            iMin = Parameters.SkipGraph.Min;
            iMax = Parameters.SkipGraph.Max;
        }

        public int SkipLog
        {
            get { return Parameters.SkipLog; }
            set
            {
                if (value != Parameters.SkipLog)
                {
                    Parameters.SkipLog.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetSkipLogDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.SkipLog.Default;
            iMin = Parameters.SkipLog.Min;
            iMax = Parameters.SkipLog.Max;
        }

        /// <summary>
        /// The draw count written to the engine depends on this flag: CompileEngineSettings writes
        /// SkipDraws only when it is true, and 1 otherwise.
        /// </summary>
        public bool SaveRandomDraws
        {
            get { return Parameters.SaveDraws; }
            set
            {
                if (value != Parameters.SaveDraws)
                {
                    Parameters.SaveDraws.Value = value;
                    SetDirty();
                }
            }
        }
        public bool GetSaveRandomDrawsDefault()
        {
            return Parameters.SaveDraws.Default;
        }

        /// <summary>
        /// EstimateProject and CompileEngineSettings use this weight only for one-response data;
        /// for other response types they pass 1.0.
        /// </summary>
        public double TaskWeight
        {
            get { return Parameters.TaskWeight; }
            set
            {
                if (value != Parameters.TaskWeight)
                {
                    Parameters.TaskWeight.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetTaskWeightDefault(ref double dDefault, ref double dMin, ref double dMax)
        {
            dDefault = Parameters.TaskWeight.Default;
            dMin = Parameters.TaskWeight.Min;
            dMax = Parameters.TaskWeight.Max;
        }

        public bool EstimateNone
        {
            get { return Parameters.EstimateNoneIfPresent; }
            set
            {
                if (value != Parameters.EstimateNoneIfPresent)
                {
                    Parameters.EstimateNoneIfPresent.Value = value;
                    SetDirty();
                }
            }
        }
        public bool GetEstimateNoneDefault()
        {
            return Parameters.EstimateNoneIfPresent.Default;
        }

        /// <summary>
        /// Unlike the range-checked settings, this is a plain enum, so it is assigned directly. Its
        /// default comes from GetBestWorstTaskTypeDefault and is not stored in Parameters.
        /// </summary>
        public BestWorstBuildOptions BestWorstTaskType
        {
            get { return Parameters.BestWorstTaskType; }
            set
            {
                if (value != Parameters.BestWorstTaskType)
                {
                    Parameters.BestWorstTaskType = value;
                    SetDirty();
                }
            }
        }
        public BestWorstBuildOptions GetBestWorstTaskTypeDefault()
        {
            return BestWorstBuildOptions.All;
        }

        /// <summary>
        /// Maps onto ConstraintList.Enabled. Turning it off keeps the defined constraints, so
        /// turning it back on restores them.
        /// </summary>
        public bool UseConstraints
        {
            get { return Parameters.ConstraintList.Enabled; }
            set
            {
                if (value != Parameters.ConstraintList.Enabled)
                {
                    Parameters.ConstraintList.Enabled = value;
                    SetDirty();
                }
            }
        }
        public bool GetUseConstraintsDefault()
        {
            return false;
        }

        /// <summary>
        /// Maps onto RespondentFilterList.Enabled in the same way; the defined filters are kept
        /// while this is off.
        /// </summary>
        public bool UseRespondentFilter
        {
            get { return Parameters.RespondentFilterList.Enabled; }
            set
            {
                if (value != Parameters.RespondentFilterList.Enabled)
                {
                    Parameters.RespondentFilterList.Enabled = value;
                    SetDirty();
                }
            }
        }
        public bool GetUseRespondentFilterDefault()
        {
            return false;
        }

        public VariableCodingMethod VariableCoding
        {
            get { return Parameters.VariableCoding; }
            set
            {
                if (value != Parameters.VariableCoding)
                {
                    Parameters.VariableCoding = value;
                    SetDirty();
                }
            }
        }
        public VariableCodingMethod GetVariableCodingDefault()
        {
            return VariableCodingMethod.Effects;
        }

        /// <summary>
        /// The stored parameter is cast to int both when it is read and when it is compared, so the
        /// setter compares like with like.
        /// </summary>
        public int PriorDegreesOfFreedom
        {
            get { return (int)Parameters.PriorDegreesOfFreedom; }
            set
            {
                if (value != (int)Parameters.PriorDegreesOfFreedom)
                {
                    Parameters.PriorDegreesOfFreedom.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetPriorDegreesOfFreedomDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.PriorDegreesOfFreedom.Default;
            iMin = Parameters.PriorDegreesOfFreedom.Min;
            iMax = Parameters.PriorDegreesOfFreedom.Max;
        }

        public double PriorVariance
        {
            get { return Parameters.PriorVariance; }
            set
            {
                if (value != Parameters.PriorVariance)
                {
                    Parameters.PriorVariance.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetPriorVarianceDefault(ref double dDefault, ref double dMin, ref double dMax)
        {
            dDefault = Parameters.PriorVariance.Default;
            dMin = Parameters.PriorVariance.Min;
            dMax = Parameters.PriorVariance.Max;
        }

        /// <summary>
        /// When enabled, QueryErrors stops checking PriorVariance and checks the matrix size
        /// against the coded parameter count instead.
        /// </summary>
        public bool UsePriorCovarianceMatrix
        {
            get { return Parameters.PriorCovarianceMatrix.Enabled; }
            set
            {
                if (value != Parameters.PriorCovarianceMatrix.Enabled)
                {
                    Parameters.PriorCovarianceMatrix.Enabled = value;
                    SetDirty();
                }
            }
        }
        public bool GetUsePriorCovarianceMatrixDefault()
        {
            return false;
        }

        public double TargetAcceptance
        {
            get { return Parameters.TargetAcceptance; }
            set
            {
                if (value != Parameters.TargetAcceptance)
                {
                    Parameters.TargetAcceptance.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetTargetAcceptanceDefault(ref double dDefault, ref double dMin, ref double dMax)
        {
            dDefault = Parameters.TargetAcceptance.Default;
            dMin = Parameters.TargetAcceptance.Min;
            dMax = Parameters.TargetAcceptance.Max;
        }

        public int RandomSeed
        {
            get { return Parameters.RandomSeed; }
            set
            {
                if (value != Parameters.RandomSeed)
                {
                    Parameters.RandomSeed.Value = value;
                    SetDirty();
                }
            }
        }
        public void GetRandomSeedDefault(ref int iDefault, ref int iMin, ref int iMax)
        {
            iDefault = Parameters.RandomSeed.Default;
            iMin = Parameters.RandomSeed.Min;
            iMax = Parameters.RandomSeed.Max;
        }

        public IConstraintInfo ConstraintInfo { get { return Parameters.ConstraintList; } }
        public IRespondentFilterInfo RespondentFilterInfo { get { return Parameters.RespondentFilterList; } }
        public IPriorCovarianceMatrixInfo PriorCovarianceMatrixInfo { get { return Parameters.PriorCovarianceMatrix; } }
        public IAlphaMatrixInfo AlphaMatrixInfo { get { return Parameters.AlphaMatrix; } }

        /// <summary>
        /// Scans the attributes, writes a .val file beside the project through VALFileExport, and
        /// reports the outcome through request. Linear and user-specified attributes both set
        /// bLinear; only user-specified attributes set bUserSpecified. For example, a Part Worth
        /// plus a Linear attribute gives bLinear true and bUserSpecified false, so only the success
        /// notice is shown. With a null request neither question is asked and the file is written.
        /// Any exception during the scan or the export becomes one generic error message, and the
        /// status message is restored in every case.
        /// </summary>
        public void CreateVALFile(IStatus status, IInterfaceRequest request)
        {
            try
            {
                bool bLinear = false;
                bool bUserSpecified = false;
                foreach (Attribute attrib in Parameters.AttributeTable.Attributes)
                {
                    // |= carries a true forward, so one matching attribute anywhere in the table
                    // is enough to set each flag.
                    bLinear |= (attrib.CodingMethod == AttributeCodingMethod.Linear || attrib.CodingMethod == AttributeCodingMethod.UserSpecified);
                    bUserSpecified |= (attrib.CodingMethod == AttributeCodingMethod.UserSpecified);
                }

                if (!bLinear && request != null && request.Request("There are no linear or user-specified attributes, so there is no need to create a VAL file.  Do you wish to continue?", "Create VAL File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                if (bUserSpecified && request != null && request.Request("One or more attributes have user-specified values.  In order to create the VAL file, the data file must scan the minimum and maximum values for those attributes.  These two values will then be used in the VAL output.  Do you wish to continue?", "Create VAL File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                // The status message is set only after both questions have been answered with
                // anything other than No.
                status.SetMessage("Creating VAL file, please wait...");
                VALFileExport.Create(System.IO.Path.ChangeExtension(strProjectFile, ".val"), this);

                if ( request != null )
                    request.Request(string.Format("The file '{0}' was written successfully.", System.IO.Path.ChangeExtension(strProjectFile, ".val")), "Create VAL File", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
                if ( request != null )
                    request.Request("There was an error creating the VAL file.  Please check the project or data file for errors.", "Create VAL File", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
                
            status.RestoreDefaultMessage();
        }

        /// <summary>
        /// The setter passes the same settings object on to CBCData and DemographicData.
        /// BuildAttributesFromDataFile reads CurrentCulture from CBCData's settings when it parses
        /// CSV. EstimateProject assigns this property before it validates the project.
        /// ConnectProjectHooks sets only the child objects, so this getter returns null until the
        /// property is assigned.
        /// </summary>
        [XmlIgnore]
        public IApplicationSettings ApplicationSettings
        {
            get { return appsettings; }
            set
            {
                appsettings = value;
                Parameters.CBCData.ApplicationSettings = value;
                Parameters.DemographicData.ApplicationSettings = value;
            }
        }
        #endregion

        #endregion

        #region ISupportDirtyEvents Members

        /// <summary>
        /// Raised by SetDirty (when it is not suppressed) and by ClearDirty. Edits inside the child
        /// objects also reach it through Parameter_DirtyChanged once ConnectProjectHooks has run.
        /// </summary>
        public event DirtyEventHandler DirtyChanged = null;

        public bool IsDirty { get { return bIsDirty; } }

        /// <summary>
        /// Raises DirtyChanged on every call, even when the project was already dirty. The argument
        /// is always Dirty, because the flag was set just before.
        /// </summary>
        public void SetDirty()
        {
            if (!bUIInitialize)
            {
                bIsDirty = true;
                if (DirtyChanged != null)
                    DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }
        /// <summary>
        /// Unlike SetDirty, this is not suppressed during UI initialization, so Load and Save can
        /// always clear the flag.
        /// </summary>
        public void ClearDirty()
        {
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        /// <summary>
        /// Passes on only changes to dirty. A child object reporting clean never clears the
        /// project's own flag.
        /// </summary>
        private void Parameter_DirtyChanged(object sender, DirtyEventArgs e)
        {
            if (e.IsDirty)
                SetDirty();
        }

        #endregion

        #region ISupportErrorQueries Members
        /// <summary>
        /// Builds the list shown to the user and used by EstimateProject. It starts with the child
        /// objects' own checks, then checks each estimation setting, the constraints against the
        /// attribute table, the prior, and the alpha matrix. Entries added without an explicit type
        /// use the list's default type; warnings and remarks are typed explicitly. EstimateProject
        /// aborts on the first FatalError entry it finds.
        /// </summary>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            ErrorQueryList querylist = new ErrorQueryList();
            querylist.AddRange(Parameters.CBCData.QueryErrors());
            querylist.AddRange(Parameters.DemographicData.QueryErrors());
            querylist.AddRange(Parameters.AttributeTable.QueryErrors());
            // With an empty attribute table the count of excluded attributes (0) equals
            // AttributeCount (0), so this message also appears for a table with no attributes.
            if (Parameters.AttributeTable.Attributes.Where(a => a.CodingMethod == AttributeCodingMethod.Excluded).Count() == Parameters.AttributeTable.AttributeCount)
                querylist.Add("All attributes are set to 'Excluded'.");
            // The number of parameters to estimate is the attribute table's coded count under the
            // chosen variable coding. One more is added whenever the data carries a none option,
            // whatever EstimateNone is set to. For example, 12 coded parameters plus a none option
            // give 13.
            int codedParameterCount = Parameters.AttributeTable.GetCodedParameterCount(Parameters.VariableCoding);
            if (Parameters.CBCData.GetNoneOption() != ChoiceTaskNoneOption.NoNoneOption)
                codedParameterCount++;


            // Setting Validation
            if (!Parameters.NumBurnInIterations.IsValid)
                querylist.Add("Error: The 'Number of iterations before using results' ({0}) must be between {1} and {2}.", Parameters.NumBurnInIterations.Value, Parameters.NumBurnInIterations.Min, Parameters.NumBurnInIterations.Max);
            if (!Parameters.NumSavedDraws.IsValid)
                querylist.Add("Error: The 'Number of draws to be used for each respondent' ({0}) must be between {1} and {2}.", Parameters.NumSavedDraws.Value, Parameters.NumSavedDraws.Min, Parameters.NumSavedDraws.Max);
            if (!Parameters.SkipDraw.IsValid)
                querylist.Add("Error: The 'Skip factor for saving random draws' ({0}) must be between {1} and {2}.", Parameters.SkipDraw.Value, Parameters.SkipDraw.Min, Parameters.SkipDraw.Max);
            if (!Parameters.SkipGraph.IsValid)
                querylist.Add("Error: The 'Skip factor for displaying in graph' ({0}) must be between {1} and {2}.", Parameters.SkipGraph.Value, Parameters.SkipGraph.Min, Parameters.SkipGraph.Max);
            if (!Parameters.SkipLog.IsValid)
                querylist.Add("Error: The 'Skip factor for printing in log file' ({0}) must be between {1} and {2}.", Parameters.SkipLog.Value, Parameters.SkipLog.Min, Parameters.SkipLog.Max);
            // The total-iteration checks run only when the inputs are valid and the graph skip is
            // still at its default. The total is burn-in plus saved draws times the draw skip,
            // computed in long so the product cannot overflow int. For example, 20000 + 10000 × 10
            // = 120000, which is above 100000, so the performance warning is added.
            if (Parameters.NumBurnInIterations.IsValid && Parameters.NumSavedDraws.IsValid && Parameters.SkipDraw.IsValid && Parameters.SkipGraph.IsValid && Parameters.SkipGraph.Value == Parameters.SkipGraph.Default)
            {
                long total = (long)Parameters.NumBurnInIterations.Value + ((long)Parameters.NumSavedDraws.Value * Parameters.SkipDraw.Value);
                if ( total > 4000000000 )
                    querylist.Add("Error: The total number of iterations must be less than 4 billion.");
                if (total > 100000)
                    querylist.Add(ErrorQueryType.Warning, "Warning: Increasing the 'Skip factor for displaying in graph' can increase performance.");
            }
            // An out-of-range weight is an error. A valid weight other than 1.0 gives only a
            // warning.
            if (!Parameters.TaskWeight.IsValid)
                querylist.Add("Error: The 'Total task weight' ({0}) must be between {1} and {2}.", Parameters.TaskWeight.Value, Parameters.TaskWeight.Min, Parameters.TaskWeight.Max);
            else if (Parameters.TaskWeight.Value != 1.0)
                querylist.Add(ErrorQueryType.Warning, "Warning: The 'Total task weight' ({0}) should be 1.0 if the data are discrete choice.", Parameters.TaskWeight.Value);
            // The warning needs all four conditions together: best-worst data, a dual-response
            // none, worst-only tasks, and none estimation switched on.
            if (Parameters.CBCData.GetResponseType() == ChoiceTaskResponseType.BestWorstResponse && Parameters.CBCData.GetNoneOption() == ChoiceTaskNoneOption.DualResponseNone && Parameters.BestWorstTaskType == BestWorstBuildOptions.WorstOnly && Parameters.EstimateNoneIfPresent)
                querylist.Add(ErrorQueryType.Warning, "Warning: Estimating a dual response none with only worst tasks is not recommended.  Please consider turning off \"Include 'none' parameter if available\".");

            // Filter Validation
            querylist.AddRange(Parameters.RespondentFilterList.QueryErrors());

            // Constraints Validation
            querylist.AddRange(Parameters.ConstraintList.QueryErrors(Parameters.AttributeTable));
            // Each constraint is checked against the attribute table and numbered from one in
            // messages. Level constraints need a Part Worth attribute, while Linear and TwoLinears
            // constraints need a non-Part Worth one. A missing or excluded attribute only gives a
            // warning that the constraint will be ignored; a wrong coding method is an error.
            if (Parameters.ConstraintList.Enabled)
            {
                // With constraints enabled but none defined, only a warning is added, and the
                // engine settings write a zero count.
                if (Parameters.ConstraintList.ConstraintCount == 0)
                    querylist.Add(ErrorQueryType.Warning, "Warning: Constraints are enabled, but will be ignored because none are defined.");
                else
                {
                    for (int i = 0; i < Parameters.ConstraintList.ConstraintCount; i++)
                    {
                        switch (Parameters.ConstraintList.GetConstraintType(i))
                        {
                            case ConstraintType.Level:
                                int iAttribute = 0;
                                int iLevel1 = 0;
                                int iLevel2 = 0;
                                Parameters.ConstraintList.GetLevelConstraint(i, ref iAttribute, ref iLevel1, ref iLevel2);

                                // Existence is tested first, so the AttributeTable indexer is
                                // never reached with an index outside 0..AttributeCount-1.
                                if ( iAttribute < 0 || iAttribute >= Parameters.AttributeTable.AttributeCount )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because the attribute does not exist.", i + 1);
                                else if ( iLevel1 < 0 || iLevel1 >= Parameters.AttributeTable[iAttribute].LevelCount || iLevel2 < 0 || iLevel2 >= Parameters.AttributeTable[iAttribute].LevelCount )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because one of the levels does not exist.", i + 1);
                                else if ( Parameters.AttributeTable[iAttribute].CodingMethod == AttributeCodingMethod.Excluded )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because the attribute is excluded.", i + 1);
                                else if ( Parameters.AttributeTable[iAttribute].CodingMethod != AttributeCodingMethod.PartWorth )
                                    querylist.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Linear/User-specified).", i + 1);
                                break;
                            
                            case ConstraintType.Linear:
                                int iLinearAttribute = 0;
                                ConstraintComparator enumLinearComparator = ConstraintComparator.GreaterThan;
                                Parameters.ConstraintList.GetLinearZeroConstraint(i, ref iLinearAttribute, ref enumLinearComparator);

                                // The same order as above: the index is checked before the indexer
                                // is used, then exclusion, then coding method.
                                if ( iLinearAttribute < 0 || iLinearAttribute >= Parameters.AttributeTable.AttributeCount )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because the attribute does not exist.", i + 1);
                                else if ( Parameters.AttributeTable[iLinearAttribute].CodingMethod == AttributeCodingMethod.Excluded )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because the attribute is excluded.", i + 1);
                                else if ( Parameters.AttributeTable[iLinearAttribute].CodingMethod == AttributeCodingMethod.PartWorth )
                                    querylist.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Part Worth).", i + 1);
                                break;

                            case ConstraintType.TwoLinears:
                                int iTwoLinearsAttribute1 = 0;
                                int iTwoLinearsAttribute2 = 0;
                                ConstraintComparator enumTwoLinearsComparator = ConstraintComparator.GreaterThan;
                                Parameters.ConstraintList.GetTwoLinearsConstraint(i, ref iTwoLinearsAttribute1, ref enumTwoLinearsComparator, ref iTwoLinearsAttribute2);

                                // Both attribute indexes are checked before either is used to
                                // index the table.
                                if ( iTwoLinearsAttribute1 < 0 || iTwoLinearsAttribute1 >= Parameters.AttributeTable.AttributeCount || iTwoLinearsAttribute2 < 0 || iTwoLinearsAttribute2 >= Parameters.AttributeTable.AttributeCount )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because one of the attributes does not exist.", i + 1);
                                else if ( Parameters.AttributeTable[iTwoLinearsAttribute1].CodingMethod == AttributeCodingMethod.Excluded )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because one of the attributes is excluded.", i + 1);
                                else if ( Parameters.AttributeTable[iTwoLinearsAttribute2].CodingMethod == AttributeCodingMethod.Excluded )
                                    querylist.Add(ErrorQueryType.Warning, "Warning: Ignoring constraint #{0} because one of the attributes is excluded.", i + 1);
                                else if ( Parameters.AttributeTable[iTwoLinearsAttribute1].CodingMethod == AttributeCodingMethod.PartWorth )
                                    querylist.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Part Worth).", i + 1);
                                else if ( Parameters.AttributeTable[iTwoLinearsAttribute2].CodingMethod == AttributeCodingMethod.PartWorth )
                                    querylist.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Part Worth).", i + 1);
                                break;
                        }
                    }
                }
            }
            if (!Parameters.TargetAcceptance.IsValid)
                querylist.Add("Error: The 'Target acceptance' ({0}) must be between {1} and {2}.", Parameters.TargetAcceptance.Value, Parameters.TargetAcceptance.Min, Parameters.TargetAcceptance.Max);
            if (!Parameters.RandomSeed.IsValid)
                querylist.Add("Error: The 'Random seed' ({0}) must be between {1} and {2}.", Parameters.RandomSeed.Value, Parameters.RandomSeed.Min, Parameters.RandomSeed.Max);
            if (!Parameters.PriorDegreesOfFreedom.IsValid)
                querylist.Add("Error: The 'Prior degrees of freedom' ({0}) must be between {1} and {2}.", Parameters.PriorDegreesOfFreedom.Value, Parameters.PriorDegreesOfFreedom.Min, Parameters.PriorDegreesOfFreedom.Max);
            // The prior variance is checked only while the covariance matrix is off.
            if (!Parameters.PriorCovarianceMatrix.Enabled && !Parameters.PriorVariance.IsValid)
                querylist.Add("Error: The 'Prior variance' ({0}) must be between {1} and {2}.", Parameters.PriorVariance.Value, Parameters.PriorVariance.Min, Parameters.PriorVariance.Max);
            // The matrix dimension must equal the coded parameter count worked out above, the none
            // parameter included.
            if (Parameters.PriorCovarianceMatrix.Enabled && codedParameterCount != Parameters.PriorCovarianceMatrix.NumVariables)
                querylist.Add("Error: The number of variables in the prior covariance matrix ({0}) does not match the number of parameters to be estimated ({1}).", Parameters.PriorCovarianceMatrix.NumVariables, codedParameterCount);

            // Alpha Matrix Validation
            querylist.AddRange(Parameters.AlphaMatrix.QueryErrors());
            // A custom prior needs its mean vector length and its variance row count to each equal
            // the coded parameter count and to equal each other. A null array counts as zero. For
            // example, with 10 parameters, 10 means and a 9 by 9 variance matrix, two errors are
            // added: variances against parameters, and means against variances.
            if (AlphaMatrixInfo.Type == AlphaMatrixType.CustomPrior)
            {
                int iMeansCount = 0;
                double[] dMeans = AlphaMatrixInfo.CustomPriorAlphaMeans;
                if (dMeans != null)
                    iMeansCount = dMeans.Length;
                int iVarianceCount = 0;
                double[,] dVariances = AlphaMatrixInfo.CustomPriorAlphaVariances;
                if (dVariances != null)
                    iVarianceCount = dVariances.GetLength(0);

                if (iMeansCount != codedParameterCount)
                    querylist.Add("Error: The number of variables in the custom prior alpha means ({0}) does not match the number of parameters to be estimated ({1}).", iMeansCount, codedParameterCount);
                if (iVarianceCount != codedParameterCount)
                    querylist.Add("Error: The number of variables in the custom prior alpha variances ({0}) does not match the number of parameters to be estimated ({1}).", iVarianceCount, codedParameterCount);
                if (iVarianceCount != iMeansCount)
                    querylist.Add("Error: The number of variables in the custom prior alpha means and variances does not match.");
            }
            // Covariates with none selected is only a warning. CompileEngineSettings then writes
            // the same flags as the all-zero alpha.
            if (AlphaMatrixInfo.Type == AlphaMatrixType.Covariates)
            {
                int covariatesCount = AlphaMatrixInfo.NumIncludedCovariates;
                if (covariatesCount == 0)
                    querylist.Add(ErrorQueryType.Warning, "Warning: The alpha matrix is set to use covariates, but none are selected.  A default prior alpha will be used in estimation.");
            }

            // An unsaved project adds a remark. It does not stop estimation, because
            // EstimateProject stops only on FatalError entries.
            if (IsDirty)
                querylist.Add(ErrorQueryType.Remark, "The project has not been saved.");

            return querylist;
        }
        #endregion

        #region Static Build Functions

        /// <summary>
        /// Replaces only the extension, so "study.csv" becomes "study.cbchb" in the same folder.
        /// </summary>
        public static string CreateProjectFileName(string strDataFile)
        {
            return Path.ChangeExtension(strDataFile, CBCHBProject.ProjectExtension);
        }
        /// <summary>
        /// The project path is set before the importer runs, and ConnectProjectHooks runs after it,
        /// because the hooks need the Parameters object that Import returns. Nothing is written to
        /// disk, and bIsDirty keeps its initial true, so the new project counts as unsaved.
        /// </summary>
        public static ICBCHBProject CreateFromLegacyCho(string strDataFile, string[] astrImportFiles, bool bAddBakExtensions, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            CBCHBProject cbchbproject = new CBCHBProject();
            cbchbproject.strProjectFile = CreateProjectFileName(strDataFile);
            
            cbchbproject.Parameters = CBCHBv3Import.Import(strDataFile, astrImportFiles, bAddBakExtensions, status, request);
            ConnectProjectHooks(ref cbchbproject, appsettings);
            
            return cbchbproject;
        }
        public static ICBCHBProject CreateFromSingleCSV(string strDataFile, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            CBCHBProject cbchbproject = new CBCHBProject();
            cbchbproject.strProjectFile = CreateProjectFileName(strDataFile);

            cbchbproject.Parameters = SingleCSVImport.Import(strDataFile, status, request, appsettings);
            ConnectProjectHooks(ref cbchbproject, appsettings);

            return cbchbproject;
        }
        public static ICBCHBProject CreateFromDualCSV(string strDesignFile, string strResponseFile, ChoiceTaskNoneOption enumNone, ChoiceTaskResponseType enumResponse, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            CBCHBProject cbchbproject = new CBCHBProject();
            cbchbproject.strProjectFile = CreateProjectFileName(strDesignFile);

            cbchbproject.Parameters = DualCSVImport.Import(strDesignFile, strResponseFile, enumNone, enumResponse, status, request, appsettings);
            ConnectProjectHooks(ref cbchbproject, appsettings);

            return cbchbproject;
        }

        /// <summary>
        /// Exceptions from Load propagate to the caller. The null return is taken only if Load
        /// reports false.
        /// </summary>
        public static ICBCHBProject OpenProject(string strProjectFile, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            CBCHBProject project = new CBCHBProject();
            if (!project.Load(strProjectFile, request))
                return null;
            ConnectProjectHooks(ref project, appsettings);
            return project;
        }

        /// <summary>
        /// Routes the dirty events of all seven child objects into Parameter_DirtyChanged, so any
        /// child edit marks the project dirty. It also gives CBCData and DemographicData the
        /// settings object and subscribes to demographic file changes. DemographicData.Initialize
        /// runs last, after both child objects have their settings. The project's own appsettings
        /// field is not set here.
        /// </summary>
        private static void ConnectProjectHooks(ref CBCHBProject project, IApplicationSettings appsettings)
        {
            if (project != null)
            {
                project.AttributeInfo.AvailableCodingMethods = AvailableAttributeCodings;

                project.Parameters.CBCData.DirtyChanged += project.Parameter_DirtyChanged;
                project.Parameters.DemographicData.DirtyChanged += project.Parameter_DirtyChanged;
                project.Parameters.AttributeTable.DirtyChanged += project.Parameter_DirtyChanged;
                project.Parameters.ConstraintList.DirtyChanged += project.Parameter_DirtyChanged;
                project.Parameters.RespondentFilterList.DirtyChanged += project.Parameter_DirtyChanged;
                project.Parameters.PriorCovarianceMatrix.DirtyChanged += project.Parameter_DirtyChanged;
                project.Parameters.AlphaMatrix.DirtyChanged += project.Parameter_DirtyChanged;

                project.Parameters.CBCData.ApplicationSettings = appsettings;
                project.Parameters.DemographicData.ApplicationSettings = appsettings;
                project.Parameters.DemographicData.DemographicFileChanged += project.DemographicData_DemographicFileChanged;
                project.Parameters.DemographicData.Initialize(project.Parameters.CBCData);
            }
        }

        #endregion

        #region Estimation Functions

        // For batch estimation
        public static bool EstimateProject(string strProject, IRequireUnlock unlock, ILicense license, IApplicationSettings appsettings, IStatus status)
        {
            // Batch form: silent, with no graph, parent window or request, so no dialog is shown
            // and errors go only to status.
            return EstimateProject(strProject, unlock, license, true, null, IntPtr.Zero, status, null, appsettings);
        }

        /// <summary>
        /// Checks that the file exists, opens it and hands off to the project overload. A missing
        /// file, or an exception while opening, is shown (unless silent) or written to status,
        /// status is ended, and false is returned.
        /// </summary>
        public static bool EstimateProject(string strProject, IRequireUnlock unlock, ILicense license, bool bSilent, CoUtilGraphLib.IUtilityGraph2 utilgraph, IntPtr ipParentWindowHandle, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            try
            {
                if (!File.Exists(strProject))
                    throw new Exception("The project file '" + strProject + "' does not exist.");

                ICBCHBProject project = OpenProject(strProject, request, appsettings);
                return EstimateProject(project, unlock, license, bSilent, utilgraph, ipParentWindowHandle, status, request, appsettings);
            }
            catch (Exception e)
            {
                if (!bSilent && request != null)
                    request.Request(e.Message, "Build error", MessageBoxButtons.OK, MessageBoxIcon.Information);    
                if (status != null)
                {
                    if (bSilent)
                        status.SetMessage(e.Message);
                    else
                        status.RestoreDefaultMessage();
                    status.End();
                }
                return false;
            }
        }

        /// <summary>
        /// Runs in two phases after the unlock check. The build phase validates the project,
        /// compiles the engine settings, writes every qualifying respondent into a temporary build
        /// file and builds a text summary. It may also offer restart data, append to the log, and
        /// ask the user to go on. The estimation phase unlocks the engine and passes it the build
        /// file. It returns true only when the engine's Estimate call returns without an exception.
        /// </summary>
        public static bool EstimateProject(ICBCHBProject project, IRequireUnlock unlock, ILicense license, bool bSilent, CoUtilGraphLib.IUtilityGraph2 utilgraph, IntPtr ipParentWindowHandle, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            if (!VerifyUnlock(unlock, bSilent, request))
                return false;

            StringBuilder sbSummary = new StringBuilder();
            // GetTempFileName creates an empty file at once. Every exit after this point,
            // including cancel, failure, exception and success, tries to delete it.
            string strTempFile = Path.GetTempFileName();

            // --- Build Phase ---
            try
            {
                project.ApplicationSettings = appsettings;
                // Only entries typed FatalError abort the build; warnings and remarks from
                // QueryErrors let it go on.
                foreach (ErrorQueryInfo item in project.QueryErrors())
                {
                    if (item.Type == ErrorQueryType.FatalError)
                        throw new Exception(item.Text);
                }

                if (status != null)
                    status.SetMessage("Preparing project data...");

                // Respondent build options
                BuildRespondentOptions enumRespondentOption = BuildRespondentOptions.None;
                // The none flag and the best-only or worst-only flags combine. Best-worst task
                // filtering applies only to best-worst data; with All, neither flag is set.
                if (project.EstimateNone)
                    enumRespondentOption |= BuildRespondentOptions.UseNoneParameter;
                if (project.DataInfo.GetResponseType() == ChoiceTaskResponseType.BestWorstResponse)
                {
                    if (project.BestWorstTaskType == BestWorstBuildOptions.BestOnly)
                        enumRespondentOption |= BuildRespondentOptions.BestOnly;
                    else if (project.BestWorstTaskType == BestWorstBuildOptions.WorstOnly)
                        enumRespondentOption |= BuildRespondentOptions.WorstOnly;
                }

                byte[] abEngineSettings = CompileEngineSettings(project, appsettings, bSilent);
                // The covariate flag is true only for a covariate alpha with at least one
                // covariate included. The task weight follows the same rule CompileEngineSettings
                // uses: the project weight for one-response data, otherwise 1.0.
                CBCBuildFileWriter builder = CBCBuildFileWriter.Create(strTempFile, project.AttributeInfo, project.TaskListInfo, project.DataInfo.GetNoneOption(), enumRespondentOption,
                    project.VariableCoding, project.DataInfo.GetResponseType(), 
                    project.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates && project.AlphaMatrixInfo.NumIncludedCovariates > 0, 
                    (project.DataInfo.GetResponseType() == ChoiceTaskResponseType.OneResponse) ? project.TaskWeight : 1.0, abEngineSettings, null);

                try
                {
                    sbSummary.AppendFormat("\n\nCBC/HB Build Process ({0})\n=====================================================\n{1}\n\n", DateTime.Now, project.DataInfo.GetDataFileString());

                    // Display Attributes
                    IAttributeInfo attribinfo = project.AttributeInfo;
                    sbSummary.Append("Attribute              Coding           Levels\n-----------------------------------------------------\n");
                    for (int i = 0; i < attribinfo.AttributeCount; i++)
                    {
                        // Pads to 20 characters and then cuts to 20, so every label takes exactly
                        // 20 columns. "Price" is followed by 15 spaces, and a 25-character label
                        // loses its last 5 characters.
                        sbSummary.Append(attribinfo.GetAttributeLabel(i).PadRight(20).Substring(0, 20));
                        switch (attribinfo.GetAttributeCodingMethod(i))
                        {
                            case AttributeCodingMethod.PartWorth:
                                sbSummary.AppendFormat("   Part Worth       {0}\n", attribinfo.GetAttributeLevelCount(i));
                                break;

                            case AttributeCodingMethod.Linear:
                                sbSummary.Append("   Linear           N/A (Values centered)\n");
                                break;

                            case AttributeCodingMethod.UserSpecified:
                                sbSummary.Append("   User-specified   N/A\n");
                                break;

                            case AttributeCodingMethod.Excluded:
                                sbSummary.Append("   Excluded         N/A\n");
                                break;
                        }
                    }

                    // Display Attribute Interactions
                    for (int i = 0; i < attribinfo.InteractionCount; i++)
                    {
                        int attrib1 = 0, attrib2 = 0;
                        attribinfo.GetInteraction(i, ref attrib1, ref attrib2);
                        sbSummary.AppendFormat("'{0}' interacts with '{1}'\n", attribinfo.GetAttributeLabel(attrib1), attribinfo.GetAttributeLabel(attrib2));
                    }
                    
                    // Display item count
                    int iItemCount = attribinfo.GetCodedParameterCount(project.VariableCoding);
                    // Here the none parameter is counted only when EstimateNone is on and the data
                    // has a none option. This iItemCount is also the variable count a restart file
                    // must match.
                    if (project.EstimateNone && project.DataInfo.GetNoneOption() != ChoiceTaskNoneOption.NoNoneOption)
                    {
                        iItemCount++;
                        sbSummary.AppendFormat("\nThe number of parameters to be estimated (including 'None') is {0}.\n", iItemCount);
                    }
                    else
                        sbSummary.AppendFormat("\nThe number of parameters to be estimated is {0}.\n", iItemCount);

                    // Constraints
                    if (project.UseConstraints && project.ConstraintInfo.ConstraintCount > 0)
                        sbSummary.AppendFormat("\nThe number of constraints to be used is {0}.\n", project.ConstraintInfo.ConstraintCount);

                    // Display Respondent Filters
                    if (project.RespondentFilterInfo.Enabled)
                    {
                        sbSummary.Append("\nRespondent Filters\n-----------------------------------------------------\n");
                        if (status != null)
                            status.SetMessage("Building respondent filters...");

                        for (int i = 0; i < project.RespondentFilterInfo.FilterCount; i++)
                        {
                            // Invalid filters are left out of the summary text.
                            if (project.RespondentFilterInfo.IsFilterValid(i))
                            {
                                int iVariable = 0;
                                RespondentFilterComparator enumComparator = RespondentFilterComparator.EqualTo;
                                double dValue = 0.0;
                                project.RespondentFilterInfo.GetRespondentFilter(i, ref iVariable, ref enumComparator, ref dValue);

                                switch (enumComparator)
                                {
                                    case RespondentFilterComparator.EqualTo:
                                        sbSummary.AppendFormat("(Variable {0}) = {1}\n", iVariable, dValue);
                                        break;
                                    case RespondentFilterComparator.NotEqualTo:
                                        sbSummary.AppendFormat("(Variable {0}) != {1}\n", iVariable, dValue);
                                        break;
                                    case RespondentFilterComparator.GreaterThan:
                                        sbSummary.AppendFormat("(Variable {0}) > {1}\n", iVariable, dValue);
                                        break;
                                    case RespondentFilterComparator.GreaterThanOrEqualTo:
                                        sbSummary.AppendFormat("(Variable {0}) >= {1}\n", iVariable, dValue);
                                        break;
                                    case RespondentFilterComparator.LessThan:
                                        sbSummary.AppendFormat("(Variable {0}) < {1}\n", iVariable, dValue);
                                        break;
                                    case RespondentFilterComparator.LessThanOrEqualTo:
                                        sbSummary.AppendFormat("(Variable {0}) <= {1}\n", iVariable, dValue);
                                        break;
                                }
                            }
                        }
                    }

                    // Best Worst / Task Filter
                    if (project.DataInfo.GetResponseType() == ChoiceTaskResponseType.BestWorstResponse)
                    {
                        switch (project.BestWorstTaskType)
                        {
                            case BestWorstBuildOptions.All:
                                sbSummary.AppendLine("Best and worst responses for each task are included.");
                                break;
                            case BestWorstBuildOptions.BestOnly:
                                sbSummary.AppendLine("Only the best responses for each task are included.");
                                break;
                            case BestWorstBuildOptions.WorstOnly:
                                sbSummary.AppendLine("Only the worst responses for each task are included.");
                                break;
                        }
                    }

                    // The included task labels are listed only when some tasks are filtered out.
                    if (project.TaskListInfo.TaskCount != project.TaskListInfo.IncludedTaskCount)
                    {
                        if (status != null)
                            status.SetMessage("Building task list...");
                        sbSummary.Append("\nIncluded Tasks\n-----------------------------------------------------\n");

                        foreach (string label in project.TaskListInfo.IncludedTaskLabels)
                            sbSummary.AppendFormat("{0}\n", label);
                    }
                    else
                        sbSummary.Append("\nAll tasks are included in estimation.\n");

                    // Attempting to create respondents for estimation
                    if (status != null)
                        status.SetMessage("Preparing respondent data...");

                    // Caps the number of respondents read: 250 for academic licenses, 5 in
                    // demonstration mode, otherwise Int32.MaxValue. Math.Min keeps the smaller
                    // value if more than one limit applies.
                    int iMaxRespondents = Int32.MaxValue;
                    if (license.LicenseType == LicenseTypes.Academic)
                    {
                        sbSummary.AppendFormat("\nAcademic licenses are limited to {0} respondents.\n", 250);
                        iMaxRespondents = Math.Min(iMaxRespondents, 250);
                    }
                    if (license.LicenseType == LicenseTypes.Demo)
                    {
                        sbSummary.AppendFormat("\nDemonstration mode is limited to {0} respondents.\n", 5);
                        iMaxRespondents = Math.Min(iMaxRespondents, 5);
                    }


                    ICBCData cbcdata = project.DataInfo;
                    cbcdata.OpenDataFile();
                    IDemographicData demographics = project.DemographicData;
                    // The demographic file is optional. When it exists it is read in full before
                    // the loop, and then every respondent must be found in it or the build throws.
                    bool bHasDemographics = File.Exists(demographics.GetDemographicFile());
                    if ( bHasDemographics )
                        demographics.ReadDemographicFile(status);

                    if (status != null)
                    {
                        status.EnableCancel(true);
                        status.EnableVisualProgress(true);
                        // The progress range runs from 0 to the respondent cap, which is
                        // Int32.MaxValue when no license limit applies.
                        status.SetParameters(0, iMaxRespondents, 1);
                        status.SetPosition(0, "");
                        status.Begin();
                    }

                    // Ends at the cap or when ReadNextRespondent reports no more data. Respondents
                    // excluded by the filters still count toward the cap.
                    for (int iNumRespondents = 0; iNumRespondents < iMaxRespondents; iNumRespondents++)
                    {
                        CBCRespondent respondent = null;
                        if (!cbcdata.ReadNextRespondent(out respondent))
                            break;

                        // An exception here is caught by the outer build catch, which reports it
                        // and deletes the temporary file; the inner finally disposes the builder.
                        if (respondent.TaskCount > project.TaskListInfo.TaskCount)
                            throw new Exception("A respondent has more tasks than are found in the task filter.  Please rebuild the task filter before continuing.");

                        // The respondent's own demographics are used unless a demographic file
                        // exists, in which case the values looked up by respondent ID replace
                        // them.
                        double[] adDemographics = respondent.Demographics;
                        if (bHasDemographics)
                        {
                            if (!demographics.GetRespondent(respondent.ID, out adDemographics))
                                throw new Exception(string.Format("Respondent {0} could not be located in the demographics file.  Please check the file before continuing.", respondent.ID));
                        }

                        bool bRespondentQualifies = true;
                        if (project.RespondentFilterInfo.Enabled)
                            bRespondentQualifies = project.RespondentFilterInfo.IsQualified(adDemographics);

                        if (bRespondentQualifies)
                        {
                            // Filters are tested on the uncoded demographics first; only a
                            // qualifying respondent has its demographics replaced by coded
                            // covariate values.
                            if (project.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates)
                                respondent.Demographics = project.AlphaMatrixInfo.CodeCovariates(adDemographics);

                            if (status != null)
                                status.IncrementPosition(string.Format("Building respondent {0} ({1})...", respondent.ID, iNumRespondents + 1));

                            string strErrorString = string.Empty;
                            // A respondent the builder rejects does not stop the build; its
                            // message goes into the summary.
                            if (!builder.AddRespondent(respondent, 1.0, ref strErrorString))
                                sbSummary.AppendLine(strErrorString);
                        }
                        else
                            sbSummary.AppendLine("**Respondent '{0}' was excluded by the respondent filters.", respondent.ID);

                        // Cancel is checked after each respondent; the builder is disposed here, so
                        // that the temp file it writes can be deleted.
                        if (status != null && status.CheckForCancel() )
                        {
                            status.End();
                            status.RestoreDefaultMessage();
                            cbcdata.CloseDataFile();
                            builder.Dispose();
                            builder = null;
                            try { File.Delete(strTempFile); }
                            catch { }
                            return false;
                        }
                    }

                    if (status != null)
                    {
                        status.End();
                        status.RestoreDefaultMessage();
                    }
                    // The data file is closed before EndBuild, on the normal path.
                    cbcdata.CloseDataFile();

                    int iRespondents = 0;
                    int iTasks = 0;
                    string strMessage = string.Empty;
                    // EndBuild fills the respondent and task counts and a message, and returns a
                    // result that is Fail, Warning or another value. The builder's report is
                    // appended whatever the result.
                    CBCBuildFileWriter.BuildResult result = builder.EndBuild(true, ref iRespondents, ref iTasks, ref strMessage);
                    sbSummary.Append(builder.GetReport());

                    // Restart file
                    if (result != CBCBuildFileWriter.BuildResult.Fail)
                    {
                        // Restart data is offered only in interactive mode and only when the build
                        // did not fail. A restart file is compatible when Read reports the current
                        // format and its respondent count, variable count and covariate count all
                        // match this build. The default alpha counts as one covariate. If the user
                        // accepts, the file is copied to the project's .res path and the .restart
                        // file is deleted, so it is offered only once.
                        string strRestartFileName = Path.ChangeExtension(project.GetProjectFileName(), ".restart");

                        if (!bSilent && request != null)
                        {
                            if (File.Exists(strRestartFileName))
                            {
                                int iRestartRespondents = 0;
                                int iVariables = 0;
                                int iCovariates = 0;
                                int iDrawCount = 0;
                                bool bNewVersion = RestartFile.Read(strRestartFileName, ref iRestartRespondents, ref iVariables, ref iCovariates, ref iDrawCount);
                                int iProjectCovariates = 1; // Default alpha uses only 1 covariate
                                if (project.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates)
                                    iProjectCovariates = project.AlphaMatrixInfo.NumCodedCovariates;
                                if (bNewVersion && iRestartRespondents == iRespondents && iVariables == iItemCount && iCovariates == iProjectCovariates)
                                {
                                    string strMessageBox = string.Format("A compatible restart file is available containing {0} iterations.  Would you like to use these data in estimation?", iDrawCount);
                                    if (request.Request(strMessageBox, "Restart data available", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        File.Copy(strRestartFileName, Path.ChangeExtension(project.GetProjectFileName(), ".res"), true);
                                        File.Delete(strRestartFileName);
                                        sbSummary.AppendFormat("Estimation will use restart data from '{0}'.", strRestartFileName);
                                    }
                                }
                            }
                        }

                        // The log is written only for a build that did not fail. The summary is
                        // appended to the existing log in UTF-8, with each "\n" turned into
                        // "\r\n".
                        IOptionalFiles optionalfiles = appsettings as IOptionalFiles;
                        if (optionalfiles.GetFileOption("log"))
                        {
                            StreamWriter sw = new StreamWriter(Path.ChangeExtension(project.GetProjectFileName(), ".log"), true, Encoding.UTF8);
                            sw.Write(sbSummary.ToString().Replace("\n", "\r\n"));
                            sw.Close();
                        }
                        else
                            sbSummary.Append("*Warning: Writing to log file has been turned off.");
                    }
                    else
                        sbSummary.Append(strMessage);


                    if (!bSilent && request != null)
                    {
                        if ( status != null )
                            status.SetMessage("Waiting...");

                        // The icon reflects the build result, so a warning or failure shows in the
                        // summary dialog.
                        MessageBoxIcon enumIcon = MessageBoxIcon.Information;
                        if (result == CBCBuildFileWriter.BuildResult.Warning)
                            enumIcon = MessageBoxIcon.Warning;
                        else if (result == CBCBuildFileWriter.BuildResult.Fail) 
                            enumIcon = MessageBoxIcon.Error;

                        // The summary dialog is shown with YesNo buttons, so it never answers
                        // Cancel; a failed build aborts here as in silent mode.
                        if (request.Request("build", sbSummary, MessageBoxButtons.YesNo, enumIcon ) == DialogResult.Cancel
                            || result == CBCBuildFileWriter.BuildResult.Fail)
                        {
                            if (status != null)
                                status.RestoreDefaultMessage();
                            try
                            {
                                File.Delete(strTempFile);
                            }
                            catch { }
                            return false;
                        }
                    }
                    else
                    {
                        // In silent mode, or without a request, only a failed build stops here;
                        // anything else goes straight on to estimation.
                        if (result == CBCBuildFileWriter.BuildResult.Fail)
                        {
                            if (status != null)
                                status.RestoreDefaultMessage();
                            try
                            {
                                File.Delete(strTempFile);
                            }
                            catch { }
                            return false;
                        }
                    }
                }
                finally
                {
                    // Disposes the builder on every exit from the build block. The cancel path
                    // already disposed it and set it to null, and this null check keeps it from
                    // being disposed twice.
                    if (builder != null)
                        builder.Dispose();
                }
            }
            catch (Exception eBuild)
            {
                // Unable to build file
                if (!bSilent && request != null)
                    request.Request(eBuild.Message, "Build error", MessageBoxButtons.OK, MessageBoxIcon.Information);    
                if (status != null)
                {
                    if (bSilent)
                        status.SetMessage(eBuild.Message);
                    else
                        status.RestoreDefaultMessage();
                    status.End();
                }
                // Cleans up after any exception in the build phase; a failed delete is ignored.
                if (File.Exists(strTempFile))
                {
                    try
                    {
                        File.Delete(strTempFile);
                    }
                    catch { }
                }
                return false;
            }


            // --- Estimation Phase ---
            try
            {
                // The engine must pass its own unlock exchange. A failure throws, and the catch
                // below reports it under "Estimation".
                ICBCHBEngine pEngine = GetEstimationEngine();

                // The graph is parented only in interactive mode with a real window handle. Batch
                // callers pass a null graph together with bSilent true, so the graph is not
                // touched on that path.
                if (!bSilent && ipParentWindowHandle != IntPtr.Zero)
                    utilgraph.SetParentWindow((int)ipParentWindowHandle);

                if (status != null)
                    status.SetMessage("Estimating...");

                // The engine receives a helper that wraps status rather than status itself.
                CBCHBStatusHelper estimatorstatus = new CBCHBStatusHelper(status);
                pEngine.Estimate(strTempFile, (CoCBCHBEngineLib.IUtilityGraph2)utilgraph, estimatorstatus);

                return true;
            }
            catch (Exception e)
            {
                // Estimator crashed
                if (!bSilent && request != null)
                    request.Request(e.Message, "Estimation", MessageBoxButtons.OK, MessageBoxIcon.Information);    
                
                return false;
            }
            finally
            {
                // Runs after success or failure alike: the status message is restored and the
                // build file is deleted.
                if (status != null)
                    status.RestoreDefaultMessage();
                try
                {
                    File.Delete(strTempFile);
                }
                catch { }
            }
        }

        #region Private Helper Functions
        /// <summary>
        /// Runs the two-stage unlock exchange with the calling client and returns true only after
        /// both stages pass. A null unlock means the module is locked. Otherwise the client's A key
        /// is requested and checked, and this side's A key is generated into the same array and
        /// returned. If the client accepts it, the client's B key is requested and checked, and the
        /// outcome is reported back. Each failure returns false and shows a message unless silent.
        /// </summary>
        private static bool VerifyUnlock(IRequireUnlock unlock, bool bSilent, IInterfaceRequest request)
        {
            if (unlock != null)
            {
                UnlockModule unlocker = new UnlockModule();
                unlocker.Init();
                unlocker.SetPrimes(ModulePrimes.CBCHBProject_v5);

                // One array is passed by ref through every exchange, carrying each side's key in
                // turn.
                int[] request12 = null;
                unlock.RequestUnlockA(ref request12);
                if (unlocker.VerifyClientUnlockAKey(request12))
                {
                    unlocker.GenerateServerUnlockAKey(ref request12);
                    if (unlock.ReturnUnlockA(true, request12))
                    {
                        unlock.RequestUnlockB(ref request12);
                        if (unlocker.VerifyClientUnlockBKey(request12))
                        {
                            unlock.ReturnUnlockB(true);
                        }
                        else
                        {
                            unlock.ReturnUnlockB(false);
                            if (!bSilent && request != null)
                                request.Request("The client could not be validated.", "Module Locked", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    }
                    else
                    {
                        // The client has rejected the connection
                        if (!bSilent && request != null)
                            request.Request("The client rejected the connection to this module.  The client may be newer than this module.", "Module Locked", MessageBoxButtons.OK, MessageBoxIcon.Information);    
                        return false;
                    }
                }
                else
                {
                    // The client is told about the failed A check before the method returns.
                    unlock.ReturnUnlockA(false, null);
                    if (!bSilent && request != null)
                        request.Request("The client could not be validated.", "Module Locked", MessageBoxButtons.OK, MessageBoxIcon.Information);    
                    return false;
                }
            }
            else
            {
                if (!bSilent && request != null)
                    request.Request("This module is locked.", "Module Locked", MessageBoxButtons.OK, MessageBoxIcon.Information);    
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the same kind of two-stage exchange in the other direction, with this code as the
        /// client and the engine as the server. It generates the A key, has the engine answer it,
        /// checks the answer, then sends the B key. A failure at any of the three steps throws the
        /// same version-mismatch exception, which the estimation phase catches and reports.
        /// </summary>
        private static ICBCHBEngine GetEstimationEngine()
        {
            ICBCHBEngine pEngine = new CBCHBEngine();
            IUnlockModule pUnlock = pEngine as IUnlockModule;
            UnlockModule unlocker = new UnlockModule();
            unlocker.Init();
            unlocker.SetPrimes(ModulePrimes.CBCHBEngine_v5);

            int[] request12 = null;
            unlocker.GenerateClientUnlockAKey(ref request12);
            if (pUnlock.UnlockA(ref request12))
            {
                if (unlocker.VerifyServerUnlockAKey(request12))
                {
                    unlocker.GenerateClientUnlockBKey(ref request12);
                    if (!pUnlock.UnlockB(ref request12))
                        throw new Exception("The engine module could not be unlocked.  Please make sure the module is the correct version.");
                }
                else
                    throw new Exception("The engine module could not be unlocked.  Please make sure the module is the correct version.");
            }
            else
                throw new Exception("The engine module could not be unlocked.  Please make sure the module is the correct version.");

            return pEngine;
        }

        /// <summary>
        /// Serializes the estimation settings into one binary block with MemoryFile, and the build
        /// file carries that block. The order and types of these writes make up the block's layout,
        /// so adding, removing, reordering or retyping a write changes the format. It begins with
        /// two fixed values and a descriptive string, followed by the output base path, iteration
        /// and skip settings, task weight, none flag, constraints, coding, prior, optional-file
        /// flags, interface values and alpha matrix.
        /// </summary>
        private static byte[] CompileEngineSettings(ICBCHBProject project, IApplicationSettings appsettings, bool bSilent)
        {
            MemoryFile file = new MemoryFile();
            file.Write(3789677025u);
            file.Write(327680);
            file.Write("Valletec Software CBC/HB - " + project.GetProjectFileName());
            // Passing null as the extension removes it, so "study.cbchb" becomes "study" as the
            // base path the engine is given.
            file.Write(Path.ChangeExtension(project.GetProjectFileName(), null));
            file.Write(project.BurnInIterations);
            file.Write(project.SavedDraws);
            // The draw skip is written as 1 whenever random draws are not saved, whatever
            // SkipDraws holds.
            file.Write((project.SaveRandomDraws) ? project.SkipDraws : 1);
            file.Write(project.SkipGraph);
            file.Write(project.SkipLog);
            file.Write(project.SaveRandomDraws);
            file.Write((project.DataInfo.GetResponseType() == ChoiceTaskResponseType.OneResponse) ? project.TaskWeight : 1.0);
            file.Write(project.EstimateNone);
            // The constraint count is written as Int16, then for each constraint its type code
            // followed by its fields as Int16. With constraints disabled or none defined, a single
            // zero count is written instead. For example, one Level constraint on attribute 2 with
            // levels 0 and 3 writes 1, then the type code, then 2, 0, 3.
            if (project.UseConstraints && project.ConstraintInfo.ConstraintCount > 0)
            {
                file.Write(Convert.ToInt16(project.ConstraintInfo.ConstraintCount));
                for (int i = 0; i < project.ConstraintInfo.ConstraintCount; i++)
                {
                    file.Write(project.ConstraintInfo.GetConstraintType(i).ToInt16());
                    switch (project.ConstraintInfo.GetConstraintType(i))
                    {
                        case ConstraintType.Level:
                            int iAttribute = 0, iLevel1 = 0, iLevel2 = 0;
                            project.ConstraintInfo.GetLevelConstraint(i, ref iAttribute, ref iLevel1, ref iLevel2);
                            file.Write(Convert.ToInt16(iAttribute));
                            file.Write(Convert.ToInt16(iLevel1));
                            file.Write(Convert.ToInt16(iLevel2));
                            break;
                        case ConstraintType.Linear:
                            int iLinearAttribute = 0;
                            ConstraintComparator enumLinearComparator = ConstraintComparator.GreaterThan;
                            project.ConstraintInfo.GetLinearZeroConstraint(i, ref iLinearAttribute, ref enumLinearComparator);
                            file.Write(Convert.ToInt16(iLinearAttribute));
                            file.Write(Convert.ToInt16( (int)enumLinearComparator));
                            break;
                        case ConstraintType.TwoLinears:
                            int iTwoLinearsAttribute1 = 0, iTwoLinearsAttribute2 = 0;
                            ConstraintComparator enumTwoLinearsComparator = ConstraintComparator.GreaterThan;
                            project.ConstraintInfo.GetTwoLinearsConstraint(i, ref iTwoLinearsAttribute1, ref enumTwoLinearsComparator, ref iTwoLinearsAttribute2);
                            file.Write(Convert.ToInt16(iTwoLinearsAttribute1));
                            file.Write(Convert.ToInt16((int)enumTwoLinearsComparator));
                            file.Write(Convert.ToInt16(iTwoLinearsAttribute2));
                            break;
                        // A constraint type outside these three writes only its type code and no
                        // fields.
                        default:
                            break;
                    }
                }
            }
            else
                file.Write(Convert.ToInt16(0));
            // Effects is written as 0 and Dummy as 1; any other coding value writes nothing here.
            switch (project.VariableCoding)
            {
                case VariableCodingMethod.Effects:
                    file.Write((Int16)0);
                    break;
                case VariableCodingMethod.Dummy:
                    file.Write((Int16)1);
                    break;
            }
            file.Write(project.PriorDegreesOfFreedom);
            file.Write(project.PriorVariance);
            file.Write(project.UsePriorCovarianceMatrix);
            // After the flag comes the dimension, then the full matrix row by row. A 3 by 3 matrix
            // writes 3 followed by nine values in [0,0], [0,1], [0,2], [1,0] order.
            if (project.UsePriorCovarianceMatrix)
            {
                double[,] dCovMatrix = project.PriorCovarianceMatrixInfo.GetPriorCovarianceMatrix();
                file.Write(project.PriorCovarianceMatrixInfo.VariableCount);
                for (int i = 0; i < project.PriorCovarianceMatrixInfo.VariableCount; i++)
                {
                    for (int j = 0; j < project.PriorCovarianceMatrixInfo.VariableCount; j++)
                        file.Write(dCovMatrix[i, j]);
                }
            }
            file.Write(project.TargetAcceptance);
            file.Write(project.RandomSeed);
            file.Write(bSilent);

            // Build Flags
            IOptionalFiles optionalfiles = appsettings as IOptionalFiles;
            // One boolean per optional-file option, in the order the settings' dictionary
            // enumerates its values; the count is not written first.
            foreach (bool b in optionalfiles.FileOptions.Values)
                file.Write(b);

            // Interface options
            file.Write(appsettings.CurrentCulture.LCID);
            file.Write((Int16)0);
            file.Write(((IGraphData)appsettings).GraphData.ToInt16());

            // Alpha Matrix
            switch (project.AlphaMatrixInfo.Type)
            {
                // Every alpha type writes two flags, covariates first and custom prior second. The
                // all-zero alpha writes false for both.
                case AlphaMatrixType.AllZero:
                    file.Write(false);
                    file.Write(false);
                    break;

                case AlphaMatrixType.Covariates:
                    // The covariate count is written first, then "Intercept", then one label per
                    // included continuous covariate and NumCategories - 1 labels per included
                    // categorical one. For example, Region with 4 categories writes "Region (1)",
                    // "Region (2)", "Region (3)". With no covariates included, only false is
                    // written, so the result looks the same as the all-zero alpha.
                    if (project.AlphaMatrixInfo.NumIncludedCovariates > 0)
                    {
                        file.Write(true);

                        file.Write(project.AlphaMatrixInfo.NumCodedCovariates);
                        file.Write("Intercept");
                        foreach (CovariateVariableInfo cov in project.AlphaMatrixInfo.CovariateInfo)
                        {
                            if (cov.Include)
                            {
                                for (int j = 0; j < ((cov.Type == CovariateType.Categorical) ? (cov.NumCategories - 1) : 1); j++)
                                {
                                    if (cov.Type == CovariateType.Categorical)
                                        file.Write(String.Format("{0} ({1})", cov.Label, j + 1));
                                    else
                                        file.Write(cov.Label);
                                }
                            }
                        }
                    }
                    else
                        file.Write(false);
                    file.Write(false);
                    break;

                // After the flags come the number of means n, then the n means, then an n by n
                // variance matrix row by row. Both the count and the matrix size are taken from
                // the means array.
                case AlphaMatrixType.CustomPrior:
                    file.Write(false);
                    file.Write(true);
                    double[] dPriorAlphaMeans = project.AlphaMatrixInfo.CustomPriorAlphaMeans;
                    double[,] dPriorAlphaVariances = project.AlphaMatrixInfo.CustomPriorAlphaVariances;

                    file.Write(dPriorAlphaMeans.Length);
                    for (int i = 0; i < dPriorAlphaMeans.Length; i++)
                        file.Write(dPriorAlphaMeans[i]);
                    for (int i = 0; i < dPriorAlphaMeans.Length; i++)
                    {
                        for (int j = 0; j < dPriorAlphaMeans.Length; j++)
                            file.Write(dPriorAlphaVariances[i, j]);
                    }
                    break;

                // Any other alpha type writes no alpha flags at all.
                default:
                    break;
            }

            // The bytes written so far are returned as the settings block for
            // CBCBuildFileWriter.Create.
            return file.BufferContents;
        }
        #endregion

        #endregion
    }
}
