/*
 * Exception type for failed server calls, offering the usual three constructors that forward to
 * Exception.
 */
using System;

namespace velterio.Exceptions
{
    public class ServerCallFailedException : Exception
	{
		public ServerCallFailedException() : base() { }
		public ServerCallFailedException(string message) : base(message) { }
		public ServerCallFailedException(string message, Exception inner) : base(message, inner) { }
    }
}
