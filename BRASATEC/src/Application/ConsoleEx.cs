namespace BRASATEC.Application.Console
{
	/// <summary>
	/// Writes at a place on the console, to update a progress line in place. When the output is
	/// not a terminal with a size, the text is written as a line of its own.
	/// </summary>
	public static class ConsoleEx
	{
		static bool IsPositionable
		{
			get { return !System.Console.IsOutputRedirected && System.Console.WindowWidth > 0; }
		}

		public static void GetCursorPosition(out int iLeft, out int iTop)
		{
			iLeft = IsPositionable ? System.Console.CursorLeft : 0;
			iTop = IsPositionable ? System.Console.CursorTop : 0;
		}

		public static void Write(int iLeft, int iTop, string str)
		{
			if (IsPositionable)
			{
				System.Console.SetCursorPosition(iLeft, iTop);
				System.Console.Write(str);
			}
			else
			{
				System.Console.WriteLine(str.TrimEnd());
			}
		}
	}
}
