/*
 * Package file kinds 0 to 6; Unknown is the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum PackageFileType
	{
		Unknown = 0,
		Image = 1,
		Video = 2,
		Project = 3,
		InputFileDefinition = 4,
		InputFileCheck = 5,
		InputFileOptions = 6,
	};
}
