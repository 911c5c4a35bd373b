using System;
using System.Collections.Generic;
using SBO.UI;
using UniversalFunctions.Functions.MustHaveValue.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// Must have specific value: the listed items of the form must hold a (valid) value, or the
    /// event that ran the function is blocked.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Checks the items of the lines on the current form; when a value is missing or not
        /// valid, shows them all in a message box and blocks the event.
        /// </summary>
        partial void ActivateMustHaveValue(IFunctionActivationArguments arguments, Configuration configuration)
        {
            List<string> failures = MustHaveValueController.GetFailures(arguments.CurrentForm, configuration.MustHaveValueLines);
            if (failures.Count == 0)
            {
                return;
            }

            Notification.MessageBox(Translation.MustHaveSpecificValueCorrect + Environment.NewLine + string.Join(Environment.NewLine, failures));
            arguments.CommonEvent.BubbleEvent = false;
        }
    }
}
