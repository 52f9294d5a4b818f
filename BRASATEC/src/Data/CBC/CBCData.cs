/*
 * Keeps the project's choice-data settings (file type, data or design file, response file,
 * response and none types, and the task list) and reads respondents through them. OpenDataFile
 * picks a reader by file type and holds it in reader. ReadNextRespondent draws from that reader
 * until it returns false, and CloseDataFile releases it, so every read must come between an open
 * and a close. Each edit marks the section dirty when something changes, and QueryErrors checks
 * the files and the task list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data.CBC
{
	/// <summary>
	/// The reading calls go in order: OpenDataFile, then ReadNextRespondent until it returns false,
	/// then CloseDataFile.
	/// </summary>
	public interface ICBCData
	{
		string GetDataFile();
		bool SetDataFile(string strDataFile);
		string GetDataFileString();
		string GetChoiceDataSummary(IProgressMeter progress);

		void OpenDataFile();
		bool ReadNextRespondent(out CBCRespondent resp);
		void CloseDataFile();

		ChoiceTaskNoneOption GetNoneOption();
		ChoiceTaskResponseType GetResponseType();
		bool IsConstantSumData();
	}

	/// <summary>
	/// Task indexes are 0-based positions in the task list, and an index out of range throws from
	/// the list. Each setter returns the section's dirty state, not whether this one call changed
	/// anything.
	/// </summary>
	public interface IChoiceTaskListInfo
	{
		int GetTaskCount();
		string GetTaskLabel(int iTask);
		bool SetTaskLabel(int iTask, string strLabel);
		ChoiceTaskType GetTaskType(int iTask);
		bool SetTaskType(int iTask, ChoiceTaskType type);
		bool GetIncludeTask(int iTask);
		bool SetIncludeTask(int iTask, bool bInclude);
		bool AddTask(string strLabel, ChoiceTaskType type, bool bInclude);
		bool RemoveTask(int iTask);
		bool BuildTaskListFromDataFile();
	}

	/// <summary>
	/// The project's choice data: which files hold it, how they are read, and the task list. For
	/// dual CSV data the design file is the DataFile and the responses are in RespondentFile.
	/// </summary>
	public class CBCData : DirtyEventSource, ICBCData, IChoiceTaskListInfo, ISupportErrorQueries
	{
		public class ChoiceTaskListItem
		{
			/// <summary>
			/// The parameterless constructor lets XmlSerializer create items when a project's task
			/// list is read back.
			/// </summary>
			public ChoiceTaskListItem()
			{
			}

			public ChoiceTaskListItem(string strLabel, ChoiceTaskType type, bool bInclude)
			{
				TaskLabel = strLabel;
				TaskType = type;
				IncludeTask = bInclude;
			}

			public string TaskLabel { get; set; }
			public ChoiceTaskType TaskType { get; set; }
			public bool IncludeTask { get; set; }
		}

		/// <summary>
		/// Position i in this list describes the i-th task, and every method taking iTask uses
		/// these positions.
		/// </summary>
		private List<ChoiceTaskListItem> lstTasks = new List<ChoiceTaskListItem>();
		/// <summary>
		/// Null whenever no file is open. OpenDataFile sets it, and CloseDataFile closes it and
		/// sets it back to null.
		/// </summary>
		private ICBCDataFile reader;

		public CBCDataFileTypes DataFileType { get; set; }
		public string DataFile { get; set; }
		public string RespondentFile { get; set; }
		public ChoiceTaskResponseType ResponseType { get; set; }
		public ChoiceTaskNoneOption NoneType { get; set; }
		/// <summary>
		/// The getter hands out a new array, so replacing its elements leaves the list unchanged,
		/// although the items themselves are shared. A null assignment becomes an empty list.
		/// Assigning does not mark the section dirty.
		/// </summary>
		public ChoiceTaskListItem[] TaskInfoList { get { return lstTasks.ToArray(); } set { lstTasks = new List<ChoiceTaskListItem>(value ?? new ChoiceTaskListItem[0]); } }

		[XmlIgnore]
		public IApplicationSettings ApplicationSettings { get; set; }

		/// <summary>
		/// ApplicationSettings is not serialized, so after a project is read it is null until set,
		/// and the current thread's culture is used instead.
		/// </summary>
		private CultureInfo Locale
		{
			get { return ApplicationSettings != null ? ApplicationSettings.CurrentCulture : CultureInfo.CurrentCulture; }
		}

		public CBCDataFileTypes GetFileType()
		{
			return DataFileType;
		}

		public void SetFileType(CBCDataFileTypes type)
		{
			if (type != DataFileType) { DataFileType = type; SetDirty(); }
		}

		public string GetDataFile()
		{
			return DataFile;
		}

		public bool SetDataFile(string strDataFile)
		{
			// Marks dirty only on a real change. The return can still be true when nothing changed
			// here, because of an earlier unsaved edit.
			if (strDataFile != DataFile) { DataFile = strDataFile; SetDirty(); }
			return IsDirty;
		}

		public string GetDataFileString()
		{
			if (DataFileType == CBCDataFileTypes.DualCSV)
				return string.Format("Design file: {0}\nResponse file: {1}", DataFile, RespondentFile);
			return string.Format("Data file: {0}", DataFile);
		}

		public string GetChoiceDataSummary(IProgressMeter progress)
		{
			// Only Legacy files produce a summary. The using block disposes the reader even if
			// GetSummary throws.
			if (DataFileType != CBCDataFileTypes.Legacy)
				return string.Format("Analysis of '{0}'\r\nA summary is available for .cho and .chs data files only.\r\n", DataFile);
			using (LegacyChoiceFileReader file = LegacyChoiceFileReader.OpenFile(DataFile))
				return file.GetSummary(progress);
		}

		#region Reading

		public void OpenDataFile()
		{
			// Closing first keeps a repeated open from leaving the previous reader open. A file
			// type matching no case leaves reader null, so ReadNextRespondent then throws.
			CloseDataFile();
			switch (DataFileType)
			{
				case CBCDataFileTypes.Legacy: reader = LegacyChoiceFileReader.OpenFile(DataFile); break;
				case CBCDataFileTypes.SingleCSV: reader = CSVChoiceFile.OpenFile(DataFile, Locale); break;
				case CBCDataFileTypes.DualCSV: reader = DualCSVChoiceFile.OpenFile(DataFile, RespondentFile, ResponseType, NoneType, Locale); break;
			}
		}

		public bool ReadNextRespondent(out CBCRespondent resp)
		{
			if (reader == null) throw new Exception("The data file has not been opened.");
			return reader.ReadNextRespondent(out resp);
		}

		public void CloseDataFile()
		{
			if (reader != null)
			{
				reader.Close();
				reader = null;
			}
		}

		public ChoiceTaskNoneOption GetNoneOption()
		{
			// Legacy data reports the option found in the file. DualCSV data with PerConcept
			// responses and a none option in the design reports Present. Every other case returns
			// the stored NoneType; for example, DualCSV with PerTask responses always returns
			// NoneType.
			switch (DataFileType)
			{
				case CBCDataFileTypes.Legacy:
					return LegacyChoiceFileReader.GetQuickNoneOption(DataFile);
				case CBCDataFileTypes.DualCSV:
					if (ResponseType == ChoiceTaskResponseType.PerConcept && DualCSVChoiceFile.DesignHasNoneOption(DataFile, Locale))
						return ChoiceTaskNoneOption.Present;
					break;
			}
			return NoneType;
		}

		public ChoiceTaskResponseType GetResponseType()
		{
			if (DataFileType == CBCDataFileTypes.Legacy)
				return LegacyChoiceFileReader.GetResponseType(DataFile ?? string.Empty);
			return ResponseType;
		}

		public bool IsConstantSumData()
		{
			// For Legacy data the answer comes from the file itself, not from the stored
			// ResponseType.
			return GetResponseType() == ChoiceTaskResponseType.PerConcept;
		}

		#endregion

		#region Task list

		public int GetTaskCount() { return lstTasks.Count; }
		public int GetIncludedTaskCount() { return lstTasks.Count(t => t.IncludeTask); }
		public string GetTaskLabel(int iTask) { return lstTasks[iTask].TaskLabel; }
		public ChoiceTaskType GetTaskType(int iTask) { return lstTasks[iTask].TaskType; }
		public bool GetIncludeTask(int iTask) { return lstTasks[iTask].IncludeTask; }

		public bool SetTaskLabel(int iTask, string strLabel)
		{
			// The label is trimmed both for the comparison and for storage, so setting " A " on a
			// task labelled "A" changes nothing.
			if (strLabel.Trim() != lstTasks[iTask].TaskLabel) { lstTasks[iTask].TaskLabel = strLabel.Trim(); SetDirty(); }
			return IsDirty;
		}

		public bool SetTaskType(int iTask, ChoiceTaskType type)
		{
			if (type != lstTasks[iTask].TaskType) { lstTasks[iTask].TaskType = type; SetDirty(); }
			return IsDirty;
		}

		public bool SetIncludeTask(int iTask, bool bInclude)
		{
			if (bInclude != lstTasks[iTask].IncludeTask) { lstTasks[iTask].IncludeTask = bInclude; SetDirty(); }
			return IsDirty;
		}

		public bool AddTask(string strLabel, ChoiceTaskType type, bool bInclude)
		{
			lstTasks.Add(new ChoiceTaskListItem(strLabel, type, bInclude));
			SetDirty();
			return IsDirty;
		}

		public bool RemoveTask(int iTask)
		{
			lstTasks.RemoveAt(iTask);
			SetDirty();
			return IsDirty;
		}

		/// <summary>
		/// Replaces the task list with one random, included task per task found in the data file.
		/// </summary>
		public bool BuildTaskListFromDataFile()
		{
			// If the file type matches no case, tasks stays null and the TaskInfoList setter turns
			// it into an empty list. The section is marked dirty either way.
			ChoiceTaskListItem[] tasks = null;
			switch (DataFileType)
			{
				case CBCDataFileTypes.Legacy: LegacyChoiceFileReader.BuildTaskList(DataFile, ref tasks); break;
				case CBCDataFileTypes.SingleCSV: CSVChoiceFile.BuildTaskList(DataFile, Locale, ref tasks); break;
				case CBCDataFileTypes.DualCSV: DualCSVChoiceFile.BuildTaskList(DataFile, Locale, ref tasks); break;
			}
			TaskInfoList = tasks;
			SetDirty();
			return IsDirty;
		}

		#endregion

		public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
		{
			ErrorQueryList lstErrors = new ErrorQueryList();
			// The Legacy format check runs only when the file exists, so a missing file gives one
			// error, not two.
			if (string.IsNullOrEmpty(DataFile) || !File.Exists(DataFile))
				lstErrors.Add("Error: The data file '{0}' could not be found.", DataFile);
			else if (DataFileType == CBCDataFileTypes.Legacy && !LegacyChoiceFileReader.IsValidChoiceFile(DataFile))
				lstErrors.Add("Error: The data file '{0}' is not a .cho or .chs file.", DataFile);
			// Only DualCSV data needs the response file.
			if (DataFileType == CBCDataFileTypes.DualCSV && (string.IsNullOrEmpty(RespondentFile) || !File.Exists(RespondentFile)))
				lstErrors.Add("Error: The response file '{0}' could not be found.", RespondentFile);

			// An empty task list and a list with every task excluded are each reported; the second
			// check runs only when the list has tasks.
			if (lstTasks.Count == 0)
				lstErrors.Add("Error: There are no choice tasks in the task list.");
			else if (GetIncludedTaskCount() == 0)
				lstErrors.Add("Error: Every choice task is excluded from estimation.");
			return lstErrors;
		}
	}
}
