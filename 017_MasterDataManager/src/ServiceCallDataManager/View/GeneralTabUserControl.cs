/*
 * Builds and serves the General tab of the service call manager form: six labelled combo boxes,
 * each bound to a user data source on the form. Design must run first, because it registers the
 * data sources that the private accessors, Reset, GetOptions and EventItem all look up by id. Fill
 * then loads the valid values into the combos. Reset writes the skip values into every source, and
 * GetOptions copies the current source values into a ServiceCallGeneral. EventItem keeps Assignee
 * and Queue apart by setting one back to its reset value when the other is picked.
 */
using System;
using System.Collections.Generic;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.FormItems;
using MasterDataManager.LRF;
using MasterDataManager.ServiceCallDataManager.Model;
using MasterDataManager.Shared.Model;
using SBO.UI.Events;
using Common = SBO.Businesslogic.ValidValuesHelper.Common;

namespace MasterDataManager.ServiceCallDataManager.View
{
    public class GeneralTabUserControl : B1UserControl, IOptionsTab<ServiceCallGeneral>
    {
        #region Internal types

        /// <summary>
        /// Item ids of the six combos. Each one shares its trailing number with a label in
        /// StaticText and a data source in Userdatasource.
        /// </summary>
        public struct ComboBox
        {
            public const string Origin = "BOY_U2_CB1";
            public const string ProblemType = "BOY_U2_CB2";
            public const string CallType = "BOY_U2_CB3";
            public const string Technician = "BOY_U2_CB4";
            public const string Assignee = "BOY_U2_CB5";
            public const string Queue = "BOY_U2_CB6";
        }

        struct StaticText
        {
            public const string Origin = "BOY_U2_S1";
            public const string ProblemType = "BOY_U2_S2";
            public const string CallType = "BOY_U2_S3";
            public const string Technician = "BOY_U2_S4";
            public const string Assignee = "BOY_U2_S5";
            public const string Queue = "BOY_U2_S6";
        }

        /// <summary>
        /// Ids of the user data sources that the combos are bound to in Design and that the
        /// accessors below read and write.
        /// </summary>
        public struct Userdatasource
        {
            public const string Origin = "BOY_U2_U1";
            public const string ProblemType = "BOY_U2_U2";
            public const string CallType = "BOY_U2_U3";
            public const string Technician = "BOY_U2_U4";
            public const string Assignee = "BOY_U2_U5";
            public const string Queue = "BOY_U2_U6";
        }

        #endregion

        public GeneralTabUserControl(B1Form form) : base(form)
        {
        }

