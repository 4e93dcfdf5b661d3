/*
 * Builds ModalContent instances for common dialogs: one OK button, Yes/No, any two labelled
 * buttons, and user-verification variants that build a standard dialog and then switch its type.
 * PopupIfError turns a GenericError into an error popup shown through the view manager, or simply
 * runs the continuation when there is no error. Buttons are added positive first, then negative,
 * so Actions order is stable for whatever renders them.
 */
using iTimeKeep.Client;
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public static class ModalFactory
    {
        /// <summary>
        /// The continuation becomes the OK button's command, so it runs only when that button's
        /// command executes; null becomes a no-op.
        /// </summary>
        public static ModalContent Ok(string caption, string body, Func<Task> continueWith = null, MessageType messageType = MessageType.Message)
        {
            var returnValue = new ModalContent() { Caption = caption, Body = body, ModalType = ModalContent.ModalTypes.Standard, MessageType = messageType };
            returnValue.AddButton("OK", ModalContent.ModalAction.ActionTypes.Positive, continueWith);
            return returnValue;
        }

        public static ModalContent YesNo(string caption, string body, Func<Task> executeIfYes = null, Func<Task> executeIfNo = null, MessageType messageType = MessageType.Message)
        {
            return TwoButtons(caption, body, "Yes", "No", executeIfYes, executeIfNo, messageType);
        }

        /// <summary>
        /// AllowClose defaults to false here, and YesNo never passes it, so Yes/No dialogs always
        /// have AllowClose false.
        /// </summary>
        public static ModalContent TwoButtons(string caption, string body, string positiveLabel, string negativeLabel, Func<Task> executeIfPositive = null, Func<Task> executeIfNegative = null, MessageType messageType = MessageType.Message, bool allowClose = false)
        {
            var returnValue = new ModalContent() { Caption = caption, Body = body, ModalType = ModalContent.ModalTypes.Standard, MessageType = messageType, AllowClose = allowClose};
            returnValue.AddButton(positiveLabel, ModalContent.ModalAction.ActionTypes.Positive, executeIfPositive);
            returnValue.AddButton(negativeLabel, ModalContent.ModalAction.ActionTypes.Negative, executeIfNegative);
            return returnValue;
        }

        public static ModalContent Calendar(string caption, string body, DateTime startDate, string positiveLabel, string negativeLabel, Func<Task> executeIfPositive = null, Func<Task> executeIfNegative = null)
        {
            // ModalType stays Standard, as set by the constructor.
            var returnValue = new ModalContent() { Caption = caption, Body = body };
            returnValue.AddButton(positiveLabel, ModalContent.ModalAction.ActionTypes.Positive, executeIfPositive);
            returnValue.AddButton(negativeLabel, ModalContent.ModalAction.ActionTypes.Negative, executeIfNegative);
            return returnValue;
        }

        /// <summary>
        /// Extension on GenericError; on success the continuation is awaited directly, otherwise it
        /// is attached to the OK button of an error modal.
        /// </summary>
        public static async Task PopupIfError(this GenericError result, IViewManager manager, Func<Task> continueWith = null)
        {
            if (continueWith == null) continueWith = ModalContent.NOOP;
            
            if (!iTimeKeepUtils.IsError(result))
            {
                await continueWith();
                return;
            }

            // ErrorLabel becomes the caption and ErrorDescription the body; MessageType is then
            // overridden to Error whatever the default was.
            var modalContent = Ok(result.ErrorLabel, result.ErrorDescription, continueWith);
            modalContent.MessageType = MessageType.Error;
            await manager.OpenModalView(modalContent);
        }

        public static ModalContent OkUV(string caption, string body, Func<Task> continueWith = null, MessageType messageType = MessageType.Message)
        {
            // Built from Ok and then retyped, so buttons and continuation match the standard OK
            // dialog.
            var baseContent = Ok(caption, body, continueWith, messageType);
            baseContent.ModalType = ModalContent.ModalTypes.UserVerification;
            return baseContent;
        }

        public static ModalContent YesNoUV(string caption, string body, Func<Task> executeIfYes = null, Func<Task> executeIfNo = null, MessageType messageType = MessageType.Message)
        {
            var baseContent = YesNo(caption, body, executeIfYes, executeIfNo, messageType);
            baseContent.ModalType = ModalContent.ModalTypes.UserVerification;
            return baseContent;
        }
    }
}
