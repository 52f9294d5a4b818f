/*
 * Declares the progress and cancel contract that the choice data summary reports through, and the
 * settings whose culture CBCData uses to parse CSV files.
 */
using System.Globalization;

namespace BRASATEC.Application
{
	public interface IProgressMeter
	{
		void EnableVisualProgress(bool bEnable);
		bool EnableCancel(bool bEnable);
		void SetParameters(int iMin, int iMax);
		void SetParameters(int iMin, int iMax, int iStep);
		void SetPosition(int iPosition);
		void SetPosition(int iPosition, string strMessage);
		void IncrementPosition();
		void IncrementPosition(string strMessage);
		void Begin();
		void End();
		bool CheckForCancel();
	}

	public interface IApplicationSettings
	{
		CultureInfo CurrentCulture { get; }
	}
}
