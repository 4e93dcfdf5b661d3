/*
 * Turns a ModalContent into a DialogViewModel. Its first two actions become the OK and Cancel
 * buttons, and its MessageType picks the title and message colors. The colors are resource keys
 * looked up through an IDesignService, which is resolved from Factory on each color call. Warning
 * and Error each have their own pair of keys. Message, and any MessageType value not listed, use
 * the accent and fore colors.
 */
using System.Drawing;
using System.Linq;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client.Services;
// ReSharper disable StyleCop.SA1007
// ReSharper disable InconsistentNaming
// ReSharper disable CollectionNeverUpdated.Global
namespace iTimeKeep.Client.ViewModels
{
    public static class DialogExtensions
    {
        private const string TitleErrorColor = "PrimaryErrorColor";
        private const string MessageErrorColor = "SecondaryErrorColor";

        private const string TitleWarningColor = "PrimaryWarningColor";
        private const string MessageWarningColor = "SecondaryWarningColor";

        private const string TitleMessageColor = "PrimaryAccentColor";
        private const string MessageMessageColor = "ForeColor";

        public static DialogViewModel ToDialogViewModel(this ModalContent modalContent)
        {
            // Only the first two actions are read and any further ones are ignored. With an empty
            // list both options are null, so both buttons are hidden and null commands reach the
            // constructor.
            var first_option = modalContent.Actions.FirstOrDefault();
            var second_option = modalContent.Actions.Skip(1)
                .FirstOrDefault();

            var message = new MessageDialogViewOption
            {
                Message = modalContent.Body,
            };

            // DialogViewOption = { ... } is a nested object initializer. It sets VisibleClose on
            // the option object returned by the DialogViewOption getter instead of assigning a new
            // one. The label and visibility flags all follow from the same two options, so a
            // missing second action hides Cancel.
            return new DialogViewModel(modalContent.Caption, true, message, first_option?.ActionCommand, second_option?.ActionCommand)
            {
                TitleColor = modalContent.MessageType.ToTitleColor(),
                MessageColor = modalContent.MessageType.ToMessageColor(),

                OKButtonText = first_option?.Label,
                CancelButtonText = second_option?.Label,
                OKButtonVisible = first_option != null,
                CancelButtonVisible = second_option != null,
                DialogViewOption =
                {
                    VisibleClose = modalContent.AllowClose,
                },
            };
        }

        public static Color ToTitleColor(this MessageType messageType)
        {
            var design_service = Factory.Resolve<IDesignService>();
            // The default arm covers MessageType values outside the three listed, so they are
            // colored like a plain Message.
            return messageType switch
            {
                MessageType.Message => design_service.GetResourceColor(TitleMessageColor),
                MessageType.Warning => design_service.GetResourceColor(TitleWarningColor),
                MessageType.Error => design_service.GetResourceColor(TitleErrorColor),
                _ => design_service.GetResourceColor(TitleMessageColor),
            };
        }

        public static Color ToMessageColor(this MessageType messageType)
        {
            var design_service = Factory.Resolve<IDesignService>();
            // Mirrors ToTitleColor with the Secondary keys, and ForeColor for plain messages and
            // unlisted values.
            return messageType switch
            {
                MessageType.Message => design_service.GetResourceColor(MessageMessageColor),
                MessageType.Warning => design_service.GetResourceColor(MessageWarningColor),
                MessageType.Error => design_service.GetResourceColor(MessageErrorColor),
                _ => design_service.GetResourceColor(MessageMessageColor),
            };
        }
    }
}
