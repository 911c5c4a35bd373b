/*
 * Derives the UID of a helper item, such as a label or linked button, from a data item's UID and a
 * one-letter identifier.
 */
using System;
using System.Linq;

namespace ItemPlacementTool.Control
{
    public static class UdfItemUidController
    {
        /// <summary>
        /// Examples with identifier "L": "Tx_1" becomes "TxL1" (every "_" is replaced), "Item1"
        /// becomes "Item1L" (fewer than 10 characters), "ABCDEFGHIJ" becomes "LBCDEFGHIJ", and
        /// "LBCDEFGHIJ" becomes "_BCDEFGHIJ"; the last two keep their length.
        /// </summary>
        public static string GenerateSecondaryItemUid(string itemUid, string identifier)
        {
            string secondaryItemUid;
            if(itemUid.Contains("_"))
            {
                secondaryItemUid = itemUid.Replace("_", identifier);
            }
            else if(itemUid.Length < 10)
            {
                secondaryItemUid = itemUid + identifier;
            }
            else if(!itemUid.StartsWith(identifier))
            {
                secondaryItemUid = identifier + itemUid.Substring(1);
            }
            else
            {
                secondaryItemUid = "_" + itemUid.Substring(1);
            }
            return secondaryItemUid;
        }
    }
}
