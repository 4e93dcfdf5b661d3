/*
 * Describes a modal dialog: caption, body, kind, message type, whether it may be closed, and an
 * ordered list of buttons each bound to an async command. AddButton returns the instance so
 * buttons can be chained, and equality looks only at caption and body.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    public class ModalContent
    {
        public string Caption { get; set; }
        public string Body { get; set; }
        public ModalTypes ModalType { get; set; }
        public List<ModalAction> Actions { get; private set; }
        public MessageType MessageType { get; set; }
        public bool AllowClose { get; set; }
        
        public enum ModalTypes
        {
            Standard = 1,
            UserVerification = 2
        }

        public ModalContent()
        {
            ModalType = ModalTypes.Standard;
            Actions = new List<ModalAction>();
        }

        public override bool Equals(object obj)
        {
            if (obj.GetType() == typeof(ModalContent))
            {
                var other = (ModalContent)obj;
                // Compares hash codes built from Caption and Body, so two modals with the same
                // text are equal even when their buttons differ.
                return this.GetHashCode() == other.GetHashCode();
            }
            
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Caption.GetHashCode() ^ this.Body.GetHashCode();
        }

        public ModalContent AddButton(string label, ModalAction.ActionTypes actionType, Func<Task> execute = null)
        {
            if (execute == null) execute = NOOP;
            // A missing handler becomes NOOP so every button has a runnable command; the command
            // has no owning view model and execution tracking is off.
            this.Actions.Add(new ModalAction() { Label = label, ActionCommand = new AsyncCommand(execute, label, null) { TrackExecution = false }, ActionType = actionType });
            return this;
        }
        
        public static Task NOOP()
        {
            return Task.CompletedTask;
        }

        public class ModalAction
        {
            public string Label { get; set; }
            public AsyncCommand ActionCommand { get; set; }
            public ActionTypes ActionType { get; set; }
            
            public enum ActionTypes
            {
                Positive = 1,
                Neutral = 2,
                Negative = 3
            }

        }

    }
}
