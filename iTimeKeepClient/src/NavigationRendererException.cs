/*
 * Exception that stores a page name and a wrapped exception, passing neither to the base
 * Exception.
 */
using System;

namespace iTimeKeep.Client
{
	public class NavigationRendererException : Exception
	{
		public string PageName { get; set; }
		public Exception BaseException { get; set; }

		public NavigationRendererException(string pageName, Exception ex)
		{
			PageName = pageName;
			BaseException = ex;
		}
	}
}