        /// <summary>
        /// The data sources are added before the combos because each combo is created already bound
        /// to a source id. Queue is short text of 254 characters while the other five are long
        /// numbers, which matches the string versus integer population used in Fill.
        /// </summary>
        public override void Design(B1UserControlPlacement placement)
        {
            Form.UserDatasources.Add(Userdatasource.CallType, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Assignee, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Origin, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.ProblemType, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Technician, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Queue, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 254);

            B1StaticText staticTextCallType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.CallType, Translation.CallType, 200);
            B1StaticText staticTextAssignee = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Assignee, Translation.Assignee, 200);
            B1StaticText staticTextOrigin = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Origin, Translation.Origin, 200);
            B1StaticText staticTextProblemType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.ProblemType, Translation.ProblemType, 200);
            B1StaticText staticTextTechnician = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Technician, Translation.Technician, 200);
            B1StaticText staticTextQueue = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Queue, Translation.Queue, 200);

            B1ComboBox comboBoxCallType = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.CallType, true, Userdatasource.CallType, 300);
            B1ComboBox comboBoxAssignee = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.Assignee, true, Userdatasource.Assignee, 300);
            B1ComboBox comboBoxOrigin = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.Origin, true, Userdatasource.Origin, 300);
            B1ComboBox comboBoxProblemType = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.ProblemType, true, Userdatasource.ProblemType, 300);
            B1ComboBox comboBoxTechnician = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.Technician, true, Userdatasource.Technician, 300);
            B1ComboBox comboBoxQueue = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.Queue, true, Userdatasource.Queue, 300);

            // Anchors the Origin label at the placement point; PlaceItems then lays out the
            // label/combo pairs in the listed order, so Origin appears first even though Call Type
            // was created first.
            PlaceFirstItem(staticTextOrigin, placement);

            Form.PlaceItems(2, true, 15, 5,
                staticTextOrigin, comboBoxOrigin,
                staticTextProblemType,comboBoxProblemType,
                staticTextCallType,comboBoxCallType,
                staticTextTechnician,comboBoxTechnician,
                staticTextAssignee,comboBoxAssignee,
                staticTextQueue, comboBoxQueue);

            // Tab order starts at 200 and follows the visual order; the Header tab's combos start
            // at 100.
            Form.SetTabOrder(200,
                comboBoxOrigin,
                comboBoxProblemType,
                comboBoxCallType,
                comboBoxTechnician,
                comboBoxAssignee,
                comboBoxQueue);
        }

        /// <summary>
        /// Called through the form's reset of all settings. EventItem reuses the same -999 and "X"
        /// values to clear a single field.
        /// </summary>
        public void Reset()
        {
            // Missing a valid combovalue is an error when doing the reset, having -999 is OK to skip. see:
            // http://help.sap.com/SAPHELP_SBO90/helpdata/en/76/78f5272fb2101ee10000000a154185/frameset.htm
            UserDatasourceOrigin.ValueAsInteger = -999;
            UserDatasourceAssignee.ValueAsInteger = -999;
            UserDatasourceCallType.ValueAsInteger = -999;
            UserDatasourceProblemType.ValueAsInteger = -999;
            UserDatasourceTechnician.ValueAsInteger = -999;
            // From documentation in SDK: To leave String untouched use the blank (not empty) data
            UserDatasourceQueue.ValueAsString = "X";
        }

        /// <summary>
        /// Each accessor fetches the data source by id on every access, so it only works after
        /// Design has added the source to the form.
        /// </summary>
        B1UserDatasource UserDatasourceQueue { get { return Form.UserDatasources[Userdatasource.Queue]; } }

        B1UserDatasource UserDatasourceTechnician { get { return Form.UserDatasources[Userdatasource.Technician]; } }

        B1UserDatasource UserDatasourceProblemType { get { return Form.UserDatasources[Userdatasource.ProblemType]; } }

        B1UserDatasource UserDatasourceCallType { get { return Form.UserDatasources[Userdatasource.CallType]; } }

        B1UserDatasource UserDatasourceAssignee { get { return Form.UserDatasources[Userdatasource.Assignee]; } }

        B1UserDatasource UserDatasourceOrigin { get { return Form.UserDatasources[Userdatasource.Origin]; } }

        /// <summary>
        /// A field the user left alone still holds whatever Reset wrote, for example Origin = -999.
        /// The argument order must follow the ServiceCallGeneral constructor (assignee first,
        /// technician last); swapping two int arguments would still compile.
        /// </summary>
        public ServiceCallGeneral GetOptions()
        {
            return new ServiceCallGeneral(
                // Missing a valid combovalue is an error when doing the reset, having -999 is OK to skip. see:
                // http://help.sap.com/SAPHELP_SBO90/helpdata/en/76/78f5272fb2101ee10000000a154185/frameset.htm
                UserDatasourceAssignee.ValueAsInteger,
                UserDatasourceCallType.ValueAsInteger,
                UserDatasourceOrigin.ValueAsInteger,
                UserDatasourceProblemType.ValueAsInteger,
                UserDatasourceQueue.ValueAsString,
                UserDatasourceTechnician.ValueAsInteger);
        }

        /// <summary>
        /// Five combos are filled with integer codes and Queue with strings, matching the data
        /// source types from Design. Assignee values come from the user list returned by
        /// GetUsersEx.
        /// </summary>
        public void Fill()
        {
            Module.PopulateComboBoxAsInteger(Form, ComboBox.Origin, Common.ServiceCallOrigin, true);
            Module.PopulateComboBoxAsInteger(Form, ComboBox.Assignee, Common.GetUsersEx(), true);
            Module.PopulateComboBoxAsInteger(Form, ComboBox.CallType, Common.ServiceCallCallType, true);
            Module.PopulateComboBoxAsInteger(Form, ComboBox.ProblemType, Common.ServiceCallProblemType, true);
            Module.PopulateComboBoxAsInteger(Form, ComboBox.Technician, Common.Technician, true);
            Module.PopulateComboBoxAsString(Form, ComboBox.Queue, Common.ServiceCallQueue, true);
        }

        /// <summary>
        /// The base handler runs first. After that, whichever of Assignee or Queue was picked last
        /// keeps its value, because picking one resets the other.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);

            if (pVal.IsComboSelect(ComboBox.Assignee))
            {
                // Setting Queue back to its reset value leaves only the chosen assignee in effect;
                // the return skips the Queue check for this event.
                UserDatasourceQueue.ValueAsString = "X";
                return;
            }
            if (pVal.IsComboSelect(ComboBox.Queue))
            {
                // Picking a queue puts Assignee back to the -999 skip value.
                UserDatasourceAssignee.ValueAsInteger = -999;
            }
        }
    }
}
