/*
 * Numbers key handling results; zero, the default, is Ignored.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputKeyUsed
	{
		Ignored = 0,
		Used = 1,
		Completed = 2,
		Faulty = 3,
	};
}
