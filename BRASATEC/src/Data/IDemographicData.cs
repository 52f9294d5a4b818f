/*
 * Describes a demographic data file. Its path can be read and set, and an event is declared for
 * file changes. Labels, categories and respondent IDs are exposed. GetRespondent returns one
 * respondent's values through an out array.
 */
using System;
using System.Collections.Generic;
using BRASATEC.Application;

namespace BRASATEC.Data
{
	public interface IDemographicData
	{
		event EventHandler DemographicFileChanged;

		string GetDemographicFile();
		bool SetDemographicFile(string strDemoFile);

		bool IsDemographicDataAvailable { get; }
		IEnumerable<string> DemographicLabels { get; }
		string GetDemographicLabel(int idx);

		IEnumerable<int> DemographicCategories { get; }

		IEnumerable<string> RespondentIDs { get; }

		void ReadDemographicFile(IProgressMeter progress);
		bool GetRespondent(string strRespID, out double[] adDemographics);
	}
}
