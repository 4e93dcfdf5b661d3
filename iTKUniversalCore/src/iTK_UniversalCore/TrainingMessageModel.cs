/*
 * Holds one training message read from flat property records named "<messageId>.<Field>".
 * GeneratePropertyNames lists the five names to request, and ReadFromPropertyValues fills the
 * model from the returned PropertyInfo list. The stored text marks line breaks with the token
 * "ITK_CRLF", which Message_TXT turns into newlines and Message_HTML into <br /> tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class TrainingMessageModel : ObservableObject
    {
        public string MessageId { get; set; }

        public string Caption { get; set; }

        private string _message = String.Empty;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                // Message_TXT and Message_HTML are computed from Message, so their change
                // notifications are raised here too.
                if (value != _message)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                    OnPropertyChanged("Message_TXT");
                    OnPropertyChanged("Message_HTML");
                }
            }
        }

        public int CurrentRepetitions { get; set; }

        public int MinimumRepetitions { get; set; }

        public bool Disabled { get; set; }

        public bool AllowHide
        {
            get
            {
                // For example, MinimumRepetitions 3 allows hiding once CurrentRepetitions reaches
                // 3; with both left at 0, hiding is allowed at once.
                if (this.CurrentRepetitions >= this.MinimumRepetitions)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public string Message_TXT
        {
            get
            {
                if (String.IsNullOrWhiteSpace(this.Message))
                {
                    return "";
                }
                return this.Message.Replace("ITK_CRLF", "\n");
            }
        }

        public string Message_HTML
        {
            get
            {
                if (String.IsNullOrWhiteSpace(this.Message))
                {
                    return "";
                }
                // The token is replaced first and then any real newlines, so both kinds of break
                // become <br />.
                return this.Message.Replace("ITK_CRLF", "<br />").Replace("\n", "<br />");
            }
        }

        public static void GeneratePropertyNames(string messageId, List<string> here)
        {
            // For messageId "M", this adds "M.Caption", "M.Message" and so on.
            here.Add(messageId + ".Caption");
            here.Add(messageId + ".Message");
            here.Add(messageId + ".MinimumRepetitions");
            here.Add(messageId + ".CurrentRepetitions");
            here.Add(messageId + ".Disabled");
        }

        public void ReadFromPropertyValues(string messageId, List<PropertyInfo> propertyValues)
        {
            this.MessageId = messageId;
            // SingleOrDefault gives null when the name is missing and throws
            // InvalidOperationException when it appears more than once.
            this.Caption = propertyValues.Where(p => p.PropertyName == messageId + ".Caption").Select(p => p.PropertyValue).SingleOrDefault();
            // Assigned through the property so that change notifications fire; a null value gives
            // empty text from Message_TXT and Message_HTML.
            this.Message = propertyValues.Where(p => p.PropertyName == messageId + ".Message").Select(p => p.PropertyValue).SingleOrDefault();
            this.MinimumRepetitions = iTimeKeep.Client.iTimeKeepUtils.IntegerFromGlobalString(propertyValues.Where(p => p.PropertyName == messageId + ".MinimumRepetitions").Select(p => p.PropertyValue).SingleOrDefault(), 0, true);
            this.CurrentRepetitions = iTimeKeep.Client.iTimeKeepUtils.IntegerFromGlobalString(propertyValues.Where(p => p.PropertyName == messageId + ".CurrentRepetitions").Select(p => p.PropertyValue).SingleOrDefault(), 0, true);
            this.Disabled = iTimeKeep.Client.iTimeKeepUtils.BooleanFromGlobalString(propertyValues.Where(p => p.PropertyName == messageId + ".Disabled").Select(p => p.PropertyValue).SingleOrDefault(), false);
        }
    }
}
