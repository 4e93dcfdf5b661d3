/*
 * Exception that only passes its message on to the base Exception.
 */
using System;

namespace iTimeKeep.Client
{
	public class SslPinningException : Exception
	{
		public SslPinningException(string message) : base(message)
		{

		}
	}
}
