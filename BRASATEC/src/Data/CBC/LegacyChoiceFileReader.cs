/*
 * Reads whitespace-separated choice data files respondent by respondent and turns each record into
 * a CBCRespondent holding demographics and ChoiceTask objects. OpenFile creates the reader and
 * picks the layout from the extension: ".chs" gives constant-sum tasks with a numeric response per
 * concept, anything else gives one chosen concept per task. ReadNextRespondent is the core parser,
 * and every other member reaches the data through it. The attribute count and none option of the
 * first respondent read are kept in fields, and each later respondent must match them. GetSummary,
 * BuildAttributeTable and BuildTaskList each make a full pass with ReadNextRespondent and reduce
 * the respondents to counts, level tables or task lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Application;

namespace BRASATEC.Data.CBC
{
    public class LegacyChoiceFileReader : ICBCDataFile, IDisposable
    {
        /// <summary>
        /// Filter strings follow the Windows Forms file dialog format of a description and a
        /// pattern list separated by '|'; this one accepts both extensions in a single entry.
        /// </summary>
        public static readonly string FileFilter = "Choice Data (*.cho;*.chs)|*.cho;*.chs";
        public static readonly string ChoFileFilter = "Choice Data (*.cho)|*.cho";
        public static readonly string ChoFileExtension = ".cho";
        public static readonly string ChsFileExtension = ".chs";

        /// <summary>
        /// Path given to OpenFile; it is kept only to name the file in GetSummary's heading.
        /// </summary>
        string strDataFile = string.Empty;

        /// <summary>
        /// Token source for all parsing; null means the reader was never opened or Close has run,
        /// which IsOpen and ReadNextRespondent both check.
        /// </summary>
        TokenFileReader filData;
        /// <summary>
        /// Set once in OpenFile from the extension; true selects the per-concept response layout in
        /// ReadNextRespondent.
        /// </summary>
        bool bConstantSum;
        /// <summary>
        /// Zero until the first respondent is parsed; after that it is the count every later
        /// respondent must repeat, and its being zero is also how ReadNextRespondent knows it is on
        /// the first respondent.
        /// </summary>
        int iNumAttributes;
        /// <summary>
        /// The <see cref="ChoiceTaskNoneOption">none option</see> value for all the tasks.
        /// </summary>
        ChoiceTaskNoneOption enumNone;

        /// <summary>
        /// Gets a value indicating if the file is open or closed.
        /// </summary>
        public bool IsOpen
        {
            get { return filData != null; }
        }

        /// <summary>
        /// Private so that instances come only from OpenFile, which sets the path, token reader and
        /// layout flag together.
        /// </summary>
        private LegacyChoiceFileReader()
        {
        }

        public static LegacyChoiceFileReader OpenFile(string strDataFile)
        {
            LegacyChoiceFileReader output = new LegacyChoiceFileReader();
            output.strDataFile = strDataFile;
            // The layout is fixed here from the file name alone, before any content is read.
            output.filData = TokenFileReader.Open(strDataFile);
            output.bConstantSum = (GetResponseType(output.strDataFile) == ChoiceTaskResponseType.PerConcept);

            return output;
        }

        public void Close()
        {
            if (filData != null)
            {
                // Dropping the reference makes IsOpen false and makes ReadNextRespondent return
                // false from then on.
                filData = null;
            }
        }

        public void SeekToBegin()
        {
            // Rewinds the token stream only; iNumAttributes and enumNone keep the values taken
            // from the first pass, so a second pass is checked against them.
            filData.SeekToBegin();
        }

        /// <summary>
        /// Reads the next respondent from the file.
        /// </summary>
        /// <param name="resp">The respondent read.</param>
        /// <returns>True if successfully read, false otherwise.</returns>
        public bool ReadNextRespondent(out CBCRespondent resp)
        {
            // Output is set before the open check so that callers always get a defined value even
            // when false is returned.
            resp = null;
            if (filData == null)
                return false;

            resp = new CBCRespondent();
            string strCurTok = filData.GetNextToken();
            // Running out of tokens where a respondent ID should start is the normal end of the
            // file; a shortage later in the record reaches the validation checks instead and
            // throws.
            if (strCurTok == null)
            {
                return false;
            }
            else if (!StringExtensions.IsPositiveInteger(strCurTok))
            {
                throw new Exception(string.Format("The respondent number {0} on line {1}, position {2} is not valid.",
                    strCurTok, filData.Line, filData.Token));
            }

            // Header order per respondent: ID, demographic count, attribute count, task count,
            // none option code, then the demographic values, then the tasks.
            resp.RespondentID = strCurTok;

            // Read the number of demographics
            strCurTok = filData.GetNextToken();
            if (!StringExtensions.IsPositiveInteger(strCurTok))
            {
                throw new Exception(string.Format("The number of demographics {0} on line {1}, position {2} is not valid.",
                    strCurTok, filData.Line, filData.Token));
            }

            // The array is sized from the header here so that resp.NumDemographics below knows how
            // many values to read; it is then replaced by the parsed values.
            resp.Demographics = new double[Convert.ToInt32(strCurTok)];

            // Read the number of attributes
            strCurTok = filData.GetNextToken();
            if (!StringExtensions.IsPositiveInteger(strCurTok))
            {
                throw new Exception(string.Format("The number of attributes {0} on line {1}, position {2} is not valid.",
                    strCurTok, filData.Line, filData.Token));
            }

            bool bFirst = false;
            // iNumAttributes being zero marks this as the first respondent, so its count becomes
            // the reference and bFirst lets the none option be adopted below as well.
            if (iNumAttributes == 0)
            {
                iNumAttributes = Convert.ToInt32(strCurTok);
                bFirst = true;
            }
            else if (Convert.ToInt32(strCurTok) != iNumAttributes)
            {
                throw new Exception(string.Format("The number of attributes {0} on line {1}, position {2} does not match the previous respondents.",
                    strCurTok, filData.Line, filData.Token));
            }

            // Read the number of tasks
            strCurTok = filData.GetNextToken();
            if (!StringExtensions.IsPositiveInteger(strCurTok))
            {
                throw new Exception(string.Format("The number of tasks {0} on line {1}, position {2} is not valid.",
                    strCurTok, filData.Line, filData.Token));
            }
            int iNumTasks = Convert.ToInt32(strCurTok);

            // Read the none option used
            strCurTok = filData.GetNextToken();
            if (!StringExtensions.IsPositiveInteger(strCurTok))
            {
                throw new Exception(string.Format("The none option {0} on line {1}, position {2} is not valid.",
                    strCurTok, filData.Line, filData.Token));
            }

            ChoiceTaskNoneOption enumRespNone = ChoiceTaskNoneOption.NotPresent;
            // Code 1 means a none concept is present and 2 means a dual response; 0 and any other
            // number that passes the check fall back to NotPresent without an error.
            switch (Convert.ToInt32(strCurTok))
            {
                case 1:
                    enumRespNone = ChoiceTaskNoneOption.Present;
                    break;
                case 2:
                    enumRespNone = ChoiceTaskNoneOption.DualResponse;
                    break;
                case 0:
                default:
                    break;
            }

            // Check that all the respondents use the same option
            if (bFirst)
            {
                // Tasks take the file-wide enumNone rather than enumRespNone, which is safe only
                // because a mismatch throws just below.
                enumNone = enumRespNone;
            }
            else if(enumNone != enumRespNone)
            {
                throw new Exception(string.Format("The none option {0} on line {1}, position {2} does not match the previous respondents.",
                    strCurTok, filData.Line, filData.Token));
            }

            // Read in the demographics.
            if (resp.NumDemographics > 0)
            {
                List<double> oValues = new List<double>();
                for (int iDem = 0; iDem < resp.NumDemographics; iDem++)
                {
                    strCurTok = filData.GetNextToken();
                    if (!StringExtensions.IsNumber(strCurTok))
                    {
                        throw new Exception(string.Format("The demographic {0} on line {1}, position {2} is not valid.",
                            strCurTok, filData.Line, filData.Token));
                    }
                    // Demographic values are parsed with the invariant culture, so a decimal point
                    // is expected whatever the machine's regional settings.
                    oValues.Add(Convert.ToDouble(strCurTok, CultureInfo.InvariantCulture));
                }
                resp.Demographics = oValues.ToArray();
            }

            // Load each task
            for (int iTask = 0; iTask < iNumTasks; iTask++ )
            {
                // Read the number of concepts
                strCurTok = filData.GetNextToken();
                if (!StringExtensions.IsPositiveInteger(strCurTok))
                {
                    throw new Exception(string.Format("The number of concepts {0} on line {1}, position {2} is not valid.",
                        strCurTok, filData.Line, filData.Token));
                }
                int iNumConcepts = Convert.ToInt32(strCurTok);

                ChoiceTask curTask = new ChoiceTask();
                // Every task gets the none option of the first respondent, since all respondents
                // are required to agree.
                curTask.NoneOption = enumNone;

                // Constant-sum layout for each concept: iNumAttributes values followed by that
                // concept's own response value; there are no time stamps or dual none entries in
                // this layout.
                if (bConstantSum)
                {
                    // Load each concept
                    curTask.Concepts = new double[iNumConcepts, iNumAttributes];
                    curTask.Responses = new double[iNumConcepts];
                    for (int iConcept = 0; iConcept < iNumConcepts; iConcept++)
                    {
                        // Read each attribute
                        for(int iAttr = 0; iAttr < iNumAttributes; iAttr++)
                        {
                            // Read each value
                            strCurTok = filData.GetNextToken();
                            if (!StringExtensions.IsNumber(strCurTok))
                            {
                                throw new Exception(string.Format("The value {0} on line {1}, position {2} is not valid.",
                                    strCurTok, filData.Line, filData.Token));
                            }
                            // Values go in through the task's indexer, with rows as concepts and
                            // columns as attributes.
                            curTask[iConcept, iAttr] = Convert.ToDouble(strCurTok, CultureInfo.InvariantCulture);
                        }

                        // Get the response value for this concept
                        strCurTok = filData.GetNextToken();
                        if (!StringExtensions.IsNumber(strCurTok))
                        {
                            throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.",
                                strCurTok, filData.Line, filData.Token));
                        }
                        curTask.Responses[iConcept] = Convert.ToDouble(strCurTok, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // With a none option present one extra row is allocated for the none concept;
                    // it is never filled from the file, so its attribute values stay zero and only
                    // its response can become 1.
                    switch (enumNone)
                    {
                        case ChoiceTaskNoneOption.NotPresent:
                        case ChoiceTaskNoneOption.DualResponse:
                            curTask.Concepts = new double[iNumConcepts, iNumAttributes];
                            curTask.Responses = new double[iNumConcepts];
                            break;
                        case ChoiceTaskNoneOption.Present:
                            curTask.Concepts = new double[iNumConcepts + 1, iNumAttributes];
                            curTask.Responses = new double[iNumConcepts + 1];
                            break;
                    }

                    // Get the number of time stamps
                    strCurTok = filData.GetNextToken();
                    if (!StringExtensions.IsPositiveInteger(strCurTok))
                    {
                        throw new Exception(string.Format("The number of responses {0} on line {1}, position {2} is not valid.",
                            strCurTok, filData.Line, filData.Token));
                    }
                    // The stamp count is taken before the concept grid, although it is used only
                    // after the response and first time have been read.
                    int iNumStamps = Convert.ToInt32(strCurTok);

                    // Load in the task data
                    for (int iRow = 0; iRow < iNumConcepts; iRow++)
                    {
                        for (int iCol = 0; iCol < iNumAttributes; iCol++)
                        {
                            // Read each attribute value
                            strCurTok = filData.GetNextToken();
                            if (!StringExtensions.IsNumber(strCurTok))
                            {
                                throw new Exception(string.Format("The value {0} on line {1}, position {2} is not valid.",
                                    strCurTok, filData.Line, filData.Token));
                            }
                            curTask[iRow, iCol] = Convert.ToDouble(strCurTok, CultureInfo.InvariantCulture);
                        }
                    }

                    // Read the response, and set that value to 1.
                    strCurTok = filData.GetNextToken();
                    if (!StringExtensions.IsPositiveInteger(strCurTok))
                    {
                        throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.",
                            strCurTok, filData.Line, filData.Token));
                    }
                    // The response is a 1-based concept number, and the chosen concept's entry is
                    // set to 1 while the others stay 0.
                    int iResponse = Convert.ToInt32(strCurTok);
                    switch (enumNone)
                    {
                        case ChoiceTaskNoneOption.NotPresent:
                        case ChoiceTaskNoneOption.DualResponse:
                            // For example, with 3 concepts and no none option, a response of 2
                            // sets Responses[1] to 1 and 4 throws; a value below 1 that passes the
                            // token check matches neither branch and leaves every response at 0.
                            if (iResponse >= 1 && iResponse <= iNumConcepts)
                            {
                                curTask.Responses[iResponse - 1] = 1;
                            }
                            else if (iResponse > iNumConcepts)
                            {
                                throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.",
                                    strCurTok, filData.Line, filData.Token));
                            }
                            break;
                        case ChoiceTaskNoneOption.Present:
                            // With a none option the valid range grows by one: for 3 concepts a
                            // response of 4 marks the extra none row at index 3.
                            if (iResponse >= 1 && iResponse <= iNumConcepts+1)
                            {
                                curTask.Responses[iResponse - 1] = 1;
                            }
                            else if (iResponse > iNumConcepts+1)
                            {
                                throw new Exception(string.Format("The response {0} on line {1}, position {2} is not valid.",
                                    strCurTok, filData.Line, filData.Token));
                            }
                            break;
                    }

                    // Get the response time.
                    strCurTok = filData.GetNextToken();
                    if (!StringExtensions.IsNumber(strCurTok))
                    {
                        throw new Exception(string.Format("The time {0} on line {1}, position {2} is not valid.",
                            strCurTok, filData.Line, filData.Token));
                    }
                    // This first time stamp is the only one kept, stored as an integer response
                    // time.
                    curTask.ResponseTime = Convert.ToInt32(strCurTok);

                    // Skip the timing stamps.
                    // Subtracting one because we already loaded the first time.
                    for (int iStamp = 1; iStamp < iNumStamps; iStamp++)
                    {
                        // Get each concept number, and response time
                        filData.GetNextToken();
                        filData.GetNextToken();
                    }

                    // Load the dual none response
                    if (enumNone == ChoiceTaskNoneOption.DualResponse)
                    {
                        // Read the dual none
                        strCurTok = filData.GetNextToken();
                        // The dual none answer is matched as an exact string, so only the tokens
                        // "0", "1" and "2" are accepted and any other spelling throws.
                        switch (strCurTok)
                        {
                            case "0":
                                curTask.DualResponseChoice = DualNoneResponse.Missing;
                                break;
                            case "1":
                                curTask.DualResponseChoice = DualNoneResponse.WouldBuy;
                                break;
                            case "2":
                                curTask.DualResponseChoice = DualNoneResponse.WouldNotBuy;
                                break;
                            default:
                                throw new Exception(string.Format("The dual none response {0} on line {1}, position {2} is not valid.",
                                    strCurTok, filData.Line, filData.Token));
                        }

                        // Get the response time.
                        strCurTok = filData.GetNextToken();
                        if (!StringExtensions.IsNumber(strCurTok))
                        {
                            throw new Exception(string.Format("The dual resposne time {0} on line {1}, position {2} is not valid.",
                                strCurTok, filData.Line, filData.Token));
                        }
                        curTask.DualResponseTime = Convert.ToInt32(strCurTok);
                    }
                }

                // Add the task to the respondent
                resp.AddTask(curTask);
            }

            return true;
        }

        /// <summary>
        /// Generates a summary of the data file.
        /// </summary>
        /// <returns>The summary of the data file.</returns>
        public string GetSummary(IProgressMeter progress)
        {
            StringBuilder strSummary = new StringBuilder();
            strSummary.AppendFormat("Analysis of '{0}'", strDataFile);
            strSummary.AppendLine();

            try
            {
                // Enable the progress meters if they are present.
                // Progress isn't visible since progress amounts are unknown.
                if (progress != null)
                {
                    // The respondent count is not known in advance, so only an indeterminate meter
                    // with cancel is shown.
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                int iNumResps = 0;
                int iTotalTasks = 0;
                int iTotalConcepts = 0;
                int iTotalAttributes = 0;
                double dAvgTasks, dAvgConcepts, dAvgAttr;

                // Seek the data file to the beginning
                SeekToBegin();

                // Read every respondent, counting anything we can.
                CBCRespondent resp;
                while (ReadNextRespondent(out resp))
                {
                    // Count the number of tasks.
                    iTotalTasks += resp.NumTasks;

                    // Count the number of concepts per task
                    foreach (ChoiceTask oCurTask in resp.Tasks)
                    {
                        iTotalConcepts += oCurTask.NumConcepts;
                    }

                    if (resp.NumTasks > 0)
                    {
                        // Attributes are counted from the first task only, once per respondent, so
                        // the later average is attributes per respondent rather than a count over
                        // every concept.
                        iTotalAttributes += resp.Tasks[0].NumAttributes;
                    }

                    // Respondent successfully processed
                    iNumResps++;

                    if (progress != null && progress.CheckForCancel())
                    {
                        break;
                    }
                }

                // Cancellation is checked again here because leaving the loop does not record why
                // it stopped; a cancel between the last read and this check also shows as
                // canceled.
                if (progress != null && progress.CheckForCancel())
                {
                    strSummary.AppendLine("**Canceled.");
                }
                else if (iNumResps == 0)
                {
                    strSummary.AppendLine("No respondents could be read.  Please check the data file is valid.");
                }
                else
                {
                    // Print out the statistics
                    // Printing respondent data.
                    strSummary.AppendFormat("\tNumber of respondents: {0}", iNumResps);
                    strSummary.AppendLine();
                    strSummary.AppendFormat("\tTotal number of tasks: {0}", iTotalTasks);
                    strSummary.AppendLine();
                    if (iTotalTasks > 0)
                    {
                        // For example, 2 respondents with 10 and 12 tasks give a total of 22 and
                        // an average of 11.
                        dAvgTasks = (double)iTotalTasks / iNumResps;
                        strSummary.AppendFormat("\tAverage tasks per respondent: {0}", dAvgTasks);
                        strSummary.AppendLine();
                    }

                    // Printing task data.
                    if (iTotalTasks > 0 && iTotalConcepts > 0)
                    {
                        // This average is over tasks rather than respondents: 22 tasks with 66
                        // concepts in all give 3.
                        dAvgConcepts = (double)iTotalConcepts / iTotalTasks;
                        strSummary.AppendFormat("\tAverage concepts per task: {0}", dAvgConcepts);
                        strSummary.AppendLine();
                    }

                    // Printing concept data.
                    if (iTotalAttributes > 0)
                    {
                        // Because each respondent adds its first task's attribute count, and
                        // ReadNextRespondent requires the same count for all, this equals the
                        // file's attribute count.
                        dAvgAttr = (double)iTotalAttributes / iNumResps;
                        strSummary.AppendFormat("\tAverage attributes per concept: {0}", dAvgAttr);
                        strSummary.AppendLine();
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse error from ReadNextRespondent ends the pass and is reported in the
                // text instead of being thrown, so callers always get a string back; counts
                // gathered before the error are not printed.
                strSummary.AppendFormat("**Error: The data file could not be read, or the file is not a valid data file.  More Info: {0}", e.Message);
                strSummary.AppendLine();
            }
            finally
            {
                if (progress != null)
                {
                    // End runs on success, cancel and error alike, so a meter that Begin started
                    // is always finished.
                    progress.End();
                }
            }

            return strSummary.ToString();
        }

        /// <summary>
        /// Closes the open text file.
        /// </summary>
        public void Dispose()
        {
            // Dispose only calls Close, so a using block leaves the reader in the same state as an
            // explicit Close.
            Close();
        }

        public static ChoiceTaskResponseType GetResponseType(string strFile)
        {
            // The comparison ignores case with the current culture, so "data.CHS" counts as
            // constant-sum as well.
            if (strFile.EndsWith(ChsFileExtension, true, null))
            {
                return ChoiceTaskResponseType.PerConcept;
            }

            return ChoiceTaskResponseType.PerTask;
        }

        /// <summary>
        /// Checks if the given file has a valid choice data file extension.
        /// </summary>
        /// <param name="strFile">The file to be checked.</param>
        /// <returns>True if the file is valid, false otherwise.</returns>
        public static bool IsValidChoiceFile(string strFile)
        {
            // Only the extension is checked; the file's existence and contents are not.
            if (strFile.EndsWith(ChsFileExtension, true, null))
            {
                return true;
            }
            else if (strFile.EndsWith(ChoFileExtension, true, null))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the first respondent in the file and returns the none option
        /// it uses.  If the file could not be loaded, NotPresent is returned.
        /// </summary>
        /// <param name="strFile">The file to be checked.</param>
        /// <returns>The none option of the first respondent.</returns>
        public static ChoiceTaskNoneOption GetQuickNoneOption(string strFile)
        {
            try
            {
                // Files that are missing or have another extension skip reading and fall through
                // to NotPresent.
                if (File.Exists(strFile) && IsValidChoiceFile(strFile))
                {
                    using (LegacyChoiceFileReader readOpen = LegacyChoiceFileReader.OpenFile(strFile))
                    {
                        CBCRespondent curResp;
                        // Only the first respondent is parsed, and the using block releases the
                        // reader before returning.
                        readOpen.ReadNextRespondent(out curResp);
                        return curResp.NoneOption;
                    }
                }
            }
            catch (Exception)
            {
            }

            return ChoiceTaskNoneOption.NotPresent;
        }

        /// <summary>
        /// Generates the attribute levels from the data file.
        /// </summary>
        /// <param name="strFile">The data file to read.</param>
        /// <param name="aiNumLevels">The array of attribute levels. Will be
        /// null if this function fails.</param>
        public static void BuildAttributeTable(string strFile, ref int[] aiNumLevels,
            ref AttributeCodingMethod[] aenumCodings)
        {
            int iTotalAttributes = 0;
            // Both outputs are reset first, so if the file holds no respondents they come back
            // null; an exception from opening or parsing leaves them null or half filled.
            aiNumLevels = null;
            aenumCodings = null;

            // Load in every respondent, and find the number of attributes.
            // Also, find the largest value for each attribute.
            using (LegacyChoiceFileReader open = OpenFile(strFile))
            {
                CBCRespondent oCurRes = null;
                while (open.ReadNextRespondent(out oCurRes))
                {
                    // Set up the initial values for the values
                    // list if this is the first time through.
                    if (iTotalAttributes == 0)
                    {
                        // Sizing comes from the first task of the first respondent read;
                        // ReadNextRespondent guarantees later respondents have the same count.
                        iTotalAttributes = oCurRes.Tasks[0].NumAttributes;
                        aiNumLevels = new int[iTotalAttributes];
                        aenumCodings = new AttributeCodingMethod[iTotalAttributes];
                        for (int iLoop = 0; iLoop < iTotalAttributes; iLoop++)
                        {
                            aenumCodings[iLoop] = AttributeCodingMethod.PartWorth;
                        }
                    }

                    // Go through each task, and check the attributes, determining
                    // if all tasks have an integer value or not
                    foreach (ChoiceTask oCurTask in oCurRes.Tasks)
                    {
                        for (int iRow = 0; iRow < oCurTask.NumConcepts; iRow++)
                        {
                            for (int iCol = 0; iCol < oCurTask.NumAttributes; iCol++)
                            {
                                // Only deal with values if the attribute is still part-worth
                                if (aenumCodings[iCol] != AttributeCodingMethod.UserSpecified)
                                {
                                    double dValue = oCurTask.Concepts[iRow, iCol];
                                    // A whole number is taken as a level code, and the level count
                                    // is the largest code seen; for example, values 1, 3 and 2
                                    // give 3 levels.
                                    if (dValue % 1 == 0)
                                    {
                                        aiNumLevels[iCol] = Math.Max(aiNumLevels[iCol], Convert.ToInt32(dValue));
                                    }
                                    else
                                    {
                                        // A single fractional value such as 0.5 anywhere in the
                                        // column switches it to user-specified for good and clears
                                        // its level count.
                                        aenumCodings[iCol] = AttributeCodingMethod.UserSpecified;
                                        aiNumLevels[iCol] = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // If every attribute has at most one level, all of them
            // are switched to the other coding
            bool bAllSingleLevel = true;
            // If every column is part-worth with at most one level, part-worth coding carries
            // no contrast, so all columns become user-specified. A single column with more than one
            // level, or any user-specified column, keeps the codings as found.
            for (int iLoop = 0; iLoop < iTotalAttributes && bAllSingleLevel; iLoop++)
            {
                if (aiNumLevels[iLoop] > 1 || aenumCodings[iLoop] != AttributeCodingMethod.PartWorth)
                {
                    bAllSingleLevel = false;
                }
            }

            // With no respondents iTotalAttributes is 0, so neither loop runs and both arrays stay
            // null.
            if (bAllSingleLevel)
            {
                for (int iLoop = 0; iLoop < iTotalAttributes; iLoop++)
                {
                    aenumCodings[iLoop] = AttributeCodingMethod.UserSpecified;
                }
            }
        }

        /// <summary>
        /// Builds one entry per task position, sized by the respondent with the most tasks; for
        /// example, respondents with 8 and 10 tasks give Task1 to Task10.
        /// </summary>
        public static void BuildTaskList(string strFile, ref CBCData.ChoiceTaskListItem[] aoTaskList)
        {
            aoTaskList = null;

            using(LegacyChoiceFileReader open = OpenFile(strFile))
            {
                int iNumTasks = 0;

                CBCRespondent oCurRes = null;
                while (open.ReadNextRespondent(out oCurRes))
                {
                    // Each respondent is fully parsed to get its task count, so any invalid token
                    // throws and aoTaskList stays null.
                    iNumTasks = Math.Max(iNumTasks, oCurRes.NumTasks);
                }

                open.Close();

                aoTaskList = new CBCData.ChoiceTaskListItem[iNumTasks];
                for (int iLoop = 0; iLoop < iNumTasks; iLoop++)
                {
                    // Names are 1-based, and every task is given the Random type with the flag set
                    // to true; no task content is used.
                    aoTaskList[iLoop] = new CBCData.ChoiceTaskListItem(string.Format("Task{0}", iLoop + 1),
                        ChoiceTaskType.Random, true);
                }
            }
        }
    }
}
