/*
 * Verify choices: GoBack is zero and default, then Original, New.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputVerifyReturn
	{
		GoBack = 0,
		Original = 1,
		New = 2,
	};
}
