/*
 * Numbers the input modes in use; the default, zero, is Close.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputModeInUse
	{
		Close = 0,
		Test = 1,
		Input = 2,
		Update = 3,
		Verify = 4,
		Options = 5,
	};
}
