/*
 * Builds the valid values of a content creator line's type column. Each ItemType member becomes
 * one entry: its number, written as an invariant-culture string, is the key, and an English
 * display name is the value. Convert.ToInt32 reads the enum's underlying number, and invariant
 * culture keeps the digits the same in every user locale. Each call returns a new dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UniversalFunctions.Functions.ContentCreator.Model;

namespace UniversalFunctions.Functions.ContentCreator.Control
{
    /// <summary>
    /// The item kinds of a content creator line, keyed by the ItemType number as an
    /// invariant-culture string.
    /// </summary>
    public static class ContentCreatorItemTypeController
    {
        /// <summary>
        /// The item kinds for the type column (U_BOY_TYP).
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            // For example, ItemType.LinkedButton is 5, so its key is "5" and its name is "Linked
            // button". An enum member without an entry here is not offered. If two members shared
            // a number, building the dictionary would throw an ArgumentException for the duplicate
            // key.
            return new Dictionary<string, string>
            {
                {Convert.ToInt32(ItemType.EditText).ToString(CultureInfo.InvariantCulture), "Edit text"},
                {Convert.ToInt32(ItemType.StaticText).ToString(CultureInfo.InvariantCulture), "Static text"},
                {Convert.ToInt32(ItemType.ComboBox).ToString(CultureInfo.InvariantCulture), "Combo box"},
                {Convert.ToInt32(ItemType.CheckBox).ToString(CultureInfo.InvariantCulture), "Check box"},
                {Convert.ToInt32(ItemType.Button).ToString(CultureInfo.InvariantCulture), "Button"},
                {Convert.ToInt32(ItemType.LinkedButton).ToString(CultureInfo.InvariantCulture), "Linked button"},
                {Convert.ToInt32(ItemType.TextArea).ToString(CultureInfo.InvariantCulture), "Text area"},
                {Convert.ToInt32(ItemType.OptionButton).ToString(CultureInfo.InvariantCulture), "Option button"},
                {Convert.ToInt32(ItemType.Folder).ToString(CultureInfo.InvariantCulture), "Folder"}
            };
        }
    }
}
