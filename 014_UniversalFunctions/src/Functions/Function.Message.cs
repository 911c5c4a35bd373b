using SBO.UI;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// Message: shows a text and may block the event that ran the function.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Shows the text in a message box (BOX, and any other type) or in the status bar as an
        /// error, a warning or a success; with "block event" set, blocks the event.
        /// </summary>
        partial void ActivateMessage(IFunctionActivationArguments arguments, Configuration configuration)
        {
            ConfigurationMessage message = configuration.Message;
            string text = message.Text ?? string.Empty;
            switch (message.MessageType)
            {
                case "ERROR":
                    Notification.StatusbarError(text);
                    break;
                case "WARNING":
                    Notification.StatusbarWarning(text);
                    break;
                case "SUCCESS":
                    Notification.StatusbarSuccess(text);
                    break;
                default:
                    Notification.MessageBox(text);
                    break;
            }

            if (message.BlockEvent)
            {
                arguments.CommonEvent.BubbleEvent = false;
            }
        }
    }
}
