using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BRASATEC.Application
{
	public interface IProject
	{
		string GetProjectFileName();
		string GetProjectPath();
		string GetNotes();
		bool SetNotes(string strNotes);
		DialogResult Save(IInterfaceRequest request = null);
		bool SaveAs(string strNewProjectFile);
		bool GetDirtyStatus();
		string UILocation { get; set; }
	}

	/// <summary>
	/// Progress with a message line, as shown in a status bar.
	/// </summary>
	public interface IStatus : IProgressMeter
	{
		void SetDefaultMessage(string strMessage);
		void SetMessage(string strMessage);
		void RestoreDefaultMessage();
	}

	/// <summary>
	/// OK shows a message, Decision a report the user may continue from or cancel.
	/// </summary>
	public enum InterfaceRequestStyle
	{
		OK,
		Decision
	}

	[Flags]
	public enum InterfaceRequestOptions
	{
		None = 0,
		Button_OKCancel = 1,
		Button_YesNo = 2,
		Button_YesNoCancel = 4,
		Icon_Stop = 8,
		Icon_Information = 16,
		Icon_Warning = 32
	}

	/// <summary>
	/// Asks the user: the model hands its messages and questions to the program through this.
	/// </summary>
	public interface IInterfaceRequest
	{
		DialogResult Request(InterfaceRequestStyle style, string strText, string strCaption, InterfaceRequestOptions options);
	}

	/// <summary>
	/// The optional output files, by name, in the order the estimation engine reads them.
	/// </summary>
	public interface IOptionalFiles
	{
		IDictionary<string, bool> FileOptions { get; }
		bool GetFileOption(string strName);
	}

	public enum MemoryManagementScheme
	{
		Automatic,
		Manual
	}

	public interface IMemoryManagement
	{
		MemoryManagementScheme MemoryScheme { get; }
		/// <summary>
		/// The names of the sizes a manual scheme sets, in the order the engine reads them.
		/// </summary>
		IEnumerable<string> ManualSizeList { get; }
		IEnumerable<int> GetManualSizes(IEnumerable<string> names);
	}
}

namespace BRASATEC.Application.Licensing
{
	/// <summary>
	/// The client side of a module's unlock handshake: it asks for keys and takes the answers.
	/// </summary>
	public interface IRequireUnlock
	{
		void RequestUnlockA(ref int[] key);
		bool ReturnUnlockA(bool bUnlocked, int[] key);
		void RequestUnlockB(ref int[] key);
		void ReturnUnlockB(bool bUnlocked);
	}

	public enum LicenseTypes
	{
		Full,
		Academic,
		Demo
	}

	public interface ILicense
	{
		LicenseTypes LicenseType { get; }
	}
}
