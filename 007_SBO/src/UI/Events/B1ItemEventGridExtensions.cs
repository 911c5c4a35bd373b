using SAPbouiCOM;

namespace SBO.UI.Events
{
    /// <summary>
    /// Item-event checks for grids: a choose-from-list of a grid column, and keeping the user from
    /// selecting a whole grid column by its title.
    /// </summary>
    public static class B1ItemEventGridExtensions
    {
        /// <summary>
        /// Whether this is the after phase of the given choose-from-list opened from a column of the grid.
        /// </summary>
        public static bool IsChooseFromList(this B1ItemEvent pVal, string gridUid, string columnUid, string chooseFromListUid)
        {
            return pVal.IsChooseFromList(gridUid, chooseFromListUid) && pVal.ColUID == columnUid;
        }

        /// <summary>
        /// Stops a click on a column title of the grid of the given form type (row -1) before it
        /// selects the column, so the grid keeps its cell selection.
        /// </summary>
        public static void DisableGridColumnSelect(this B1ItemEvent pVal, string formType, string gridUid)
        {
            if (pVal.FormTypeEx == formType && pVal.ItemUID == gridUid && pVal.Row == -1 && pVal.BeforeAction
                && (pVal.EventType == BoEventTypes.et_CLICK || pVal.EventType == BoEventTypes.et_DOUBLE_CLICK))
            {
                pVal.BubbleEvent = false;
            }
        }
    }
}
