/*
 * Wraps one project model so that numbered commands can change it. Each attribute, level and
 * covariate index is checked against the project before the call goes through, and an index out of
 * range throws with a 1-based message. Static methods create a project from a .cho or .chs file or
 * estimate a saved one, and they report failure through an error string. During estimation,
 * ConsoleStatus passes each progress message to the caller's handler and keeps the last one as the
 * failure reason. SetDemographicFile has to come before SetCovariate.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin.CBCHBCon
{
    /// <summary>
    /// Receives each non-empty progress message while a project is estimated.
    /// </summary>
    public delegate void AutomationStatusHandler(string message);

    /// <summary>
    /// The interpreter's project: the commands reach the project model through it. Numbers of
    /// attributes, levels, tasks and covariates are 0-based here.
    /// </summary>
    public class Automation
    {
        /// <summary>
        /// The one project that every instance command reads and changes.
        /// </summary>
        private ICBCHBProject project;

        /// <summary>
        /// Private, so instances come only from CreateProjectFromLegacyCho.
        /// </summary>
        private Automation(ICBCHBProject project)
        {
            this.project = project;
        }

        static ApplicationSettings LoadSettings()
        {
            ApplicationSettings settings = new ApplicationSettings();
            // A missing settings file leaves the defaults, and a load that throws is ignored, so a
            // bad settings file never stops a command.
            try { settings.Load(); }
            catch (Exception) { }
            return settings;
        }

        /// <summary>
        /// A new, unsaved project for a .cho or .chs file, or null with the reason in strError.
        /// </summary>
        public static Automation CreateProjectFromLegacyCho(string strDataFile, out string strError)
        {
            strError = string.Empty;
            try
            {
                return new Automation(CBCHBProject.CBCHBProject.CreateFromLegacyCho(strDataFile, new string[0], false, null, null, LoadSettings()));
            }
            catch (Exception ex)
            {
                // Any failure while reading the file comes back as its message with a null result,
                // so callers test for null before using the project.
                strError = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Estimates a saved project. It runs without an unlock client, so the project's module
        /// lock refuses it.
        /// </summary>
        public static bool EstimateProject(string strProject, AutomationStatusHandler handler, out string strError)
        {
            // The status object records the messages the estimation reports, so its last one can
            // explain a false result.
            ConsoleStatus status = new ConsoleStatus(handler);
            bool bResult = CBCHBProject.CBCHBProject.EstimateProject(strProject, null, null, LoadSettings(), status);
            strError = bResult ? string.Empty : status.Failure;
            return bResult;
        }

        /// <summary>
        /// Estimates a saved project and saves the estimation graph as an image. The project's module
        /// lock refuses it, as it does without an image.
        /// </summary>
        public static bool EstimateProject(string strProject, string strImage, ImageFormat format, AutomationStatusHandler handler, out string strError)
        {
            // A relative image path is resolved against the current directory. The folder and
            // format are checked before the estimation call, so a bad target throws before any
            // estimation work.
            string strFolder = Path.GetDirectoryName(Path.GetFullPath(strImage));
            if (!Directory.Exists(strFolder) || format == null)
                throw new Exception(string.Format("The estimation image cannot be written to '{0}'.", strImage));

            ConsoleStatus status = new ConsoleStatus(handler);
            bool bResult = CBCHBProject.CBCHBProject.EstimateProject(strProject, null, null, true, new CoUtilGraphLib.UtilityGraphClass(), IntPtr.Zero, status, null, LoadSettings());
            strError = bResult ? "The estimation image could not be written." : status.Failure;
            return false;
        }

        public bool SaveAs(string strFile)
        {
            // The project reports whether it is still unsaved.
            return !project.SaveAs(strFile);
        }

        public void SetDemographicFile(string strFile)
        {
            project.DemographicData.SetDemographicFile(strFile);
            // Covariates are rebuilt from the new file right after it is set, and SetCovariate
            // finds only these.
            project.BuildCovariatesFromDemographicData();
        }

        #region Attributes

        void CheckAttribute(int iAtt)
        {
            // Indices are 0-based but the message is 1-based: with 3 attributes, iAtt 3 gives
            // "There is no attribute 4.".
            if (iAtt < 0 || iAtt >= project.AttributeInfo.AttributeCount)
                throw new Exception(string.Format("There is no attribute {0}.", iAtt + 1));
        }

        void CheckLevel(int iAtt, int iLev)
        {
            // The attribute is checked first, so a bad attribute is reported before any level.
            CheckAttribute(iAtt);
            if (iLev < 0 || iLev >= project.AttributeInfo.GetAttributeLevelCount(iAtt))
                throw new Exception(string.Format("Attribute {0} has no level {1}.", iAtt + 1, iLev + 1));
        }

        public void AddInteraction(int iAtt1, int iAtt2)
        {
            // Both checks run before the project is touched, so nothing is added when either index
            // is out of range.
            CheckAttribute(iAtt1);
            CheckAttribute(iAtt2);
            project.AttributeInfo.AddInteraction(iAtt1, iAtt2);
        }

        public void SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding)
        {
            CheckAttribute(iAtt);
            project.AttributeInfo.SetAttributeCodingMethod(iAtt, coding);
        }

        public void SetAttributeLabel(int iAtt, string strLabel)
        {
            CheckAttribute(iAtt);
            project.AttributeInfo.SetAttributeLabel(iAtt, strLabel);
        }

        public void SetAttributeLevelLabel(int iAtt, int iLev, string strLabel)
        {
            CheckLevel(iAtt, iLev);
            project.AttributeInfo.SetAttributeLevelLabel(iAtt, iLev, strLabel);
        }

        public void SetAttributeLevelValue(int iAtt, int iLev, double dValue)
        {
            CheckLevel(iAtt, iLev);
            project.AttributeInfo.SetAttributeLevelValue(iAtt, iLev, dValue);
        }

        #endregion

        #region Estimation settings

        /// <summary>
        /// These pass the value to the project unchecked, and any range rule is left to the
        /// project.
        /// </summary>
        public void SetBurnInIterations(int iValue) { project.SetBurnInIterations(iValue); }
        public void SetSavedDraws(int iValue) { project.SetSavedDraws(iValue); }
        public void SetSkipDraws(int iValue) { project.SetSkipDraws(iValue); }
        public void SetSkipGraph(int iValue) { project.SetSkipGraph(iValue); }
        public void SetSkipLog(int iValue) { project.SetSkipLog(iValue); }
        public void SetSaveRandomDraws(bool bValue) { project.SetSaveRandomDraws(bValue); }
        public void SetTaskWeight(double dValue) { project.SetTaskWeight(dValue); }
        public void SetEstimateNone(bool bValue) { project.SetEstimateNone(bValue); }
        public void SetVariableCoding(VariableCodingMethod coding) { project.SetVariableCoding(coding); }
        public void SetRandomSeed(int iValue) { project.SetRandomSeed(iValue); }
        public void SetUseConstraints(bool bValue) { project.SetUseConstraints(bValue); }
        public void SetUseRespondentFilter(bool bValue) { project.SetUseRespondentFilter(bValue); }
        public void SetPriorDegreesOfFreedom(int iValue) { project.SetPriorDegreesOfFreedom(iValue); }
        public void SetPriorVariance(double dValue) { project.SetPriorVariance(dValue); }
        public void SetUsePriorCovarianceMatrix(bool bValue) { project.SetUsePriorCovarianceMatrix(bValue); }

        #endregion

        #region Constraints and filters

        public void AddLevelConstraint(int iAtt, int iLev1, int iLev2)
        {
            // Both levels must belong to the same attribute iAtt.
            CheckLevel(iAtt, iLev1);
            CheckLevel(iAtt, iLev2);
            project.ConstraintInfo.AddLevelConstraint(iAtt, iLev1, iLev2);
        }

        public void AddLinearZeroConstraint(int iAtt, ConstraintComparator comparator)
        {
            CheckAttribute(iAtt);
            project.ConstraintInfo.AddLinearZeroConstraint(iAtt, comparator);
        }

        public void AddTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2)
        {
            CheckAttribute(iAtt1);
            CheckAttribute(iAtt2);
            project.ConstraintInfo.AddTwoLinearsConstraint(iAtt1, comparator, iAtt2);
        }

        /// <summary>
        /// The variable is 1-based, as the demographic file numbers them.
        /// </summary>
        public void AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dValue)
        {
            // The variable number and the value are passed on without a check here.
            project.RespondentFilterInfo.AddRespondentFilter(iVariable, comparator, dValue);
        }

        #endregion

        #region Priors

        public void SetPriorCovarianceMatrix(double[,] matrix)
        {
            // The matrix is passed as given, and its size is not checked against the attributes
            // here.
            project.PriorCovarianceMatrixInfo.SetPriorCovarianceMatrix(matrix);
        }

        public void SetAlphaMatrixType(AlphaMatrixTypes type)
        {
            project.AlphaMatrixInfo.SetAlphaMatrixType(type);
        }

        /// <summary>
        /// The covariate keeps the number of categories read from the demographic file; this model
        /// codes the last category as the reference, so iReferenceLevel is not used.
        /// </summary>
        public void SetCovariate(int iIdx, bool bInclude, string strLabel, CovariateTypes type, int iReferenceLevel)
        {
            // The list is empty until SetDemographicFile has built covariates, so every index
            // fails before that.
            CovariateVariableInfo[] covariates = project.AlphaMatrixInfo.GetCovariates().ToArray();
            if (iIdx < 0 || iIdx >= covariates.Length)
                throw new Exception(string.Format("There is no covariate {0}.  Set the demographic file first.", iIdx + 1));
            project.AlphaMatrixInfo.SetCovariate(iIdx, bInclude, strLabel, type, covariates[iIdx].NumCategories);
        }

        public void SetCustomPriorAlphaMeans(double[] means)
        {
            project.AlphaMatrixInfo.SetCustomPriorAlphaMeans(means);
        }

        public void SetCustomPriorAlphaVariances(double[,] variances)
        {
            project.AlphaMatrixInfo.SetCustomPriorAlphaVariances(variances);
        }

        #endregion

        /// <summary>
        /// Hands the estimation's progress messages to the interpreter. It cannot be cancelled.
        /// </summary>
        class ConsoleStatus : IStatus
        {
            /// <summary>
            /// May be null, and then messages are only recorded for Failure.
            /// </summary>
            private AutomationStatusHandler handler;
            private string strLastMessage;

            public ConsoleStatus(AutomationStatusHandler handler)
            {
                this.handler = handler;
            }

            /// <summary>
            /// Why estimation failed: the last message it gave, such as the module lock's refusal.
            /// </summary>
            public string Failure
            {
                get { return strLastMessage ?? "Estimation failed."; }
            }

            void Show(string strMessage)
            {
                // An empty message is stored too, so Failure then returns an empty string; the
                // fallback text applies only while no message has come at all.
                strLastMessage = strMessage;
                if (handler != null && !string.IsNullOrEmpty(strMessage))
                    handler(strMessage);
            }

            public void SetMessage(string strMessage) { Show(strMessage); }
            /// <summary>
            /// Only the overloads that carry a message forward it, and positions and ranges are
            /// ignored.
            /// </summary>
            public void SetPosition(int iPosition, string strMessage) { Show(strMessage); }
            public void IncrementPosition(string strMessage) { Show(strMessage); }
            public void End() { }
            public void SetDefaultMessage(string strMessage) { }
            public void RestoreDefaultMessage() { }
            public void EnableVisualProgress(bool bEnable) { }
            public bool EnableCancel(bool bEnable) { return true; }
            public void SetParameters(int iMin, int iMax) { }
            public void SetParameters(int iMin, int iMax, int iStep) { }
            public void SetPosition(int iPosition) { }
            public void IncrementPosition() { }
            public void Begin() { }
            public bool CheckForCancel() { return false; }
        }
    }
}
