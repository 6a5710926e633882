/*
 * Sample states; Live is zero, so new values start as Live.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SampleStatus
	{
		Live = 0,
		Contacted = 1,
		Dead = 2,
	};
}
