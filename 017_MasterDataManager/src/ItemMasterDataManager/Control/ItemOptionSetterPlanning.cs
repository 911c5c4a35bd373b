/*
 * Applies planning settings to a SAPbobsCOM Items object. Each method writes one field only when
 * its setting differs from "no change". That marker is a false Change flag for the numbers, the
 * string "X" for the order interval and -999 for the two enum-backed methods.
 */
using SAPbobsCOM;
using MasterDataManager.ItemMasterDataManager.Model;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterPlanning
    {
        readonly ItemManagerSettingsPlanning _planning;

        public ItemOptionSetterPlanning(ItemManagerSettingsPlanning planning)
        {
            _planning = planning;
        }

        internal void SetOrderMultiple(Items item)
        {
            if (_planning.OrderMultipleChange)
                item.OrderMultiple = _planning.OrderMultiple;
        }

        internal void SetMinimumOrderQty(Items item)
        {
            if (_planning.MinimumOrderQtyChange)
                item.MinOrderQuantity = _planning.MinimumOrderQty;
        }

        internal void SetLeadTime(Items item)
        {
            if (_planning.LeadTimeChange)
                item.LeadTime = _planning.LeadTime;
        }

        internal void SetOrderInterval(Items item)
        {
            // The comparison with "X" is ordinal and case-sensitive, so "x" or null is not treated
            // as "no change" and is written to the item.
            if (_planning.OrderInterval != "X")
                item.OrderIntervals = _planning.OrderInterval;
        }

        internal void SetPlanningMethod(Items item)
        {
            // A value other than -999 is cast to BoPlanningSystem unchecked, so it must be one of
            // that enum's underlying values.
            if (_planning.PlanningMethod != -999)
                item.PlanningSystem = (BoPlanningSystem)_planning.PlanningMethod;
        }

        internal void SetProcurementMethod(Items item)
        {
            if (_planning.ProcurementMethod != -999)
                item.ProcurementMethod = (BoProcurementMethod)_planning.ProcurementMethod;
        }
    }
}
