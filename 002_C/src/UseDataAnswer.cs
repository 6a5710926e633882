/*
 * Data use answers 0 to 2; DoNotUse is zero and default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum UseDataAnswer
	{
		DoNotUse = 0,
		YesUse = 1,
		ReloadWhole = 2,
	};
}
