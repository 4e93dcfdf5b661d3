/*
 * Message whose only data is the keyboard action to report.
 */
using System;

namespace iTimeKeep.Client
{
    public class KeyboardMessage
    {
        public KeyboardMessageAction Action
        {
            get;
            set;
        }
    }
}
