/*
 * Exception type with the three standard constructors, each passing straight to the base
 * Exception.
 */
using System;

namespace velterio.Exceptions
{
	public class NoInternetException : Exception
	{
		public NoInternetException() : base() { }
		public NoInternetException(string message) : base(message) { }
		public NoInternetException(string message, Exception inner) : base(message, inner) { }
	}
}
