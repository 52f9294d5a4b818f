using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRASATEC.Data.ConjointAttributes;

namespace BRASATEC.Data.CBC
{
	/// <summary>
	/// Reads a single CSV choice file: an optional header row, then one row per concept of
	/// Respondent, Task, level of attribute 1 ... level of attribute N, Response. Rows are grouped by
	/// respondent and by task; the response is 1 for the chosen concept and 0 for the others, or the
	/// amount given to the concept. The header's cells between Task and Response label the
	/// attributes.
	/// </summary>
	public class CSVChoiceFile : ICBCDataFile, IDisposable
	{
		private List<string[]> lstRows;
		private string[] astrHeader;
		private int iNextRow;
		private CultureInfo locale;

		private CSVChoiceFile()
		{
		}

		public static CSVChoiceFile OpenFile(string strFile, CultureInfo locale)
		{
			CSVChoiceFile csv = new CSVChoiceFile();
			csv.locale = locale;
			csv.lstRows = CSVText.ReadRows(strFile, locale, 1, out csv.astrHeader);
			return csv;
		}

		public void Close()
		{
			lstRows = null;
		}

		public void SeekToBegin()
		{
			iNextRow = 0;
		}

		public bool ReadNextRespondent(out CBCRespondent resp)
		{
			resp = null;
			if (lstRows == null || iNextRow >= lstRows.Count)
				return false;

			resp = new CBCRespondent();
			resp.RespondentID = lstRows[iNextRow][0];
			resp.Demographics = new double[0];
			while (iNextRow < lstRows.Count && lstRows[iNextRow][0] == resp.RespondentID)
			{
				string strTask = lstRows[iNextRow][1];
				List<string[]> concepts = new List<string[]>();
				while (iNextRow < lstRows.Count && lstRows[iNextRow][0] == resp.RespondentID && lstRows[iNextRow][1] == strTask)
				{
					if (lstRows[iNextRow].Length < 4 || (concepts.Count > 0 && lstRows[iNextRow].Length != concepts[0].Length))
						throw new Exception(string.Format("Respondent {0}, task {1} has a row with the wrong number of columns.", resp.RespondentID, strTask));
					concepts.Add(lstRows[iNextRow++]);
				}

				int iAttributes = concepts[0].Length - 3;
				ChoiceTask task = new ChoiceTask();
				task.Concepts = new double[concepts.Count, iAttributes];
				task.Responses = new double[concepts.Count];
				for (int c = 0; c < concepts.Count; c++)
				{
					for (int a = 0; a < iAttributes; a++)
						task[c, a] = CSVText.ToDouble(concepts[c][a + 2], locale);
					task.Responses[c] = CSVText.ToDouble(concepts[c][iAttributes + 2], locale);
				}
				resp.AddTask(task);
			}
			return true;
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Whole levels of 0 or more are level numbers, and the largest is the level count; any other
		/// value makes the attribute user-specified. Labels come from the header, or are null.
		/// </summary>
		public static void BuildAttributeTable(string strFile, CultureInfo locale, ref int[] aiNumLevels, ref AttributeCodingMethod[] aenumCodings, ref string[] astrLabels)
		{
			using (CSVChoiceFile csv = OpenFile(strFile, locale))
			{
				astrLabels = csv.astrHeader == null ? null : csv.astrHeader.Skip(2).Take(csv.astrHeader.Length - 3).ToArray();
				aiNumLevels = null;
				aenumCodings = null;

				CBCRespondent resp;
				while (csv.ReadNextRespondent(out resp))
				{
					foreach (ChoiceTask task in resp.Tasks)
					{
						if (aiNumLevels == null)
						{
							aiNumLevels = new int[task.NumAttributes];
							aenumCodings = Enumerable.Repeat(AttributeCodingMethod.PartWorth, task.NumAttributes).ToArray();
						}
						for (int c = 0; c < task.NumConcepts; c++)
						{
							for (int a = 0; a < task.NumAttributes; a++)
							{
								if (aenumCodings[a] == AttributeCodingMethod.UserSpecified)
									continue;
								if (task[c, a] >= 0 && task[c, a] % 1 == 0)
									aiNumLevels[a] = Math.Max(aiNumLevels[a], Convert.ToInt32(task[c, a]));
								else
								{
									aenumCodings[a] = AttributeCodingMethod.UserSpecified;
									aiNumLevels[a] = 0;
								}
							}
						}
					}
				}
			}
			if (aiNumLevels == null)
				throw new Exception(string.Format("The file '{0}' holds no choice tasks.", strFile));
		}

		/// <summary>
		/// One random task per task of the respondent with the most tasks, labelled Task1, Task2, ...
		/// </summary>
		public static void BuildTaskList(string strFile, CultureInfo locale, ref CBCData.ChoiceTaskListItem[] aoTaskList)
		{
			int iNumTasks = 0;
			using (CSVChoiceFile csv = OpenFile(strFile, locale))
			{
				CBCRespondent resp;
				while (csv.ReadNextRespondent(out resp))
					iNumTasks = Math.Max(iNumTasks, resp.NumTasks);
			}
			aoTaskList = new CBCData.ChoiceTaskListItem[iNumTasks];
			for (int i = 0; i < iNumTasks; i++)
				aoTaskList[i] = new CBCData.ChoiceTaskListItem(string.Format("Task{0}", i + 1), ChoiceTaskType.Random, true);
		}
	}
}
