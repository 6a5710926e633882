/*
 * Raw line orderings as a short; Position is zero and default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum RawLinePositionOrders : short
	{
		Position = 0,
		Serial = 1,
		SerialAndCard = 2,
	};
}
