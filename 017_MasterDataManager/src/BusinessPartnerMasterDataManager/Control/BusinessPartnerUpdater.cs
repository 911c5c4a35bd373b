/*
 * Applies one shared set of edits to every business partner in a list of keys through the SAP
 * Business One DI API, and returns a success or error entry per key. Update loads each partner and
 * runs the section setters in a fixed order, then advanced properties and user fields, then saves.
 * Every setter skips a value left at its "unchanged" marker: -999 for numbers, "X" for strings, or
 * a false …Change flag. When transactions are enabled, one transaction covers the whole run, and
 * any failed key rolls back the keys that did succeed. Progress is raised after each key.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO;
using SBO.DI;
using DI = SBO.DI;
using Udf = SBO.Businesslogic.UdfHelper.Udf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace MasterDataManager.BusinessPartnerMasterDataManager.Control
{
    /// <summary>
    /// Holds the edit values for each form section, applies them to every key in PrimaryKeys, and
    /// collects one ResultEntry per key.
    /// </summary>
    public class BusinessPartnerUpdater : DatabaseOperationBase<string>
    {
        /// <summary>
        /// Header edits; Type is cast to BoCardTypes and decides which group code field applies.
        /// </summary>
        private readonly BusinessPartnerHeader _header;

        /// <summary>
        /// General tab edits; ActiveInactive changes the Valid and Frozen flags only when it is
        /// Active or Inactive.
        /// </summary>
        private readonly BusinessPartnerGeneral _general;

        /// <summary>
        /// Accounting edits; each additional account has its own …Change flag, so an empty account
        /// code with the flag set removes that account.
        /// </summary>
        private readonly BusinessPartnerAccounting _accounting;

        /// <summary>
        /// Intrastat edits, written into the partner's IntrastatExtension.
        /// </summary>
        private readonly BusinessPartnerIntrastat _intrastat;

        /// <summary>
        /// Payment terms edits, including the linked credit and commitment limits.
        /// </summary>
        private readonly BusinessPartnerPaymentTerms _paymentTerms;

        /// <summary>
        /// Payment system edits; the incoming or outgoing default method is chosen by the partner's
        /// card type.
        /// </summary>
        private readonly BusinessPartnerPaymentSystem _paymentSystem;

        /// <summary>
        /// Property flags keyed by property number; a value of -999 leaves that property unchanged.
        /// </summary>
        private readonly ManagerSettingsProperties _properties;

        private readonly List<AdvancedProperty> _advanced;

        private readonly List<Udf> _udfs;

        /// <summary>
        /// Keeps references to the passed settings, so changes made to them before the update runs
        /// are picked up; primaryKeys and useTransactions go to the base class.
        /// </summary>
        public BusinessPartnerUpdater(List<string> primaryKeys, BusinessPartnerHeader header, BusinessPartnerGeneral general, BusinessPartnerAccounting accounting, BusinessPartnerIntrastat intrastat, BusinessPartnerPaymentTerms paymentTerms, BusinessPartnerPaymentSystem paymentSystem, ManagerSettingsProperties properties, List<AdvancedProperty> advanced, List<Udf> udfs, bool useTransactions) : base(primaryKeys, useTransactions)
        {
            _header = header;
            _general = general;
            _accounting = accounting;
            _intrastat = intrastat;
            _paymentTerms = paymentTerms;
            _paymentSystem = paymentSystem;
            _properties = properties;
            _advanced = advanced;
            _udfs = udfs;
        }

        public Task<ResultEntryCollection> UpdateAsync()
        {
            // Runs the whole synchronous Update on a task, so exceptions rethrown by Update
            // surface through the returned task.
            return Task<ResultEntryCollection>.Factory.StartNew(Update);
        }

        private ResultEntryCollection Update()
        {
            // One transaction spans all keys, so the final commit or rollback applies to the whole
            // batch.
            if (UseTransactions) { Transactions.Start(); }

            try
            {
                var resultEntryCollection = new ResultEntryCollection();

                // 1-based counter for progress events; after the third of ten keys it reports 3 of
                // 10.
                var current = 1;
                foreach (var primaryKey in PrimaryKeys)
                {
                    // Stays empty until the partner loads, so an exception thrown before that
                    // point yields an entry without a name.
                    var primaryKeyName = string.Empty;
                    try
                    {
                        // A null result is treated as "not found" and recorded as an error for
                        // this key.
                        var bp = GetSapObject(primaryKey);
                        if (bp != null)
                        {
                            primaryKeyName = bp.CardName;

                            //Set all values
                            SetHeader(bp);
                            // Runs after SetHeader, which may already have changed CardType.
                            SetGeneral(bp);
                            SetPaymentTerms(bp);
                            // Must run after SetHeader, because it chooses the incoming or
                            // outgoing payment method from the card type that SetHeader may have
                            // just set.
                            SetPaymentSystem(bp);
                            SetAccounting(bp);
                            SetProperties(bp);
                            SetIntrastat(bp);

                            //Set additional fields
                            SetterAdvanced.Write(new SettingsAdvanced(_advanced), bp, 
                                primaryKey.ToString(CultureInfo.InvariantCulture));
                            // Advanced settings and user fields are written after the standard
                            // fields, so they can override values set above before the single
                            // Update call.
                            SetterUdf.Write(new ManagerSettingsUdf(_udfs), bp, bp.UserFields.Fields, 
                                primaryKey.ToString(CultureInfo.InvariantCulture));

                            //Update
                            if (bp.Update() == 0)
                                resultEntryCollection.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessfully,
                                    primaryKey, primaryKeyName));
                            else
                            {
                                // A nonzero return code from Update means failure, and the DI
                                // API's last error text becomes the note.
                                resultEntryCollection.Add(new ResultEntry(false, DI.GetLastError.ErrorNumberAndDescription,
                                    primaryKey, primaryKeyName));
                                if (UseTransactions) { Transactions.Start(); }
                            }
                        }
                        else
                        {
                            resultEntryCollection.Add(new ResultEntry(false, LRF.Translation.BusinessPartnerNotFound, primaryKey, null, null));
                            if (UseTransactions) { Transactions.Start(); }
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from any setter or from the save are caught per key, so one
                        // bad key does not stop the rest of the batch.
                        resultEntryCollection.Add(new ResultEntry(false, e.Message, primaryKey, primaryKeyName));
                        if (UseTransactions) { Transactions.Start(); }
                    }

                    // Raised for every key, whether it succeeded or failed.
                    OnNotifyProgress(new ProgressEventArgs(current, PrimaryKeys.Count, ProgressEventArgsType.Updating));
                    current++;
                }

                if (UseTransactions)
                {
                    // Commits only when no key failed.
                    if (resultEntryCollection.CountError == 0) { Transactions.EndAndCommit(); }
                    else
                    {
                        // With 3 keys and 1 failure, the 2 successful entries get the rollback
                        // text appended in brackets, because their saves are undone by the
                        // rollback below.
                        foreach (var resultEntry in resultEntryCollection.Where(t => t.Success))
                        {
                            resultEntry.Note = string.Format("{0} ({1})", resultEntry.Note,
                                LRF.Translation.RollbackDueToTransaction);
                        }
                        Transactions.EndAndRollback();
                    }
                }

                return resultEntryCollection;
            }
            catch (Exception)
            {
                // Reached only by exceptions outside the per-key handling; EndAndRollback is
                // called here whatever UseTransactions holds, then the exception is passed on to
                // the caller.
                Transactions.EndAndRollback();

                throw;
            }
        }

        private void SetIntrastat(IBusinessPartners bp)
        {
            // Each value is written only when it differs from the -999 marker; IntrastatRelevant
            // is cast straight to BoYesNoEnum.
            if (_intrastat.IntrastatRelevant != -999) { bp.IntrastatExtension.IntrastatRelevant = (BoYesNoEnum)_intrastat.IntrastatRelevant; }
            if (_intrastat.NatureOfTransactions != -999) { bp.IntrastatExtension.NatureOfTransactions = _intrastat.NatureOfTransactions; }
            if (_intrastat.StatisticalProcedure != -999) { bp.IntrastatExtension.StatisticalProcedure = _intrastat.StatisticalProcedure; }
            if (_intrastat.Incoterms != -999) { bp.IntrastatExtension.Incoterms = _intrastat.Incoterms; }
            if (_intrastat.TransportMode != -999) { bp.IntrastatExtension.TransportMode = _intrastat.TransportMode; }
            if (_intrastat.PortOfEntryOrExit != -999) { bp.IntrastatExtension.PortOfEntryOrExit = _intrastat.PortOfEntryOrExit; }
            if (_intrastat.CustomsProcedure != -999) { bp.IntrastatExtension.CustomsProcedure = _intrastat.CustomsProcedure; }
            // The domestic or foreign identifier is a flagged value, so setting the flag with an
            // empty identifier writes that empty value.
            if (_intrastat.DomesticForeignIdentifierChange) { bp.IntrastatExtension.DomesticOrForeignID = _intrastat.DomesticForeignIdentifier; }
        }

        private void SetProperties(IBusinessPartners bp)
        {
            // Every property not marked -999 is written; the stored int is cast to BoYesNoEnum.
            foreach (var kvp in _properties.Properties.Where(x => x.Value != -999))
            {
                bp.Properties[kvp.Key] = (BoYesNoEnum)kvp.Value;
            }
        }

        private void SetAccounting(IBusinessPartners bp)
        {
            if(_accounting.BlockDunningLetters != -999) { bp.BlockDunning = (BoYesNoEnum) _accounting.BlockDunningLetters; }
            if(_accounting.DownPaymentClearingAcctChange) { bp.DownPaymentClearAct = _accounting.DownPaymentClearingAcct; }
            // The receivable or payable control account goes to DebitorAccount whatever the card
            // type.
            if(_accounting.AccountReceivablePayableAcctChange) {bp.DebitorAccount = _accounting.AccountReceivablePayableAcct; }

            // The account lines are read only when at least one additional account is being
            // changed.
            if (_accounting.DownPaymentAccountChange || _accounting.AssetsAccountChange || _accounting.UnpaidBillOfExchangeAccountChange ||
                _accounting.AssetsBillOfExchangeAccountPayableChange || _accounting.BillOfExchangeAccountPayableChange ||
                _accounting.BillOfExchangeAccountReceivableChange || _accounting.BillOfExchangeDiscountedAccountChange ||
                _accounting.BillOfExchangeOnCollectionChange || _accounting.BillOfExchangePresentationChange ||
                _accounting.DomesticAccountChange || _accounting.DoubtfulDebtsAccountChange || _accounting.ForeignAccountChange)
            {
                var accountReceivablePayable = bp.AccountRecivablePayables;
                // Maps each account type already present to its line index; lines typed botaNone
                // are skipped because they hold no account.
                var currentData = new Dictionary<BoBpAccountTypes, int>();
                for (var i = 0; i < accountReceivablePayable.Count; i++)
                {
                    accountReceivablePayable.SetCurrentLine(i);
                    // Dictionary.Add throws on a repeated key, so two lines with the same type
                    // would end this key through the per-key catch.
                    if (accountReceivablePayable.AccountType != BoBpAccountTypes.botaNone) { currentData.Add(accountReceivablePayable.AccountType, i); }
                }

                if (_accounting.DownPaymentAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.DownPaymentAccount, BoBpAccountTypes.botaDownPaymentTemporaryAccount);
                }
                if (_accounting.AssetsAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.AssetsAccount, BoBpAccountTypes.botaAssets);
                }
                if (_accounting.UnpaidBillOfExchangeAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.UnpaidBillOfExchangeAccount, BoBpAccountTypes.botaUnpaidBillsOfExchange);
                }
                if (_accounting.AssetsBillOfExchangeAccountPayableChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.AssetsBillOfExchangeAccountPayable, BoBpAccountTypes.botaBillOfExchangeOnClearanceAccountForVendors);
                }
                if (_accounting.BillOfExchangeAccountPayableChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.BillOfExchangeAccountPayable, BoBpAccountTypes.botaBillOfExchangePayables);
                }
                if (_accounting.BillOfExchangeAccountReceivableChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.BillOfExchangeAccountReceivable, BoBpAccountTypes.botaBillOfExchangeReceivables);
                }
                if (_accounting.BillOfExchangeDiscountedAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.BillOfExchangeDiscountedAccount, BoBpAccountTypes.botaDiscountBillOfExchangeDebts);
                }
                if (_accounting.BillOfExchangeOnCollectionChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.BillOfExchangeOnCollection, BoBpAccountTypes.botaBillOfExchangeOnCollection);
                }
                if (_accounting.BillOfExchangePresentationChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.BillOfExchangePresentation, BoBpAccountTypes.botaBillOfExchangePresentation);
                }
                if (_accounting.DomesticAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.DomesticAccount, BoBpAccountTypes.botaDomesticVatControl);
                }
                if (_accounting.DoubtfulDebtsAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.DoubtfulDebtsAccount, BoBpAccountTypes.botaDoubtfulDebts);
                }
                if (_accounting.ForeignAccountChange)
                {
                    AddUpdateAdditionalAccount(accountReceivablePayable, currentData, _accounting.ForeignAccount, BoBpAccountTypes.botaForeignVatControl);
                }
            }

            // TaxStatus is cast to BoVatStatus; the tax group uses the "X" marker because it is a
            // string.
            if (_accounting.TaxStatus != -999) { bp.VatLiable = (BoVatStatus)_accounting.TaxStatus; }
            if (_accounting.TaxGroup != "X") { bp.VatGroup = _accounting.TaxGroup; }
        }

        /// <summary>
        /// Adds, updates or clears the account line of one type; currentData is kept up to date so
        /// later calls in the same pass can see lines that were just added.
        /// </summary>
        private static void AddUpdateAdditionalAccount(BPAccountReceivablePayble bpAccountReceivablePayble, Dictionary<BoBpAccountTypes, int> currentData, string accountCode, BoBpAccountTypes accountType)
        {
            //Existing entry
            if (currentData.ContainsKey(accountType))
            {
                //Update account code
                if (!string.IsNullOrEmpty(accountCode))
                {
                    bpAccountReceivablePayble.SetCurrentLine(currentData[accountType]);
                    bpAccountReceivablePayble.AccountCode = accountCode;
                }
                else
                {
                    // An empty account code clears the existing line by blanking the code and
                    // setting its type to botaNone, which the scan in SetAccounting then ignores.
                    bpAccountReceivablePayble.SetCurrentLine(currentData[accountType]);
                    bpAccountReceivablePayble.AccountCode = accountCode;
                    bpAccountReceivablePayble.AccountType = BoBpAccountTypes.botaNone;
                }
            }
                //No existing entry
            else
            {
                //Add and update account code
                if (!string.IsNullOrEmpty(accountCode))
                {
                    // When no typed line exists yet, the line the cursor is on is reused instead
                    // of adding one. For example, on a partner with no additional accounts, the
                    // first new account fills that line and the second one, seeing a count of 1,
                    // calls Add.
                    if (currentData.Count != 0) { bpAccountReceivablePayble.Add(); }
                    bpAccountReceivablePayble.AccountType = accountType;
                    bpAccountReceivablePayble.AccountCode = accountCode;
                    // Index -1 only marks that the type now exists; each type is handled once per
                    // pass, so it is never used to select a line.
                    currentData.Add(bpAccountReceivablePayble.AccountType, -1);
                }
            }
        }
        
        private void SetPaymentSystem(IBusinessPartners bp)
        {
            if (_paymentSystem.SinglePayment != -999) { bp.SinglePayment = (BoYesNoEnum)_paymentSystem.SinglePayment; }
            if (_paymentSystem.CollectionAuthorization != -999) { bp.CollectionAuthorization = (BoYesNoEnum)_paymentSystem.CollectionAuthorization; }

            // Customers and leads take the incoming method, suppliers the outgoing one; any other
            // card type leaves the method untouched.
            switch (bp.CardType)
            {
                case BoCardTypes.cCustomer:
                case BoCardTypes.cLid:
                    if (_paymentSystem.DefaultPaymentMethodIn != "X")
                    {
                        // The method must appear in the partner's method list before it can be the
                        // default, so it is added first.
                        AddPaymentMethodIfMissing(bp, _paymentSystem.DefaultPaymentMethodIn);
                        bp.PeymentMethodCode = _paymentSystem.DefaultPaymentMethodIn;
                    }
                    break;
                case BoCardTypes.cSupplier:
                    if (_paymentSystem.DefaultPaymentMethodOut != "X")
                    {
                        AddPaymentMethodIfMissing(bp, _paymentSystem.DefaultPaymentMethodOut);
                        bp.PeymentMethodCode = _paymentSystem.DefaultPaymentMethodOut;
                    }
                    break;
            }
        }

        private static void AddPaymentMethodIfMissing(IBusinessPartners bp, string paymentMethodToCheck)
        {
            var bpPaymentMethod = bp.BPPaymentMethods;
            var i = 0;
            var exists = false;
            // Stops at the first case-insensitive match, so "dd" matches an existing "DD".
            while (!exists && i < bpPaymentMethod.Count)
            {
                bpPaymentMethod.SetCurrentLine(i);
                if (bpPaymentMethod.PaymentMethodCode.ToUpperInvariant() == paymentMethodToCheck.ToUpperInvariant()) { exists = true; }
                i++;
            }

            if (!exists)
            {
                bpPaymentMethod.SetCurrentLine(0);
                if (string.IsNullOrEmpty(bpPaymentMethod.PaymentMethodCode)) { bpPaymentMethod.PaymentMethodCode = paymentMethodToCheck; }
                else
                {
                    bpPaymentMethod.Add();
                    bpPaymentMethod.PaymentMethodCode = paymentMethodToCheck;
                }
            }
        }

        private void SetPaymentTerms(IBusinessPartners bp)
        {
            if (_paymentTerms.PaymentTerms != -999) { bp.PayTermsGrpCode = _paymentTerms.PaymentTerms; }
            if (_paymentTerms.InterestOnArrearsChange) { bp.IntrestRatePercent = _paymentTerms.InterestOnArrears; }
            if (_paymentTerms.Pricelist != -999) { bp.PriceListNum = _paymentTerms.Pricelist; }
            if (_paymentTerms.TotalDiscountChange) { bp.DiscountPercent = _paymentTerms.TotalDiscount; }
            // Credit limit is applied before commitment limit, so the commitment check below
            // compares against the new credit limit.
            if (_paymentTerms.CreditLimitChange)
            {
                // Raises the commitment limit when it would fall below the credit limit. With a
                // commitment limit of 3000 and a credit limit of 5000, both become 5000.
                if (_paymentTerms.CreditLimit > bp.MaxCommitment)
                {
                    bp.CreditLimit = _paymentTerms.CreditLimit;
                    bp.MaxCommitment = _paymentTerms.CreditLimit;
                }
                else
                {
                    bp.CreditLimit = _paymentTerms.CreditLimit;
                }
            }
            // The commitment limit never goes below the credit limit. A requested 2000 with a
            // credit limit of 5000 stores 5000.
            if (_paymentTerms.CommitmentLimitChange) { bp.MaxCommitment = bp.CreditLimit > _paymentTerms.CommitmentLimit ? bp.CreditLimit : _paymentTerms.CommitmentLimit; }
            if (_paymentTerms.DunningTerm != "X") { bp.DunningTerm = _paymentTerms.DunningTerm; }
            // Priority is cast to int because the setting holds it in another numeric type.
            if (_paymentTerms.Priority != -999) { bp.Priority = (int) _paymentTerms.Priority; }
            if (_paymentTerms.AllowPartialDeliveryOnSalesOrder != -999) { bp.PartialDelivery = (BoYesNoEnum)_paymentTerms.AllowPartialDeliveryOnSalesOrder; }
            // The per-row partial delivery flag maps to the partner's BackOrder field.
            if (_paymentTerms.AllowPartialDeliveryPerRow != -999) { bp.BackOrder = (BoYesNoEnum)_paymentTerms.AllowPartialDeliveryPerRow; }
        }

        private void SetGeneral(IBusinessPartners bp)
        {
            if (_general.ShippingType != -999) { bp.ShippingType = _general.ShippingType; }
            if (_general.Project != "X") { bp.ProjectCode = _general.Project; }
            if (_general.SalesEmployee != -999) { bp.SalesPersonCode = _general.SalesEmployee; }
            if (_general.Territory != -999) { bp.Territory = _general.Territory; }
            if (_general.BpChannelCodeChange) { bp.ChannelBP = _general.BpChannelCode; }
            if (_general.TechnicianChange) { bp.DefaultTechnician = _general.Technician; }
            if (_general.FactoringIndicator != "X") { bp.Indicator = _general.FactoringIndicator; }
            if (_general.Language != -999) { bp.LanguageCode = _general.Language; }
            // Active and Inactive always set Valid and Frozen together as opposites; any other
            // value leaves both unchanged.
            switch (_general.ActiveInactive)
            {
                case ActiveInactive.Active:
                    bp.Valid = BoYesNoEnum.tYES;
                    bp.Frozen = BoYesNoEnum.tNO;
                    break;
                case ActiveInactive.Inactive:
                    bp.Frozen = BoYesNoEnum.tYES;
                    bp.Valid = BoYesNoEnum.tNO;
                    break;
            }
        }

        private void SetHeader(IBusinessPartners bp)
        {
            // CardType is set first so the group switch below uses the new type; customers and
            // leads take the customer group.
            if (_header.Type != -999) { bp.CardType = (BoCardTypes)_header.Type; }
            switch (bp.CardType)
            {
                case BoCardTypes.cCustomer:
                case BoCardTypes.cLid:
                    if (_header.CustomerGroup != -999) { bp.GroupCode = _header.CustomerGroup; }
                    break;
                case BoCardTypes.cSupplier:
                    if (_header.SupplierGroup != -999) { bp.GroupCode = _header.SupplierGroup; }
                    break;
            }

            // Currency uses the string marker "X" for "unchanged".
            if (_header.Currency != "X") { bp.Currency = _header.Currency; }
        }
        
        private IBusinessPartners GetSapObject(string primaryKey)
        {
            // Loads the partner by card code; Update handles a null return as a missing partner.
            return B1BusinessObjects.BusinessPartners.GetByKey(primaryKey);
        }
    }
}
