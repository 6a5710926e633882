/*
 * Short sub-codes 101 and 102 for raw lines; Dead is zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum RawDataIntroSubs : short
	{
		Dead = 0,
		RawLineUnicode = 101,
		RawLineBinary = 102,
	};
}
