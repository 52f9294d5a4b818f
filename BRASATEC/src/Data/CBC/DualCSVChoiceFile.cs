namespace BRASATEC.Data.CBC
{
	using BRASATEC;
    using System;
	using System.IO;
	using System.Globalization;

	/// <summary>
	/// Provides read access to a pair of CSV files
	/// </summary>
	public class DualCSVChoiceFile : ICBCDataFile, IDisposable
	{
		#region Private Fields

		private RespondentFile filResponses;
		private ConjointDesign design = new ConjointDesign();
		private string strDesignFile = String.Empty;
		private string strResponseFile = String.Empty;
		private ChoiceTaskNoneOption enumNoneType;
		private ChoiceTaskResponseType enumResponseType = ChoiceTaskResponseType.PerConcept;
		private bool bDesignHasNoneOption;

		#endregion

		#region Constructor

		protected DualCSVChoiceFile()
		{
		}

		/// <summary>
		/// Opens a pair of design and response files
		/// </summary>
		/// <param name="strDesignFile"> The name of the design file to open.</param>
		/// <param name="strResponseFile">The name of the response file to open.</param>
		public static DualCSVChoiceFile OpenFile(string strDesignFile, string strResponseFile, ChoiceTaskResponseType enumResponseType, ChoiceTaskNoneOption enumNoneType, CultureInfo locale)
		{
			DualCSVChoiceFile csv = new DualCSVChoiceFile();
			csv.strDesignFile = strDesignFile;
			// The design file is opened once here to look for none concepts, then again below to
			// load its versions.
			csv.bDesignHasNoneOption = DesignHasNoneOption(csv.strDesignFile, locale);
			using (DesignFile filDesign = DesignFile.Open(strDesignFile, locale))
			{
				ConjointDesignVersion version;
				while (filDesign.ReadNextVersion(out version))
				{
					csv.design.AddVersion(version);
				}
			}

			csv.strResponseFile = strResponseFile;
			csv.filResponses = RespondentFile.Open(strResponseFile, locale);

			csv.enumResponseType = enumResponseType;
			csv.enumNoneType = enumNoneType;
			// Per-concept responses force Present whenever the design already holds a none
			// concept, overriding the caller's choice before the checks below.
			if (csv.enumResponseType == ChoiceTaskResponseType.PerConcept && csv.bDesignHasNoneOption)
			{
				csv.enumNoneType = ChoiceTaskNoneOption.Present;
			}
			if (csv.enumResponseType == ChoiceTaskResponseType.PerConcept && csv.enumNoneType == ChoiceTaskNoneOption.DualResponse)
			{
				throw new Exception("Dual none responses cannot be used with per-concept (constant sum) responses.");
			}
			if (csv.bDesignHasNoneOption && csv.enumNoneType == ChoiceTaskNoneOption.DualResponse)
			{
				throw new Exception("Dual none responses cannot be used with none concepts in the design.");
			}
			return csv;
		}

		#endregion

		#region ICBCDataFile Members

		public void Close()
		{
			if (this.filResponses != null) this.filResponses.Close();
			this.filResponses = null;
		}
		public void SeekToBegin()
		{
			this.filResponses.SeekToBegin();
		}
		public bool ReadNextRespondent(out CBCRespondent resp)
		{
			resp = null;
			if (this.filResponses == null) throw new Exception("The file has not been opened.");

			try
			{
				string strRespondent = String.Empty;
				Int32 iVersion = 0;
				Double[] adblResponses = null;

				// The version read from the response row selects which design version supplies
				// this respondent's tasks.
				if (!this.filResponses.ReadNextRespondent(out strRespondent, out iVersion, out adblResponses))
				{
					return false;
				}

				ConjointDesignVersion version = this.design[iVersion];
				if (version == null) throw new Exception(String.Format("Respondent {0} has an invalid version ({1}).", strRespondent, iVersion));

				resp = new CBCRespondent();
				resp.RespondentID = strRespondent;
				Int32 iTasks = version.NumTasks;

				if (this.enumResponseType == ChoiceTaskResponseType.PerTask)
				{
					// Per-task rows hold one choice per task, or two per task with dual none
					// (choice, then dual answer), e.g. 8 tasks give 16 values.
					Int32 iExpectedResponses = iTasks;
					if (this.enumNoneType == ChoiceTaskNoneOption.DualResponse)
					{
						iExpectedResponses *= 2;
					}

					if (adblResponses.Length != iExpectedResponses)
					{
						throw new Exception("The number of responses is not equal to the expected number.");
					}

					int iRespIndex = 0;
					for (int t = 0; t < iTasks; t++)
					{
						int iConcepts = version[t].NumConcepts;
						// A none concept is appended only when the design lacks one; its levels
						// stay at zero because only the design's concepts are copied.
						if (!this.bDesignHasNoneOption && this.enumNoneType == ChoiceTaskNoneOption.Present)
						{
							iConcepts++;
						}
						ChoiceTask task = new ChoiceTask();
						task.Concepts = new double[iConcepts, version[t].NumAttributes];
						for (int c = 0; c < version[t].NumConcepts; c++)
						{
							for (int a = 0; a < version[t].NumAttributes; a++)
							{
								task[c, a] = version[t][c, a];
							}
						}

						double[] adblResp = new double[iConcepts];
						// Choices are 1-based concept numbers, so the value is shifted down by one
						// to index the response array; 0 is no answer and marks no concept.
						if (adblResponses[iRespIndex] >= 0 && adblResponses[iRespIndex] <= iConcepts)
						{
							int iConceptNum = Convert.ToInt32(adblResponses[iRespIndex]);
							if (iConceptNum > 0) adblResp[iConceptNum - 1] = 1.0;
							task.Responses = adblResp;
						}
						else
						{
							throw new Exception("Invalid response.");
						}
						iRespIndex++;

						task.NoneOption = this.enumNoneType;
						if (this.enumNoneType == ChoiceTaskNoneOption.DualResponse)
						{
							// The index is advanced past the dual answer so the next task reads
							// its own choice.
							switch (Convert.ToInt32(adblResponses[iRespIndex++]))
							{
								case 0:
									task.DualResponseChoice = DualNoneResponse.Missing;
									break;
								case 1:
									task.DualResponseChoice = DualNoneResponse.WouldBuy;
									break;
								case 2:
									task.DualResponseChoice = DualNoneResponse.WouldNotBuy;
									break;
								default:
									throw new Exception("Invalid dual-none response.");
							}
						}
						resp.AddTask(task);
					}
				}
				else
				{
					// Per-concept rows hold one value per design concept, plus one per task for an
					// added none concept.
					int iExpectedResponses = 0;
					foreach (ConjointTask t in version.Tasks) iExpectedResponses += t.NumConcepts;
					if (!this.bDesignHasNoneOption && this.enumNoneType == ChoiceTaskNoneOption.Present)
					{
						iExpectedResponses += iTasks;
					}
					if (adblResponses.Length != iExpectedResponses)
					{
						throw new Exception("The number of responses is not equal to the expected number.");
					}

					int iResp = 0;
					for (int t = 0; t < iTasks; t++)
					{
						int c = version[t].NumConcepts;
						if (!this.bDesignHasNoneOption && this.enumNoneType == ChoiceTaskNoneOption.Present) c++;
						ChoiceTask task = new ChoiceTask();
						task.Concepts = new double[c, version[t].NumAttributes];
						for (int i = 0; i < version[t].NumConcepts; i++)
						{
							for (int j = 0; j < version[t].NumAttributes; j++)
							{
								task[i, j] = version[t][i, j];
							}
						}

						// Every concept, the added none included, takes its value from the row, as
						// the expected count above assumes.
						double[] adblResp = new double[c];
						for (int i = 0; i < c; i++)
						{
							adblResp[i] = adblResponses[iResp++];
						}
						task.Responses = adblResp;
						task.NoneOption = this.enumNoneType;

						resp.AddTask(task);
					}
				}
			}
			catch (Exception e)
			{
				// Any failure is rethrown with the response file name; only the message is kept,
				// not the original exception.
				throw new Exception(String.Format("Error in '{0}':\n{1}", this.strResponseFile, e.Message));
			}
			if (resp == null)
			{
				return false;
			}
			return true;
		}

		#endregion

		/// <summary>
		/// Only the first task of the first version is examined; a missing or unreadable file
		/// counts as no none option.
		/// </summary>
		public static bool DesignHasNoneOption(string strFile, CultureInfo locale)
		{
			try
			{
				if (File.Exists(strFile))
				{
					using (DesignFile filDesign = DesignFile.Open(strFile, locale))
					{
						ConjointDesignVersion version = null;
						if (filDesign.ReadNextVersion(out version))
						{
							ConjointTask task = version[0];
							for (int c = 0; c < task.NumConcepts; c++)
							{
								bool bNone = true;
								for (int a = 0; a < task.NumAttributes; a++)
								{
									if (task[c, a] != 0)
									{
										bNone = false;
										break;
									}
								}
								if (bNone)
								{
									// a concept with all levels zero is a none concept, so the design has a none option
									// there is no need to look anymore
									return true;
								}
							}
						}
					}
				}
			}
			catch (Exception) { }

			return false;
		}

		/// <summary>
		/// Interrogates the design file and determines the number of levels per attribute.
		/// </summary>
		public static void BuildAttributeTable(string strDesignFile, CultureInfo locale, ref Int32[] aiNumLevels, ref ConjointAttributes.AttributeCodingMethod[] aenumCodings, ref string[] astrAttLabels)
		{
			using (DesignFile filDesign = DesignFile.Open(strDesignFile, locale))
			{
				bool bFirstVersionRead = false;
				if (filDesign.AttributeLabels.Length > 0)
				{
					astrAttLabels = filDesign.AttributeLabels;
				}
				else
				{
					astrAttLabels = null;
				}

				ConjointDesignVersion version = null;
				while (filDesign.ReadNextVersion(out version))
				{
					if (!bFirstVersionRead)
					{
						Int32 numAttributes = filDesign.NumAttributes;
						aiNumLevels = new Int32[numAttributes];
						aenumCodings = new ConjointAttributes.AttributeCodingMethod[numAttributes];
						for (int k = 0; k < numAttributes; k++)
						{
							aenumCodings[k] = ConjointAttributes.AttributeCodingMethod.PartWorth;
						}
						bFirstVersionRead = true;
					}

					foreach (ConjointTask task in version.Tasks)
					{
						foreach (ConjointConcept concept in task.Concepts)
						{
							for (int a = 0; a < concept.NumAttributes; a++)
							{
								// Once an attribute is non-numeric it stays so and later values
								// are skipped.
								if (aenumCodings[a] != ConjointAttributes.AttributeCodingMethod.UserSpecified)
								{
									double dblLevel = concept[a];
									if (dblLevel >= 0 && dblLevel % 1 == 0)
									{
										aiNumLevels[a] = Math.Max(aiNumLevels[a], Convert.ToInt32(dblLevel));
									}
									else
									{
										// A negative or fractional value marks the attribute
										// non-numeric and clears its level count.
										aenumCodings[a] = ConjointAttributes.AttributeCodingMethod.UserSpecified;
										aiNumLevels[a] = 0;
									}
								}
							}
						}
					}
				}
			}

			// look for the case where there are no real attributes in the CSV file: all numeric one-level attributes
			// in this case, treat all of the attributes as non-numeric
			bool bAllSingleLevel = true;
			// Every part-worth attribute with at most one level means the columns carry no real
			// levels, so all are made non-numeric.
			for (int a = 0; a < aiNumLevels.Length && bAllSingleLevel; a++)
			{
				if (aiNumLevels[a] > 1 || aenumCodings[a] != ConjointAttributes.AttributeCodingMethod.PartWorth)
				{
					bAllSingleLevel = false;
				}
			}
			if (bAllSingleLevel)
			{
				for (int a = 0; a < aenumCodings.Length; a++)
				{
					aenumCodings[a] = ConjointAttributes.AttributeCodingMethod.UserSpecified;
				}
			}
		}

		/// <summary>
		/// Interrogates the design file to determine the largest number of tasks of its versions.
		/// </summary>
		/// <param name="strDesignFile">The file to open.</param>
		/// <param name="aoTaskList">An array of tasks. If the file pathname is an empty string, the array has length 0.</param>
		public static void BuildTaskList(string strDesignFile, CultureInfo locale, ref CBCData.ChoiceTaskListItem[] aoTaskList)
		{
			// Use this if the user didn't specify a file. The plugin will determine the number of tasks from the data file.
			aoTaskList = null;

			using (DesignFile filDesign = DesignFile.Open(strDesignFile, locale))
			{
				Int32 iMaxTasks = 0;
				ConjointDesignVersion version = null;
				while (filDesign.ReadNextVersion(out version))
				{
					// Versions can differ in length; the list is sized to the longest, e.g.
					// versions of 10 and 12 tasks give 12 items.
					iMaxTasks = Math.Max(iMaxTasks, version.NumTasks);
				}

				aoTaskList = new CBCData.ChoiceTaskListItem[iMaxTasks];
				for (int i = 0; i < iMaxTasks; i++)
				{
					// Items are labelled Task1, Task2, ... as random tasks.
					aoTaskList[i] = new CBCData.ChoiceTaskListItem(String.Format("Task{0}", i + 1), ChoiceTaskType.Random, true);
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.Close();
		}

		#endregion
	}
}
