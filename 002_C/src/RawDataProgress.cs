namespace VeldaTro.Britenix.Portable.Library
{
	/// <summary>
	/// Raw data progress as short steps 0 to 7, NoData first.
	/// </summary>
	public enum RawDataProgress : short
	{
		NoData = 0,
		Preparing = 1,
		CheckingType = 2,
		ScanningFile = 3,
		SortingLines = 4,
		Collating = 5,
		Partial = 6,
		Ready = 7,
	};
}
