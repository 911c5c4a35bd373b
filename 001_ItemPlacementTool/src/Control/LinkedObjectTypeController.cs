using System;
using System.Collections.Generic;
using System.Globalization;
using SAPbouiCOM;

namespace ItemPlacementTool.Control
{
    public class LinkedObjectTypeController
    {
        /// <summary>
        /// The objects a linked button (golden arrow) can open, keyed by object type; the empty
        /// entry is no linked button.
        /// </summary>
        public Dictionary<string, string> GetValidValues()
        {
            var validValues = new Dictionary<string, string> { { string.Empty, string.Empty } };
            foreach (BoLinkedObject linkedObject in Enum.GetValues(typeof(BoLinkedObject)))
            {
                validValues[((int)linkedObject).ToString(CultureInfo.InvariantCulture)] = linkedObject.ToString().Substring(linkedObject.ToString().IndexOf('_') + 1);
            }
            return validValues;
        }
    }
}
