/*
 * Exception for a failed calculation, with only the three standard Exception constructors.
 */
namespace SelreBex
{
	public class CalculationException : Exception
	{
		public CalculationException() { }
		public CalculationException(string message) : base(message) { }
		public CalculationException(string message, Exception inner) : base(message, inner) { }
	}
}
