/*
 * Holds one choice-based conjoint estimation project: a parameters object read from and written to
 * an XML project file, plus the static path that turns a saved project into an estimation run. The
 * static factories build a project from imported data files or from a saved file, then connect
 * each parameter section's DirtyChanged event to the project so that any edit marks it unsaved.
 * EstimateProject loads the file and stops if QueryErrors reports an Error. It sends attributes,
 * settings, a binary parameter block and respondent data to the build COM object, which writes a
 * temporary file. It then shows or logs a report, unlocks the engine and estimates from that file.
 * The getter and setter pairs expose each setting with its default and range, and QueryErrors
 * checks the same values before a build.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;
using BRASATEC.Data.IO;

namespace CBCHBWin.CBCHBProject
{
    /// <summary>
    /// Save serializes only Parameters, so the project file path, the dirty flag and the UI flag
    /// exist only in memory. Instances are created by the static factories or inside
    /// EstimateProject, never with a public constructor.
    /// </summary>
    public class CBCHBProject : ICBCHBProject, IProject, IEstimationSettings, IExportLegacyFiles, ISupportDirtyEvents, ISupportErrorQueries
    {
        // IProjectFile
        [XmlIgnore]
        public const string ProjectExtension = ".cbchb";
        /// <summary>
        /// Windows Forms file dialog filter in the "description|pattern" form.
        /// </summary>
        [XmlIgnore]
        public const string ProjectFilter = "CBC/HB Project (*.cbchb)|*.cbchb||";

        #region Static methods and factories
        /// <summary>
        /// Path.ChangeExtension replaces whatever follows the last dot, so 'study\wave1.cho' gives
        /// 'study\wave1.cbchb'. A name with no extension gets one appended.
        /// </summary>
        public static string CreateProjectFileName(string strDataFile)
        {
            return Path.ChangeExtension(strDataFile, ProjectExtension);
        }

        /// <summary>
        /// The importer builds the whole parameters object from the data and import files. Nothing
        /// is written to disk here: the project exists only in memory until Save or SaveAs.
        /// </summary>
        public static ICBCHBProject CreateFromLegacyCho(string strDataFile, string[] astrImportFiles, bool bAddBakExtensions, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            // bIsDirty starts true, so an imported project counts as unsaved until its first Save.
            CBCHBProject project = new CBCHBProject();
            project.strProjectFile = CreateProjectFileName(strDataFile);
            project.Parameters = CBCHBv3Import.Import(strDataFile, astrImportFiles, bAddBakExtensions, status, request);

            // The hooks are connected only after Parameters is assigned, because
            // ConnectProjectHooks reads each of its sections.
            ConnectProjectHooks(ref project, appsettings);
            
            return project;
        }

        /// <summary>
        /// Same steps as the legacy import, with the single CSV importer, which also receives the
        /// application settings.
        /// </summary>
        public static ICBCHBProject CreateFromSingleCSV(string strDataFile, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            CBCHBProject project = new CBCHBProject();
            project.strProjectFile = CreateProjectFileName(strDataFile);
            project.Parameters = SingleCSVImport.Import(strDataFile, status, request, appsettings);

            ConnectProjectHooks(ref project, appsettings);

            return project;
        }

        /// <summary>
        /// The project file is named after the response file, not the design file, so 'resp.csv'
        /// gives 'resp.cbchb'.
        /// </summary>
        public static ICBCHBProject CreateFromDualCSV(string strDesignFile, string strResponseFile, ChoiceTaskNoneOption enumNone, ChoiceTaskResponseType enumResponse, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            CBCHBProject project = new CBCHBProject();
            project.strProjectFile = CreateProjectFileName(strResponseFile);
            project.Parameters = DualCSVImport.Import(strDesignFile, strResponseFile, enumNone, enumResponse, status, request, appsettings);
            
            ConnectProjectHooks(ref project, appsettings);

            return project;
        }

        /// <summary>
        /// Returns null when Load finds a root element of neither known version. A missing file or
        /// malformed XML makes Load throw, and that exception reaches the caller.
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
        /// Wires one project to its parameter sections. Each of the seven DirtyChanged events goes
        /// to Parameter_DirtyChanged, which forwards only a dirty state, so sections can mark the
        /// project unsaved but never clean. The ref parameter is not reassigned. Every += adds a
        /// handler again, so calling this twice on the same Parameters object subscribes each
        /// handler twice.
        /// </summary>
        private static void ConnectProjectHooks(ref CBCHBProject project, IApplicationSettings appsettings)
        {
            if (project != null)
            {
                // Limits the coding methods the attribute table offers to the four in
                // AvailableAttributeCodings.
                project.AttributeInfo.AvailableCodingMethods = AvailableAttributeCodings;
                project.Parameters.CBCData.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);
                project.Parameters.DemographicData.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);
                project.Parameters.AttributeTable.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);
                project.Parameters.ConstraintList.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);
                project.Parameters.RespondentFilterList.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);
                project.Parameters.PriorCovarianceMatrix.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);
                project.Parameters.AlphaMatrix.DirtyChanged += new DirtyEventHandler(project.Parameter_DirtyChanged);

                // Both data sections get the application settings. BuildAttributesFromDataFile
                // later reads the current culture from the choice data's copy when it parses CSV
                // files.
                project.Parameters.CBCData.ApplicationSettings = appsettings;
                project.Parameters.DemographicData.ApplicationSettings = appsettings;

                // The handler subscribed here has an empty body, so a change of demographic file
                // has no effect at project level.
                project.Parameters.DemographicData.DemographicFileChanged += new EventHandler(project.DemographicData_DemographicFileChanged);
                // Runs last, after the demographic section already has its settings, and hands it
                // the choice data section.
                project.Parameters.DemographicData.Initialize(project.Parameters.CBCData);
            }
        }

        public static bool EstimateProject(string strProject, IRequireUnlock unlock, ILicense license, IApplicationSettings appsettings, IStatus status)
        {
            // Silent overload: no graph, no parent window and no dialogs. Errors produce a false
            // return, with the reason as the status message when a status is given.
            return EstimateProject(strProject, unlock, license, true, null, IntPtr.Zero, status, null, appsettings);
        }

        /// <summary>
        /// Runs a full build and estimation for a saved project file. First this module checks the
        /// caller's unlock object and the build COM object is unlocked. Then the project is loaded
        /// and checked, and attributes, settings and a binary parameter block go to the build
        /// object. Respondents are streamed into a temporary file. The report is shown or logged,
        /// and finally the engine is unlocked and estimates from that file. Returns true only when
        /// Estimate returns without throwing. Dialogs appear only when bSilent is false and request
        /// is non-null.
        /// </summary>
        public static bool EstimateProject(string strProject, IRequireUnlock unlock, ILicense license, bool bSilent, CoUtilGraphLib.IUtilityGraph2 utilgraph, IntPtr ipParentWindowHandle, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            #region License client
            // With no unlock object the module refuses to run, through the final else branch of
            // this region.
            if (unlock != null)
            {
                // Handshake in which this module answers the caller. The caller supplies key A,
                // which is verified and answered in the same array. The caller then supplies key B
                // for a second check. Each outcome is reported back through ReturnUnlockA or
                // ReturnUnlockB, except when the caller rejects the answer to key A.
                UnlockModule module = new UnlockModule();
                module.Init();
                module.SetPrimes(ModulePrimes.CBCHBProject_v5);

                // Filled by RequestUnlockA, overwritten in place by GenerateServerUnlockAKey, then
                // refilled by RequestUnlockB.
                int[] clientkey = null;
                unlock.RequestUnlockA(ref clientkey);
                if (module.VerifyClientUnlockAKey(clientkey))
                {
                    module.GenerateServerUnlockAKey(ref clientkey);
                    // A false return means the caller did not accept this module's answer to key
                    // A.
                    if (unlock.ReturnUnlockA(true, clientkey))
                    {
                        unlock.RequestUnlockB(ref clientkey);
                        if (module.VerifyClientUnlockBKey(clientkey))
                        {
                            unlock.ReturnUnlockB(true);
                        }
                        else
                        {
                            unlock.ReturnUnlockB(false);
                            // Every failure in this region picks its message the same way: a
                            // dialog when not silent and a request exists, otherwise status text
                            // when a status exists, otherwise nothing. The method then returns
                            // false.
                            if (!bSilent && request != null)
                                request.Request(InterfaceRequestStyle.OK, "The client could not be validated.", "Module Locked", InterfaceRequestOptions.Icon_Stop);
                            else if (status != null)
                                status.SetMessage("The client could not be validated.");
                            return false;
                        }
                    }
                    else 
                    {
                        if (!bSilent && request != null)
                            request.Request(InterfaceRequestStyle.OK, "The client rejected the connection to this module.  The client may be newer than this module.", "Module Locked", InterfaceRequestOptions.Icon_Stop);
                        else if (status != null)
                            status.SetMessage("The client rejected the connection to this module.  The client may be newer than this module.");
                        return false;
                    }
                }
                else
                {
                    unlock.ReturnUnlockA(false, null);
                    if (!bSilent && request != null)
                        request.Request(InterfaceRequestStyle.OK, "The client could not be validated.", "Module Locked", InterfaceRequestOptions.Icon_Stop);
                    else if (status != null)
                        status.SetMessage("The client could not be validated.");
                    return false;
                }
            }
            else
            {
                if (!bSilent && request != null)
                    request.Request(InterfaceRequestStyle.OK, "This module is locked.", "Module Locked", InterfaceRequestOptions.Icon_Stop);
                else if (status != null)
                    status.SetMessage("This module is locked.");
                return false;
            }
#endregion
            
            #region Server lock
            // Build COM object. Here the roles are reversed: this code acts as the client and
            // generates the keys, and the build object verifies them.
            CoCBCBuildLib.ICBCBuild3 buildserver = new CoCBCBuildLib.CBCBuild2Class();
            try
            {
                BRASATECUnlockModuleLib.IUnlockModule unlockserver = buildserver as BRASATECUnlockModuleLib.IUnlockModule;

                UnlockModule module = new UnlockModule();
                module.Init();
                module.SetPrimes(ModulePrimes.CBCBuild_v5);

                int[] clientkey = null;
                // Client side of the handshake: send key A, check the returned server answer, then
                // send key B. Any refusal throws, so the catch below reports all three failures
                // with the same text.
                module.GenerateClientUnlockAKey(ref clientkey);
                if (unlockserver.UnlockA(ref clientkey))
                {
                    if (module.VerifyServerUnlockAKey(clientkey))
                    {
                        module.GenerateClientUnlockBKey(ref clientkey);
                        if (!unlockserver.UnlockB(ref clientkey))
                        {
                            throw new Exception("The build module could not be unlocked.  Please make sure the module is the correct version.");
                        }
                    }
                    else
                    {
                        throw new Exception("The build module could not be unlocked.  Please make sure the module is the correct version.");
                    }
                }
                else
                {
                    throw new Exception("The build module could not be unlocked.  Please make sure the module is the correct version.");
                }
            }
            catch (Exception ex)
            {
                // A build-object unlock failure is reported only by dialog; no status message is
                // set, even in a silent run.
                if (!bSilent && request != null)
                    request.Request(InterfaceRequestStyle.OK, ex.Message, "Build engine creation error", InterfaceRequestOptions.Icon_Stop);
                return false;
            }
            #endregion

            // Collects the build report with bare '\n' line breaks. The log writer converts them
            // to CRLF, and the same text is shown in the final dialog.
            StringBuilder strReport = new StringBuilder();

            // Path.GetTempFileName creates an empty file at once. The build writes into it and the
            // engine reads it. Every exit after this point tries to delete it, and a failed delete
            // is ignored.
            string strTempFile = Path.GetTempFileName();
            try
            {
                #region Check existence of project file
                // A missing project file becomes an exception, which the catch of this try reports
                // as a build error.
                if (!File.Exists(strProject))
                    { throw new Exception(string.Format("The project file '{0}' does not exist.", strProject)); }
                #endregion
                
                #region Load project file
                CBCHBProject project = new CBCHBProject();
                // The result of Load is not tested here. An unknown root element leaves Parameters
                // null, the next line throws, and the catch below reports the failure.
                project.Load(strProject, request);
                // Only the settings part of ConnectProjectHooks is repeated. Dirty events and the
                // coding list are not wired on this load.
                project.Parameters.CBCData.ApplicationSettings = appsettings;
                project.Parameters.DemographicData.ApplicationSettings = appsettings;
                #endregion

                #region Error checking
                // Only Error entries stop the build, and the first one's text becomes the
                // exception message. Information entries, such as the unsaved-project warning, let
                // the build go on.
                foreach (IErrorQueryInfo info in project.QueryErrors(null))
                {
                    if (info.Type == ErrorQueryType.Error)
                        throw new Exception(info.Text);
                }

                // Report header with the current local time and the data file's own description.
                strReport.AppendFormat("\n\nCBC/HB Build Process ({0})\n=====================================================\n{1}\n\n", DateTime.Now, project.DataInfo.GetDataFileString());
#endregion

                #region Build attribute table
                if (status != null)
                    status.SetMessage("Building attributes...");
                // Column header, padded to line up with the 20-character labels written in the
                // loop.
                strReport.Append("Attribute              Coding           Levels\n-----------------------------------------------------\n");
                // Attributes are sent to the build object in table order, so index x here is the
                // index that AddAttributeLevel uses below and that interactions refer to.
                for (int x = 0; x < project.Parameters.AttributeTable.AttributeCount; ++x)
                {
                    BRASATEC.Data.ConjointAttributes.Attribute att = project.Parameters.AttributeTable[x];
                    
                    buildserver.AddAttribute(att.Label, CBCBuildHelpers.ConvertCodingMethod(att.CodingMethod), CBCBuildHelpers.ConvertRankOrder(att.RankOrder));

                    // PadRight(20) followed by Substring(0, 20) makes every label exactly 20
                    // characters. 'Price' gains 15 spaces, and a 25-character label loses its last
                    // 5.
                    strReport.Append(att.Label.PadRight(20).Substring(0, 20));
                    // A coding method outside these four cases adds nothing after the label and no
                    // line break.
                    switch (att.CodingMethod)
                    {
                        case AttributeCodingMethod.PartWorth: strReport.AppendFormat("   Part Worth       {0}\n", att.LevelCount); break;
                        case AttributeCodingMethod.Linear: strReport.Append("   Linear           N/A (Values centered)\n"); break;
                        case AttributeCodingMethod.UserSpecified: strReport.Append("   User-specified   N/A\n"); break;
                        case AttributeCodingMethod.Excluded: strReport.Append("   Excluded         N/A\n"); break;
                    }

                    // User-specified attributes send no levels. Every other method, Excluded
                    // included, sends all of its levels with their labels and values.
                    if (att.CodingMethod != AttributeCodingMethod.UserSpecified)
                    {
                        foreach (AttributeLevel level in att.Levels)
                            buildserver.AddAttributeLevel(x, level.Label, level.Value);
                    }
                }

                // The interaction message appears only when there is at least one interaction.
                if (status != null && project.Parameters.AttributeTable.InteractionCount > 0)
                    status.SetMessage("Building attribute interactions...");
                foreach (AttributeInteraction inter in project.Parameters.AttributeTable.Interactions)
                {
                    buildserver.AddInteraction(inter.Attribute1, inter.Attribute2);
                    // Interaction indexes go to the build object unchanged. The report looks up
                    // their labels in the table, so they must be valid zero-based attribute
                    // indexes.
                    strReport.AppendFormat("'{0}' interacts with '{1}'\n", project.Parameters.AttributeTable[inter.Attribute1].Label, project.Parameters.AttributeTable[inter.Attribute2].Label);
                }
                #endregion

                #region Open data and determine number of parameters
                if (status != null)
                    status.SetMessage("Preparing data file...");
                // Opens the reader used by the ReadNextRespondent loop. It is closed after the
                // loop or on cancel.
                ICBCData datainfo = project.DataInfo;
                datainfo.OpenDataFile();

                IDemographicData demographicdata = project.DemographicData;
                // Demographics come from the separate file only when that file exists. Otherwise
                // each respondent's own Demographics array is used.
                bool bDemographics = File.Exists(demographicdata.GetDemographicFile());
                if (bDemographics)
                    demographicdata.ReadDemographicFile(status);

                // Same parameter count as QueryErrors computes. It goes into the report here and
                // is compared with the restart file's parameter count later.
                int iParameters = project.Parameters.AttributeTable.GetCodedParameterCount(project.Parameters.VariableCoding, false, false);

                // Example: 10 coded parameters, EstimateNoneIfPresent on and data with a None
                // option give 11. With no None option in the data the count stays 10, whatever the
                // setting.
                if (project.Parameters.EstimateNoneIfPresent && datainfo.GetNoneOption() != ChoiceTaskNoneOption.NotPresent)
                {
                    ++iParameters;
                    strReport.AppendFormat("\nThe number of parameters to be estimated (including 'None') is {0}.\n", iParameters);
                }
                else
                {
                    strReport.AppendFormat("\nThe number of parameters to be estimated is {0}.\n", iParameters);
                }
                #endregion

                #region Build respondent filters
                // Filters only enter the report here. They are applied to each respondent in the
                // loop through IsQualified.
                if (project.Parameters.RespondentFilterList.Enabled)
                { 
                    strReport.Append("\nRespondent Filters\n-----------------------------------------------------\n");
                    if (status != null)
                        status.SetMessage("Building respondent filters...");
                    foreach (RespondentFilter filter in project.Parameters.RespondentFilterList.Filters)
                    {
                        // Invalid filters are left out of the report.
                        if (filter.IsValid)
                        {
                            // A comparator outside these six cases adds no line.
                            switch (filter.Comparator)
                            {
                                case RespondentFilterComparator.Equal: { strReport.AppendFormat("(Variable {0}) = {1}\n", filter.Variable, filter.CompareValue); break; }
                                case RespondentFilterComparator.NotEqual: { strReport.AppendFormat("(Variable {0}) != {1}\n", filter.Variable, filter.CompareValue); break; }
                                case RespondentFilterComparator.GreaterThan: { strReport.AppendFormat("(Variable {0}) > {1}\n", filter.Variable, filter.CompareValue); break; }
                                case RespondentFilterComparator.GreaterThanOrEqual: { strReport.AppendFormat("(Variable {0}) >= {1}\n", filter.Variable, filter.CompareValue); break; }
                                case RespondentFilterComparator.LessThan: { strReport.AppendFormat("(Variable {0}) < {1}\n", filter.Variable, filter.CompareValue); break; }
                                case RespondentFilterComparator.LessThanOrEqual: { strReport.AppendFormat("(Variable {0}) <= {1}\n", filter.Variable, filter.CompareValue); break; }
                            }
                        }
                    }
                }
                #endregion

                #region Build task filters
                // When the included count equals the list length every task is included, and the
                // list is not printed. Otherwise only the labels of included tasks are listed.
                if (project.Parameters.CBCData.TaskInfoList.Length != project.Parameters.CBCData.GetIncludedTaskCount())
                {
                    strReport.Append("\nIncluded Tasks\n-----------------------------------------------------\n");
                    if (status != null)
                        status.SetMessage("Building task list...");
                    foreach (CBCData.ChoiceTaskListItem item in project.Parameters.CBCData.TaskInfoList)
                    {
                        if (item.IncludeTask == true)
                            strReport.AppendFormat("{0}\n", item.TaskLabel);
                    }
                }
                else
                    strReport.Append("\nAll tasks are included in estimation.\n");
                #endregion

                #region Build other project data
                if (status != null)
                    status.SetMessage("Preparing project data...");
                
                //Build NONE and Dual Response options
                buildserver.SetNoneOption(CBCBuildHelpers.ConvertNoneOption(datainfo.GetNoneOption()), project.Parameters.EstimateNoneIfPresent);
                // The task weight takes effect only for constant-sum (per-concept) data.
                // Otherwise 1.0 is sent regardless of the setting. The engine block repeats the
                // same rule.
                buildserver.SetTaskWeight(datainfo.GetResponseType() == ChoiceTaskResponseType.PerConcept ? project.Parameters.TaskWeight : 1.0);
                // The same coding is written again into the parameter block below as an Int16.
                buildserver.SetVariableCoding(CBCBuildHelpers.ConvertVariableCoding(project.Parameters.VariableCoding));
                #endregion
                
                #region Create block of project parameters
                // Binary block of settings for the build object. Each Write call appends one value
                // in sequence with no field names, so the order and the type of every call in this
                // region together make up the layout. SetEngineInfo receives the finished bytes
                // along with an engine signature.
                BRASATEC.Data.IO.MemoryFile bufferfile = new BRASATEC.Data.IO.MemoryFile();
                bufferfile.Write((Int32)327680);
                // Title string made of a fixed prefix and the full project file path.
                bufferfile.Write("Valletec Software CBC/HB - " + project.GetProjectFileName());
                // Passing null to ChangeExtension drops the extension: 'study\wave1.cbchb' becomes
                // 'study\wave1'.
                bufferfile.Write(Path.ChangeExtension(project.GetProjectFileName(), null));
                bufferfile.Write((Int32)project.Parameters.NumBurnInIterations);
                bufferfile.Write((Int32)project.Parameters.NumSavedDraws);
                // The draw skip factor is written only when draws are saved. Otherwise 1 is
                // written, so SaveDraws off with SkipDraw 10 writes 1.
                bufferfile.Write((bool)project.Parameters.SaveDraws == true ? (Int32)project.Parameters.SkipDraw : (Int32)1);
                bufferfile.Write((Int32)project.Parameters.SkipGraph);
                bufferfile.Write((Int32)project.Parameters.SkipLog);
                bufferfile.Write((bool)project.Parameters.SaveDraws);
                bufferfile.Write(datainfo.GetResponseType() == ChoiceTaskResponseType.PerConcept ? project.Parameters.TaskWeight : 1.0);

                bufferfile.Write(project.Parameters.EstimateNoneIfPresent);
                // Constraints are written only when enabled and non-empty. Otherwise a lone Int16
                // zero count follows. Attribute and level numbers are kept one-based in the
                // project and written zero-based: attribute 3 with levels 1 and 2 is written as 2,
                // 0 and 1.
                if (project.Parameters.ConstraintList.Enabled == true && project.Parameters.ConstraintList.Count > 0)
                {
                    //Write constraints...
                    bufferfile.Write(Convert.ToInt16(project.Parameters.ConstraintList.Count));
                    for (int x = 0; x < project.Parameters.ConstraintList.Count; ++x)
                    {
                        // The converted type tag comes before the Int16 fields: three for Level,
                        // two for Linear, three for Linears. Convert.ToInt16 throws
                        // OverflowException outside the Int16 range, and the outer catch reports
                        // it.
                        bufferfile.Write(CBCBuildHelpers.ConvertConstraintType(project.Parameters.ConstraintList[x].Type));
                        switch (project.Parameters.ConstraintList[x].Type)
                        {
                            case ConstraintType.Level:
                                LevelConstraint levelconstraint = project.Parameters.ConstraintList[x] as LevelConstraint;
                                bufferfile.Write(Convert.ToInt16(levelconstraint.Attribute - 1));
                                bufferfile.Write(Convert.ToInt16(levelconstraint.Level1 - 1));
                                bufferfile.Write(Convert.ToInt16(levelconstraint.Level2 - 1));
                                break;

                            case ConstraintType.Linear:
                                LinearZeroConstraint linearconstraint = project.Parameters.ConstraintList[x] as LinearZeroConstraint;
                                bufferfile.Write(Convert.ToInt16(linearconstraint.Attribute - 1));
                                bufferfile.Write(Convert.ToInt16(linearconstraint.Comparator));
                                break;

                            case ConstraintType.Linears:
                                TwoLinearsConstraint linearsconstraint = project.Parameters.ConstraintList[x] as TwoLinearsConstraint;
                                bufferfile.Write(Convert.ToInt16(linearsconstraint.Attribute1 - 1));
                                bufferfile.Write(Convert.ToInt16(linearsconstraint.Comparator));
                                bufferfile.Write(Convert.ToInt16(linearsconstraint.Attribute2 - 1));
                                break;
                        }
                    }
                    strReport.AppendFormat("\nThe number of constraints to be used is {0}.\n", project.Parameters.ConstraintList.Count);
                }
                else
                {
                    //No constraints...
                    bufferfile.Write(Convert.ToInt16(0));
                }
                // After the constraints come the variable coding, the prior degrees of freedom and
                // the prior variance.
                bufferfile.Write(Convert.ToInt16(CBCBuildHelpers.ConvertVariableCoding(project.Parameters.VariableCoding)));
                bufferfile.Write((Int32)project.Parameters.PriorDegreesOfFreedom);
                bufferfile.Write(project.Parameters.PriorVariance);
                // The enabled flag comes first. When enabled it is followed by the size n and then
                // n*n values row by row, so n = 2 writes [0,0], [0,1], [1,0], [1,1].
                bufferfile.Write(project.Parameters.PriorCovarianceMatrix.Enabled);
                if (project.Parameters.PriorCovarianceMatrix.Enabled)
                {
                    bufferfile.Write(project.Parameters.PriorCovarianceMatrix.NumVariables);
                    for (int x = 0; x < project.Parameters.PriorCovarianceMatrix.NumVariables; ++x)
                    {
                        for (int y = 0; y < project.Parameters.PriorCovarianceMatrix.NumVariables; ++y)
                        {
                            bufferfile.Write(project.Parameters.PriorCovarianceMatrix[x, y]);
                        }
                    }
                }
                // Target acceptance, random seed and the silent flag close the estimation
                // settings.
                bufferfile.Write(project.Parameters.TargetAcceptance);
                bufferfile.Write((Int32)project.Parameters.RandomSeed);
                bufferfile.Write(bSilent);
                
                // The settings object is cast to three more interfaces in this region:
                // IOptionalFiles, IMemoryManagement and IGraphData. It must implement all of them
                // for the block to be written. optionalfiles is also used after the build to
                // decide on the log file.
                IOptionalFiles optionalfiles = appsettings as IOptionalFiles;
                // One bool per file option, in the order FileOptions.Values yields them, with no
                // count written before them.
                foreach (bool bValue in optionalfiles.FileOptions.Values)
                    bufferfile.Write(bValue);

                // The culture is written as its numeric LCID.
                bufferfile.Write(appsettings.CurrentCulture.LCID);
                IMemoryManagement memorymgmt = appsettings as IMemoryManagement;
                bufferfile.Write(CBCBuildHelpers.ConvertMemoryScheme(memorymgmt.MemoryScheme));
                // Manual sizes follow the scheme only in the Manual scheme, with no count written
                // before them.
                if (memorymgmt.MemoryScheme == MemoryManagementScheme.Manual)
                {
                    foreach (Int32 iValue in memorymgmt.GetManualSizes(memorymgmt.ManualSizeList))
                    {
                        bufferfile.Write(iValue);
                    }
                }
                bufferfile.Write(CBCBuildHelpers.ConvertGraphData((appsettings as IGraphData).GraphData));

                // The alpha section has two flags: covariates used, then custom prior used.
                // Default writes false, false. Covariates writes true, the count and the names,
                // then false, or false, false when no covariate is included. Custom prior writes
                // false, true, then the means and variances. Any other type writes neither flag.
                AlphaMatrixTypes alphamatrix = project.AlphaMatrixInfo.GetAlphaMatrixType();
                if (alphamatrix == AlphaMatrixTypes.Default)
                {
                    bufferfile.Write(false);
                    bufferfile.Write(false);
                }
                else if (alphamatrix == AlphaMatrixTypes.Covariates)
                {
                    // bIncludes becomes true as soon as any covariate has Include set.
                    bool bIncludes = false;
                    foreach (CovariateVariableInfo covariate in project.AlphaMatrixInfo.GetCovariates())
                        bIncludes |= covariate.Include;
                    if (bIncludes)
                    {
                        buildserver.SetIncludeCovariates(true);
                        bufferfile.Write(true);
                        // After the coded count come the column names: 'Intercept' first, then one
                        // name for each coded column of the included covariates, in list order.
                        bufferfile.Write(project.AlphaMatrixInfo.NumCodedCovariates);
                        bufferfile.Write("Intercept");
                        foreach (CovariateVariableInfo covariate in project.AlphaMatrixInfo.GetCovariates())
                        {
                            if (covariate.Include)
                            {
                                // A categorical covariate with k categories gives k - 1 names, and
                                // a continuous one gives its label once. Region with NumCategories
                                // 4 loops c = 0 to 2 and writes 'Region (1)', 'Region (2)' and
                                // 'Region (3)'.
                                for (int c = 0; c < (covariate.Type == CovariateTypes.Categorical ? covariate.NumCategories - 1 : 1); ++c)
                                {
                                    if (covariate.Type == CovariateTypes.Categorical)
                                        bufferfile.Write(String.Format("{0} ({1})", covariate.Label, c + 1));
                                    else
                                        bufferfile.Write(covariate.Label);
                                }
                            }
                        }
                    }
                    else
                        bufferfile.Write(false);
                    bufferfile.Write(false);
                }
                else if (alphamatrix == AlphaMatrixTypes.CustomPrior)
                {
                    bufferfile.Write(false);
                    bufferfile.Write(true);
                    Double[] adblMeans = project.AlphaMatrixInfo.GetCustomPriorAlphaMeans();
                    Double[,] adblVariances = project.AlphaMatrixInfo.GetCustomPriorAlphaVariances();

                    // After the count n come the n means, then an n by n block read from
                    // adblVariances row by row. The variance array must therefore be at least n by
                    // n.
                    bufferfile.Write(adblMeans.Length); //note: should always match # parameters (failover)
                    for (int i = 0; i < adblMeans.Length; ++i)
                        bufferfile.Write(adblMeans[i]);
                    for (int i = 0; i < adblMeans.Length; ++i)
                        for (int j = 0; j < adblMeans.Length; ++j)
                            bufferfile.Write(adblVariances[i, j]);
                }

                // The finished bytes go to the build object after all the settings calls above and
                // before StartBuild.
                byte[] bytebuffer = bufferfile.BufferContents;
                buildserver.SetEngineInfo(CoCBCBuildLib.ENUM_ENGINE_SIGNATURE.CBCHB_V5_0_0, ref bytebuffer);
                #endregion

                // The build receives the temporary file path. Estimate reads the same path later.
                buildserver.StartBuild(strTempFile);

                #region Load respondent data
                // Respondent cap: int.MaxValue by default, 250 for an academic license and 5 in
                // demo mode. Math.Min keeps the smaller cap. The loop also ends early at the end
                // of the data.
                int iRespondents = int.MaxValue;
                if (license.LicenseType == LicenseTypes.Academic)
                {
                    strReport.AppendFormat("\nAcademic licenses are limited to {0} respondents.\n", 250);
                    iRespondents = Math.Min(iRespondents, 250);
                }
                if (license.LicenseType == LicenseTypes.Demo)
                {
                    strReport.AppendFormat("\nDemonstration mode is limited to {0} respondents.\n", 5);
                    iRespondents = Math.Min(iRespondents, 5);
                }

                // Progress runs from 0 to the cap in steps of one, and cancel is enabled only when
                // a status is given.
                if (status != null)
                {
                    status.EnableCancel(true);
                    status.EnableVisualProgress(true);
                    status.SetParameters(0, iRespondents, 1);
                    status.SetPosition(0, string.Empty);
                    status.Begin();
                }
                // i counts records read, including those filtered out or rejected by
                // PrepRespondent, so the cap limits records read, not respondents added.
                for (int i = 0; i < iRespondents; ++i)
                {
                    CBCRespondent respondent = null;
                    // A false return marks the end of the data and ends the loop.
                    if (!datainfo.ReadNextRespondent(out respondent)) { break; }
                    double[] adblDemographics = respondent.Demographics;
                    // With a demographics file, each respondent must be found there by ID, and the
                    // values found replace the respondent's own. A missing ID stops the whole
                    // build with an exception.
                    if (bDemographics && !demographicdata.GetRespondent(respondent.RespondentID, out adblDemographics))
                        throw new Exception(string.Format("Respondent {0} could not be located in the demographics file.  Please check the file before continuing.", respondent.RespondentID));
                    bool bQualified = true;
                    // Filters apply only when the list is enabled. They test the demographic
                    // values chosen above, before any covariate coding.
                    if (project.Parameters.RespondentFilterList.Enabled)
                        bQualified = project.RespondentFilterInfo.IsQualified(adblDemographics);
                    if (bQualified)
                    {
                        // Covariate coding replaces the raw demographic values with coded columns
                        // before they reach PrepRespondent.
                        if (project.AlphaMatrixInfo.GetAlphaMatrixType() == AlphaMatrixTypes.Covariates)
                            adblDemographics = project.AlphaMatrixInfo.CodeCovariates(adblDemographics);

                        string strError = string.Empty;
                        // PrepRespondent receives the ID as text, a weight of 1.0, the
                        // demographics and the included task count. A false return adds its error
                        // text to the report and skips the respondent, and no progress step is
                        // counted for it.
                        if (buildserver.PrepRespondent(respondent.RespondentID.ToString(), 1.0, ref adblDemographics, project.Parameters.CBCData.GetIncludedTaskCount(), ref strError))
                        {
                            if (status != null)
                                status.IncrementPosition(String.Format("Building respondent {0} ({1})...", respondent.RespondentID, i + 1));

                            // Tasks are matched to TaskInfoList by position: task x uses entry x's
                            // IncludeTask. A respondent with more tasks than entries stops the
                            // build, while fewer tasks are accepted.
                            if (respondent.NumTasks > project.Parameters.CBCData.TaskInfoList.Length)
                                throw new Exception("A respondent has more tasks than are found in the task filter.  Please rebuild the task filter before continuing.");

                            for (int x = 0; x < respondent.NumTasks; ++x)
                            {
                                ChoiceTask task = respondent.Tasks[x];
                                if (project.Parameters.CBCData.TaskInfoList[x].IncludeTask)
                                {
                                    // Concepts are flattened row by row. 3 concepts of 4
                                    // attributes give 12 values, with concept j, attribute k at
                                    // index j*4 + k.
                                    double[] data = new double[task.NumConcepts * task.NumAttributes];
                                    int iData = 0;
                                    for (int j = 0; j < task.NumConcepts; ++j)
                                    {
                                        for (int k = 0; k < task.NumAttributes; ++k)
                                            data[iData++] = task.Concepts[j, k];
                                    }
                                    double[] adblResponses = task.Responses;
                                    // A rejected task adds its error to the report and the build
                                    // goes on with the next task.
                                    if (!buildserver.PrepTask(task.NumConcepts, task.NumAttributes, CBCBuildHelpers.ConvertNoneOption(task.NoneOption), ref data, ref adblResponses, CBCBuildHelpers.ConvertDualNoneResponse(task.DualResponseChoice), ref strError))
                                    {
                                        strReport.AppendFormat("\n\n{0}", strError);
                                    }
                                }
                            }
                            // A rejected respondent adds its error to the report and the loop goes
                            // on.
                            if (!buildserver.AddRespondent(ref strError))
                            {
                                strReport.AppendFormat("\n\n{0}", strError);
                            }

                            if (status != null)
                            {
                                // Cancel is checked once per prepared respondent, after it is
                                // added. It closes the data, deletes the partial temporary file
                                // and returns false without showing any report.
                                if (status.CheckForCancel())
                                {
                                    status.End();
                                    status.RestoreDefaultMessage();
                                    datainfo.CloseDataFile();
                                    try { File.Delete(strTempFile); }
                                    catch { }
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            strReport.Append(strError);
                        }
                    }
                    else
                        strReport.AppendFormat("\n**Respondent {0} was excluded by the respondent filters.", respondent.RespondentID);
                }
                if (status != null)
                {
                    status.End();
                    status.RestoreDefaultMessage();
                }

                // Filled by EndBuild with the total and added respondent counts and a closing
                // message.
                int iRespAdded = 0, iRespTotal = 0;
                string strMessage = string.Empty;
                CoCBCBuildLib.ENUM_RESULT_STATUS buildstatus = buildserver.EndBuild(true, ref iRespTotal, ref iRespAdded, ref strMessage);

                // When no respondent was added or counted, all trailing periods of the message are
                // dropped and a line break goes before it.
                if (iRespAdded == 0 || iRespTotal == 0)
                {
                    strMessage = strMessage.TrimEnd('.');
                    strReport.AppendLine();
                }
                strReport.Append(strMessage);

                // The data file is closed before the report. Cancel closes it itself, and
                // exceptions leave the loop before this line.
                datainfo.CloseDataFile();
#endregion

                // An aborted build skips both the restart offer and the log file.
                if (buildstatus != CoCBCBuildLib.ENUM_RESULT_STATUS.ABORT)
                {
                    // Restart data sit beside the project: 'wave1.cbchb' looks for
                    // 'wave1.restart'. The offer is made only in interactive runs.
                    string strRestartFile = Path.ChangeExtension(strProject, ".restart");

                    if (!bSilent && request != null)
                    {
                        bool bCompatible = false;
                        if (File.Exists(strRestartFile))
                        {
                            // Filled by RestartFile.Read, whose return value says whether the file
                            // could be used at all.
                            int iNumRespondents = 0, iNumParameters = 0, iNumCovariates = 0, iNumIterations = 0;
                            bCompatible = RestartFile.Read(strRestartFile, ref iNumRespondents, ref iNumParameters, ref iNumCovariates, ref iNumIterations);
                            // With no covariates the restart data hold one covariate column, the
                            // intercept. So iCovariates is 1 unless covariates are used.
                            int iCovariates = 1;
                            if (project.AlphaMatrixInfo.GetAlphaMatrixType() == AlphaMatrixTypes.Covariates)
                                iCovariates = project.AlphaMatrixInfo.NumCodedCovariates;
                            // The file is offered only when it reads correctly and all three
                            // counts match this build. For example, 300 respondents, 11 parameters
                            // and 1 covariate column must equal EndBuild's total, the computed
                            // parameter count and iCovariates.
                            if (bCompatible && iNumRespondents == iRespTotal && iNumParameters == iParameters && iNumCovariates == iCovariates)
                            {
                                //Compatible
                                string strMessageCompatible = string.Format("A compatible restart file is available containing {0} iterations.  Would you like to use these data in estimation?", iNumIterations);
                                if (request.Request(InterfaceRequestStyle.OK, strMessageCompatible, "Restart data available", InterfaceRequestOptions.Button_YesNo) == DialogResult.Yes)
                                {
                                    // Accepting copies the file to the '.res' name, overwriting
                                    // any file already there, then deletes the '.restart' file, so
                                    // the same data are not offered twice.
                                    File.Copy(strRestartFile, Path.ChangeExtension(strProject, ".res"), true);
                                    File.Delete(strRestartFile);
                                    strReport.AppendFormat("Estimation will use restart data from '{0}'.", strRestartFile);
                                }
                            }
                        }
                    }

                    //Write log file...
                    if (optionalfiles.GetFileOption("log") == true)
                    {
                        // The report is appended to '<project>.log' beside the project, not
                        // written over it, with '\n' turned into CRLF. The writer is opened and
                        // closed for each build.
                        StreamWriter writer = new StreamWriter(Path.ChangeExtension(project.GetProjectFileName(), ".log"), true, Encoding.UTF8);
                        writer.Write(strReport.ToString().Replace("\n", "\r\n"));
                        writer.Close();
                    }
                    else
                        strReport.Append("*Warning: Writing to log file has been turned off.");
                }

                // In interactive runs the report dialog is the last step before estimation.
                if (!bSilent && request != null)
                {
                    if (status != null)
                        status.SetMessage("Waiting...");
                    // The dialog shows OK and Cancel by default and adds a warning icon on
                    // WARNING. On ABORT the buttons are replaced by a stop icon alone.
                    InterfaceRequestOptions options = InterfaceRequestOptions.Button_OKCancel;
                    if (buildstatus == CoCBCBuildLib.ENUM_RESULT_STATUS.WARNING)
                        options |= InterfaceRequestOptions.Icon_Warning;
                    else if (buildstatus == CoCBCBuildLib.ENUM_RESULT_STATUS.ABORT)
                        options = InterfaceRequestOptions.Icon_Stop;

                    // Cancel in the report dialog, or a build that aborted (its report has OK
                    // only), ends the run before estimation and deletes the engine input.
                    if (request.Request(InterfaceRequestStyle.Decision, strReport.ToString(), "Build Report", options) == DialogResult.Cancel
                        || buildstatus == CoCBCBuildLib.ENUM_RESULT_STATUS.ABORT)
                    {
                        if (status != null)
                            status.RestoreDefaultMessage();
                        try { File.Delete(strTempFile); }
                        catch { }
                        return false;
                    }
                }
                else
                {
                    //Cancel build...
                    if (buildstatus == CoCBCBuildLib.ENUM_RESULT_STATUS.ABORT)
                    {
                        // In a silent run an aborted build also ends here, before the engine is
                        // created, and its temporary file is deleted.
                        if (status != null)
                            status.RestoreDefaultMessage();
                        try { File.Delete(strTempFile); }
                        catch { }
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Handles failures from the project check through the report. Interactive runs
                // show a dialog. In silent runs the status keeps the error text; otherwise the
                // default message is restored. The temporary file is then removed.
                if (!bSilent && request != null)
                    request.Request(InterfaceRequestStyle.OK, ex.Message, "Build error", InterfaceRequestOptions.Icon_Stop);
                if (status != null)
                {
                    if (bSilent == true)
                        status.SetMessage(ex.Message);
                    else
                        status.RestoreDefaultMessage();
                    status.End();
                }
                if (File.Exists(strTempFile))
                {
                    try { File.Delete(strTempFile); }
                    catch { }
                }
                return false;
            }

            #region License server
            // The engine is unlocked with the same client handshake as the build object, using the
            // engine's own key set.
            CoCBCHBEngineLib.ICBCHBEngine engine = null;
            try
            {
                engine = new CoCBCHBEngineLib.CBCHBEngineClass();

                BRASATECUnlockModuleLib.IUnlockModule unlockserver = engine as BRASATECUnlockModuleLib.IUnlockModule;

                UnlockModule module = new UnlockModule();
                module.Init();
                module.SetPrimes(ModulePrimes.CBCHBEngine_v5);

                int[] clientkey = null;
                module.GenerateClientUnlockAKey(ref clientkey);
                if (unlockserver.UnlockA(ref clientkey))
                {
                    if (module.VerifyServerUnlockAKey(clientkey))
                    {
                        module.GenerateClientUnlockBKey(ref clientkey);
                        if (unlockserver.UnlockB(ref clientkey))
                        {
                            //Associate any graphics...
                            if (!bSilent && ipParentWindowHandle != IntPtr.Zero)
                                utilgraph.SetParentWindow((Int32)ipParentWindowHandle);
                            
                            // When not silent and a window handle is given, the graph is parented
                            // to that window first.
                            if (status != null)
                                status.SetMessage("Estimating...");
                            
                            // Estimate reads the temporary build file. The status is wrapped in
                            // CBCHBStatusHelper for the engine. The graph is passed through an as
                            // cast, which gives null when it does not implement the engine's graph
                            // interface.
                            engine.Estimate(strTempFile, utilgraph as CoCBCHBEngineLib.IUtilityGraph2, new CBCHBStatusHelper(status));
                        }
                        else
                        {
                            throw new Exception("The engine module could not be unlocked.  Please make sure the module is the correct version.");
                        }
                    }
                    else
                    {
                        throw new Exception("The engine module could not be unlocked.  Please make sure the module is the correct version.");
                    }
                }
                else
                {
                    throw new Exception("The engine module could not be unlocked.  Please make sure the module is the correct version.");
                }
            }
            catch (Exception ex)
            {
                // An engine failure is shown with an information icon in interactive runs and
                // returns false.
                if (!bSilent && request != null)
                    request.Request(InterfaceRequestStyle.OK, ex.Message, "Estimation", InterfaceRequestOptions.Icon_Information);
                return false;
            }
            finally
            {
                // Runs after success and failure alike: it restores the status message and deletes
                // the temporary file once Estimate has returned or thrown.
                if (status != null)
                    status.RestoreDefaultMessage();
                try { File.Delete(strTempFile); }
                catch { }
            }
            #endregion

            // True means only that the engine call returned without throwing. Its results are not
            // examined here.
            return true;
        }
#endregion

        /// <summary>
        /// The four coding methods offered by the attribute table. They are given to the table on
        /// import, on open and whenever BuildAttributesFromDataFile rebuilds it.
        /// </summary>
        [XmlIgnore]
        public static readonly AttributeCodingMethod[] AvailableAttributeCodings = new AttributeCodingMethod[] 
            {
                AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear,
                AttributeCodingMethod.UserSpecified, AttributeCodingMethod.Excluded
            };


        /// <summary>
        /// Everything saved in the project file. Load replaces it as a whole, and the private
        /// setter keeps outside code from swapping it.
        /// </summary>
        public CBCHBProjectParams_v5_0_0 Parameters { get; private set; }
        
        // IPersistent stuff
        private string strProjectFile = string.Empty;
        /// <summary>
        /// True until a load of the current version or a save clears it, so a new or imported
        /// project counts as unsaved.
        /// </summary>
        private bool bIsDirty = true;
        /// <summary>
        /// While true, SetDirty does nothing. ClearDirty ignores it.
        /// </summary>
        private bool bUIInitialize;

        /// <summary>
        /// Instances come from the static factories and EstimateProject, which set Parameters
        /// through an import or Load.
        /// </summary>
        protected CBCHBProject()
        { 
        }


        // IProject Members
        protected bool Load(string strProjectFile, IInterfaceRequest request)
        {
            // The path is stored first because GetProjectFileName supplies it to the reader below,
            // and Save and SaveAs write to it later.
            this.strProjectFile = strProjectFile;
            
            XmlDocument file = new XmlDocument();
            // The whole document is parsed only to read the root name. The chosen serializer then
            // reads the file a second time from disk.
            file.Load(this.strProjectFile);

            // LastChild is the document's last top-level node, normally the root element. Its name
            // is the parameters class name the file was saved with.
            string strFileVer = file.LastChild.Name; //CBCHBProjectParams_v5_0_0

            // The serializer's default namespace 'CBCHBProject' matches the one Save writes with.
            if (strFileVer == typeof(CBCHBProjectParams_v5_0_0).Name)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CBCHBProjectParams_v5_0_0), "CBCHBProject");
                XmlTextReader reader = new XmlTextReader(GetProjectFileName());
                CBCHBProjectParams_v5_0_0 params_v5;
                try { params_v5 = serializer.Deserialize(reader) as CBCHBProjectParams_v5_0_0; }
                finally { reader.Close(); }

                // A fresh object receives the values through CopyValues instead of keeping the
                // deserialized instance.
                Parameters = new CBCHBProjectParams_v5_0_0();
                Parameters.CopyValues(params_v5);
                
                // A current-version file opens with the project marked clean.
                ClearDirty();
            }
            else if (strFileVer == typeof(CBCHBProjectParams_v4_0_0).Name)
            {
                // The notice is shown only when a request is given. Loading goes on either way.
                if (request != null)
                    request.Request(InterfaceRequestStyle.OK, "This project was created using CBC/HB v4.x.  The project can be opened, however if saved within this version it will be upgraded and will not open in v4.", "Previous version", InterfaceRequestOptions.Icon_Information);

                XmlSerializer serializer = new XmlSerializer(typeof(CBCHBProjectParams_v4_0_0), "CBCHBProject");
                XmlTextReader reader = new XmlTextReader(GetProjectFileName());
                CBCHBProjectParams_v4_0_0 params_v4;
                try { params_v4 = serializer.Deserialize(reader) as CBCHBProjectParams_v4_0_0; }
                finally { reader.Close(); }

                Parameters = new CBCHBProjectParams_v5_0_0();
                Parameters.CopyValues((CBCHBProjectParams_v5_0_0)params_v4);

                // A converted older file is marked dirty, so the next Save writes it in the
                // current format.
                SetDirty();
            }
            // A root element of neither version leaves no parameters, and the load fails.
            return Parameters != null;
        }


        /// <summary>
        /// While bInitialize is true, SetDirty calls are ignored, including those forwarded from
        /// the parameter sections. Changes made during that time leave the flag as it was, and
        /// passing false makes SetDirty work again.
        /// </summary>
        public void UIInitialize(bool bInitialize)
        {
            bUIInitialize = bInitialize;
        }

        /// <summary>
        /// Builds a new table with generic labels ("Attribute n") unless the file supplies labels.
        /// Levels are labelled "Level n" with values 1 to n. The new table replaces the old one,
        /// including any interactions, and reports its changes to the project as the old one did.
        /// </summary>
        public void BuildAttributesFromDataFile()
        {
            // Filled by ref by the reader for the file type: level counts and coding methods for
            // each attribute, and labels only from the two CSV readers. Legacy files leave labels
            // null, so generic labels are used.
            int[] iLevels = null;
            AttributeCodingMethod[] codings = null;
            string[] labels = null;
            switch (Parameters.CBCData.GetFileType())
            {
                case CBCDataFileTypes.Legacy:
                    LegacyChoiceFileReader.BuildAttributeTable(Parameters.CBCData.DataFile, ref iLevels, ref codings);
                    break;

                case CBCDataFileTypes.SingleCSV:
                    CSVChoiceFile.BuildAttributeTable(Parameters.CBCData.DataFile, Parameters.CBCData.ApplicationSettings.CurrentCulture, ref iLevels, ref codings, ref labels);
                    break;

                case CBCDataFileTypes.DualCSV:
                    DualCSVChoiceFile.BuildAttributeTable(Parameters.CBCData.DataFile, Parameters.CBCData.ApplicationSettings.CurrentCulture, ref iLevels, ref codings, ref labels);
                    break;
            }

            // The new table replaces the old one, so it needs the same coding list and dirty hook
            // that ConnectProjectHooks gave the old one. The old table's handler is not removed.
            AttributeTable table = NewAttributeTable(iLevels, codings, labels);
            Parameters.AttributeTable = table;
            table.AvailableCodingMethods = AvailableAttributeCodings;
            table.DirtyChanged += new DirtyEventHandler(Parameter_DirtyChanged);
            // Marks the project dirty directly, because the new table raises no event of its own
            // here.
            SetDirty();
        }

        /// <summary>
        /// The attribute table the data file describes: an attribute a level count, labelled from
        /// the file or "Attribute n", with levels "Level n" of values 1 to n.
        /// </summary>
        internal static AttributeTable NewAttributeTable(int[] iLevels, AttributeCodingMethod[] codings, string[] labels)
        {
            // Example: iLevels {3, 2} with no labels gives 'Attribute 1' with levels 'Level 1' to
            // 'Level 3' (values 1 to 3), then 'Attribute 2' with two levels. codings, and labels
            // when given, need at least as many entries as iLevels.
            AttributeTable table = new AttributeTable();
            for (int i = 0; i < iLevels.Length; ++i)
            {
                string strLabel = String.Format("Attribute {0}", i + 1);
                if (labels != null)
                    strLabel = labels[i];

                BRASATEC.Data.ConjointAttributes.Attribute a = new BRASATEC.Data.ConjointAttributes.Attribute(strLabel, codings[i], AttributeRankOrder.None);
                for (int j = 0; j < iLevels[i]; ++j)
                    a.AddLevel(new AttributeLevel() { Label = String.Format("Level {0}", j + 1), Value = j + 1 });

                table.AddAttribute(a);
            }
            return table;
        }

        /// <summary>
        /// Replaces the alpha matrix covariate list with one entry per demographic variable, each
        /// with Include off. A negative category count marks a continuous variable; any other count
        /// makes it categorical with that many categories. For example, {-1, 3} gives a continuous
        /// covariate and a three-category one. Nothing changes when the demographics file is
        /// missing or has no labels.
        /// </summary>
        public void BuildCovariatesFromDemographicData()
        {
            if (File.Exists(DemographicData.GetDemographicFile()))
            {
                string[] labels = DemographicData.DemographicLabels.ToArray();
                int[] categories = DemographicData.DemographicCategories.ToArray();
                // Labels and category counts are matched by position, so lists of different
                // lengths throw instead of pairing the wrong entries.
                if (categories.Length != labels.Length)
                    throw new Exception("The number of variable labels does not match the number of variables in the categories list.");

                if (labels.Length > 0)
                {
                    CovariateVariableInfo[] covariates = new CovariateVariableInfo[labels.Length];
                    for (int i = 0; i < labels.Length; ++i)
                    {
                        covariates[i] = new CovariateVariableInfo();
                        covariates[i].Label = labels[i];
                        covariates[i].Include = false;
                        if (categories[i] < 0)
                        {
                            covariates[i].Type = CovariateTypes.Continuous;
                        }
                        else
                        {
                            covariates[i].Type = CovariateTypes.Categorical;
                            covariates[i].NumCategories = categories[i];
                        }
                    }
                    AlphaMatrixInfo.SetCovariates(covariates);
                }
            }
        }

        void DemographicData_DemographicFileChanged(object sender, EventArgs e)
        {
        }

        public string GetProjectFileName()
        {
            return this.strProjectFile;
        }

        public string GetProjectPath()
        {
            // Directory part of the project path, taken from the string alone without touching the
            // disk.
            return System.IO.Path.GetDirectoryName(this.strProjectFile);
        }

        public string GetNotes()
        {
            return Parameters.Notes;
        }

        /// <summary>
        /// Returns the dirty flag, not whether the notes changed. A project that is already dirty
        /// returns true even when the text is the same.
        /// </summary>
        public bool SetNotes(string strNotes)
        {
            if (string.Compare(Parameters.Notes, strNotes) != 0)
            {
                Parameters.Notes = strNotes;
                SetDirty();
            }
            return this.IsDirty;
        }

        /// <summary>
        /// Writes only when dirty; a clean project returns OK without touching the file. With a
        /// request the user is asked first, and No or Cancel is returned with nothing saved. Yes,
        /// or no request at all, writes the current format and returns OK.
        /// </summary>
        public DialogResult Save(IInterfaceRequest request = null)
        {
            if (IsDirty)
            {
                if (request != null)
                {
                    DialogResult result = request.Request(InterfaceRequestStyle.OK, string.Format("The project '{0}' has changed.  Would you like to save your changes?",
                                    strProjectFile), "Save Project", InterfaceRequestOptions.Button_YesNoCancel);
                    if (result == DialogResult.No || result == DialogResult.Cancel)
                        return result;
                }

                XmlSerializer serializer = new XmlSerializer(typeof(CBCHBProjectParams_v5_0_0), "CBCHBProject");
                // Writes indented UTF-8 to the current project path, replacing any file already
                // there.
                XmlTextWriter writer = new XmlTextWriter(GetProjectFileName(), Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                serializer.Serialize(writer, Parameters);

                writer.Close();

                // The flag is cleared only after the writer is closed.
                ClearDirty();

            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Points the project at the new path and forces it dirty, so Save writes even an unchanged
        /// project. No request is passed, so nothing is asked. Returns false after a successful
        /// write.
        /// </summary>
        public bool SaveAs(string strNewProjectFile)
        {
            strProjectFile = strNewProjectFile;
            SetDirty();
            Save();
            return IsDirty;
        }

        public bool GetDirtyStatus()
        {
            return IsDirty;
        }

        /// <summary>
        /// Always empty, and setting it has no effect.
        /// </summary>
        public string UILocation
        {
            get { return string.Empty; }
            set { }
        }

        // IEstimationSettings Members
        public ICBCData DataInfo { get { return Parameters.CBCData; } }
        /// <summary>
        /// These properties hand out the live sections of Parameters, so edits made through them
        /// apply to this project directly.
        /// </summary>
        public IDemographicData DemographicData { get { return Parameters.DemographicData; } }
        public IChoiceTaskListInfo TaskListInfo { get { return Parameters.CBCData; } }
        public IAttributeInfo AttributeInfo { get { return Parameters.AttributeTable; } }

        /// <summary>
        /// The Get/Set pairs below all work the same way. The getter reports the value, default and
        /// range from the setting object. The setter changes the value and marks the project dirty
        /// only when it differs. Ranges are not checked on set; QueryErrors checks them through
        /// IsValid.
        /// </summary>
        public void GetBurnInIterations(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.NumBurnInIterations;
            iDefault = Parameters.NumBurnInIterations.Default;
            iMin = Parameters.NumBurnInIterations.Min;
            iMax = Parameters.NumBurnInIterations.Max;
        }
        /// <summary>
        /// Returns true while the project has unsaved changes, whether from this call or from
        /// earlier ones.
        /// </summary>
        public bool SetBurnInIterations(Int32 iValue)
        {
            if (iValue != Parameters.NumBurnInIterations)
            {
                Parameters.NumBurnInIterations.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Number of draws kept per respondent. It is multiplied by SkipDraw in the iteration total
        /// that QueryErrors checks.
        /// </summary>
        public void GetSavedDraws(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.NumSavedDraws;
            iDefault = Parameters.NumSavedDraws.Default;
            iMin = Parameters.NumSavedDraws.Min;
            iMax = Parameters.NumSavedDraws.Max;
        }
        public bool SetSavedDraws(Int32 iValue)
        {
            if (iValue != Parameters.NumSavedDraws)
            {
                Parameters.NumSavedDraws.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// SkipDraw reaches the engine block only when saved draws are on. Otherwise the block gets
        /// 1.
        /// </summary>
        public void GetSkipDraws(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.SkipDraw;
            iDefault = Parameters.SkipDraw.Default;
            iMin = Parameters.SkipDraw.Min;
            iMax = Parameters.SkipDraw.Max;
        }
        public bool SetSkipDraws(Int32 iValue)
        {
            if (iValue != Parameters.SkipDraw)
            {
                Parameters.SkipDraw.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// QueryErrors runs the iteration-total checks only while SkipGraph equals its default.
        /// </summary>
        public void GetSkipGraph(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.SkipGraph;
            iDefault = Parameters.SkipGraph.Default;
            iMin = Parameters.SkipGraph.Min;
            iMax = Parameters.SkipGraph.Max;
        }
        public bool SetSkipGraph(Int32 iValue)
        {
            if (iValue != Parameters.SkipGraph)
            {
                Parameters.SkipGraph.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Written into the engine block right after SkipGraph.
        /// </summary>
        public void GetSkipLog(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.SkipLog;
            iDefault = Parameters.SkipLog.Default;
            iMin = Parameters.SkipLog.Min;
            iMax = Parameters.SkipLog.Max;
        }
        public bool SetSkipLog(Int32 iValue)
        {
            if (iValue != Parameters.SkipLog)
            {
                Parameters.SkipLog.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// A plain on/off setting, so there is no range to report.
        /// </summary>
        public void GetSaveRandomDraws(ref bool bValue, ref bool bDefault)
        {
            bValue = Parameters.SaveDraws;
            bDefault = Parameters.SaveDraws.Default;
        }
        public bool SetSaveRandomDraws(bool bValue)
        {
            if (Parameters.SaveDraws != bValue)
            {
                Parameters.SaveDraws.Value = bValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// The build uses this weight only for per-concept (constant-sum) data and sends 1.0 for
        /// any other response type.
        /// </summary>
        public void GetTaskWeight(ref double dValue, ref double dDefault, ref double dMin, ref double dMax)
        {
            dValue = Parameters.TaskWeight;
            dDefault = Parameters.TaskWeight.Default;
            dMin = Parameters.TaskWeight.Min;
            dMax = Parameters.TaskWeight.Max;
        }
        public bool SetTaskWeight(double dValue)
        {
            if (Parameters.TaskWeight != dValue)
            {
                Parameters.TaskWeight.Value = dValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// When on and the data have a None option, one parameter is added to the count that the
        /// prior and alpha checks compare against.
        /// </summary>
        public void GetEstimateNone(ref bool bValue, ref bool bDefault)
        {
            bValue = Parameters.EstimateNoneIfPresent;
            bDefault = Parameters.EstimateNoneIfPresent.Default;
        }
        public bool SetEstimateNone(bool bValue)
        {
            if (Parameters.EstimateNoneIfPresent != bValue)
            {
                Parameters.EstimateNoneIfPresent.Value = bValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// The default reported here is a constant false, not a value taken from the setting
        /// object.
        /// </summary>
        public void GetUseConstraints(ref bool bValue, ref bool bDefault)
        {
            bValue = Parameters.ConstraintList.Enabled;
            bDefault = false;
        }
        public bool SetUseConstraints(bool bValue)
        {
            if (Parameters.ConstraintList.Enabled != bValue)
            {
                Parameters.ConstraintList.Enabled = bValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Turning filters on also makes the build print them and test each respondent with
        /// IsQualified.
        /// </summary>
        public void GetUseRespondentFilter(ref bool bValue, ref bool bDefault)
        {
            bValue = Parameters.RespondentFilterList.Enabled;
            bDefault = false;
        }
        public bool SetUseRespondentFilter(bool bValue)
        {
            if (Parameters.RespondentFilterList.Enabled != bValue)
            {
                Parameters.RespondentFilterList.Enabled = bValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// The default reported here is the constant Effects.
        /// </summary>
        public void GetVariableCoding(ref VariableCodingMethod varcoding, ref VariableCodingMethod varcodingDefault)
        {
            varcoding = Parameters.VariableCoding;
            varcodingDefault = VariableCodingMethod.Effects;
        }
        public bool SetVariableCoding(VariableCodingMethod varcoding)
        {
            if (varcoding != Parameters.VariableCoding)
            {
                Parameters.VariableCoding = varcoding;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Written into the engine block as an Int32.
        /// </summary>
        public void GetPriorDegreesOfFreedom(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.PriorDegreesOfFreedom;
            iDefault = Parameters.PriorDegreesOfFreedom.Default;
            iMin = Parameters.PriorDegreesOfFreedom.Min;
            iMax = Parameters.PriorDegreesOfFreedom.Max;
        }
        public bool SetPriorDegreesOfFreedom(Int32 iValue)
        {
            if (iValue != Parameters.PriorDegreesOfFreedom)
            {
                Parameters.PriorDegreesOfFreedom.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// QueryErrors checks this range only while the prior covariance matrix is off.
        /// </summary>
        public void GetPriorVariance(ref double dValue, ref double dDefault, ref double dMin, ref double dMax)
        {
            dValue = Parameters.PriorVariance;
            dDefault = Parameters.PriorVariance.Default;
            dMin = Parameters.PriorVariance.Min;
            dMax = Parameters.PriorVariance.Max;
        }
        public bool SetPriorVariance(double dValue)
        {
            if (Parameters.PriorVariance != dValue)
            {
                Parameters.PriorVariance.Value = dValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// The default reported here is a constant false. When on, the matrix size must equal the
        /// parameter count.
        /// </summary>
        public void GetUsePriorCovarianceMatrix(ref bool bValue, ref bool bDefault)
        {
            bValue = Parameters.PriorCovarianceMatrix.Enabled;
            bDefault = false;
        }
        public bool SetUsePriorCovarianceMatrix(bool bValue)
        {
            if (Parameters.PriorCovarianceMatrix.Enabled != bValue)
            {
                Parameters.PriorCovarianceMatrix.Enabled = bValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Written into the engine block after the prior settings.
        /// </summary>
        public void GetTargetAcceptance(ref double dValue, ref double dDefault, ref double dMin, ref double dMax)
        {
            dValue = Parameters.TargetAcceptance;
            dDefault = Parameters.TargetAcceptance.Default;
            dMin = Parameters.TargetAcceptance.Min;
            dMax = Parameters.TargetAcceptance.Max;
        }
        public bool SetTargetAcceptance(double dValue)
        {
            if (Parameters.TargetAcceptance != dValue)
            {
                Parameters.TargetAcceptance.Value = dValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Written into the engine block as an Int32, just before the silent flag.
        /// </summary>
        public void GetRandomSeed(ref int iValue, ref int iDefault, ref int iMin, ref int iMax)
        {
            iValue = Parameters.RandomSeed;
            iDefault = Parameters.RandomSeed.Default;
            iMin = Parameters.RandomSeed.Min;
            iMax = Parameters.RandomSeed.Max;
        }
        public bool SetRandomSeed(Int32 iValue)
        {
            if (iValue != Parameters.RandomSeed)
            {
                Parameters.RandomSeed.Value = iValue;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Live sections of Parameters, used by the build and by the dialogs that edit them.
        /// </summary>
        public ICBCConstraintInfo ConstraintInfo { get { return Parameters.ConstraintList; } }

        public IRespondentFilterInfo RespondentFilterInfo { get { return Parameters.RespondentFilterList; } }

        public IPriorCovarianceMatrixInfo PriorCovarianceMatrixInfo { get { return Parameters.PriorCovarianceMatrix; } }
               
        public IAlphaMatrixInfo AlphaMatrixInfo { get { return Parameters.AlphaMatrix; } }

        /// <summary>
        /// Writes '&lt;project&gt;.val' beside the project through VALFileExport after up to two
        /// questions. Any exception, including one from the questions, becomes a single error
        /// notice. status is used without a null check, so it must be given.
        /// </summary>
        public void CreateVALFile(IStatus status, IInterfaceRequest request)
        {
            #region Warn if no attributes are linear or user-specified
            try
            {
                // bLinearFound also counts user-specified attributes, so the first question
                // appears only when every attribute is part-worth, excluded or of another method.
                bool bLinearFound = false, bUserSpecFound = false;
                foreach (BRASATEC.Data.ConjointAttributes.Attribute att in Parameters.AttributeTable.Attributes)
                {
                    bLinearFound |= (att.CodingMethod == AttributeCodingMethod.Linear || att.CodingMethod == AttributeCodingMethod.UserSpecified);
                    bUserSpecFound |= (att.CodingMethod == AttributeCodingMethod.UserSpecified);
                }
                if (!bLinearFound && request != null)
                {
                    if (request.Request(InterfaceRequestStyle.OK, "There are no linear or user-specified attributes, so there is no need to create a VAL file.  Do you wish to continue?", "Create VAL File", InterfaceRequestOptions.Button_YesNo) == DialogResult.No)
                        return;
                }
                if (bUserSpecFound && request != null)
                {
                    if (request.Request(InterfaceRequestStyle.OK, "One or more attributes have user-specified values.  In order to create the VAL file, the data file must scan the minimum and maximum values for those attributes.  These two values will then be used in the VAL output.  Do you wish to continue?", "Create VAL File", InterfaceRequestOptions.Button_YesNo) == DialogResult.No)
                        return;
                }

                // The status message is set only after both questions have been answered Yes or
                // skipped.
                status.SetMessage("Creating VAL file, please wait...");
                VALFileExport.Create(Path.ChangeExtension(strProjectFile, ".val"), this);
                if (request != null)
                {
                    request.Request(InterfaceRequestStyle.OK, String.Format("The file '{0}' was written successfully.",
                        Path.ChangeExtension(strProjectFile, ".val")), "Create VAL File", InterfaceRequestOptions.Icon_Information);
                }
            }
            catch
            {
                if (request != null)
                    request.Request(InterfaceRequestStyle.OK, "There was an error creating the VAL file.  Please check the project or data file for errors.", "Create VAL File", InterfaceRequestOptions.Icon_Information);
            }
            // Reached after success or an error notice. A No answer returns before the status
            // message was ever set.
            status.RestoreDefaultMessage();
#endregion
        }

        #region IPersistent Members

        /// <summary>
        /// Raised by SetDirty and ClearDirty with the new state.
        /// </summary>
        public event DirtyEventHandler DirtyChanged;

        public bool IsDirty
        {
            get { return this.bIsDirty; }
        }

        /// <summary>
        /// Raises Dirty on every call, even when the project is already dirty. Nothing happens
        /// while UIInitialize(true) is in effect.
        /// </summary>
        public void SetDirty()
        {
            if (!bUIInitialize)
            {
                this.bIsDirty = true;

                if (DirtyChanged != null)
                    DirtyChanged(this, bIsDirty == true ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// Always raises NotDirty and ignores the UI flag, so a load or save cleans the project
        /// even during UI setup.
        /// </summary>
        public void ClearDirty()
        {
            this.bIsDirty = false;

            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty == true ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        /// <summary>
        /// Only a dirty state is forwarded, so a section reporting itself clean never clears the
        /// project flag.
        /// </summary>
        void Parameter_DirtyChanged(object sender, DirtyEventArgs e)
        {
            if (e.IsDirty)
                SetDirty();
        }
        #endregion

        #region IErrorQuery Members
        /// <summary>
        /// Gathers problems from each section and from the project-level checks below. Error
        /// entries block EstimateProject; Information entries are warnings. The limit of 1000
        /// applies to attributes, levels of part-worth and linear attributes, parameters, tasks and
        /// selected covariates.
        /// </summary>
        public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
        {
            ErrorQueryList errors = new ErrorQueryList();

            errors.AddRange(Parameters.CBCData.QueryErrors());
            errors.AddRange(Parameters.DemographicData.QueryErrors());
            errors.AddRange(Parameters.AttributeTable.QueryErrors());

            // Level counts are checked only when there are between 1 and 1000 attributes.
            // User-specified and excluded attributes are never checked.
            if (Parameters.AttributeTable.AttributeCount > 1000)
                { errors.Add("Error: There are more attributes than your license allows."); }
            else if (Parameters.AttributeTable.AttributeCount > 0)
            {
                foreach (BRASATEC.Data.ConjointAttributes.Attribute att in Parameters.AttributeTable.Attributes)
                {
                    switch (att.CodingMethod)
                    {
                        case AttributeCodingMethod.UserSpecified: break;
                        case AttributeCodingMethod.Excluded: break;
                        case AttributeCodingMethod.PartWorth:
                            if (att.LevelCount > 1000)
                            {
                                errors.Add("Error: '{0}' [Part Worth] has more levels than your license allows.", att.Label);
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                            if (att.LevelCount > 1000)
                            {
                                errors.Add("Error: '{0}' [Linear] has more levels than your license allows.", att.Label);
                            }
                            break;
                    }
                }
            }

            int iNumParameters = Parameters.AttributeTable.GetCodedParameterCount(Parameters.VariableCoding, false, false);
            // The None option counts toward the parameter total when the data have one and it is
            // estimated, as in the build.
            if (Parameters.EstimateNoneIfPresent && Parameters.CBCData.GetNoneOption() != ChoiceTaskNoneOption.NotPresent)
                ++iNumParameters;
            if (iNumParameters > 1000)
            { errors.Add("Error: The number of parameters to estimate is more than your license allows."); }

            if (Parameters.CBCData.TaskInfoList.Length > 1000)
            { errors.Add("Error: There are more tasks than your license allows."); }

            if (!Parameters.NumBurnInIterations.IsValid)
                errors.Add("Error: The 'Number of iterations before using results' ({0}) must be between {1} and {2}.",
                    Parameters.NumBurnInIterations.Value, Parameters.NumBurnInIterations.Min, Parameters.NumBurnInIterations.Max);
            if (!Parameters.NumSavedDraws.IsValid)
                errors.Add("Error: The 'Number of draws to be used for each respondent' ({0}) must be between {1} and {2}.",
                    Parameters.NumSavedDraws.Value, Parameters.NumSavedDraws.Min, Parameters.NumSavedDraws.Max);
            if (!Parameters.SkipDraw.IsValid)
                errors.Add("Error: The 'Skip factor for saving random draws' ({0}) must be between {1} and {2}.",
                    Parameters.SkipDraw.Value, Parameters.SkipDraw.Min, Parameters.SkipDraw.Max);
            if (!Parameters.SkipGraph.IsValid)
                errors.Add("Error: The 'Skip factor for displaying in graph' ({0}) must be between {1} and {2}.",
                    Parameters.SkipGraph.Value, Parameters.SkipGraph.Min, Parameters.SkipGraph.Max);
            if (!Parameters.SkipLog.IsValid)
                errors.Add("Error: The 'Skip factor for printing in log file' ({0}) must be between {1} and {2}.",
                    Parameters.SkipLog.Value, Parameters.SkipLog.Min, Parameters.SkipLog.Max);
            // Runs only when the four settings are valid and SkipGraph is at its default. Burn-in
            // 10000 plus 1000 draws at skip 10 gives 20000, under both limits. 50000 + 10000 * 10
            // = 150000 adds the performance hint. The sum is taken in long so that values near
            // int.MaxValue cannot overflow before the 4 billion test.
            if (Parameters.NumBurnInIterations.IsValid && Parameters.NumSavedDraws.IsValid && Parameters.SkipDraw.IsValid && Parameters.SkipGraph.IsValid)
            {
                if (Parameters.SkipGraph.Value == Parameters.SkipGraph.Default)
                {
                    //Exclude power user set to 1...
                    long lMaxIterations = (long)Parameters.NumBurnInIterations.Value + (long)Parameters.NumSavedDraws.Value * Parameters.SkipDraw.Value;
                    if (lMaxIterations > 4000000000L)
                        errors.Add("Error: The total number of iterations must be less than 4 billion.");
                    if (lMaxIterations > 100000)
                        errors.Add(ErrorQueryType.Information, "Warning: Increasing the 'Skip factor for displaying in graph' can increase performance.");
                }
            }
            
            // An invalid weight is an Error and skips the hint below.
            if (!Parameters.TaskWeight.IsValid)
                errors.Add("Error: The 'Total task weight' ({0}) must be between {1} and {2}.",
                    Parameters.TaskWeight.Value, Parameters.TaskWeight.Min, Parameters.TaskWeight.Max);
            else if (Parameters.TaskWeight.Value != 1.0)
            {
                // A weight other than 1.0 is only a hint, because constant-sum data may use it.
                errors.Add(ErrorQueryType.Information, "Warning: The 'Total task weight' ({0}) should be 1.0 if the data are discrete choice.",
                    Parameters.TaskWeight.Value);
            }

            errors.AddRange(Parameters.RespondentFilterList.QueryErrors());
            
            errors.AddRange(Parameters.ConstraintList.QueryErrors());
            // Constraints store one-based numbers, so an attribute of 0 or one past the count is
            // reported as missing. A missing attribute or level, or an excluded attribute,
            // produces a warning saying the constraint is ignored. A coding-method mismatch is an
            // Error that blocks a build.
            if (Parameters.ConstraintList.Enabled == true)
            {
                if (Parameters.ConstraintList.Count == 0)
                    errors.Add(ErrorQueryType.Information, "Warning: Constraints are enabled, but will be ignored because none are defined.");

                for (int i = 0; i < Parameters.ConstraintList.Count; ++i)
                {
                    switch (Parameters.ConstraintList[i].Type)
                    {
                        // A level constraint fits only a part-worth attribute; linear or
                        // user-specified attributes give an Error.
                        case ConstraintType.Level:
                            LevelConstraint levelconstraint = Parameters.ConstraintList[i] as LevelConstraint;
                            if (levelconstraint.Attribute - 1 < 0 || levelconstraint.Attribute - 1 >= Parameters.AttributeTable.AttributeCount)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because the attribute does not exist.", i + 1);
                            else if (levelconstraint.Level1 - 1 < 0 || levelconstraint.Level1 - 1 >= Parameters.AttributeTable[levelconstraint.Attribute - 1].LevelCount
                                || levelconstraint.Level2 - 1 < 0 || levelconstraint.Level2 - 1 >= Parameters.AttributeTable[levelconstraint.Attribute - 1].LevelCount)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because one of the levels does not exist.", i + 1);
                            else if (Parameters.AttributeTable[levelconstraint.Attribute - 1].CodingMethod == AttributeCodingMethod.Excluded)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because the attribute is excluded.", i + 1);
                            else if (Parameters.AttributeTable[levelconstraint.Attribute - 1].CodingMethod == AttributeCodingMethod.PartWorth)
                                break;
                            else
                                errors.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Linear/User-specified).", i + 1);
                            break;

                        // A linear constraint fits any attribute that is neither excluded nor
                        // part-worth; a part-worth attribute gives an Error.
                        case ConstraintType.Linear:
                            LinearZeroConstraint linearconstraint = Parameters.ConstraintList[i] as LinearZeroConstraint;
                            if (linearconstraint.Attribute - 1 < 0 || linearconstraint.Attribute - 1 >= Parameters.AttributeTable.AttributeCount)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because the attribute does not exist.", i + 1);
                            else if (Parameters.AttributeTable[linearconstraint.Attribute - 1].CodingMethod == AttributeCodingMethod.Excluded)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because the attribute is excluded.", i + 1);
                            else if (Parameters.AttributeTable[linearconstraint.Attribute - 1].CodingMethod != AttributeCodingMethod.PartWorth)
                                break;
                            else
                                errors.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Part Worth).", i + 1);
                            break;

                        // Both attributes must exist and neither may be excluded or part-worth. A
                        // part-worth first attribute is reported before the second is checked.
                        case ConstraintType.Linears:
                            TwoLinearsConstraint linearsconstraint = Parameters.ConstraintList[i] as TwoLinearsConstraint;
                            if (linearsconstraint.Attribute1 - 1 < 0 || linearsconstraint.Attribute1 - 1 >= Parameters.AttributeTable.AttributeCount
                                || linearsconstraint.Attribute2 - 1 < 0 || linearsconstraint.Attribute2 - 1 >= Parameters.AttributeTable.AttributeCount)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because one of the attributes does not exist.", i + 1);
                            else if (Parameters.AttributeTable[linearsconstraint.Attribute1 - 1].CodingMethod == AttributeCodingMethod.Excluded
                                 || Parameters.AttributeTable[linearsconstraint.Attribute2 - 1].CodingMethod == AttributeCodingMethod.Excluded)
                                errors.Add(ErrorQueryType.Information, "Warning: Ignoring constraint #{0} because one of the attributes is excluded.", i + 1);
                            else if (Parameters.AttributeTable[linearsconstraint.Attribute1 - 1].CodingMethod == AttributeCodingMethod.PartWorth)
                                errors.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Part Worth).", i + 1);
                            else if (Parameters.AttributeTable[linearsconstraint.Attribute2 - 1].CodingMethod == AttributeCodingMethod.PartWorth)
                                errors.Add("Error: Constraint #{0} is not compatible with the attribute coding method (Part Worth).", i + 1);
                            break;
                    }
                }
            }
            // Range checks for the seed, the degrees of freedom and, while the prior matrix is
            // off, the prior variance.
            if (!Parameters.RandomSeed.IsValid)
                errors.Add("Error: The 'Random seed' ({0}) must be between {1} and {2}.",
                    Parameters.RandomSeed.Value, Parameters.RandomSeed.Min, Parameters.RandomSeed.Max);
            if (!Parameters.PriorDegreesOfFreedom.IsValid)
                errors.Add("Error: The 'Prior degrees of freedom' ({0}) must be between {1} and {2}.",
                    Parameters.PriorDegreesOfFreedom.Value, Parameters.PriorDegreesOfFreedom.Min, Parameters.PriorDegreesOfFreedom.Max);
            if (!Parameters.PriorCovarianceMatrix.Enabled && !Parameters.PriorVariance.IsValid)
                errors.Add("Error: The 'Prior variance' ({0}) must be between {1} and {2}.",
                    Parameters.PriorVariance.Value, Parameters.PriorVariance.Min, Parameters.PriorVariance.Max);

            // An enabled prior matrix must be square with one row per estimated parameter, None
            // included when it is estimated.
            if (Parameters.PriorCovarianceMatrix.Enabled && iNumParameters != Parameters.PriorCovarianceMatrix.NumVariables)
                errors.Add("Error: The number of variables in the prior covariance matrix ({0}) does not match the number of parameters to be estimated ({1}).",
                    Parameters.PriorCovarianceMatrix.NumVariables, iNumParameters);

            errors.AddRange(Parameters.AlphaMatrix.QueryErrors());
            // Means count, variance row count and parameter count must all agree, and a null array
            // counts as 0. Only the first dimension of the variance array is checked, so a
            // non-square array passes here.
            if (Parameters.AlphaMatrix.GetAlphaMatrixType() == AlphaMatrixTypes.CustomPrior)
            {
                int iNumAlphaMeans = 0;
                double[] meansvals = Parameters.AlphaMatrix.GetCustomPriorAlphaMeans();
                if (meansvals != null)
                    iNumAlphaMeans = meansvals.Length;

                int iNumAlphaVariances = 0;
                double[,] variances = Parameters.AlphaMatrix.GetCustomPriorAlphaVariances();
                if (variances != null)
                    iNumAlphaVariances = variances.GetLength(0);

                if (iNumAlphaMeans != iNumParameters)
                    errors.Add("Error: The number of variables in the custom prior alpha means ({0}) does not match the number of parameters to be estimated ({1}).",
                        iNumAlphaMeans, iNumParameters);
                if (iNumAlphaVariances != iNumParameters)
                    errors.Add("Error: The number of variables in the custom prior alpha variances ({0}) does not match the number of parameters to be estimated ({1}).",
                        iNumAlphaVariances, iNumParameters);
                if (iNumAlphaVariances != iNumAlphaMeans)
                    errors.Add("Error: The number of variables in the custom prior alpha means and variances does not match.");
            }
            else if (Parameters.AlphaMatrix.GetAlphaMatrixType() == AlphaMatrixTypes.Covariates)
            {
                // Zero selected covariates is an Error, because the covariate alpha type needs at
                // least one.
                int iCovariates = Parameters.AlphaMatrix.NumCovariates;
                if (iCovariates == 0)
                    errors.Add("Error: There are no variables selected as covariates.");

                if (iCovariates > 1000)
                { errors.Add("Error: There are more variables selected as covariates than your license allows."); }

            }
            if (!Parameters.TargetAcceptance.IsValid)
                errors.Add("Error: The 'Target acceptance' ({0}) must be between {1} and {2}.",
                    Parameters.TargetAcceptance.Value, Parameters.TargetAcceptance.Min, Parameters.TargetAcceptance.Max);

            // A warning only. EstimateProject loads the file from disk, so unsaved edits do not
            // take part in a build.
            if (IsDirty)
                errors.Add(ErrorQueryType.Information, "Warning: The project has not been saved.");

            return errors;
        }
        #endregion
    }
}
