/*
 * Runs bulk actions over a list of selected document keys through the SAPbobsCOM DI API. The
 * actions are applying a settings bundle, closing, cancelling, creating reversing documents, and
 * setting the gross profit base price list. Every public method follows one path: optionally start
 * a transaction, resolve each key to a business object by its object type code, make one DI call
 * per document, and record one ResultEntry for it. At the end the batch commits only if no entry
 * failed; otherwise it rolls back and marks the successful entries as rolled back. Any exception
 * rolls back and is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MasterDataManager.Shared.Model;
using MasterDataManager.DocumentDataManager.Model;
using SAPbobsCOM;
using SBO.Functions.Extensions;

namespace MasterDataManager.DocumentDataManager.Control
{
    /// <summary>
    /// Holds no state of its own; each method builds its result collection locally and shares only
    /// the DI access through SBO with the other methods.
    /// </summary>
    public static class DocumentManagerController
    {
        /// <summary>
        /// Applies the settings to the selected documents
        /// </summary>
        /// <param name="docObjectType">The document object type</param>
        public static ResultEntryCollection Execute(List<int> selectedDocuments, DocumentManagerSettings settings, string docObjectType)
        {
            // The collection gets one entry per key that resolved to a business object. Keys whose
            // type code is not handled add nothing, so its count can be lower than
            // selectedDocuments.Count.
            var execResult = new ResultEntryCollection();
            // When settings.UseTransActions is set, all updates in the batch share one
            // transaction, so that a single failure can undo every update at the end.
            if (settings.UseTransActions)
            {
                SBO.DI.Transactions.Start();
            }
          
            try
            {

                //Instantiate the optionsetter 
                var optSetter = new DocumentOptionSetter(settings);

                //For each 
                for (int i = 0; i < selectedDocuments.Count; i++)
                {

                    // Progress is shown as a 1-based position, e.g. the first of three documents
                    // shows (1/3) and the last shows (3/3).
                    SBO.UI.Notification.StatusbarWarning($"Updating document ({i + 1}/{selectedDocuments.Count})");

                    var current = selectedDocuments[i];
                    // The key is resolved through the object type code. A null result means the
                    // code is not mapped, and the document is skipped without a result entry.
                    var oDoc = GetDocFromObjectType(docObjectType,current);

                    if (oDoc != null)
                    {
                        // DocEntry is read before SetData and Update run, and the result entry
                        // stores this value.
                        var docEntry = oDoc.DocEntry;

                        //Sets the options
                        optSetter.SetData(oDoc);

                        // Update returns 0 on success. Any other value is a DI error, and its
                        // number and text are read from the last error at once, before another DI
                        // call runs.
                        if (oDoc.Update() != 0)
                        {
                            execResult.Add(new ResultEntry(false, SBO.DI.GetLastError.ErrorNumberAndDescription, oDoc.DocNum.ToString(CultureInfo.InvariantCulture), oDoc.CardCode, docEntry));
                            if (settings.UseTransActions)
                            {
                                SBO.DI.Transactions.Start();
                            }
                        }
                        else
                        {
                            execResult.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessful, oDoc.DocNum.ToString(CultureInfo.InvariantCulture), oDoc.CardCode, docEntry));
                        }
                    }
                }

                // Commit happens only when no entry failed. Example: with three documents where
                // the second fails, CountError is 1, so entries one and three get the rollback
                // note appended and none of the updates is kept.
                if (settings.UseTransActions)
                {
                    if (execResult.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var r in execResult.Where(t => t.Success))
                        {
                            r.Note = r.Note + " (" + LRF.Translation.RollbackDueToTransaction + ")";
                        }
                        SBO.DI.Transactions.EndAndRollback();
                    }
                }
               
                return execResult;
            }
            catch (Exception)
            {
                // An exception from any DI call ends here. The transaction is rolled back and the
                // exception is rethrown, so the caller gets no result collection for the partial
                // batch.
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }

        /// <summary>
        /// Gets a Document based on the matching objecttype
        /// </summary>
        private static Documents GetDocFromObjectType(string docObjectType, int docEntry)
        {
            // Maps the object type code, passed as a string, to the matching sales or purchasing
            // collection and loads the document by its DocEntry. Any code not listed returns null,
            // and every caller treats null as a document to skip.
            switch (docObjectType)
            {
                
                //SO
                case "17":
                    return SBO.DI.B1BusinessObjects.Documents.Sales.Orders.GetByKey(docEntry);

                //AR Invoice
                case "13":
                    return SBO.DI.B1BusinessObjects.Documents.Sales.Invoices.GetByKey(docEntry);

                //AR Quote
                case "23":
                    return SBO.DI.B1BusinessObjects.Documents.Sales.Quotations.GetByKey(docEntry);
                               
                //Delivery
                case "15":
                    return SBO.DI.B1BusinessObjects.Documents.Sales.DeliveryNotes.GetByKey(docEntry);

                //AR Return
                case "16":
                    return SBO.DI.B1BusinessObjects.Documents.Sales.Returns.GetByKey(docEntry);

                //AR Credit Memo
                case "14":
                    return SBO.DI.B1BusinessObjects.Documents.Sales.CreditNotes.GetByKey(docEntry);

                //Purchase Order
                case "22":
                    return SBO.DI.B1BusinessObjects.Documents.Purchase.Orders.GetByKey(docEntry);

                //AP Invoice
                case "18":
                    return SBO.DI.B1BusinessObjects.Documents.Purchase.Invoices.GetByKey(docEntry);

                //AP Quote
                case "540000006":
                    return SBO.DI.B1BusinessObjects.Documents.Purchase.Quotations.GetByKey(docEntry);

                //Goods Receipt
                case "20":
                    return SBO.DI.B1BusinessObjects.Documents.Purchase.DeliveryNotes.GetByKey(docEntry);

                //AP Return
                case "21":
                    return SBO.DI.B1BusinessObjects.Documents.Purchase.Returns.GetByKey(docEntry);

                //AP Credit Memo
                case "19":
                    return SBO.DI.B1BusinessObjects.Documents.Purchase.CreditNotes.GetByKey(docEntry);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Trigger the close option for document
        /// </summary>
        public static ResultEntryCollection CloseSelectedDocuments(List<int> selectedDocuments, bool useTransactions, string docObjectType)
        {
            // Uses the same transaction and result pattern as Execute. Each document gets a Close
            // call instead of an update, so no settings are applied here.
            var execResult = new ResultEntryCollection();
            if (useTransactions)
            {
                SBO.DI.Transactions.Start();
            }
            try
            {
                for (int i = 0; i < selectedDocuments.Count; i++)
                {

                    // Progress is shown as a 1-based position in the selection, as in Execute.
                    SBO.UI.Notification.StatusbarWarning("Trying to close document (" + (i + 1) + "/" + selectedDocuments.Count + ")");

                    var current = selectedDocuments[i];
                    var doc = GetDocFromObjectType(docObjectType, current);

                    if (doc != null)
                    {
                        var docEntry = doc.DocEntry;

                        // Close returns 0 on success. On failure the last DI error text is written
                        // to the result, and the loop moves on to the next key.
                        if (doc.Close() != 0)
                        {
                            execResult.Add(new ResultEntry(false, SBO.DI.GetLastError.ErrorNumberAndDescription, doc.DocNum.ToString(CultureInfo.InvariantCulture), doc.CardCode, docEntry));
                            if (useTransactions)
                            {
                                SBO.DI.Transactions.Start();
                            }
                        }
                        else
                        {
                            execResult.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessful, doc.DocNum.ToString(CultureInfo.InvariantCulture), doc.CardCode, docEntry));
                        }
                    }
                }

                // With transactions on, one failed close undoes every close in the batch, and each
                // successful entry is annotated with the rollback note.
                if (useTransactions)
                {
                    if (execResult.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var r in execResult.Where(t => t.Success))
                        {
                            r.Note = r.Note + " (" + LRF.Translation.RollbackDueToTransaction + ")";
                        }
                        SBO.DI.Transactions.EndAndRollback();
                    }
                }
           
                return execResult;
            }
            catch (Exception)
            {
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }

        /// <summary>
        /// Creates the reversing document (return or credit memo) for each selected document
        /// </summary>
        public static ResultEntryCollection ReverseFromSelectedDocuments(List<int> selectedDocuments, bool useTransactions, string docObjectType)
        {
            // For each source document, a new reversing document is created and linked to it line
            // by line. The result entry describes the source document's DocNum, CardCode and
            // DocEntry, not those of the new document.
            var execResult = new ResultEntryCollection();
            if (useTransactions)
            {
                SBO.DI.Transactions.Start();
            }
            try
            {
                for (var i = 0; i < selectedDocuments.Count; i++)
                {
                    SBO.UI.Notification.StatusbarWarning($"Trying to reverse document ({i + 1}/{selectedDocuments.Count})");

                    var current = selectedDocuments[i];
                    Documents sourceDocument = null;
                    Documents targetDocument = null;

                    // Only four source codes are handled: delivery to sales return, AR invoice to
                    // credit memo, goods receipt to purchase return, and AP invoice to purchase
                    // credit memo. For any other code both variables stay null and the key adds no
                    // result entry.
                    switch (docObjectType)
                    {
                        //Delivery
                        case "15":
                            sourceDocument = SBO.DI.B1BusinessObjects.Documents.Sales.DeliveryNotes.GetByKey(current);
                            targetDocument = SBO.DI.B1BusinessObjects.Documents.Sales.Returns.TemplateObject;
                            break;
                        //AR Invoice
                        case "13":
                            sourceDocument = SBO.DI.B1BusinessObjects.Documents.Sales.Invoices.GetByKey(current);
                            targetDocument = SBO.DI.B1BusinessObjects.Documents.Sales.CreditNotes.TemplateObject;
                            break;
                        //Goods Receipt
                        case "20":
                            sourceDocument = SBO.DI.B1BusinessObjects.Documents.Purchase.DeliveryNotes.GetByKey(current);
                            targetDocument = SBO.DI.B1BusinessObjects.Documents.Purchase.Returns.TemplateObject;
                            break;
                        //AP Invoice
                        case "18":
                            sourceDocument = SBO.DI.B1BusinessObjects.Documents.Purchase.Invoices.GetByKey(current);
                            targetDocument = SBO.DI.B1BusinessObjects.Documents.Purchase.CreditNotes.TemplateObject;
                            break;
                    }
                 

                    if (sourceDocument != null)
                    {
                        //Sets the values 
                        ReverseDocument(sourceDocument, ref targetDocument);

                        var docEntry = sourceDocument.DocEntry;

                        // Add saves the filled reversing document, and 0 means it was created. A
                        // failure is reported against the source document, so the user sees which
                        // selection could not be reversed.
                        if (targetDocument.Add() != 0)
                        {
                            //Get active error
                            execResult.Add(new ResultEntry(false, SBO.DI.GetLastError.ErrorNumberAndDescription, sourceDocument.DocNum.ToString(CultureInfo.InvariantCulture), sourceDocument.CardCode, docEntry));
                            if (useTransactions)
                            {
                                SBO.DI.Transactions.Start();
                            }
                        }
                        else
                        {
                            execResult.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessful, sourceDocument.DocNum.ToString(CultureInfo.InvariantCulture), sourceDocument.CardCode, docEntry));
                        }
                    }
                }

                // Commits only if every reversal was added. Otherwise all reversals created in
                // this batch are rolled back and their entries are marked.
                if (useTransactions)
                {
                    if (execResult.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var r in execResult.Where(t => t.Success))
                        {
                            r.Note = r.Note + " (" + LRF.Translation.RollbackDueToTransaction + ")";
                        }
                        SBO.DI.Transactions.EndAndRollback();
                    }
                }

                System.GC.Collect();

                return execResult;

            }
            catch (Exception)
            {
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }

        /// <summary>
        /// Fills targetDocument from sourceDocument. It copies the card code and comments, dates
        /// the document today, links additional expenses to the source, and adds one linked line
        /// per open source line. Each line's batch and serial allocations are capped at that line's
        /// remaining open quantity. Nothing is saved here; the caller calls Add afterwards.
        /// </summary>
        private static void ReverseDocument(IDocuments sourceDocument, ref Documents targetDocument)
        {

            targetDocument.CardCode = sourceDocument.CardCode;
            targetDocument.Comments = sourceDocument.Comments;
            // The reversal is dated on the day it runs, not on the source document's date.
            targetDocument.DocDate = DateTime.Today;

            // Copy additional expenses
            var isFirst = true;
            var additionalExpenses = sourceDocument.Expenses;
            var targetAdditionalExpenses = targetDocument.Expenses;

            var dleCount = additionalExpenses.Count;

            //Copys the expense 
            for (var l = 0; l < dleCount; l++)
            {
                if (additionalExpenses.ExpenseCode != 0)
                {
                    additionalExpenses.SetCurrentLine(l);
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        // The first copied expense fills the expense row the target starts with;
                        // each later one appends a new row first.
                        targetAdditionalExpenses.Add();
                    }
                    // Each copied expense is linked to the source by object type, DocEntry and
                    // LineNum. Only these references are set here, not an amount.
                    targetAdditionalExpenses.BaseDocType = Convert.ToInt32(sourceDocument.DocObjectCode);
                    targetAdditionalExpenses.BaseDocEntry = sourceDocument.DocEntry;
                    targetAdditionalExpenses.BaseDocLine = additionalExpenses.LineNum;
                }
            }

            var sourceLines = sourceDocument.Lines;
            var targetLines = targetDocument.Lines;

            var count = sourceLines.Count;

            // The flag is reset so that the first open source line fills the initial line of the
            // target, as was done for the expenses.
            isFirst = true;
            Documents baseDocumentToBatches = null;

            for (var j = 0; j < count; j++)
            {

                sourceLines.SetCurrentLine(j);

                // Only open lines are reversed. Closed lines add no target line and give no
                // batches or serials.
                if (sourceLines.LineStatus == BoStatus.bost_Open)
                {

                    // The remaining open quantity of this line caps the total batch quantity and
                    // the total serial quantity assigned to it below.
                    var baseQty = sourceLines.RemainingOpenQuantity;
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        targetLines.Add();
                    }
                    // Setting BaseType, BaseEntry and BaseLine links the target line to the source
                    // line. Item, quantity and price are not set here.
                    targetLines.BaseType = Convert.ToInt32(sourceDocument.DocObjectCode);
                    targetLines.BaseEntry = sourceDocument.DocEntry;
                    targetLines.BaseLine = sourceLines.LineNum;

                    BatchNumbers targetBatches = null;
                    SerialNumbers targetSerials = null;

                    // This case applies when the credit memo's source invoice line was itself
                    // copied from a delivery, sales or purchase. The batch and serial numbers are
                    // then read from that delivery line instead of the invoice line.
                    if (sourceLines.BaseType != -1 && targetDocument.DocObjectCode == BoObjectTypes.oCreditNotes && sourceLines.BaseType == (int)BoObjectTypes.oDeliveryNotes)
                    {
                        // The base delivery is loaded only when it differs from the one already
                        // held, so consecutive lines from the same delivery reuse a single load.
                        if (baseDocumentToBatches == null || baseDocumentToBatches.DocEntry != sourceLines.BaseEntry)
                        {
                            baseDocumentToBatches = SBO.DI.B1BusinessObjects.Documents.Sales.DeliveryNotes.GetByKey(sourceLines.BaseEntry);
                        }
                    }
                    else if (sourceLines.BaseType != -1 && targetDocument.DocObjectCode == BoObjectTypes.oPurchaseCreditNotes && sourceLines.BaseType == (int)BoObjectTypes.oPurchaseDeliveryNotes)
                    {
                        if (baseDocumentToBatches == null || baseDocumentToBatches.DocEntry != sourceLines.BaseEntry)
                        {
                            baseDocumentToBatches = SBO.DI.B1BusinessObjects.Documents.Purchase.DeliveryNotes.GetByKey(sourceLines.BaseEntry);
                        }
                    }
                    else
                    {
                        // Reset so that a delivery loaded for an earlier line is not used for a
                        // line that has another base, or no base.
                        baseDocumentToBatches = null;
                    }

                    if (baseDocumentToBatches != null)
                    {
                        // Moves the delivery's line cursor to the source line's BaseLine before
                        // its batch and serial collections are read.
                        baseDocumentToBatches.Lines.SetCurrentLine(sourceLines.BaseLine);

                        targetBatches = baseDocumentToBatches.Lines.BatchNumbers;
                        targetSerials = baseDocumentToBatches.Lines.SerialNumbers;
                    }

                    // Falls back to the source line's own batches when no base delivery applies to
                    // this line.
                    var sourceBatches = targetBatches ?? sourceLines.BatchNumbers;
                    var countBatches = sourceBatches.Count;

                    if (countBatches > 0)
                    {
                        double batchQty = 0;
                        //Batches for credit et.c.
                        var targetBatchNumbers = targetLines.BatchNumbers;
                        for (var b = 0; b < countBatches; b++)
                        {
                            sourceBatches.SetCurrentLine(b);
                            if (String.IsNullOrEmpty(sourceBatches.BatchNumber)) continue;
                            if (b > 0)
                            {
                                targetBatchNumbers.Add();
                            }
                            targetBatchNumbers.BaseLineNumber = sourceBatches.BaseLineNumber;
                            // Each batch keeps its own quantity unless that would push the running
                            // total past baseQty; in that case it gets only the rest. Example:
                            // with baseQty 5 and batches of 3 and 4, the amounts are 3 and then 2,
                            // the total reaches 5, and the loop stops.
                            var qty = sourceBatches.Quantity + batchQty > baseQty
                                          ? baseQty - batchQty
                                          : sourceBatches.Quantity;
                            batchQty += qty;
                            targetBatchNumbers.Quantity = qty;
                            targetBatchNumbers.BatchNumber = sourceBatches.BatchNumber;
                            targetBatchNumbers.Location = sourceBatches.Location;
                            if (batchQty == baseQty)
                                break;
                        }
                    }

                    // Serials follow the same source rule: the base delivery's serials if one
                    // applies, otherwise the source line's own serials.
                    var sourceSerials = targetSerials ?? sourceLines.SerialNumbers;
                    var countSerials = sourceSerials.Count;

                    if (countSerials > 0)
                    {
                        double serialQty = 0;
                        //Serials for credit et.c.
                        var targetSerialNumbers = targetLines.SerialNumbers;
                        for (var s = 0; s < countSerials; s++)
                        {
                            sourceSerials.SetCurrentLine(s);
                            if (String.IsNullOrEmpty(sourceSerials.InternalSerialNumber)) continue;
                            if (s > 0)
                            {
                                targetSerialNumbers.Add();
                            }
                            targetSerialNumbers.BaseLineNumber = sourceSerials.BaseLineNumber;
                            // Serials are capped the same way as batches. With baseQty 2 and three
                            // serials of quantity 1, the first two are copied and the loop stops
                            // before the third.
                            var qty = sourceSerials.Quantity + serialQty > baseQty
                                          ? baseQty - serialQty
                                          : sourceSerials.Quantity;
                            serialQty += qty;
                            targetSerialNumbers.Quantity = qty;
                            targetSerialNumbers.InternalSerialNumber = sourceSerials.InternalSerialNumber;
                            targetSerialNumbers.ManufacturerSerialNumber = sourceSerials.ManufacturerSerialNumber;
                            targetSerialNumbers.SystemSerialNumber = sourceSerials.SystemSerialNumber;
                            targetSerialNumbers.Location = sourceSerials.Location;
                            if (serialQty == baseQty)
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancel all selected documents
        /// </summary>
        public static ResultEntryCollection CancelSelectedDocuments(List<int> selectedDocuments, bool useTransactions, string docObjectType)
        {
            // Same pattern as CloseSelectedDocuments, with Cancel as the call made for each
            // document.
            var execResult = new ResultEntryCollection();
            if (useTransactions)
            {
                SBO.DI.Transactions.Start();
            }
          
            try
            {
                for (var i = 0; i < selectedDocuments.Count; i++)
                {
                    // Progress is shown as a 1-based position in the selection, as in Execute.
                    SBO.UI.Notification.StatusbarWarning($"Trying to cancel document ({i + 1}/{selectedDocuments.Count})");

                    var current = selectedDocuments[i];
                    var oDoc = GetDocFromObjectType(docObjectType, current);

                    if (oDoc != null)
                    {
                        var docEntry = oDoc.DocEntry;


                        //Tries to cancel 
                        if (oDoc.Cancel() != 0)
                        {
                            // A failed cancel records the DI error number and text, and processing
                            // continues with the next key.
                            execResult.Add(new ResultEntry(false, SBO.DI.GetLastError.ErrorNumberAndDescription, oDoc.DocNum.ToString(CultureInfo.InvariantCulture), oDoc.CardCode, docEntry));
                            if (useTransactions)
                            {
                                SBO.DI.Transactions.Start();
                            }
                        }
                        else
                        {
                            execResult.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessful, oDoc.DocNum.ToString(CultureInfo.InvariantCulture), oDoc.CardCode, docEntry));
                        }
                    }
                }

                // Commits only if every cancel succeeded. Otherwise all cancels in the batch are
                // rolled back and the successful entries are annotated.
                if (useTransactions)
                {
                    if (execResult.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var r in execResult.Where(t => t.Success))
                        {
                            r.Note = r.Note + " (" + LRF.Translation.RollbackDueToTransaction + ")";
                        }
                        SBO.DI.Transactions.EndAndRollback();
                    }
                }
            
                return execResult;
            }
            catch (Exception)
            {
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }

        /// <summary>
        /// Updates the gross profit base price for the selected document from the selected price list id
        /// </summary>
        /// <param name="selectedDocuments">The selected documents.</param>
        /// <param name="grossPriceListId">The gross price list id.</param>
        /// <param name="useTransactions">If set to <c>true</c> [use transactions].</param>
        /// <param name="docObjectType">The document object type</param>
        public static ResultEntryCollection UpdateGrossProfitListForSelectedDocuments(List<int> selectedDocuments,int grossPriceListId, bool useTransactions, string docObjectType)
        {
            // Same transaction and result pattern as the other methods. For each document, every
            // line's GrossBase is set to grossPriceListId, and the document is saved with one
            // Update.
            var execResult = new ResultEntryCollection();
            if (useTransactions)
            {
                SBO.DI.Transactions.Start();
            }
          
            try
            {

                for (var i = 0; i < selectedDocuments.Count; i++)
                {
                    SBO.UI.Notification.StatusbarWarning($"Updating gross profit base price of document ({i + 1}/{selectedDocuments.Count})");

                    var current = selectedDocuments[i];
                    var oDoc = GetDocFromObjectType(docObjectType, current);

                    if (oDoc != null)
                    {
                        var docEntry = oDoc.DocEntry;
                        // Lines are walked by index through SetCurrentLine, so each assignment
                        // lands on line j. A document with no lines still goes through Update.
                        for (var j = 0; j < oDoc.Lines.Count; j++)
                        {
                            oDoc.Lines.SetCurrentLine(j);
                            oDoc.Lines.GrossBase = grossPriceListId;
                        }
                        // A failed update is reported once for the whole document; individual
                        // lines are not reported.
                        if (oDoc.Update() != 0)
                        {
                            execResult.Add(new ResultEntry(false, SBO.DI.GetLastError.ErrorNumberAndDescription, oDoc.DocNum.ToString(CultureInfo.InvariantCulture), oDoc.CardCode, docEntry));
                            if (useTransactions)
                            {
                                SBO.DI.Transactions.Start();
                            }
                        }
                        else
                        {
                            execResult.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessful, oDoc.DocNum.ToString(CultureInfo.InvariantCulture), oDoc.CardCode, docEntry));
                        }
                    }
                }

                // Commits only when no document failed. Otherwise every update in the batch is
                // rolled back and the successful entries get the rollback note.
                if (useTransactions)
                {
                    if (execResult.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var r in execResult.Where(t => t.Success))
                        {
                            r.Note = r.Note + " (" + LRF.Translation.RollbackDueToTransaction + ")";
                        }
                        SBO.DI.Transactions.EndAndRollback();
                    }
                }
              
                return execResult;
            }
            catch (Exception)
            {
                // Rolls back and rethrows, as in the other methods, so a DI exception never leaves
                // a transaction open.
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }
    }
}
