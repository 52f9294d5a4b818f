using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATEC.Application.Licensing;

namespace CBCHBWin.CBCHBCommon
{
	/// <summary>
	/// The user's registration: name lines, serial and the edition they give.
	/// </summary>
	public interface IUserID
	{
		string Line1 { get; }
		string Line2 { get; }
		string Serial { get; }
		ProductSize Size { get; }
		bool CheckUserIdInfo(string strLine1, string strLine2, string strSerial);
		bool SetUserIdInfo(string strLine1, string strLine2, string strSerial);
		bool ImportFromFile(string strFile);
	}

	/// <summary>
	/// The edition a user ID unlocks; ePS_Error when there is no valid user ID.
	/// </summary>
	public enum ProductSize
	{
		ePS_Error,
		ePS_3MB,
		ePS_4MB,
		Academic,
		Demonstration
	}

	public interface IProgressMeter : BRASATEC.Application.IProgressMeter
	{
	}

	public interface IStatus : BRASATEC.Application.IStatus
	{
	}

	/// <summary>
	/// MessageBox asks with a message box; Report shows a report the user continues from or not.
	/// </summary>
	public enum InterfaceFeedbackStyle
	{
		MessageBox,
		Report
	}

	public enum InterfaceFeedbackOptions
	{
		Ok,
		OkAbort,
		OkCancel,
		YesNo,
		YesNoCancel
	}

	public interface IInterfaceFeedback
	{
		DialogResult RequestFeedback(InterfaceFeedbackStyle enumStyle, string strText, string strCaption, InterfaceFeedbackOptions enumOptions);
	}

	/// <summary>
	/// Hands the project model's requests to a window that takes feedback requests.
	/// </summary>
	public class FeedbackRequest : BRASATEC.Application.IInterfaceRequest
	{
		private IInterfaceFeedback feedback;

		public FeedbackRequest(IInterfaceFeedback feedback)
		{
			this.feedback = feedback;
		}

		public DialogResult Request(BRASATEC.Application.InterfaceRequestStyle style, string strText, string strCaption, BRASATEC.Application.InterfaceRequestOptions options)
		{
			InterfaceFeedbackOptions enumOptions = InterfaceFeedbackOptions.Ok;
			if ((options & BRASATEC.Application.InterfaceRequestOptions.Button_YesNoCancel) != 0)
				enumOptions = InterfaceFeedbackOptions.YesNoCancel;
			else if ((options & BRASATEC.Application.InterfaceRequestOptions.Button_YesNo) != 0)
				enumOptions = InterfaceFeedbackOptions.YesNo;
			else if ((options & BRASATEC.Application.InterfaceRequestOptions.Button_OKCancel) != 0)
				enumOptions = InterfaceFeedbackOptions.OkCancel;
			else if (style == BRASATEC.Application.InterfaceRequestStyle.Decision && (options & BRASATEC.Application.InterfaceRequestOptions.Icon_Stop) != 0)
				enumOptions = InterfaceFeedbackOptions.OkAbort;
			return feedback.RequestFeedback(style == BRASATEC.Application.InterfaceRequestStyle.Decision ? InterfaceFeedbackStyle.Report : InterfaceFeedbackStyle.MessageBox,
				strText, strCaption, enumOptions);
		}
	}

	/// <summary>
	/// The licence a user ID gives: academic and demonstration editions are limited, a registered
	/// edition is full, and no valid user ID counts as a demonstration.
	/// </summary>
	public class UserIDLicense : ILicense
	{
		private IUserID userID;

		public UserIDLicense(IUserID userID)
		{
			this.userID = userID;
		}

		public LicenseTypes LicenseType
		{
			get
			{
				switch (userID.Size)
				{
					case ProductSize.ePS_3MB:
					case ProductSize.ePS_4MB: return LicenseTypes.Full;
					case ProductSize.Academic: return LicenseTypes.Academic;
					default: return LicenseTypes.Demo;
				}
			}
		}
	}

	/// <summary>
	/// Number conversions of typed text that give 0 for text that is not a number.
	/// </summary>
	public static class SafeConvert
	{
		public static int ToInt32(string str)
		{
			int i;
			return int.TryParse(str, out i) ? i : 0;
		}

		public static double ToDouble(string str)
		{
			double d;
			return double.TryParse(str, out d) ? d : 0;
		}
	}

	public static class CMessageBeep
	{
		public static void Beep()
		{
			System.Media.SystemSounds.Beep.Play();
		}
	}

	/// <summary>
	/// The files a project created from a data file imports from beside it, by extension.
	/// </summary>
	public interface IImportFileInfo
	{
		IEnumerable<string> GetRequiredExtensions();
		IEnumerable<string> GetOptionalExtensions();
	}

	public static class ImportFileInfoFactory
	{
		public static IImportFileInfo CreateImportFileInfo()
		{
			return new LegacyImportFileInfo();
		}

		/// <summary>
		/// A .cho or .chs project needs no other file; it may import an attribute file and a values
		/// file.
		/// </summary>
		private class LegacyImportFileInfo : IImportFileInfo
		{
			public IEnumerable<string> GetRequiredExtensions() { return new string[0]; }
			public IEnumerable<string> GetOptionalExtensions() { return CBCHBProject.CBCHBv3Import.ImportExtensions; }
		}
	}
}
