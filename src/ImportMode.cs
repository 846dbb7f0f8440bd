/*
 * Internal enum naming two import modes, PDA and Remote.
 */
namespace DalleRex.MobileDevice
{
	internal enum ImportMode
	{
		PDA,
		Remote,
	}
}
