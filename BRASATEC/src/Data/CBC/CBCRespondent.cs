using System.Collections.Generic;
using System.Xml.Serialization;

namespace BRASATEC.Data.CBC
{
	/// <summary>
	/// In a .cho file the codes are 0, 1 and 2.
	/// </summary>
	public enum ChoiceTaskNoneOption
	{
		NotPresent,
		Present,
		DualResponse
	}

	/// <summary>
	/// PerTask: one pick per task (.cho). PerConcept: one amount per concept (constant sum, .chs).
	/// </summary>
	public enum ChoiceTaskResponseType
	{
		PerTask,
		PerConcept
	}

	/// <summary>
	/// Random tasks vary by respondent; holdout tasks are fixed. Version 4 projects name the random
	/// kind Standard, and that name is kept in the project file.
	/// </summary>
	public enum ChoiceTaskType
	{
		[XmlEnum("Standard")]
		Random,
		Holdout
	}

	public enum DualNoneResponse
	{
		Missing,
		WouldBuy,
		WouldNotBuy
	}

	/// <summary>
	/// Legacy is a .cho or .chs file, SingleCSV one CSV file, DualCSV a design and a response file.
	/// </summary>
	public enum CBCDataFileTypes
	{
		[XmlEnum("LegacyChoice")]
		Legacy,
		SingleCSV,
		DualCSV
	}

	public interface ICBCDataFile
	{
		void Close();
		void SeekToBegin();
		bool ReadNextRespondent(out CBCRespondent resp);
	}

	/// <summary>
	/// One choice task: a row of attribute levels per concept and one response per concept. A none
	/// alternative that is present has its own row of zeros at the end.
	/// </summary>
	public class ChoiceTask
	{
		public double[,] Concepts { get; set; }
		/// <summary>
		/// 1 marks the pick in single-choice data; in constant-sum data each entry is an amount.
		/// </summary>
		public double[] Responses { get; set; }
		public ChoiceTaskNoneOption NoneOption { get; set; }
		public DualNoneResponse DualResponseChoice { get; set; }
		public int ResponseTime { get; set; }
		public int DualResponseTime { get; set; }

		public double this[int iConcept, int iAttribute]
		{
			get { return Concepts[iConcept, iAttribute]; }
			set { Concepts[iConcept, iAttribute] = value; }
		}

		public int NumConcepts { get { return Concepts.GetLength(0); } }
		public int NumAttributes { get { return Concepts.GetLength(1); } }
	}

	public class CBCRespondent
	{
		private List<ChoiceTask> lstTasks = new List<ChoiceTask>();

		public string RespondentID { get; set; }
		public double[] Demographics { get; set; }

		public int NumDemographics { get { return Demographics == null ? 0 : Demographics.Length; } }
		public int NumTasks { get { return lstTasks.Count; } }
		public IList<ChoiceTask> Tasks { get { return lstTasks; } }

		/// <summary>
		/// The readers set the none option on each task; the respondent's is that of its first task.
		/// </summary>
		public ChoiceTaskNoneOption NoneOption
		{
			get { return lstTasks.Count > 0 ? lstTasks[0].NoneOption : ChoiceTaskNoneOption.NotPresent; }
		}

		public void AddTask(ChoiceTask task)
		{
			lstTasks.Add(task);
		}
	}
}
