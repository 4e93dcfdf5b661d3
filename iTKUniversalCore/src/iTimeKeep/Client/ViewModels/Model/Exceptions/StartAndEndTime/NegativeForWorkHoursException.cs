/*
 * Raised when start/end calculation finds work hours below zero.
 */
using System;

namespace iTimeKeep.Client.ViewModels.Model.Exceptions.StartAndEndTime
{
	public class NegativeForWorkHoursException : Exception
	{
		public NegativeForWorkHoursException() { }
	}
}
