/*
 * Holds the English display texts as named static fields that callers read by name.
 * PlacementTypeController, for instance, pairs six of them with the placement types. Several are
 * composite format strings whose numbered placeholders the caller must fill, in order.
 */
namespace ItemPlacementTool.LRF
{
    /// <summary>
    /// The Item Placement Tool's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// Each text is a public static field rather than a constant, so any code can assign a new
        /// text at run time and every later read sees it.
        /// </summary>
        public static string Above = "Above";
        public static string AddThisUdfOntoTheMainWindow = "Add this UDF onto the main window";
        public static string AreYouSureYouWantToDeleteThisItemPlacementToolSetting = "Are you sure you want to delete this Item Placement Tool setting?";
        /// <summary>
        /// Above, Below, LeftTo, RightTo, Normal and PixelPlacement caption the six placement types
        /// in PlacementTypeController's list.
        /// </summary>
        public static string Below = "Below";
        public static string CollectingDataPleaseWait = "Collecting data, please wait...";
        public static string DefineNew = "Define new";
        public static string DevelopmentMode = "Development mode";
        /// <summary>
        /// This question and the two texts on placing data above or below a label match the two
        /// OnTheFlyPlacementType values, Above and Below.
        /// </summary>
        public static string DoYouWishToPlaceDataAboveOrBelowAField = "Do you wish to place the data above or below a field?";
        public static string EditAdd = "Edit add";
        public static string EditFind = "Edit find";
        public static string EditItemPlacementToolConfiguration = "Edit item placement tool configuration";
        public static string EditOk = "Edit ok";
        /// <summary>
        /// Format string: {0} takes one argument, which is written between the parentheses.
        /// </summary>
        public static string ErrorWhileDuplicatingData = "Error while duplicating data ({0})";
        public static string Field = "Field";
        public static string FromPane = "From pane";
        public static string GoldenArrow = "Golden arrow";
        public static string HideThisItem = "Hide this item";
        public static string IncludeUniversalFunction = "Include universal function";
        public static string ItemHeight = "Item height";
        public static string ItemLeft = "Item left";
        public static string ItemPlacementToolConfiguration = "Item placement tool configuration";
        /// <summary>
        /// The hedge "to the best of its knowledge" is part of the message, so the text promises no
        /// exact result.
        /// </summary>
        public static string ItemPlacementToolHasNowToTheBestOfItsKnowledgePlacedHiddenTheItem = "Item Placement Tool has now, to the best of its knowledge, placed/hidden the item.";
        public static string ItemPlacmentToolBaseConfiguration = "Item Placement Tool base configuration";
        public static string ItemReleation = "Item relation";
        public static string ItemSpacing = "Item spacing";
        public static string ItemTop = "Item top";
        public static string ItemWidth = "Item width";
        public static string Label = "Label";
        public static string LabelRelation = "Label relation";
        public static string LabelWidth = "Label width";
        public static string LeftTo = "Left to";
        /// <summary>
        /// Format string: {0} takes the item UID. The trailing space is part of the text and stays
        /// in any string built from it.
        /// </summary>
        public static string LineWithItemIsSetToRelativeButNo = "The line with item {0} is set to relative placement but has no placement item. ";
        public static string LinkTo = "Link to";
        public static string MoveThisItem = "Move this item";
        public static string NoFormtypeWasProvidedInTheConfigurationPleaseSpecifyTheFormtype = "No form type was provided in the configuration. Please specify the form type";
        public static string Normal = "Normal";
        /// <summary>
        /// The reader is told to check the settings but is not given which setting failed.
        /// </summary>
        public static string OneOrMoreErrorsOccuredDuringWorkSetupOfTheItemPlacementToolCheckYourSettings = "One or more errors occurred during setup of the Item Placement Tool. Check your settings";
        public static string OverrideDescription = "Override description";
        public static string PicturePath = "Picture path";
        public static string PixelPlacement = "Pixel placement";
        public static string PlacementType = "Placement type";
        public static string PleaseBeAwareThatMinorAdjustmentsOftenAreNeeded = "Please be aware that minor adjustments are often needed.";
        public static string ReadyToPlaceDataPressTheLabelYouWishToPlaceTheDataAboveBelow = "Ready to place data: press the label you wish to place the data above/below.";
        public static string RenderCode = "Code";
        public static string RenderMode = "Render mode";
        public static string RenderXml = "XML";
        public static string RightTo = "Right to";
        /// <summary>
        /// Phrased as a yes/no question about adding a second all-users configuration for the same
        /// form type.
        /// </summary>
        public static string SameConfigWarning = "A configuration for all users already exists for this form type. Add another one?";
        public static string SaveTheConfigurationAndReopenTheWindowYouChangedDataOn = "Save the configuration and reopen the window you changed data on.";
        public static string SystemItemLines = "System item lines";
        public static string Table = "Table";
        /// <summary>
        /// Format string with four arguments in this order: {0} the item UID, {1} the field, {2}
        /// the table, and {3}, which goes between the first sentence and the closing question.
        /// </summary>
        public static string TheUDFLineWithItemUidFailedToValidateUnknownField = "The UDF line with item UID {0} failed to validate: unknown field {1} in table {2}.{3}Save anyway?";
        public static string ToPane = "To pane";
        public static string UdfItemLines = "Udf item lines";
        public static string UseDescriptionAsFormTitle = "Use description as form title";
        public static string YouCanOnlyPlaceSomethingAboveOrBelowLabels = "You can only place something above or below labels";
    }
}
