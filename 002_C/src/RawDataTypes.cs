/*
 * Raw data kinds held in a short; Unknown is zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum RawDataTypes : short
	{
		Unknown = 0,
		MRDATA = 1,
		ASC = 2,
		UNI = 3,
		CBA = 4,
		CBE = 5,
		CSI = 6,
	};
}
