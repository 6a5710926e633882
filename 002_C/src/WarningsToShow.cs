/*
 * Warning display states; NoneHere is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum WarningsToShow
	{
		NoneHere = 0,
		NotAsked = 1,
		Show = 2,
		NoShow = 3,
	};
}
