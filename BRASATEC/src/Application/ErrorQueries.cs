using System.Collections.Generic;

namespace BRASATEC.Application
{
	/// <summary>
	/// The order matters: the project window uses the numeric value as the checklist image index.
	/// </summary>
	public enum ErrorQueryType
	{
		Error,
		Warning,
		Information
	}

	public interface IErrorQueryInfo
	{
		ErrorQueryType Type { get; }
		string Text { get; }
	}

	public class ErrorQueryInfo : IErrorQueryInfo
	{
		public ErrorQueryInfo(ErrorQueryType type, string strText)
		{
			Type = type;
			Text = strText;
		}

		public ErrorQueryType Type { get; private set; }
		public string Text { get; private set; }
	}

	/// <summary>
	/// A list of errors and notes; an entry added without a type is an error.
	/// </summary>
	public class ErrorQueryList : List<IErrorQueryInfo>
	{
		public void Add(string strFormat, params object[] args)
		{
			Add(ErrorQueryType.Error, strFormat, args);
		}

		public void Add(ErrorQueryType type, string strFormat, params object[] args)
		{
			Add(new ErrorQueryInfo(type, string.Format(strFormat, args)));
		}
	}

	public interface ISupportErrorQueries
	{
		IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null);
	}
}
