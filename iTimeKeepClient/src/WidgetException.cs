/*
 * Exception that adds a Title alongside the message it passes to the base Exception.
 */
using System;

namespace iTimeKeep.Client
{
    public class WidgetException : Exception
    {
        public string Title { get; set; }

        public WidgetException(string title, string message) : base(message)
        {
            Title = title;
        }
    }
}
