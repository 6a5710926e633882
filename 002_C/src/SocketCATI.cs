/*
 * Socket kinds: Unknown is zero, then Native and Invade.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SocketCATI
	{
		Unknown = 0,
		Native = 1,
		Invade = 2,
	};
}
