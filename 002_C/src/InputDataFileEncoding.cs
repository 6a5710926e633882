/*
 * Numbers input text encodings; Unknown, zero, is the default value.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputDataFileEncoding
	{
		Unknown = 0,
		Locale = 1,
		UTF7 = 2,
		UTF8 = 3,
		UTF8BOM = 4,
		UTF16 = 5,
		UTF16BE = 6,
		UTF32 = 7,
		UTF32BE = 8,
	};
}
