/*
 * Wraps a client folder (tab) item. The folder-specific object is fetched once from the item and
 * cached, and the caption, value and pane properties pass straight through to it. Select also sets
 * the owning form's pane level to the folder's pane.
 */
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a folder (tab). Selecting it shows its pane.
    /// </summary>
    public class B1Folder : B1Item
    {
        /// <summary>
        /// Filled on the first read of InnerFolder. Later reads reuse it instead of casting
        /// InnerItem.Specific again.
        /// </summary>
        private SAPbouiCOM.Folder _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Folder(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.Folder InnerFolder
        {
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.Folder)InnerItem.Specific); }
        }

        public string Caption { get { return InnerFolder.Caption; } set { InnerFolder.Caption = value; } }
        public bool Selected { get { return InnerFolder.Selected; } }
        public string ValOn { get { return InnerFolder.ValOn; } set { InnerFolder.ValOn = value; } }
        public string ValOff { get { return InnerFolder.ValOff; } set { InnerFolder.ValOff = value; } }

        /// <summary>
        /// The pane the folder shows.
        /// </summary>
        public int Pane { get { return InnerFolder.Pane; } set { InnerFolder.Pane = value; } }

        /// <summary>
        /// Selects the folder and shows its pane.
        /// </summary>
        public void Select()
        {
            InnerFolder.Select();
            // Only a positive pane changes the form's PaneLevel. For example, Pane 3 sets
            // PaneLevel to 3, while Pane 0 leaves the form's current level as it was.
            if (InnerFolder.Pane > 0)
                InnerB1Form.PaneLevel = InnerFolder.Pane;
        }

        public void GroupWith(string itemUid)
        {
            InnerFolder.GroupWith(itemUid);
        }
    }
}
