using System.Globalization;
using System.Linq;
using SAPbouiCOM;
using SBO.DI;
using SBO.UI.FormItems;

namespace SBO.UI
{
    public partial class B1Form
    {
        private const string UniversalLinkEditUid = "BOY_ULE";
        private const string UniversalLinkButtonUid = "BOY_ULB";

        /// <summary>
        /// Adds a hidden edit text and linked button with which ActivateUniversalLinkButton opens
        /// any object's form.
        /// </summary>
        public void AddUniversalLinkButton()
        {
            UserDatasources.Add(UniversalLinkEditUid, BoDataType.dt_LONG_TEXT, 254);
            var edit = EditTexts.Add(UniversalLinkEditUid, string.Empty, UniversalLinkEditUid);
            var link = LinkedButtons.Add(UniversalLinkButtonUid, UniversalLinkEditUid);
            edit.Left = -200;
            link.Left = -200;
        }

        /// <summary>
        /// Opens the form of the object type at the key through the universal link button, as if
        /// the user had pressed a linked button.
        /// </summary>
        public void ActivateUniversalLinkButton(string objectType, string key)
        {
            UserDatasources[UniversalLinkEditUid].ValueAsString = key;
            var link = LinkedButtons[UniversalLinkButtonUid];
            int objectNumber;
            if (int.TryParse(objectType, NumberStyles.None, CultureInfo.InvariantCulture, out objectNumber))
            {
                link.LinkedObject = (BoLinkedObject)objectNumber;
            }
            else
            {
                link.LinkedObject = BoLinkedObject.lf_UserDefinedObject;
                link.InnerLinkedButton.LinkedObjectType = objectType;
            }
            link.Click();
        }

        public void ActivateUniversalLinkButton(string objectType, int key)
        {
            ActivateUniversalLinkButton(objectType, key.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Fills the item of a user form in add mode with the next number of its column: one more
        /// than the highest number stored in the table that the form browses.
        /// </summary>
        public void SetNextAutoNumber(string itemUid)
        {
            if (IsSystem)
                throw new SetNextAutoNumberSystemFormException();
            if (string.IsNullOrEmpty(BrowseBy))
                throw new SetNextAutoNumberNoBrowseByException();
            if (Mode != BoFormMode.fm_ADD_MODE)
                throw new SetNextAutoNumberNotInAddModeException();

            var table = Items[BrowseBy].InnerItem.Specific is SAPbouiCOM.EditText browse ? browse.DataBind.TableName : null;
            var alias = ((SAPbouiCOM.EditText)Items[itemUid].InnerItem.Specific).DataBind.Alias;
            var values = B1Recordset.GetArrayAsStrings(string.Format("SELECT \"{0}\" FROM \"{1}\"", alias, table), QueryParsingOptions.NoConversion);
            var next = values.Select(v => { int n; return int.TryParse(v, NumberStyles.None, CultureInfo.InvariantCulture, out n) ? n : 0; })
                .DefaultIfEmpty(0).Max() + 1;
            DBDatasources[table].SetValue(alias, next.ToString(CultureInfo.InvariantCulture));
        }
    }
}
