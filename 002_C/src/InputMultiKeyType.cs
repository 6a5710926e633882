/*
 * Two multi-key kinds; Single, zero, is the default value.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputMultiKeyType
	{
		Single = 0,
		UsedMultiPrefix = 1,
	};
}
