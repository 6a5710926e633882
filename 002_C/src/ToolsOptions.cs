/*
 * Tools option keys; Unknown is zero, then two named options.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum ToolsOptions
	{
		Unknown = 0,
		ProjectFolder = 1,
		RecentProjectFile = 2,
	};
}
