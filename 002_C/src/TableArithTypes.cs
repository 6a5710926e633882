/*
 * Table arithmetic kinds in a short: four Control, two Value.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum TableArithTypes : short
	{
		Unknown = 0,
		ControlDivide = 1,
		ControlMinus = 2,
		ControlPlus = 3,
		ControlTimes = 4,
		ValueConstant = 5,
		ValueTable = 6,
	};
}
