namespace BRASATEC.Data.CBC
{
	using BRASATEC;

    /// <summary>
	/// A DTO for the import plugins.
    /// </summary>
    public class LegacyChoiceAdditionalImportFileInfo
    {
		/// <summary>
		/// The path and filename of the file. It may not exist if the designer is to continue with the next import screen.
		/// </summary>
		public string FileName { get; set; }
		/// <summary>
		/// True if the file is required. False if the file may be omitted, and the designer is to continue with the next import screen.
		/// </summary>
		public bool Required { get; set; }
		/// <summary>
		/// A value indicating whether the file was selected, for display purposes.
		/// </summary>
		public bool Selected { get; set; }
		/// <summary>
		/// Creates and initializes a LegacyChoiceAdditionalImportFileInfo
		/// </summary>
		/// <param name="strFile">The path and filename of the file</param>
		public LegacyChoiceAdditionalImportFileInfo(string strFile, bool bRequired, bool bSelected)
		{
			// The file need not exist when it is not required.
			this.FileName = strFile;
			this.Required = bRequired;
			this.Selected = bSelected;
		}
    }
}
