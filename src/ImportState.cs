/*
 * Internal enum naming three import states: Idle, Progress and Hidden.
 */
using System;

namespace DalleRex.MobileDevice
{
	internal enum ImportState
	{
		Idle,
		Progress,
		Hidden,
	}
}
