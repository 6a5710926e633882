/*
 * Logic operators stored as a short; Nothing, zero, is default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum LogicOps : short
	{
		Nothing = 0,
		Not = 1,
		And = 2,
		Or = 3,
	};
}
