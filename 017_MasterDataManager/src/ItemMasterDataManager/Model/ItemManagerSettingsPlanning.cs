/*
 * Holds the planning choices passed to ItemOptionSetterPlanning. OrderMultiple, MinimumOrderQty
 * and LeadTime each have a Change flag, while PlanningMethod, ProcurementMethod and the string
 * OrderInterval have none. Everything is fixed after construction.
 */
using SBO.UI;
using SBO.DI;
using SAPbouiCOM;
using MasterDataManager.LRF;
using SBO.Functions;

namespace MasterDataManager.ItemMasterDataManager.Model
{
    public class ItemManagerSettingsPlanning
    {

        /// <summary>
        /// Each flag parameter follows its value, for example leadTime then leadTimeChange;
        /// LeadTime is an int, while the other two flagged values are doubles.
        /// </summary>
        public ItemManagerSettingsPlanning(int planningMethod, int procurementMethod, string orderInterval,
            double orderMultiple, bool orderMultipleChange, double minimumOrderQty, bool minimumOrderQtyChange,
            int leadTime, bool leadTimeChange)
        {
            PlanningMethod = planningMethod;
            OrderMultipleChange = orderMultipleChange;
            MinimumOrderQtyChange = minimumOrderQtyChange;
            LeadTimeChange = leadTimeChange;
            ProcurementMethod = procurementMethod;
            OrderInterval = orderInterval;
            OrderMultiple = orderMultiple;
            MinimumOrderQty = minimumOrderQty;
            LeadTime = leadTime;
        }

        public bool OrderMultipleChange { get; private set; }

        public bool MinimumOrderQtyChange { get; private set; }

        public bool LeadTimeChange { get; private set; }

        public int PlanningMethod { get; private set; }

        public int ProcurementMethod { get; private set; }

        public string OrderInterval { get; private set; }

        public double OrderMultiple { get; private set; }

        public double MinimumOrderQty { get; private set; }

        public int LeadTime { get; private set; }
    }
}
