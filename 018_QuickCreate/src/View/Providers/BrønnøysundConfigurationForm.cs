using QuickCreate.LRF;
using SBO.UI;

namespace QuickCreate.View.Providers
{
    /// <summary>
    /// The configuration of the Brønnøysund provider. The first commit holds neither this form nor the
    /// provider's client, so it is not rebuilt: opening it says so.
    /// </summary>
    public static class BrønnøysundConfigurationForm
    {
        public static void OpenForm()
        {
            Notification.StatusbarError(Translation.ProviderNotAvailable + " (Brønnøysund)");
        }
    }
}
