namespace MsdReaderWriter
{
	public enum UseCodes : short
	{
		ElectronicData = 1,
	};
}
