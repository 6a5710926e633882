namespace VeldaTro.Britenix.Portable.Library
{
	/// <summary>
	/// Numbers eleven reasons for opening a data file, 0 to 10; Unknown, zero, is the default.
	/// </summary>
	public enum WhyOpeningDataFile
	{
		Unknown = 0,
		TripleSExport = 1,
		SPSSExportProject = 2,
		SPSSExportSingles = 3,
		SPSSExportSpread = 4,
		MultiToSingleExport = 5,
		TextToVariables = 6,
		MultiCombinations = 7,
		CodingFileExport = 8,
		ToAnother = 9,
		Combinations = 10,
	};
}
