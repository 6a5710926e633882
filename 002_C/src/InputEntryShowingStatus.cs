/*
 * Numbers entry showing states; the default, zero, is Unknown.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputEntryShowingStatus
	{
		Unknown = 0,
		OK = 1,
		Faulty = 2,
	};
}
