/*
 * Short-backed header codes 1001, 2001 and 3001, with Dead as zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum MRDATAIntroMains : short
	{
		Dead = 0,
		FileHeader = 1001,
		BlockHeader = 2001,
		RawData = 3001,
	};
}
