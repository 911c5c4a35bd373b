using System.Collections.Generic;
using System.Linq;
using UniversalFunctions.Functions.ContentCreator.Control;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// Content creator: adds configured items to the form the function runs on.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Adds the items of the active lines, in line order, to the current form in the render
        /// mode set; an item the form already has (the function ran before) is left as it is.
        /// </summary>
        partial void ActivateContentCreator(IFunctionActivationArguments arguments, Configuration configuration)
        {
            List<ConfigurationContentCreatorLine> lines = configuration.ContentCreatorLines
                .Where(x => x.Active && !string.IsNullOrEmpty(x.ItemUid) && !arguments.CurrentForm.Items.Contains(x.ItemUid))
                .OrderBy(x => x.LineId)
                .ToList();
            if (lines.Count == 0)
            {
                return;
            }

            ContentCreatorController.AddItems(arguments.CurrentForm, lines, configuration.ContentCreator.RenderMode);
        }
    }
}
