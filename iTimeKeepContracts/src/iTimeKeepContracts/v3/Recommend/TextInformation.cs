/*
 * Text snapshot with a caret position; every construction stamps a new ChangeId that only this
 * class can set.
 */
using System;

namespace iTimeKeepContracts.v3.Recommend
{
    public class TextInformation
    {
        public TextInformation(string text, int caretPosition)
        {
            Text = text;
            CaretPosition = caretPosition;
            ChangeId = Guid.NewGuid();
        }

        public Guid ChangeId { get; private set; }
        public string Text { get; set; }
        public int CaretPosition { get; set; }
    }
}
