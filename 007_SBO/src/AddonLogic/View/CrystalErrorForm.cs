using System;
using SBO.AddonLogic.Model;
using SBO.UI;

namespace SBO.AddonLogic.View
{
    /// <summary>
    /// Tells the user that a report could not be loaded: the report file, the error and the
    /// software it needs.
    /// </summary>
    public static class CrystalErrorForm
    {
        public static void OpenForm(Exception exception, string reportFile, AdditionalInformation additionalInformation)
        {
            string text = string.Format("The report {0} could not be loaded: {1}", reportFile, exception.Message);
            if (additionalInformation != null)
            {
                text += string.Format(" ({0} needs {1})", additionalInformation.UsedBy, additionalInformation.RequiredSoftware);
            }

            Notification.MessageBox(text);
        }
    }
}
