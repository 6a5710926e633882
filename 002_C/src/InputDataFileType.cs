/*
 * Numbers input file kinds; ASC, UNI and CSV reuse values 1 to 3.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputDataFileType
	{
		Unknown = 0,
		MBCS_ASC = 1,
		UTF8_UNI = 2,
		UTF8_CSV = 3,
		ASC = 1,
		UNI = 2,
		CSV = 3,
		Binary = 4,
		Spreadsheet = 5,
		Reflect = 6,
	};
}
