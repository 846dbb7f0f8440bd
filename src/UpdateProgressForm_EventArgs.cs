/*
 * Event arguments carrying one UpdateMode value, Increment or Close, that is fixed at
 * construction.
 */
using System;

namespace DalleRex.MobileDevice
{
	public enum UpdateMode
	{
		Increment,
		Close,
	}
	
	public class UpdateProgressForm_EventArgs : EventArgs
	{
		private UpdateMode m_Mode;
		
		public UpdateProgressForm_EventArgs(UpdateMode m)
		{
			m_Mode = m;
		}

		public UpdateMode Mode
		{ get { return m_Mode; } }
	}
}
