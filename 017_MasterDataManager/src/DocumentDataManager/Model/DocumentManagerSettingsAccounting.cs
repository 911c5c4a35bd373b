/*
 * Holds the accounting values for a bulk document update: payment terms and method, project,
 * indicator, federal tax id, and the cancellation and required dates. Every value is set once
 * through the constructor and is read-only afterwards.
 */
using System;

namespace MasterDataManager.DocumentDataManager.Model
{
    public class DocumentManagerSettingsAccounting
    {
        /// <summary>
        /// Three values come paired with a bool flag of the same name ending in Change:
        /// CancelationDate, RequiredDate and FederalTaxId. Each value and its flag are stored
        /// exactly as passed, and nothing here checks or links them.
        /// </summary>
        public DocumentManagerSettingsAccounting(int paymentTerms, string paymentMethod, string bpProject, DateTime cancelationDate, bool cancelationDateChange, DateTime requiredDate, bool requiredDateChange, string indicator, string federalTaxId, bool federalTaxIdChange)
        {
            PaymentTerms = paymentTerms;
            PaymentMethod = paymentMethod;
            BpProject = bpProject;
            CancelationDate = cancelationDate;
            CancelationDateChange = cancelationDateChange;
            RequiredDate = requiredDate;
            RequiredDateChange = requiredDateChange;
            Indicator = indicator;
            FederalTaxId = federalTaxId;
            FederalTaxIdChange = federalTaxIdChange;
        }

        public int PaymentTerms { get; private set; }
        public string PaymentMethod { get; private set; }
        public string BpProject { get; private set; }
        public DateTime CancelationDate { get; private set; }
        public bool CancelationDateChange { get; private set; }
        public DateTime RequiredDate { get; private set; }
        public bool RequiredDateChange { get; private set; }
        public string Indicator { get; private set; }
        public string FederalTaxId { get; private set; }
        public bool FederalTaxIdChange { get; private set; }
    }
}
