namespace BRASATEC.Data.CBC
{
	using System;
	using System.IO;
	using System.Text;
	using System.Globalization;

	/// <summary>
	/// Provides a convenient way to write data to a .cho or .chs file as if it were a stream.
	/// </summary>
	public class LegacyChoiceFileWriter : IDisposable
	{
		private StreamWriter writer;
		/// <summary>
		/// Fixed US-English culture so numbers are always written with a period decimal separator,
		/// whatever the machine's regional settings.
		/// </summary>
		private CultureInfo locale = CultureInfo.CreateSpecificCulture("en-US");
		private bool bConstantSum;
		private int iNumAttributes;
		private ChoiceTaskNoneOption enumNone;

        public static readonly string FileFilter = "Choice Data (*.cho;*.chs)|*.cho;*.chs";
        public static readonly string ChoFileFilter = "Choice Data (*.cho)|*.cho";
		public static readonly string ChoFileExtension = ".cho";
		public static readonly string ChsFileExtension = ".chs";

		private LegacyChoiceFileWriter()
		{
		}

		/// <summary>
		/// Creates a new file to write to.
		/// </summary>
		/// <param name="strFile">The file to write to.</param>
		/// <returns>A LegacyChoiceFileWriter ready to begin writing to the file</returns>
		public static LegacyChoiceFileWriter Create(string strFile)
		{
			LegacyChoiceFileWriter resw = new LegacyChoiceFileWriter();
			resw.writer = new StreamWriter(strFile, false, Encoding.ASCII);
			// The extension alone picks the format: a case-insensitive ".chs" ending selects
			// allocation (constant-sum) output, anything else single-choice.
			resw.bConstantSum = strFile.EndsWith(ChsFileExtension, true, null);
			return resw;
		}

		/// <summary>
		/// Adds a respondent's choice task data to the file.
		/// </summary>
		/// <param name="resp">The respondent's data to add.</param>
		public void AddRespondent(CBCRespondent resp)
		{
			bool first = false;
			
			if (resp.NumTasks > 0)
			{
				// Zero means no respondent with tasks has been written yet, so the first such
				// respondent fixes the attribute count for the whole file.
				if (iNumAttributes == 0)
				{
					iNumAttributes = resp.Tasks[0].NumAttributes;
					first = true;
				}
				else
				{
					if (resp.Tasks[0].NumAttributes != iNumAttributes)
					{
						throw new Exception(String.Format("The number of attributes {0} for respondent {1} does not match the previous respondents.", resp.Tasks[0].NumAttributes, resp.RespondentID));
					}
				}
			}

			// Flag written in each respondent header: 0 for no none, 1 for a none concept, 2 for
			// dual-response none.
			int iNoneFlag = 0;
			switch (resp.NoneOption)
			{
				case ChoiceTaskNoneOption.Present:
					iNoneFlag = 1;
					break;

				case ChoiceTaskNoneOption.DualResponse:
					if (this.bConstantSum)
					{
						throw new Exception("A .chs file is not compatible with dual-response none.");
					}
					iNoneFlag = 2;
					break;
			}

			// The none option is fixed only by the respondent that fixed the attribute count; a
			// respondent with no tasks is not checked against it unless a count was already set.
			if (first)
			{
				enumNone = resp.NoneOption;
			}
			else
			{
				if (this.enumNone != resp.NoneOption)
				{
					throw new Exception(String.Format("The none option for respondent {0} does not match the previous respondents.", resp.RespondentID));
				}
			}
			
			// Header order is ID, demographic count, attribute count, task count, none flag; the
			// attribute count is the file-wide value, not this respondent's.
			writer.WriteLine("{0} {1} {2} {3} {4}", resp.RespondentID, resp.NumDemographics, this.iNumAttributes, resp.NumTasks, iNoneFlag);
			if (resp.NumDemographics > 0)
			{
				for (int d = 0; d < resp.NumDemographics; d++) {
					writer.Write("{0} ", resp.Demographics[d].ToString(locale));
				}
				writer.WriteLine();
			}

			if (this.bConstantSum)
			{
				for (int i = 0; i < resp.NumTasks; i++)
				{
					// Allocation form: each concept line carries its levels followed by that
					// concept's allocated amount.
					writer.WriteLine("{0}", resp.Tasks[i].NumConcepts);
					for (int j = 0; j < resp.Tasks[i].NumConcepts; j++) {
						for (int k = 0; k < resp.Tasks[i].NumAttributes; k++) {
							writer.Write("{0} ", resp.Tasks[i][j, k].ToString(locale));
						}
						writer.WriteLine("{0}", resp.Tasks[i].Responses[j].ToString(locale));
					}
				}
			}
			else
			{
				for (int i = 0; i < resp.NumTasks; i++)
				{
					//Count real concepts
					var size = resp.Tasks[i].NumConcepts;
					if (resp.NoneOption == ChoiceTaskNoneOption.Present) size--;
					//Simulated concepts always get a frequency of one
					writer.WriteLine("{0} 1", size);
					for (int j = 0; j < size; j++)
					{
						for (int k = 0; k < resp.Tasks[i].NumAttributes; k++)
						{
							writer.Write("{0} ", resp.Tasks[i][j, k].ToString(locale));
						}
						writer.WriteLine();
					}
					// The chosen concept is the 1-based index of the response equal to 1, or 0 for no
					// answer, followed by the response time; the none row, not written, is size + 1.
					writer.Write("{0} {1}", resp.Tasks[i].Responses.IndexOf(d => d == 1) + 1, resp.Tasks[i].ResponseTime);
					if (resp.NoneOption == ChoiceTaskNoneOption.DualResponse)
					{
						switch (resp.Tasks[i].DualResponseChoice)
						{
							case DualNoneResponse.Missing:
								// Dual-response answers are coded 0 missing, 1 would buy, 2 would
								// not buy, each followed by its own response time.
								writer.Write(" 0 {0}", resp.Tasks[i].DualResponseTime);
								break;

							case DualNoneResponse.WouldBuy:
								writer.Write(" 1 {0}", resp.Tasks[i].DualResponseTime);
								break;

							case DualNoneResponse.WouldNotBuy:
								writer.Write(" 2 {0}", resp.Tasks[i].DualResponseTime);
								break;
						}
					}
					writer.WriteLine();
				}
			}
		}

		/// <summary>
		/// Closes the file, allowing us to access the file.
		/// </summary>
		public void Dispose()
		{
			// Safe to call more than once; the writer is cleared after the first close.
			if (this.writer != null)
			{
				this.writer.Close();
				this.writer = null;
			}
		}

	}
}
