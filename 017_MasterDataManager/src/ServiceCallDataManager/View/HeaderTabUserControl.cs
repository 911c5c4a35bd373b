/*
 * Builds the Header tab with status and priority combos, each bound to a form user data source. It
 * follows the same order as the General tab: Design registers the sources and places the items,
 * Fill loads the valid values, Reset writes -999 into both sources, and GetOptions reads them into
 * a ServiceCallHeader.
 */
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.FormItems;
using MasterDataManager.LRF;
using MasterDataManager.ServiceCallDataManager.Model;
using MasterDataManager.Shared.Model;
using Common = SBO.Businesslogic.ValidValuesHelper.Common;

namespace MasterDataManager.ServiceCallDataManager.View
{
    public class HeaderTabUserControl : B1UserControl, IOptionsTab<ServiceCallHeader>
    {
        struct ComboBox
        {
            public const string Priority = "BOY_U1_CB1";
            public const string Status = "BOY_U1_CB2";
        }

        struct StaticText
        {
            public const string Priority = "BOY_U1_S1";
            public const string Status = "BOY_U1_S2";
        }

        private struct Userdatasource
        {
            public const string Priority = "BOY_U1_U1";
            public const string Status = "BOY_U1_U2";
        }

        /// <summary>
        /// Both accessors look the source up by id on each access, so they require Design to have
        /// run.
        /// </summary>
        B1UserDatasource UserdatasourcePriority
        {
            get { return Form.UserDatasources[Userdatasource.Priority]; }
        }

        B1UserDatasource UserdatasourceStatus
        {
            get { return Form.UserDatasources[Userdatasource.Status]; }
        }

        public HeaderTabUserControl(B1Form form) : base(form)
        {
        }

        /// <summary>
        /// Status is a long number and Priority a short number; both are read back as integers.
        /// Their tab order starts at 100.
        /// </summary>
        public override void Design(B1UserControlPlacement placement)
        {
            Form.UserDatasources.Add(Userdatasource.Status, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Priority, SAPbouiCOM.BoDataType.dt_SHORT_NUMBER);

            B1StaticText staticTextStatus = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Status, SboTranslation.Status, 200);
            B1StaticText staticTextPriority = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Priority, Translation.Priority, 200);

            B1ComboBox comboBoxStatus = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.Status, true, Userdatasource.Status, 300);
            B1ComboBox comboBoxPriority = Form.ComboBoxes.AddToPane(placement.Panelevel, ComboBox.Priority, true, Userdatasource.Priority, 300);

            PlaceFirstItem(staticTextStatus, placement);

            Form.PlaceItems(2, true, 15, 5, staticTextStatus, comboBoxStatus, staticTextPriority, comboBoxPriority);
            Form.SetTabOrder(100, comboBoxStatus, comboBoxPriority);
        }

        /// <summary>
        /// Both writes happen while the form is frozen for the duration of the using block.
        /// </summary>
        public void Reset()
        {
            using (Form.Freeze())
            {
                UserdatasourcePriority.ValueAsInteger = -999;
                UserdatasourceStatus.ValueAsInteger = -999;
            }
        }

        public ServiceCallHeader GetOptions()
        {
            // Status is passed first to match the ServiceCallHeader constructor's (callStatus,
            // priority) order.
            return new ServiceCallHeader(UserdatasourceStatus.ValueAsInteger, UserdatasourcePriority.ValueAsInteger);
        }

        public void Fill()
        {
            Module.PopulateComboBoxAsInteger(Form, ComboBox.Status, Common.ServiceCallStatus, true);
            Module.PopulateComboBoxAsInteger(Form, ComboBox.Priority, Common.ServiceCallPriority, true);
        }
    }
}
