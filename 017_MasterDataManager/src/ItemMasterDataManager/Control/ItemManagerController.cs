/*
 * Applies bulk changes to a list of item master records, or deletes them, through the DI API and
 * reports one result per requested key. Execute builds an ItemOptionSetter from the settings once.
 * For each key it loads the item with GetByKey, lets the setter write the chosen fields and calls
 * Update. DeleteSelectedItems loads each item and calls Remove instead. Both can wrap the whole
 * run in Transactions, committing only when the collection holds no errors and otherwise rolling
 * back and marking the successful entries. Exceptions are rethrown after EndAndRollback is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBO.UI;
using SBO.DI;
using MasterDataManager.LRF;
using MasterDataManager.ItemMasterDataManager.Model;
using SBO.Functions;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.Model.Settings;
using SAPbobsCOM;
using MasterDataManager.Shared.Control;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public static class ItemManagerController
    {

        /// <summary>
        /// Returns one entry per key in selectedItems, in list order; an empty list runs no loop
        /// and adds no entries.
        /// </summary>
        public static ResultEntryCollection Execute(List<string> selectedItems, ItemManagerSettings settings)
        {
            var resultCollection = new ResultEntryCollection();

            if (settings.UseTransActions)
            {
                Transactions.Start();
            }

            try
            {
                // Built once for the whole run, so every item receives the same setting values.
                var setter = new ItemOptionSetter(settings);

                for (var i = 0; i < selectedItems.Count; i++)
                {
                    // Shows progress as position and total; for example, the third of ten keys
                    // formats the message with 3 and 10.
                    Notification.StatusbarWarning(string.Format(Translation.UpdatingItemPleaseWait, i + 1, selectedItems.Count));
                    var docEntry = selectedItems[i];

                    // A null result means no item matched the key, and that case is recorded as a
                    // failure without any further DI API call.
                    Items item = B1BusinessObjects.Items.GetByKey(docEntry);

                    if (item != null)
                    {
                        setter.SetData(item);

                        // Update returns zero on success; any other code is reported with the
                        // error text read from GetLastError right after the call.
                        if (item.Update() != 0)
                        {
                            resultCollection.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription,
                                item.ItemCode, item.ItemName, null));

                            if (settings.UseTransActions)
                            {
                                Transactions.Start();
                            }
                        }
                        else
                        {
                            resultCollection.Add(new ResultEntry(true, Translation.ExecutedSuccessful, item.ItemCode,
                                item.ItemName, null));
                        }
                    }
                    else
                    {
                        // The key is reported in the item code column and the name is empty,
                        // because no item was loaded.
                        resultCollection.Add(new ResultEntry(false, Translation.ItemNotFound, docEntry, string.Empty,
                            null));
                    }
                }

                if (settings.UseTransActions)
                {
                    // With transactions, one failed entry rolls back every update in the run,
                    // including those that reported success.
                    if (resultCollection.CountError == 0)
                    {
                        Transactions.EndAndCommit();
                    }
                    else
                    {
                        // Successful entries get a rollback note appended so the report does not
                        // show them as applied. For example, with keys A, B and C where B fails, A
                        // and C stay marked successful but carry the rollback suffix.
                        foreach (var result in resultCollection.Where(result => result.Success))
                        {
                            result.Note += " (" + Translation.RollbackDueToTransaction + ")";
                        }

                        Transactions.EndAndRollback();
                    }
                }

                return resultCollection;
            }
            catch
            {
                // Any exception ends the run with EndAndRollback and is rethrown, so the results
                // gathered so far are not returned.
                Transactions.EndAndRollback();
                throw;
            }
        }

        /// <summary>
        /// Same flow as Execute, with Remove in place of setting data and calling Update, and with
        /// the same progress text and transaction handling.
        /// </summary>
        public static ResultEntryCollection DeleteSelectedItems(List<string> selectedItems, bool useTransactions)
        {
            var resultCollection = new ResultEntryCollection();

            if (useTransactions)
            {
                Transactions.Start();
            }

            try
            {
                for (var i = 0; i < selectedItems.Count; i++)
                {
                    Notification.StatusbarWarning(string.Format(Translation.UpdatingItemPleaseWait, i + 1, selectedItems.Count));
                    var docEntry = selectedItems[i];

                    Items item = B1BusinessObjects.Items.GetByKey(docEntry);

                    if (item != null)
                    {
                        // Remove also returns zero on success; a failure carries the DI API error
                        // text into the result.
                        if (item.Remove() != 0)
                        {
                            resultCollection.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription,
                                item.ItemCode, item.ItemName, null));

                            if (useTransactions)
                            {
                                Transactions.Start();
                            }
                        }
                        else
                        {
                            resultCollection.Add(new ResultEntry(true, Translation.ExecutedSuccessful, item.ItemCode,
                                item.ItemName, null));
                        }
                    }
                    else
                    {
                        resultCollection.Add(new ResultEntry(false, Translation.ItemNotFound, docEntry, string.Empty,
                            null));
                    }
                }

                if (useTransactions)
                {
                    // As in Execute, any error entry makes the whole batch roll back.
                    if (resultCollection.CountError == 0)
                    {
                        Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var result in resultCollection.Where(result => result.Success))
                        {
                            result.Note += " (" + Translation.RollbackDueToTransaction + ")";
                        }

                        Transactions.EndAndRollback();
                    }
                }

                return resultCollection;
            }
            catch
            {
                Transactions.EndAndRollback();
                throw;
            }
        }

    }
}
