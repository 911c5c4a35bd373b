/*
 * Unique IDs, all prefixed BOY_SBO_, for the framework's own menu entries: developer tools and the
 * right-click copy actions.
 */
namespace SBO.AddonLogic
{
    public struct SboFunctionMenuItems
    {
        public const string XmlMode = "BOY_SBO_XMLMODE";
        /// <summary>
        /// A static field rather than a const, so it is read at run time and can be reassigned,
        /// unlike every other ID here.
        /// </summary>
        public static string ShutdownAddon = "BOY_SBO_SHUTDOWN";
        public const string UnfreezeCurrentWindow = "BOY_SBO_UNFREEZE_CURRENT";
        public const string FormSpy = "BOY_SBO_FORMSPY";
        public const string SaveCurrentWindowAsXml = "BOY_SBO_CURRENT_WINDOW_XML";

        /// <summary>
        /// IDs for the right-click copy entries, one per value that can be copied.
        /// </summary>
        public const string RightClickCopyDocEntry = "BOY_SBO_RCDOCENTRY";
        public const string RightClickCopyValue = "BOY_SBO_RCVALUE";
        public const string RightClickCopyFormType = "BOY_SBO_RCFORMTYPE";
        public const string CopyAdvanced = "BOY_SBO_RCCOPY";
        public const string RightClickCopyTableSyntax = "BOY_SBO_RCTABLESYN";
        public const string RightClickCopyTableName = "BOY_SBO_RCTABLE";
        public const string RightClickCopyObjectType = "BOY_SBO_RCOBJTYPE";
        public const string RightClickCopyTableField = "BOY_SBO_RCFIELD";
        public const string RightClickCopyItemSyntax = "BOY_SBO_RCITEMSYN";
        public const string RightClickCopyItemUid = "BOY_SBO_RCITEMUID";
        public const string RightClickCopyColUid = "BOY_SBO_RCCOLUID";
    }
}
