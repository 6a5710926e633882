/*
 * Numbers six checking moments; Prepare is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputWhenChecking
	{
		Prepare = 0,
		MadeBlank = 1,
		Changed = 2,
		Leaving = 3,
		Backwards = 4,
		Closing = 5,
	};
}
