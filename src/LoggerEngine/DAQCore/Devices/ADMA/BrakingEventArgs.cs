/*
 * Carries the braking event that fired and an optional braking result, which is null when the
 * raiser omits it.
 */
namespace LoggerEngine.DAQCore.Devices.ADMA
{
	using System;

	public class BrakingEventArgs : EventArgs
	{
		#region Properties, Indexers
		public BrakeEvent BrakeEvent { get; }
		public BrakingResult BrakingResult { get; }
		#endregion Properties, Indexers

		#region ctor, dtor
		public BrakingEventArgs(BrakeEvent brakeEvent, BrakingResult result = default)
		{
			BrakeEvent = brakeEvent;
			BrakingResult = result;
		}
		#endregion ctor, dtor
	}
}
