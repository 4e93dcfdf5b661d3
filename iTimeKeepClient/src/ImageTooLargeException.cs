/*
 * Exception with no data or custom message, so only its type says what failed.
 */
using System;

namespace iTimeKeep.Client
{
	public class ImageTooLargeException : Exception
	{
		public ImageTooLargeException()
		{
		}
	}
}
