/*
 * Shows the multi-button codes that an import reassigned, with the code from the import file next
 * to the code assigned during import. OpenForm gets a form from DesignForm, fills its data table
 * from ImportResult.NewCodeMappings and sets up the grid columns. Clicking the link arrow in the
 * new-code column reaches EventItem, which hands that row's code to MultiButtonForm.OpenForm.
 * DesignForm builds the layout in code only when B1Form.GetFromXml yields null, and then saves it
 * with SaveToXML.
 */
using Elderix.Utilities;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using FunctionButtons.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FunctionButtons.View
{
    class ImportResultForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type id; EventItem compares pVal.FormTypeEx with it so it reacts only to events
        /// from this form.
        /// </summary>
        public const string FormType = "BOY_99_IRF";

        private struct Grid
        {
            public const string Mapping = "BOY_2";
        }

        private struct DataTable
        {
            public const string Uid = "BOY_3";
            public struct Columns
            {
                public const string OldCode = "BOY_3a";
                public const string NewCode = "BOY_3b";
            }
        }

		public ImportResultForm(AddonData addonData) : base(addonData)
		{
		}

        #region Events

        public override void EventItem(B1ItemEvent @pVal, B1Form eventForm)
		{
            base.EventItem(@pVal,eventForm);

			// The base handler runs first; only a linked-button press in the NewCode column of the
			// mapping grid leads to navigation.
			if ((pVal.FormTypeEx == FormType) && (pVal.IsColumnLinkedButtonPressed(Grid.Mapping, DataTable.Columns.NewCode)))
			{
				GoToNewMb(@pVal,eventForm);
			}
		}

		private static void GoToNewMb(B1ItemEvent @pVal, B1Form eventForm)
		{
			
			// Setting BubbleEvent to false stops the default handling of the link press, so only
			// the form opened below reacts to it.
			pVal.BubbleEvent = false;

			B1Grid mappingGrid = eventForm.Grids[Grid.Mapping];
			
			// pVal.Row is a grid row; it is turned into a data table row so the code is read from
			// the matching mapping even when the grid order differs.
			int rowIndex = mappingGrid.GetDataTableRowIndex(pVal.Row);

			string mbCode = mappingGrid.DataTable.GetValueAsString(DataTable.Columns.NewCode, rowIndex);

            MultiButtonForm.OpenForm(mbCode);
        }

        #endregion

        #region Design
        /// <summary>
        /// This method opens the Import Result form
        /// </summary>
        /// <param name="importResult">The import result</param>
        public static void OpenForm(ImportResult importResult)
        {
            B1Form frm = DesignForm();
            try
            {
                frm.Freeze();
                B1DataTable dt = frm.DataTables[DataTable.Uid];
                // Adds all rows in one call, one per mapping; the loop fills them by index n in
                // the enumeration order of NewCodeMappings. An empty mapping leaves the grid with
                // no rows.
                dt.Rows.Add(importResult.NewCodeMappings.Count);
                int n = 0;
                foreach (KeyValuePair<string, string> item in importResult.NewCodeMappings)
                {
                    // The key is the code found in the import file and the value is the code
                    // assigned during import.
                    dt.SetValue(DataTable.Columns.OldCode,n,item.Key);
                    dt.SetValue(DataTable.Columns.NewCode,n,item.Value);
                    n++;
                }

                B1Grid grd = frm.Grids[Grid.Mapping];
                grd.Columns[DataTable.Columns.OldCode].SetInfo(false, 100, Translation.CodeFromImportFile);
                B1GridColumnEditText seCode = grd.EditTextColumns[DataTable.Columns.NewCode];
                // A linked object type gives this column the link arrow whose press EventItem
                // handles.
                seCode.LinkedObjectType = "143";
                seCode.SetInfo(false, 100, Translation.CodeAssignedDuringImport);
                grd.AutoResizeColumns();
            }
            finally
            {
                // Runs in finally so the form is never left frozen if filling the grid throws.
                frm.UnFreeze();
            }
        }
        /// <summary>
        /// This method designs the Import Result form
        /// </summary>
        /// <returns>The B1Form object</returns>
        private static B1Form DesignForm()
        {
            B1Form frm = B1Form.GetFromXml(FormType);
            if (frm == null)
            {
                frm = new B1Form(Translation.ImportContainedMbCodeMappings,FormType);
                B1DataTable dt = frm.DataTables.Add(DataTable.Uid);
                // Both code columns hold up to 8 characters.
                dt.Columns.Add(DataTable.Columns.OldCode,SAPbouiCOM.BoFieldsType.ft_AlphaNumeric,8);
                dt.Columns.Add(DataTable.Columns.NewCode,SAPbouiCOM.BoFieldsType.ft_AlphaNumeric,8);
                B1Grid grd = frm.Grids.Add(Grid.Mapping, dt, 570, 340, SAPbouiCOM.BoMatrixSelect.ms_NotSupported);
                grd.Move(5, 5);
                frm.Buttons.AddOk("2",SboTranslation.Cancel);
                frm.AddSupportForHebrewLanguage();
                frm.SaveToXML();
            }
            return frm;
        }
        #endregion
        
    }
}
