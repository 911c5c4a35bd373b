/*
 * Writes one set of field values from the settings onto a list of existing chart-of-accounts
 * records and returns a result entry for every account. UpdateAccounts stores the settings in a
 * static property, then loads each account by number, applies the setters through SetData and
 * calls Update. The setters all read that static property, so it must be assigned before SetData
 * runs. When transactions are enabled, the whole batch commits only if no account failed, and
 * otherwise rolls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using MasterDataManager.GlAccountDataManager.Model;
using MasterDataManager.Shared.Model;
using SBO.UI;

namespace MasterDataManager.GlAccountDataManager.Control
{
    public class GlAccountUpdateController
    {
        /// <summary>
        /// This is state shared by every setter below. It is overwritten on each UpdateAccounts
        /// call, so two overlapping calls would mix their settings.
        /// </summary>
        public static GlAccountSettings Settings { get; set; }

        /// <summary>
        /// Returns one entry per input account, in input order, whether the account was updated,
        /// failed on Update, or was not found. An empty list adds no entries, and with transactions
        /// on it commits at once.
        /// </summary>
        public static ResultEntryCollection UpdateAccounts(GlAccountSettings settings, List<GlAccountGridObject> accountsToUpdate)
        {
            Settings = settings;
            var result = new ResultEntryCollection();

            //start transaction
            if (Settings.UseTransactions)
            {
                // Opens the transaction before the loop so that every Update below runs inside it.
                SBO.DI.Transactions.Start();
            }

            try
            {
                for (int i = 0; i < accountsToUpdate.Count; i++)
                {
                    // The counter is shown one-based, so the first of three accounts reads as 1 of
                    // 3.
                    Notification.StatusbarWarning(string.Format(LRF.Translation.UpdatingGlAccountPleaseWait, i+1, accountsToUpdate.Count));
                    var importItem = accountsToUpdate[i];

                    //get data
                    var existingAccount = SBO.DI.B1BusinessObjects.ChartOfAccounts.GetByKey(importItem.Number);

                    // A missing account is recorded as an error but does not stop the loop. With
                    // transactions on, it still forces the final rollback.
                    if (existingAccount != null)
                    {
                        SetData(existingAccount);
                        // A nonzero return from Update counts as failure, and the message is taken
                        // from the DI last-error description.
                        if (existingAccount.Update() != 0)
                        {
                            result.Add(new ResultEntry(false, SBO.DI.GetLastError.ErrorDescription, importItem.NumberFormatted,
                                                       importItem.Name));
                            //restart transaction
                            if (Settings.UseTransactions)
                            {
                                // After a failed Update a new Start is issued, so the remaining
                                // accounts still go through Update inside a transaction.
                                SBO.DI.Transactions.Start();
                            }
                        }
                        else
                        {
                            result.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessfully, importItem.NumberFormatted, importItem.Name));
                        }
                    }
                    else
                    {
                        result.Add(new ResultEntry(false, LRF.Translation.GlAccountNotFound, importItem.NumberFormatted, importItem.Name));
                    }
                }

                //end transaction
                if (Settings.UseTransactions)
                {
                    // The batch is committed only when every account succeeded.
                    if (result.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        // Entries that did succeed get a rollback note, because their changes are
                        // undone too. For example, with three accounts where the second fails,
                        // entries one and three stay marked as successes but carry the note.
                        foreach (var entry in result.Where(t => t.Success))
                        {
                            entry.Note += " (" + LRF.Translation.RollbackDueToTransaction + ")";
                        }

                        SBO.DI.Transactions.EndAndRollback();
                    }
                }

                return result;
            }
            catch
            {
                // Any exception, including a wrapped UDF error from SetUdfs, ends with a rollback
                // and is rethrown unchanged to the caller.
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }

        #region Setters

        /// <summary>
        /// Each of dimensions 1 to 5 writes its own distribution rule relevance flag.
        /// </summary>
        private static void SetData(ChartOfAccounts account)
        {
            // Order matters, because the UDF step runs last and a PROPERTY: value reads the
            // account after the earlier setters have changed it. For example, a UDF set to
            // PROPERTY:AccountType gets the new type, not the stored one.
            SetConfidential(account);
            SetAccountType(account);
            SetProject(account);
            SetDimension1(account);
            SetDimension2(account);
            SetDimension3(account);
            SetDimension4(account);
            SetDimension5(account);
            SetCategory(account);
            SetRelevantToBudget(account);
            SetAdavanced(account);
            SetUdfs(account);
        }

        private static void SetConfidential(ChartOfAccounts account)
        {
            // The value -999 leaves the field unchanged. Any other number is cast straight to the
            // enum, so it must be a valid BoYesNoEnum value.
            if (Settings.GlAccountHeader.Confidential != -999)
            {
                account.Protected = (BoYesNoEnum) Settings.GlAccountHeader.Confidential;
            }
        }

        private static void SetAccountType(ChartOfAccounts account)
        {
            if (Settings.GlAccountHeader.AccountType != -999)
            {
                account.AccountType = (BoAccountTypes) Settings.GlAccountHeader.AccountType;
            }
        }

        private static void SetProject(ChartOfAccounts account)
        {
            // There are three cases. An empty or null project clears the code and marks the
            // account not project-relevant, "X" leaves both fields unchanged, and any other text
            // becomes the project code and sets relevance to yes.
            if (string.IsNullOrEmpty(Settings.GlAccountHeader.Project))
            {
                account.ProjectCode = null;
                account.ProjectRelevant = BoYesNoEnum.tNO;
            }
            else if (Settings.GlAccountHeader.Project != "X")
            {
                account.ProjectCode = Settings.GlAccountHeader.Project;
                account.ProjectRelevant = BoYesNoEnum.tYES;
            }
        }

        private static void SetDimension1(ChartOfAccounts account)
        {
            // This follows the same three-way rule as the project: empty clears the rule and its
            // relevance, "X" keeps the current values, and anything else is written as the rule
            // code with relevance yes. Dimensions 2 to 5 repeat this pattern on their own fields.
            if (string.IsNullOrEmpty(Settings.GlAccountHeader.Dimension1))
            {
                account.DistributionRuleRelevant = BoYesNoEnum.tNO;
                account.LoadingFactorCode = string.Empty;
            }
            else if (Settings.GlAccountHeader.Dimension1 != "X")
            {
                account.DistributionRuleRelevant = BoYesNoEnum.tYES;
                account.LoadingFactorCode = Settings.GlAccountHeader.Dimension1;
            }
        }

        private static void SetDimension2(ChartOfAccounts account)
        {
            if (string.IsNullOrEmpty(Settings.GlAccountHeader.Dimension2))
            {
                account.DistributionRule2Relevant = BoYesNoEnum.tNO;
                account.LoadingFactorCode2 = string.Empty;
            }
            else if (Settings.GlAccountHeader.Dimension2 != "X")
            {
                account.DistributionRule2Relevant = BoYesNoEnum.tYES;
                account.LoadingFactorCode2 = Settings.GlAccountHeader.Dimension2;
            }
        }

        private static void SetDimension3(ChartOfAccounts account)
        {
            if (string.IsNullOrEmpty(Settings.GlAccountHeader.Dimension3))
            {
                account.DistributionRule3Relevant = BoYesNoEnum.tNO;
                account.LoadingFactorCode3 = string.Empty;
            }
            else if (Settings.GlAccountHeader.Dimension3 != "X")
            {
                account.DistributionRule3Relevant = BoYesNoEnum.tYES;
                account.LoadingFactorCode3 = Settings.GlAccountHeader.Dimension3;
            }
        }
        
        private static void SetDimension4(ChartOfAccounts account)
        {
            if (string.IsNullOrEmpty(Settings.GlAccountHeader.Dimension4))
            {
                account.DistributionRule4Relevant = BoYesNoEnum.tNO;
                account.LoadingFactorCode4 = string.Empty;
            }
            else if (Settings.GlAccountHeader.Dimension4 != "X")
            {
                account.DistributionRule4Relevant = BoYesNoEnum.tYES;
                account.LoadingFactorCode4 = Settings.GlAccountHeader.Dimension4;
            }
        }
        
        private static void SetDimension5(ChartOfAccounts account)
        {
            if (string.IsNullOrEmpty(Settings.GlAccountHeader.Dimension5))
            {
                account.DistributionRule5Relevant = BoYesNoEnum.tNO;
                account.LoadingFactorCode5 = string.Empty;
            }
            else if (Settings.GlAccountHeader.Dimension5 != "X")
            {
                account.DistributionRule5Relevant = BoYesNoEnum.tYES;
                account.LoadingFactorCode5 = Settings.GlAccountHeader.Dimension5;
            }
        }

        private static void SetCategory(ChartOfAccounts account)
        {
            // The value -999 leaves the category unchanged, and any other number is written as is.
            if (Settings.GlAccountDetails.Category != -999)
            {
                account.Category = Settings.GlAccountDetails.Category;
            }
        }

        private static void SetRelevantToBudget(ChartOfAccounts account)
        {
            // The value -999 keeps the current budget flag, and any other number is cast to
            // BoYesNoEnum.
            if (Settings.GlAccountDetails.RelevantToBudget != -999)
            {
                account.BudgetAccount = (BoYesNoEnum) Settings.GlAccountDetails.RelevantToBudget;
            }
        }

        private static void SetAdavanced(ChartOfAccounts account)
        {
            // The advanced settings are handed over together with the interface type and the
            // account code. The setter reads neither Settings nor the static property directly.
            var setter = new Shared.Control.SetterAdvanced(Settings.Advanced);
            setter.SetAdvanced(account, typeof (IChartOfAccounts), account.Code);
        }

        private static void SetUdfs(ChartOfAccounts account)
        {
            string docKey = account.Code;
            Fields fields = account.UserFields.Fields;
            // Only UDFs marked as changed and with a non-null value are written. An empty string
            // passes this filter and is written as is.
            foreach (var udf in Settings.Udfs.Udfs.Where(udf => udf.Changed && udf.Value != null))
            {
                try
                {
                    // Property lookups go through the IChartOfAccounts type description and are
                    // invoked on the account object.
                    Type kind = typeof(IChartOfAccounts);
                    object value = udf.Value;

                    //reference property on account
                    if (udf.Value.ToUpperInvariant().StartsWith("PROPERTY:"))
                    {
                        value = kind.InvokeMember(udf.Value.Remove(0, 9), System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, account, null, System.Globalization.CultureInfo.InvariantCulture);

                        // The casts unbox, so for numeric and date UDF types the referenced
                        // property's runtime type must be exactly int, double or DateTime. Other
                        // UDF types store the value's string form.
                        switch (udf.UdfType)
                        {
                            case SBO.Businesslogic.UdfType.Integer:
                            case SBO.Businesslogic.UdfType.Autonumeric:
                                value = (int) value;
                                break;
                            case SBO.Businesslogic.UdfType.Currency:
                            case SBO.Businesslogic.UdfType.Price:
                            case SBO.Businesslogic.UdfType.Quantity:
                            case SBO.Businesslogic.UdfType.Percentage:
                            case SBO.Businesslogic.UdfType.Measurement:
                            case SBO.Businesslogic.UdfType.Rate:
                                value = (double) value;
                                break;
                            case SBO.Businesslogic.UdfType.DateTime:
                                value = (DateTime) value;
                                break;
                            default:
                                value = value.ToString();
                                break;
                        }
                    }
                    else if (udf.Value.ToUpperInvariant().StartsWith("SQL:"))
                    {
                        // Removing 4 characters drops "SQL:". Every Dockey@ in the query is then
                        // replaced with the account code, with single quotes doubled. For example,
                        // "SELECT x FROM t WHERE k='Dockey@'" for code 4711 becomes "...k='4711'".
                        string sql = udf.Value.Remove(0, 4);
                        sql = ReplaceDocKeyWithData(docKey.Replace("'", "''"), sql);
                        switch (udf.UdfType)
                        {
                            case SBO.Businesslogic.UdfType.Integer:
                            case SBO.Businesslogic.UdfType.Autonumeric:
                                // Each UDF type is read through the read-only data layer with the
                                // getter that matches it, so the query must return a value
                                // convertible to that type.
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(sql, SBO.QueryParsingOptions.ParseQuery);
                                break;
                            case SBO.Businesslogic.UdfType.Currency:
                            case SBO.Businesslogic.UdfType.Price:
                            case SBO.Businesslogic.UdfType.Quantity:
                            case SBO.Businesslogic.UdfType.Percentage:
                            case SBO.Businesslogic.UdfType.Measurement:
                            case SBO.Businesslogic.UdfType.Rate:
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(sql, SBO.QueryParsingOptions.ParseQuery);
                                break;
                            case SBO.Businesslogic.UdfType.DateTime:
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(sql, SBO.QueryParsingOptions.ParseQuery);
                                break;
                            default:
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql, SBO.QueryParsingOptions.ParseQuery);
                                break;
                        }
                    }

                    // The UDF alias is stored without its prefix, so "U_" is added to reach the
                    // user field. Values with neither prefix are written as the literal text.
                    fields.Item("U_" + udf.Alias).Value = value;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // Only COM errors are wrapped, and the new message names the UDF alias and
                    // table so a failing field can be found. The original exception object is not
                    // kept.
                    throw new System.Runtime.InteropServices.COMException(string.Format("UDF [{0}] on table [{1}] Error: {2}", udf.Alias, udf.Table, ex.Message));
                }
            }
        }

        /// <summary>
        /// Replaces the "Dockey@" text with the given key
        /// </summary>
        /// <param name="key">Key to insert into String</param>
        /// <param name="replace">The replacable string</param>
        public static string ReplaceDocKeyWithData(string key, string replace)
        {
            // Matching ignores case, so "DOCKEY@" and "dockey@" are replaced as well, and every
            // occurrence in the text is replaced, not only the first.
            var regex = new System.Text.RegularExpressions.Regex("Dockey@", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return regex.Replace(replace, key);
        }
        #endregion
    }
}
