/*
 * Raised when start/end calculation finds no end time and zero work hours.
 */
using System;

namespace iTimeKeep.Client.ViewModels.Model.Exceptions.StartAndEndTime
{
	public class EndTimeNotDefinedException : Exception
	{
		public EndTimeNotDefinedException() { }
	}
}
