namespace SelreBex
{
	/// <summary>
	/// Thrown by UnitToolBox.UnitConversion when no factor exists for the requested pair of units.
	/// </summary>
	public class UnitConversionInvalidException : Exception
	{
		public UnitConversionInvalidException() { }
		public UnitConversionInvalidException(string message) : base(message) { }
		public UnitConversionInvalidException(string message, Exception inner) : base(message, inner) { }
	}
}
