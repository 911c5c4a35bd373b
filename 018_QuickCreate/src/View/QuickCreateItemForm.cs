/*
 * Builds a small fixed dialog for a new item's code and name and adds the item through the DI
 * Items object when its Add button is pressed. OpenForm stores the caller's form UID in a user
 * datasource. EventItem routes the Add press to HandleItemAdd, which reads that UID back and
 * closes the dialog. Depending on the caller's form type, it then either looks the new item up in
 * item master data or writes the code into a document's item column.
 */
using QuickCreate.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;

namespace QuickCreate.View
{
    /// <summary>
    /// Quick create of an item from the item master data (150) or the item column of a document:
    /// code and name, added through the DI API; the new code goes back into the calling form.
    /// </summary>
    public class QuickCreateItemForm : ModuleFormAdapter
    {
        /// <summary>
        /// Compared with FormTypeEx in EventItem; OpenForm gives the same id to the B1Form it
        /// creates.
        /// </summary>
        public const string FormType = "BOY_23_02";

        private struct Items
        {
            public const string Code = "BOY_23_I1";
            public const string Name = "BOY_23_I2";
            public const string Add = "BOY_23_IA";
            public const string ParentFormUid = "BOY_23_IP";
        }

        public QuickCreateItemForm(AddonData addonData) : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form f)
        {
            base.EventItem(pVal, f);

            // The form type is checked as well as the item, so only a press of this dialog's Add
            // button starts an add.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Items.Add))
            {
                HandleItemAdd(f);
            }
        }

        /// <summary>Opens the form for the calling form.</summary>
        public static void OpenForm(string parentUid)
        {
            Module.FeedbackUseOfItem++;
            var f = new B1Form(Translation.QuickCreateItem, FormType, BoFormBorderStyle.fbs_Fixed, 300, 120, true);
            // These datasource sizes cap the code at 50 and the name at 100 characters; the edit
            // texts below bind to them by the same ids.
            f.UserDatasources.Add(Items.Code, BoDataType.dt_SHORT_TEXT, 50);
            f.UserDatasources.Add(Items.Name, BoDataType.dt_SHORT_TEXT, 100);
            f.UserDatasources.Add(Items.ParentFormUid, BoDataType.dt_SHORT_TEXT, 100);
            var codeLabel = f.StaticTexts.Add(Items.Code + "L", SboTranslation.Code, 80);
            var nameLabel = f.StaticTexts.Add(Items.Name + "L", SboTranslation.Name, 80);
            var code = f.EditTexts.Add(Items.Code, SboTranslation.Code, Items.Code, 150);
            var name = f.EditTexts.Add(Items.Name, SboTranslation.Name, Items.Name, 150);
            f.Buttons.AddOk(Items.Add, SboTranslation.Add);
            f.Buttons.AddCancel();
            codeLabel.Move(10, 10);
            code.PlaceRightTo(codeLabel);
            nameLabel.PlaceBelow(codeLabel);
            name.PlaceRightTo(nameLabel);
            // The caller's UID is kept on the form itself because HandleItemAdd is static and
            // receives only the form; without it the new code could not be handed back.
            f.UserDatasources[Items.ParentFormUid].ValueAsString = parentUid;
            f.ActiveItem = Items.Code;
        }

        private static void HandleItemAdd(B1Form f)
        {
            var item = B1BusinessObjects.Items.TemplateObject;
            item.ItemCode = f.UserDatasources[Items.Code].ValueAsString;
            item.ItemName = f.UserDatasources[Items.Name].ValueAsString;

            // A nonzero result from Add means the DI API refused the item; the dialog stays open
            // with the error in the status bar, so the user can correct the input.
            if (item.Add() != 0)
            {
                Notification.StatusbarError(GetLastError.ErrorDescription);
                return;
            }

            // The new key is read right after the successful Add, before any other DI call is
            // made.
            var key = GetNewObjectKey.KeyAsString;
            Notification.StatusbarSuccess(Translation.OperationCompletedSuccessfully);
            // The parent is looked up before Close, since its UID lives in this dialog's
            // datasource; if the parent was closed meanwhile, parentForm is null and the item is
            // only added.
            var parentUid = f.UserDatasources[Items.ParentFormUid].ValueAsString;
            var parentForm = B1Form.IsFormOpen(parentUid, false) ? B1Form.GetForm(parentUid) : null;
            f.Close();

            if (parentForm == null)
            {
                return;
            }

            if (parentForm.TypeEx == "150")
            {
                // Find mode comes first so that the code written into the field and the click act
                // as a search for the new item, not as an edit of the record shown.
                parentForm.SwitchToFind();
                parentForm.EditTexts["5"].Value = key;
                ((SBO.UI.FormItems.B1Item)parentForm.Buttons["1"]).Click();
                return;
            }

            // Documents: the code goes into the item column of the last (empty) row.
            var matrix = parentForm.Matrixes["38"].InnerMatrix;
            ((SAPbouiCOM.EditText)matrix.Columns.Item("1").Cells.Item(matrix.RowCount).Specific).Value = key;
        }
    }
}
