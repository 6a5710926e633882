/*
 * Three multi-key modes; Replace is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputMultiKeyMode
	{
		Replace = 0,
		Add = 1,
		Subtract = 2,
	};
}
