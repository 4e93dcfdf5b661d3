/*
 * Exception with a fixed message saying there is no internet connection.
 */
using System;

namespace iTimeKeep.Client
{
	public class NoInternetConnectionException : Exception
	{
		public NoInternetConnectionException() : base("User don't have internet connection")
		{
		}
	}
}
