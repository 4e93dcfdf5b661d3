/*
 * Exception with a fixed message about a rooted device.
 */
using System;

namespace iTimeKeep.Client
{
	public class RootUserException : Exception
	{
		public RootUserException() : base("User have a root device closing")
		{
		}
	}
}
