/*
 * Builds an account balance PDF for a selection of SAP Business One business partners with
 * iTextSharp, writes one section per partner into a single temporary file, and then opens that
 * file. GenerateReport drives the run: it checks the dates, gets the partners from
 * GetFromToAsRecordset, and for each partner uses GetTransactionDetails and CalculatePrimo
 * (through GetPrimoBalance) to print an opening balance, the ledger lines with a running balance,
 * and totals. HentIkkeforfalden and HentForfaldsbeløb supply the aging figures. A FIK2 payment
 * code line can be built for each partner, and its lines can be stored in a user table after
 * RemoveCustomerFromInvoiceTable has cleared that customer's earlier rows. The SQL builders pick
 * raw Debit/Credit or the BalDueDeb/BalDueCred columns from the open-only flag and the 2007 to
 * 2009 version check, and StatusBarProgressBar reports one step per partner.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.Businesslogic;
using SBO.Enviroment;
using SBO.UI;

using AccountBalance.LRF;
using AccountBalance.Model;

using Elderix.Pdf;
using Elderix.Utilities;

using iTextSharp.text;
using iTextSharp.text.pdf;

using SAPbobsCOM;
using SAPbouiCOM;
using Document=iTextSharp.text.Document;
using Font=iTextSharp.text.Font;

namespace AccountBalance.Control
{
    /// <summary>
    /// Has no static fields: each GenerateReport call keeps its working state in locals, and
    /// separate runs meet only in the temporary PDF file on disk and in the user table rows.
    /// </summary>
    public static class ReportGenerator
    {
        /// <summary>
        /// Writes the report for every partner chosen by the card code range, type, group and
        /// property filters, then opens the PDF. The two date strings decide whether a date was
        /// chosen, and the DateTime values feed the queries and headings. numberOfLinesPerPage sets
        /// the line budget of each partner's first page only. A missing input ends in a status bar
        /// message rather than an exception. An IOException becomes a message, and any other
        /// exception is rethrown.
        /// </summary>
        public static void GenerateReport(DateTime periodStart, string periodStartAsString, DateTime periodEnd, string periodEndAsString, string bpFrom, string bpTo, DateTime dueDate, bool showBpsWithoutTransactionsButPrimo, bool excludeDocThatAreNotYetDue, int bpGroupCode, bool addToInvoiceTable, string properties, string andOr, string ignoreProperties, BoCardTypes bpType, bool openOnlyTransactions, bool showFik, int numberOfLinesPerPage, bool showDueDateAmount, bool onlyFikNumber, bool showAmountDate)
        {
            // Opened before anything else so the FIK2 branch can add rows for each listed line.
            // Rows are written to it only when showFik and addToInvoiceTable are both set.
            B1UserTable invoiceTable = new B1UserTable("BOY_ACCOUNT_BANK");
            
            // Becomes true once a partner page is finished. Together with documentCreated, it
            // decides at the end whether the PDF is closed and opened or a no-data warning is
            // shown.
            bool atLeastOnePageAdded = false;

            // The three checks below run in order and stop at the first missing input: start date
            // text, end date text, then a due date other than DateTime.MinValue. Each has its own
            // status bar error, shown in the matching else branch at the bottom.
            if (periodStartAsString != string.Empty)
            {
                if (periodEndAsString != string.Empty)
                {
                    if (dueDate != DateTime.MinValue)
                    {
                        try
                        {
                            // Company data is read once and reused for every partner: as the bank
                            // fallback, in the header block and on the payment slip.
                            B1CompanyInfo companyInfo = B1CompanyInfo.GetCompanyInfo();
                            // Partner selection. The empty range, equal code and one-sided range
                            // cases are resolved inside GetFromToAsRecordset.
                            B1Recordset recordset = GetFromToAsRecordset(bpFrom, bpTo, bpType, bpGroupCode, properties, andOr, ignoreProperties); //hent
                            // The count drives both the no-data test below and the total shown by
                            // the progress bar.
                            int numberOfBps = recordset.RecordCount; //Number  of BP's
                            // With zero partners nothing is created. This also keeps the progress
                            // bar constructor from throwing, because it rejects a total of zero or
                            // less.
                            if (numberOfBps != 0) //hvis der er data
                            {
                                // Layout and font settings used throughout the page building
                                // below. They are read once per run.
                                Config cfg = ConfigurationController.GetConfig();

                                // lav status bar
                                StatusBarProgressBar progressBar = new StatusBarProgressBar(Translation.GeneratingData, numberOfBps);
                                // writer and document stay null until the first partner qualifies
                                // for a page, so a run in which no partner qualifies never touches
                                // the file.
                                PdfWriter writer = null;
                                Document document = null;
                                // Guards the one-time creation of the document and writer in the
                                // loop below.
                                bool doNotLetUserOpenAnEmptyDocument = true;
                                bool documentCreated = false;
                                // Font for the opening balance, the ledger rows and the totals. It
                                // is built once from configuration values and shared by every
                                // partner.
                                Font linesFont = ITextSharp.MakeFont(cfg.EdiLinierStr, cfg.CmbLiner, cfg.ChkLinierFed, cfg.ChkLinierKursiv);
                                // Fixed file name in the temp folder, so every run overwrites the
                                // same file. If a viewer still holds that file, creating the
                                // FileStream below throws the IOException handled at the bottom.
                                string filePath = string.Format(@"{0}\Account Balance.pdf", Path.GetTempPath());

                                //while loop of bp's. Henter for hver bp data alt efter parameter
                                while (!recordset.EoF)
                                {
                                    // Progress advances before the partner is processed, so the
                                    // last partner already shows the [OK] text while its page is
                                    // still being built.
                                    progressBar.Increment();
                                    
                                    // Loads the full business partner object for the card code of
                                    // the current selection row. Its address, bank and name fields
                                    // are all needed below.
                                    BusinessPartners businessPartner = B1BusinessObjects.BusinessPartners.GetByKey(recordset.GetValueAsString("CardCode"));

                                    // Old rows for this customer are removed for every partner in
                                    // the selection, even one that gets no page. The table
                                    // therefore holds at most the rows this run adds for those
                                    // customers.
                                    if (addToInvoiceTable)
                                    {
                                        RemoveCustomerFromInvoiceTable(businessPartner);
                                    }

                                    // Ledger lines for the period. Both date strings are non-empty
                                    // at this point, so only the equal-date filter or the
                                    // full-range filter of GetTransactionDetails is used.
                                    B1Recordset detail = GetTransactionDetails(businessPartner.CardCode, periodStart, periodStartAsString, periodEnd, periodEndAsString, dueDate, openOnlyTransactions, excludeDocThatAreNotYetDue);
                                    // A partner gets a page when it has lines in the period. If
                                    // requested, it also gets one when it has no lines but a
                                    // non-zero opening balance. Because of ||, this CalculatePrimo
                                    // call runs only when there are no lines, and it fills a
                                    // throwaway list. The balance is computed again below into the
                                    // list that feeds the user table.
                                    if ((detail.RecordCount > 0) || (showBpsWithoutTransactionsButPrimo && (CalculatePrimo(openOnlyTransactions, ref periodStart, businessPartner, new List<InvoiceLine>()) != 0)))// hvis der er transaktioner
                                    {
                                        // For the first qualifying partner, creates the A4
                                        // document and binds a writer to the temp file with
                                        // FileMode.Create, which truncates any earlier report in
                                        // that file.
                                        if (doNotLetUserOpenAnEmptyDocument)
                                        {
                                            // opret pdf fil
                                            document = new Document(PageSize.A4);
                                            writer = PdfWriter.GetInstance(document, new FileStream(filePath, FileMode.Create));
                                            doNotLetUserOpenAnEmptyDocument = false;
                                        }
                                        
                                        // Collects one InvoiceLine for each opening balance line
                                        // and each period line. The list is only used to fill the
                                        // user table in the FIK2 branch.
                                        List<InvoiceLine> listOfOpenInvoices = new List<InvoiceLine>();
                                        // Marks that at least one partner produced content, which
                                        // the final close-and-open test requires.
                                        documentCreated = true;

                                        // Her starter PDF'en

                                        document.Open();

                                        // The bank details in the header come from the partner's
                                        // house bank by default.
                                        string housebank = businessPartner.HouseBank;
                                        string houseBankAccount = businessPartner.HouseBankAccount;
                                        string houseBankBranch = businessPartner.HouseBankBranch;
                                        // When the partner's account is empty, name, branch and
                                        // account are all taken from the company bank together, so
                                        // the three printed values never mix sources.
                                        if (houseBankAccount == string.Empty)
                                        {
                                            housebank = companyInfo.Bank.Name;
                                            houseBankAccount = companyInfo.Bank.Account;
                                            houseBankBranch = companyInfo.Bank.Branch;
                                        }
                            
                                        // Spacer table of cfg.EdiAntalLinierFraTop rows, each with
                                        // two empty cells and a bottom padding of 5. It pushes the
                                        // address block down from the top of the page; a value of
                                        // 3, for example, gives three padded rows.
                                        PdfPTable hT = ITextSharp.GetTemplateTable(2, 0);
                                        hT.DefaultCell.PaddingBottom = 5;
                                        for (int lnr = 0; lnr < cfg.EdiAntalLinierFraTop; lnr++)
                                        {
                                            hT.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));
                                            hT.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                            hT.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));
                                        }
                                        document.Add(hT);

                                        // Separate configured fonts for the address text and for
                                        // the report heading.
                                        Font helvetica10Bold = ITextSharp.MakeFont(cfg.EdiAdresseStr, cfg.CmbAdresse, cfg.ChkAdresseFed, cfg.ChkAdresseKursiv);
                                        Font helvetica12Bold = ITextSharp.MakeFont(cfg.EdiOverskriftStr, cfg.CmbOverskrift, cfg.ChkOverskriftFed, cfg.ChkOverskriftKursiv);

                                        // Four-column block whose cells are added in this order:
                                        // partner address, report heading, an empty cell, and the
                                        // company/bank text.
                                        PdfPTable headerInfo2 = ITextSharp.GetTemplateTable(4, 0, 80);
                                        headerInfo2.SetTotalWidth(new float[] {150, 100, 50, 100});

                                        #region Address

                                        // Display names for the [D] placeholder variants. An
                                        // unknown state gives an empty name instead of null, so
                                        // the replacements below cannot fail on it.
                                        string countryName = CountryHelper.GetNameFromCode(businessPartner.Country);
                                        State state = StateHelper.GetState(businessPartner.Country, businessPartner.BillToState);
                                        string stateName = (state == null) ? string.Empty : state.Name;

                                        // The address format is a template of placeholders, which
                                        // the lines below fill by plain string replacement.
                                        string addressFormat = AddressFunctions.GetFormatByBusinessPartner(businessPartner.CardCode);

                                        // Strips every $L[n] placeholder for n from 0 to 99, so
                                        // none of them reaches the printed address.
                                        for (int i = 0; i < 100; i++)
                                        {
                                            addressFormat = addressFormat.Replace("$L[" + i + "]", string.Empty);
                                        }

                                        // Each field has [P], [U] and [O] variants (ToFirstCase,
                                        // upper case, lower case) next to the bare token. The
                                        // suffixed forms must be replaced first; replacing "$1"
                                        // first would turn "$1[U]" into the address followed by a
                                        // literal "[U]".
                                        addressFormat = addressFormat.Replace("$1[P]", businessPartner.Address.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$1[U]", businessPartner.Address.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$1[O]", businessPartner.Address.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$1", businessPartner.Address);
                                        addressFormat = addressFormat.Replace("$2[P]", businessPartner.City.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$2[U]", businessPartner.City.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$2[O]", businessPartner.City.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$2", businessPartner.City);
                                        addressFormat = addressFormat.Replace("$3[P]", businessPartner.ZipCode.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$3[U]", businessPartner.ZipCode.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$3[O]", businessPartner.ZipCode.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$3", businessPartner.ZipCode);
                                        addressFormat = addressFormat.Replace("$4[P]", businessPartner.County.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$4[U]", businessPartner.County.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$4[O]", businessPartner.County.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$4", businessPartner.County);
                                        addressFormat = addressFormat.Replace("$7[P]", businessPartner.Block.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$7[U]", businessPartner.Block.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$7[O]", businessPartner.Block.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$7", businessPartner.Block);
                                        // $T needs the street number of the bill-to address, so
                                        // the Addresses collection is positioned first. The loop
                                        // stops on the line whose name equals BilltoDefault; if
                                        // none matches, the last line stays current.
                                        if (addressFormat.Contains("$T"))
                                        {
                                            for (int i = 0; i < businessPartner.Addresses.Count; i++)
                                            {
                                                businessPartner.Addresses.SetCurrentLine(i);
                                                if (businessPartner.BilltoDefault == businessPartner.Addresses.AddressName)
                                                {
                                                    break;
                                                }
                                            }
                                            // Every $T variant prints StreetNo as stored, with no
                                            // case change.
                                            addressFormat = addressFormat.Replace("$T[P]", businessPartner.Addresses.StreetNo);
                                            addressFormat = addressFormat.Replace("$T[U]", businessPartner.Addresses.StreetNo);
                                            addressFormat = addressFormat.Replace("$T[O]", businessPartner.Addresses.StreetNo);
                                            addressFormat = addressFormat.Replace("$T", businessPartner.Addresses.StreetNo);
                                        }
                                        // State and country also have [D] forms that use the
                                        // looked-up names. [PD], [UD] and [OD] are replaced before
                                        // [D], and all of them before the bare $5 or $6, for the
                                        // same prefix reason as above.
                                        addressFormat = addressFormat.Replace("$5[P]", businessPartner.BillToState.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$5[U]", businessPartner.BillToState.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$5[O]", businessPartner.BillToState.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$5[PD]", stateName.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$5[UD]", stateName.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$5[OD]", stateName.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$5[D]", stateName);
                                        addressFormat = addressFormat.Replace("$5", businessPartner.BillToState);
                                        addressFormat = addressFormat.Replace("$6[P]", businessPartner.Country.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$6[U]", businessPartner.Country.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$6[O]", businessPartner.Country.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$6[PD]", countryName.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$6[UD]", countryName.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$6[OD]", countryName.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$6[D]", countryName);
                                        addressFormat = addressFormat.Replace("$6", businessPartner.Country);
                                        // Every $B variant, including the [D] ones, uses the
                                        // bill-to building/floor/room field.
                                        addressFormat = addressFormat.Replace("$B[P]", businessPartner.BillToBuildingFloorRoom.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$B[U]", businessPartner.BillToBuildingFloorRoom.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$B[O]", businessPartner.BillToBuildingFloorRoom.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$B[PD]", businessPartner.BillToBuildingFloorRoom.ToFirstCase());
                                        addressFormat = addressFormat.Replace("$B[UD]", businessPartner.BillToBuildingFloorRoom.ToUpperInvariant());
                                        addressFormat = addressFormat.Replace("$B[OD]", businessPartner.BillToBuildingFloorRoom.ToLowerInvariant());
                                        addressFormat = addressFormat.Replace("$B[D]", businessPartner.BillToBuildingFloorRoom);
                                        addressFormat = addressFormat.Replace("$B", businessPartner.BillToBuildingFloorRoom);
                                        // $N becomes a line break plus seven spaces, matching the
                                        // indent put before the name below. For example, "$1$N$3
                                        // $2" prints the street, then the zip code and city on an
                                        // indented new line.
                                        addressFormat = addressFormat.Replace("$N", Environment.NewLine + "       ");

                                        // The partner name goes on the first line and the filled
                                        // template after it, both indented by the same seven
                                        // spaces.
                                        string address = "       " + businessPartner.CardName + Environment.NewLine + "       " + addressFormat;

                                        
                                        #endregion
                            
                                        // First cell of the four-column block. After it, the
                                        // alignment switches to centre for the heading cell.
                                        headerInfo2.AddCell(new Phrase(address, helvetica10Bold));
                                        headerInfo2.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;

                                        // The heading text is printed only when the configuration
                                        // enables it. The four line breaks before it move it down
                                        // inside its cell.
                                        string overskrift = cfg.ChkVisOverskrift ? Translation.AccountBalanceReport : string.Empty;
                                        headerInfo2.AddCell(new Phrase(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + overskrift, helvetica12Bold));

                                        headerInfo2.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;

                                        headerInfo2.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal)); //intentionel tom. Gør sig gældende nar data er kortere end banks. Der skal altid der være en celle ellers bliver feltet forkert i rapporten

                                        headerInfo2.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;

                                        // Four cases come from the two flags: company address plus
                                        // bank, company only, bank only, or an empty cell. In the
                                        // bank-only case, four blank lines take the place of the
                                        // company lines so the bank text sits at the same height.
                                        // The empty cell in the last case still completes the
                                        // four-cell row.
                                        if (cfg.ChkVisFirmaAdresse && cfg.ChkVisBankOplysninger)
                                        {
                                            headerInfo2.AddCell(new Phrase(companyInfo.Name + Environment.NewLine + companyInfo.Address.Street + Environment.NewLine + companyInfo.Address.ZipCode + " " + companyInfo.Address.City + Environment.NewLine + Environment.NewLine + housebank + Environment.NewLine + Translation.RegNo + ": " + houseBankBranch + Environment.NewLine + SboTranslation.Account + ": " + houseBankAccount, helvetica10Bold));
                                        }
                                        else if (cfg.ChkVisFirmaAdresse && !cfg.ChkVisBankOplysninger)
                                        {
                                            headerInfo2.AddCell(new Phrase(companyInfo.Name + Environment.NewLine + companyInfo.Address.Street + Environment.NewLine + companyInfo.Address.ZipCode + " " + companyInfo.Address.City, helvetica10Bold));
                                        }
                                        else if (!cfg.ChkVisFirmaAdresse && cfg.ChkVisBankOplysninger)
                                        {
                                            headerInfo2.AddCell(new Phrase(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + housebank + Environment.NewLine + Translation.RegNo + ": " + houseBankBranch + Environment.NewLine + SboTranslation.Account + ": " + houseBankAccount, helvetica10Bold));
                                        }
                                        else if (!cfg.ChkVisFirmaAdresse && !cfg.ChkVisBankOplysninger)
                                        {
                                            headerInfo2.AddCell(new Phrase(string.Empty, helvetica10Bold));
                                        }

                                        document.Add(headerInfo2);

                                        // Blank line between the address block and the
                                        // customer/date line.
                                        document.Add(new Phrase(string.Empty + Environment.NewLine, ITextSharp.Helvetica10Normal));

                                        Font helvetica08BoldUnderline = ITextSharp.MakeFont(cfg.EdiHeaderInfoStr, cfg.CmbHeaderInfo, cfg.ChkHeaderInfoFed, cfg.ChkHeaderInfoKursiv);

                                        // Customer number, print date and period range sit in one
                                        // row of four equal columns. The four empty cells after
                                        // them form a second row that adds space underneath.
                                        PdfPTable headerInfo3 = ITextSharp.GetTemplateTable(4, 0, 12);
                                        headerInfo3.SetTotalWidth(new float[] {50, 50, 50, 50});
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                        headerInfo3.AddCell(new Phrase(Translation.CustomerNo + " " + businessPartner.CardCode, helvetica08BoldUnderline));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                        // The print date is today's date in the current culture's
                                        // short format, not a report parameter.
                                        headerInfo3.AddCell(new Phrase(Translation.Printed + ": " + DateTime.Today.ToShortDateString(), helvetica08BoldUnderline));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                        headerInfo3.AddCell(new Phrase(Translation.TermFrom + ": " + periodStart.ToShortDateString(), helvetica08BoldUnderline));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                        headerInfo3.AddCell(new Phrase(Translation.TermTo + ": " + periodEnd.ToShortDateString(), helvetica08BoldUnderline));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                        headerInfo3.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                        headerInfo3.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                        headerInfo3.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));
                                        headerInfo3.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                        headerInfo3.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));

                                        document.Add(headerInfo3);

                                        Font helvetica08BoldUnderlineDark = ITextSharp.MakeFont(cfg.EdiLinieHeaderStr, cfg.CmbLinieHeader, cfg.ChkLinieHeaderFed, cfg.ChkLinieHeaderKursiv);

                                        // Column headings for the ledger. The relative widths 27,
                                        // 25, 70, 30, 30, 30, 30 are repeated for the opening
                                        // balance and ledger tables so their columns line up under
                                        // these headings.
                                        PdfPTable headerText = ITextSharp.GetTemplateTable(7, 2, 10, 10);
                                        headerText.SetWidths(new[] {27, 25, 70, 30, 30, 30, 30});
                                        headerText.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                        headerText.AddCell(new Phrase(SboTranslation.Date, helvetica08BoldUnderlineDark));
                                        headerText.AddCell(new Phrase(Translation.Reference, helvetica08BoldUnderlineDark));
                                        headerText.AddCell(new Phrase(Translation.Text, helvetica08BoldUnderlineDark));
                                        headerText.AddCell(new Phrase(SboTranslation.DueDate, helvetica08BoldUnderlineDark));
                                        headerText.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                        headerText.AddCell(new Phrase(Translation.Debit, helvetica08BoldUnderlineDark));
                                        headerText.AddCell(new Phrase(Translation.Credit, helvetica08BoldUnderlineDark));
                                        headerText.AddCell(new Phrase(Translation.Balance, helvetica08BoldUnderlineDark));

                                        document.Add(headerText);

                                        // Opening balance row: the period start date, the label,
                                        // and the balance in the last column, with the debit and
                                        // credit cells left empty.
                                        PdfPTable primo = ITextSharp.GetTemplateTable(7, 0, 10, 10);
                                        primo.SetWidths(new[] {27, 25, 70, 30, 30, 30, 30});
                                        primo.AddCell(new Phrase(periodStart.ToShortDateString(), linesFont));
                                        primo.AddCell(new Phrase(string.Empty, linesFont));
                                        primo.AddCell(new Phrase(Translation.OpeningBalance, linesFont));
                                        primo.AddCell(new Phrase(string.Empty, linesFont));
                                        primo.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                        primo.AddCell(new Phrase(string.Empty, linesFont));
                                        primo.AddCell(new Phrase(string.Empty, linesFont));
                                        // ialt starts as the opening balance and then becomes the
                                        // running balance for each row below. This call also adds
                                        // the opening lines to listOfOpenInvoices.
                                        double ialt = CalculatePrimo(openOnlyTransactions, ref periodStart, businessPartner, listOfOpenInvoices);
                                        primo.AddCell(new Phrase(ialt.ToString("N"), linesFont));

                                        document.Add(primo);

                                        // Ledger rows accumulate in this table. It is written out
                                        // either at a page break or after the last line.
                                        PdfPTable total = ITextSharp.GetTemplateTable(7, 0);
                                        total.SetWidths(new[] {27, 25, 70, 30, 30, 30, 30});
                                        total.DefaultCell.BorderColor = BaseColor.Gray;

                                        // Debit and credit totals of the lines shown in the
                                        // period; the opening balance is not included.
                                        double addToDebit = 0;
                                        double addToKredit = 0;
                                        // Lines left on the current page, counted down once per
                                        // ledger row. If numberOfLinesPerPage is 0 or negative,
                                        // the counter never reaches exactly 0, so no page break is
                                        // inserted for this partner.
                                        int linesLeftOnPage = numberOfLinesPerPage;

                                        while (!detail.EoF)
                                        {
                                            // Dates are printed in the current culture's short
                                            // date format.
                                            string dato = detail.GetValueAsDateTime("Refdate").ToShortDateString();
                                            string baseRef = detail.GetValueAsString("Baseref");
                                            string lineRef = detail.GetValueAsString("LineMemo");
                                            string forfaldsdato = detail.GetValueAsDateTime("DueDate").ToShortDateString();
                                            int transType = detail.GetValueAsInteger("TransType");

                                            // Raw amounts from the query. In open-only mode these
                                            // are the remaining balance columns under the Debit
                                            // and Credit aliases.
                                            double kredit = detail.GetValueAsDouble("Credit");
                                            double debit = detail.GetValueAsDouble("Debit");
                                            // One record per ledger line for the user table, with
                                            // the amounts stored as invariant-culture strings.
                                            // Convert.ToInt32 throws on a Baseref that is not a
                                            // whole number, and that exception leaves through the
                                            // outer catch, which rethrows it.
                                            InvoiceLine dInv = new InvoiceLine
                                                                   {
                                                                       DocNum = Convert.ToInt32(baseRef),
                                                                       DocType = transType,
                                                                       CardCode = businessPartner.CardCode,
                                                                       Debit = debit.ToString(CultureInfo.InvariantCulture),
                                                                       Credit = kredit.ToString(CultureInfo.InvariantCulture)
                                                                   };
                                            listOfOpenInvoices.Add(dInv);

                                            // Date, reference, text and due date are left-aligned;
                                            // the three amount cells after them are right-aligned.
                                            total.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                            total.AddCell(new Phrase(dato, linesFont));
                                            total.AddCell(new Phrase(baseRef, linesFont));
                                            total.AddCell(new Phrase(lineRef, linesFont));
                                            total.AddCell(new Phrase(forfaldsdato, linesFont));
                                            total.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;

                                            // The sign handling below keeps both printed amount
                                            // columns non-negative, while ialt, addToDebit and
                                            // addToKredit follow the sign. A positive debit raises
                                            // the balance and the debit total.
                                            if (debit > 0)
                                            {
                                                ialt += debit;
                                                addToDebit += debit;
                                            }

                                            // A negative debit is shown as a credit. Remove(0, 1)
                                            // drops the leading minus sign from the text, so debit
                                            // -50 becomes credit 50, which the next test subtracts
                                            // from ialt and adds to addToKredit.
                                            if (debit < 0)
                                            {
                                                kredit = Convert.ToDouble(debit.ToString().Remove(0, 1));
                                                debit = 0;
                                            }

                                            // A positive credit, whether original or moved over
                                            // from a negative debit, lowers the balance and adds
                                            // to the credit total.
                                            if (kredit > 0)
                                            {
                                                ialt -= kredit;
                                                addToKredit += kredit;
                                            }

                                            // A negative credit is shown as a debit. For example,
                                            // credit -20 raises ialt by 20, adds 20 to addToDebit,
                                            // and prints 20 in the debit column and 0 in the
                                            // credit column.
                                            if (kredit < 0)
                                            {
                                                ialt = (ialt) - kredit;
                                                addToDebit = (addToDebit) - kredit;
                                                debit = Convert.ToDouble(kredit.ToString().Remove(0, 1));
                                                kredit = 0;
                                            }
                                            // Debit, credit and running balance use the current
                                            // culture's "N" format, for example 1234.5 as 1,234.50
                                            // or 1.234,50 depending on the culture.
                                            total.AddCell(new Phrase(debit.ToString("N"), linesFont));
                                            total.AddCell(new Phrase(kredit.ToString("N"), linesFont));
                                            total.AddCell(new Phrase(ialt.ToString("N"), linesFont));

                                            // For example, with 3 lines allowed and 7 ledger
                                            // lines, the page breaks after the 3rd line and the
                                            // counter is then reset from the configuration for the
                                            // remaining lines.
                                            linesLeftOnPage--;

                                            if (linesLeftOnPage == 0)
                                            {
                                                // Page break: the rows so far are written, a new
                                                // page starts, and a fresh ledger table takes the
                                                // following rows. A spacer and repeated column
                                                // headings open the continuation page.
                                                document.Add(total);

                                                document.NewPage();
                                                // Continuation pages use the configured line count,
                                                // not the caller's numberOfLinesPerPage.
                                                linesLeftOnPage = cfg.EdiAntalLinierPrSide;

                                                total = ITextSharp.GetTemplateTable(7, 0);

                                                total.SetWidths(new[] {27, 25, 70, 25, 30, 30, 30});
                                                total.DefaultCell.BorderColor = BaseColor.Gray;

                                                // Spacer at the top of the continuation page: one
                                                // cell of four line breaks followed by ten empty
                                                // cells, in a two-column table.
                                                PdfPTable headerInfo = ITextSharp.GetTemplateTable(2, 0);
                                                headerInfo.DefaultCell.PaddingBottom = 5;
                                                headerInfo.AddCell(new Phrase(string.Empty + Environment.NewLine +
                                                                              Environment.NewLine + Environment.NewLine +
                                                                              Environment.NewLine, ITextSharp.Helvetica10Normal));
                                                headerInfo.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                                for (int i = 0; i < 10; i++)
                                                {
                                                    headerInfo.AddCell(new Phrase(string.Empty, ITextSharp.Helvetica10Normal));
                                                }
                                                document.Add(headerInfo);

                                                Font helvetica08BoldUnderlineDark1 = ITextSharp.MakeFont(cfg.EdiLinieHeaderStr, cfg.CmbLinieHeader, cfg.ChkLinieHeaderFed, cfg.ChkLinieHeaderKursiv);

                                                // Same headings and widths as on the first page, so
                                                // continuation rows stay aligned under them.
                                                PdfPTable headerText1 = ITextSharp.GetTemplateTable(7, 2, 10, 10);
                                                headerText1.SetWidths(new[] {27, 25, 70, 30, 30, 30, 30});
                                                headerText1.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                                headerText1.AddCell(new Phrase(SboTranslation.Date, helvetica08BoldUnderlineDark1));
                                                headerText1.AddCell(new Phrase(Translation.Reference, helvetica08BoldUnderlineDark1));
                                                headerText1.AddCell(new Phrase(Translation.Text, helvetica08BoldUnderlineDark1));
                                                headerText1.AddCell(new Phrase(SboTranslation.DueDate, helvetica08BoldUnderlineDark1));
                                                headerText1.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                                headerText1.AddCell(new Phrase(Translation.Debit, helvetica08BoldUnderlineDark1));
                                                headerText1.AddCell(new Phrase(Translation.Credit, helvetica08BoldUnderlineDark1));
                                                headerText1.AddCell(new Phrase(Translation.Balance, helvetica08BoldUnderlineDark1));

                                                document.Add(headerText1);
                                            }
                                            // Rows come in the query's RefDate, TransId order, so
                                            // the running balance follows that order.
                                            detail.MoveNext();
                                        }

                                        GC.Collect();

                                        // Writes the rows left over after the last page break,
                                        // then a blank line.
                                        document.Add(total);
                                        document.Add(new Phrase(string.Empty + Environment.NewLine, ITextSharp.Helvetica10Normal));

                                        // Totals row: period end date, summed debit and credit of
                                        // the shown lines, and ialt as the closing balance. For
                                        // example, an opening balance of 70, a debit of 100 and a
                                        // credit of 30 give totals of 100 and 30 and a closing
                                        // balance of 140.
                                        PdfPTable totalCount = ITextSharp.GetTemplateTable(7, 0, 3, 5);
                                        totalCount.DefaultCell.BorderWidthTop = 1;
                                        totalCount.DefaultCell.BorderWidthBottom = 1;

                                        totalCount.SetWidths(new[] {27, 25, 70, 25, 30, 30, 30});
                                        totalCount.AddCell(new Phrase(periodEnd.ToShortDateString(), linesFont));
                                        totalCount.AddCell(new Phrase(string.Empty, linesFont));
                                        totalCount.AddCell(new Phrase(Translation.TotalTransactions + ":", linesFont));
                                        totalCount.AddCell(new Phrase(string.Empty, linesFont));
                                        totalCount.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                        totalCount.AddCell(new Phrase(addToDebit.ToString("N"), linesFont));
                                        totalCount.AddCell(new Phrase(addToKredit.ToString("N"), linesFont));
                                        totalCount.AddCell(new Phrase(ialt.ToString("N"), linesFont));

                                        document.Add(totalCount);

                                        // Free text from the configuration, with underscores
                                        // turned into spaces. When it is empty, a blank line keeps
                                        // the spacing instead.
                                        string txt = cfg.Tekst.Replace("_", " ");

                                        if (txt != string.Empty)
                                        {
                                            Font tekstFont = ITextSharp.MakeFont(cfg.EdiTekstStr, cfg.CmbTekst, cfg.ChkTekstFed, cfg.ChkTekstKursiv);
                                            document.Add(new Phrase(txt, tekstFont));
                                        }
                                        else
                                        {
                                            document.Add(new Phrase(string.Empty + Environment.NewLine, ITextSharp.Helvetica10Normal));
                                        }

                                        // Aging block, skipped when documents not yet due were
                                        // left out of the listing. Not-due amounts are lines due
                                        // after dueDate; the three buckets split the rest by how
                                        // far their due date lies before dueDate.
                                        if (showDueDateAmount && !excludeDocThatAreNotYetDue)
                                        {
                                            Font helvetica10Normal = ITextSharp.MakeFont(cfg.EdiForfaldsbeløbStr, cfg.CmbForfaldsbeløb, cfg.ChkForfaldsbeløbFed, cfg.ChkForfaldsbeløbKursiv);
                                            // The not-due total covers all of the partner's lines
                                            // due after dueDate, whatever their posting date, so
                                            // it is not limited to the report period.
                                            double notdue = HentIkkeforfalden(businessPartner.CardCode, dueDate, openOnlyTransactions);
                                            double[] dueDateAmount = HentForfaldsbeløb(businessPartner.CardCode, dueDate, openOnlyTransactions);

                                            // Six centred cells in one row: due date, period
                                            // amount, not due, and the three interval amounts,
                                            // each as a label over a value.
                                            PdfPTable forfaldsbelob = ITextSharp.GetTemplateTable(6, 0);
                                            forfaldsbelob.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                            forfaldsbelob.AddCell(new Phrase(SboTranslation.DueDate + Environment.NewLine + dueDate.ToShortDateString(), helvetica10Normal));
                                            // For 2007, 2008 and 2009 the period cell shows the
                                            // debit total; for other versions it shows the closing
                                            // balance.
                                            if ((SboVersion.Major == SboVersionMajor.Version_2007) || (SboVersion.Major == SboVersionMajor.Version_2008) || (SboVersion.Major == SboVersionMajor.Version_2009))
                                            {
                                                forfaldsbelob.AddCell(new Phrase(Translation.TermBuy + Environment.NewLine + addToDebit.ToString("N"), helvetica10Normal));
                                            }
                                            else
                                            {
                                                forfaldsbelob.AddCell(new Phrase(Translation.TermBuy + Environment.NewLine + ialt.ToString("N"), helvetica10Normal));
                                            }
                                            forfaldsbelob.AddCell(new Phrase(Translation.NotDue + Environment.NewLine + notdue.ToString("N"), helvetica10Normal));
                                            forfaldsbelob.AddCell(new Phrase(Translation.Interval0To30Days + Environment.NewLine + dueDateAmount[0].ToString("N"), helvetica10Normal));
                                            forfaldsbelob.AddCell(new Phrase(Translation.Interval31To60Days + Environment.NewLine + dueDateAmount[1].ToString("N"), helvetica10Normal));
                                            forfaldsbelob.AddCell(new Phrase(Translation.Interval61PlusDays + Environment.NewLine + dueDateAmount[2].ToString("N"), helvetica10Normal));
                                            document.Add(forfaldsbelob);
                                        }

                                        if (showFik)
                                        {
                                            // FIK2 is the CardCode padded with zeros to 14 digits,
                                            // followed by one check digit. A code of 15 or more
                                            // characters is replaced by 14 zeros. For example,
                                            // "123" becomes 12300000000000; the weights 1, 2, 1, 2
                                            // … give 1 + 4 + 3 = 8, the check digit is 10 - 8 = 2,
                                            // and the result is 123000000000002.
                                            string FIK2 = businessPartner.CardCode;
                                            try
                                            {
                                                if (FIK2.Length < 15)
                                                {
                                                    // Appends 14 minus Length zeros. For example, a
                                                    // 5-character code gets 9 zeros; a 14-character code
                                                    // gets none.
                                                    for (int i = FIK2.Length + 1; i <= 14; i++)
                                                    {
                                                        FIK2 = FIK2 + "0";
                                                    }
                                                }
                                                else
                                                {
                                                    FIK2 = "00000000000000";
                                                }

                                                char[] FIKChar = FIK2.ToCharArray();

                                                // Each digit is multiplied by its alternating
                                                // weight, starting with 1 on the leftmost digit.
                                                // Products over 9 are replaced by the sum of their
                                                // two digits, so 7 x 2 = 14 counts as 1 + 4 = 5.
                                                int[] FIKfactors = new[] {1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2};
                                                int[] results = new int[14];
                                                int i1 = 0;

                                                for (int i = 0; i < FIKChar.Length; i++)
                                                {
                                                    // Convert.ToInt32 on a non-digit character throws
                                                    // here, which sends control to the catch below.
                                                    int product = Convert.ToInt32(FIKChar[i].ToString()) * FIKfactors[i];
                                                    if (product > 9)
                                                    {
                                                        int number1 = Convert.ToInt32(product.ToString().Substring(0, 1));
                                                        int number2 = Convert.ToInt32(product.ToString().Substring(1, 1));

                                                        product = number1 + number2;
                                                    }

                                                    results[i] = product;
                                                    i1 = i1 + results[i];
                                                }

                                                // The check digit brings the total up to a multiple
                                                // of ten: a sum of 20 gives 0, and a sum of 23 gives
                                                // 7.
                                                int onesDigit2 = i1 % 10;
                                                int result;

                                                if (onesDigit2 == 0)
                                                {
                                                    result = 0;
                                                }
                                                else
                                                {
                                                    result = 10 - onesDigit2;
                                                }

                                                // The check digit is appended as a single character,
                                                // making FIK2 15 characters long.
                                                FIK2 = FIK2 + result;
                                            }
                                            catch
                                            {
                                                // A code containing any non-digit character ends the
                                                // whole run here, before later partners are
                                                // processed and before the PDF is closed and opened,
                                                // and the user sees a message.
                                                Notification.MessageBox(Translation.PayInFormWithBpAlphaNumericNumbersNotSupported);
                                                return;
                                            }

                                            // Writes one user table row per collected line
                                            // (opening and period lines), each carrying this
                                            // partner's FIK2. The fields are set and then
                                            // AddWithAutoCode is called once per row.
                                            if (addToInvoiceTable)
                                            {
                                                foreach (InvoiceLine invoice in listOfOpenInvoices)
                                                {
                                                    invoiceTable["U_BOY_FIK"].ValueAsString = FIK2;
                                                    invoiceTable["U_BOY_BINR"].ValueAsInteger = invoice.DocNum;
                                                    invoiceTable["U_BOY_BITY"].ValueAsInteger = invoice.DocType;
                                                    invoiceTable["U_BOY_CUS"].ValueAsString = invoice.CardCode;
                                                    invoiceTable["U_BOY_DEB"].ValueAsString = invoice.Debit;
                                                    invoiceTable["U_BOY_CRE"].ValueAsString = invoice.Credit;
                                                    invoiceTable.AddWithAutoCode(true);
                                                }
                                            }
                                            
                                            // The font path is built by removing "system32" from
                                            // the system folder path and appending the Fonts
                                            // subfolder. string.Replace is case-sensitive, so only
                                            // that exact lowercase spelling is removed.
                                            string fontTTFFile = Environment.GetFolderPath(Environment.SpecialFolder.System).Replace("system32", string.Empty) + @"\Fonts\TT0646Z0.TTF";

                                            // Configured font for the code line. It is used as the
                                            // fallback when the font file is missing.
                                            Font fontCodeLine = ITextSharp.MakeFont(cfg.EdiGiroFikNrStr, cfg.CmbGiroFikNr, cfg.ChkGiroFikNrFed, cfg.ChkGiroFikNrKursiv);

                                            Font fontOCR;
                                            if (File.Exists(fontTTFFile))
                                            {
                                                // Font loaded from the file with Cp1252 encoding,
                                                // not embedded, at size 12.
                                                fontOCR = new Font(BaseFont.CreateFont(fontTTFFile, "Cp1252", false), 12);
                                            }
                                            else
                                            {
                                                fontOCR = fontCodeLine;
                                            }

                                            // start only fik number 
                                            if (onlyFikNumber)
                                            {
                                                // Short form: a Payment heading and the code line
                                                // are added as flowing text after the report
                                                // content, with no address boxes or amounts.
                                                PdfPTable table4 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                table4.SetTotalWidth(new float[] {300});
                                                document.Add(new Phrase(string.Empty + Environment.NewLine, ITextSharp.Helvetica10Normal));
                                                document.Add(new Phrase(Translation.Payment, ITextSharp.Helvetica10Normal));
                                                document.Add(new Phrase(string.Empty + Environment.NewLine, ITextSharp.Helvetica10Normal));

                                                // Code line by pay-in form type. Types 71 and 75
                                                // carry FIK2 between the markers, type 73 has spaces
                                                // in its place, and any other type adds nothing.
                                                if (companyInfo.PayInForm.Type == "71")
                                                {
                                                    document.Add(new Phrase("+" + companyInfo.PayInForm.Type + "<" + FIK2 + " +" + companyInfo.PayInForm.Number + "<", fontOCR));
                                                }
                                                if (companyInfo.PayInForm.Type == "73")
                                                {
                                                    document.Add(new Phrase("+" + companyInfo.PayInForm.Type + "<                  +" + companyInfo.PayInForm.Number + "<", fontOCR));
                                                }
                                                if (companyInfo.PayInForm.Type == "75")
                                                {
                                                    document.Add(new Phrase("+" + companyInfo.PayInForm.Type + "<" + FIK2 + " +" + companyInfo.PayInForm.Number + "<", fontOCR));
                                                }
                                                table4.WriteSelectedRows(0, -1, 15, 20, writer.DirectContent);
                                            }
                                                // slut vis kun fik nr
                                            else
                                            {
                                                // Full slip: each table is drawn with
                                                // WriteSelectedRows at fixed x/y positions on the
                                                // writer's direct content, measured in points from
                                                // the lower-left corner of the page. The tables land
                                                // in the same spots on each partner's last page,
                                                // independent of the flowing content above.
                                                Font fontAddress = ITextSharp.MakeFont(cfg.EdiGiroAdresserStr, cfg.CmbGiroAdresser, cfg.ChkGiroAdresserFed, cfg.ChkGiroAdresserKursiv);

                                                PdfPTable firstPartAddressTable = ITextSharp.GetTemplateTable(1, 0, 100);
                                                firstPartAddressTable.SetTotalWidth(new float[] {250});
                                                // Payer box with the partner's name, address, zip
                                                // and city, at x 15 with its top edge at y 220.
                                                firstPartAddressTable.AddCell(new Phrase(businessPartner.CardName + Environment.NewLine + businessPartner.Address + Environment.NewLine + businessPartner.ZipCode + " " + businessPartner.City, fontAddress));

                                                firstPartAddressTable.WriteSelectedRows(0, -1, 15, 220, writer.DirectContent);

                                                Font fontCreditorNumber = ITextSharp.MakeFont(cfg.EdiGiroKreditoNrStr, cfg.CmbGiroKreditoNr, cfg.ChkGiroKreditorNrFed, cfg.ChkGiroKreditorNrKursiv);

                                                PdfPTable kreditorNo = ITextSharp.GetTemplateTable(1, 0, 100);
                                                kreditorNo.SetTotalWidth(new float[] {50});
                                                // The company's pay-in form number is printed twice,
                                                // at x 365 and at x 550, both at y 240. The two
                                                // leading line breaks move it down inside its cell.
                                                kreditorNo.AddCell(new Phrase(Environment.NewLine + Environment.NewLine + companyInfo.PayInForm.Number, fontCreditorNumber));
                                                kreditorNo.WriteSelectedRows(0, -1, 365, 240, writer.DirectContent);

                                                PdfPTable kreditorNo2 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                kreditorNo2.SetTotalWidth(new float[] {50});
                                                kreditorNo2.AddCell(new Phrase(Environment.NewLine + Environment.NewLine + companyInfo.PayInForm.Number, fontCreditorNumber));
                                                kreditorNo2.WriteSelectedRows(0, -1, 550, 240, writer.DirectContent);

                                                // Indbetalerbox header address
                                                PdfPTable secondPartAddressTable = ITextSharp.GetTemplateTable(1, 0, 100);
                                                secondPartAddressTable.SetTotalWidth(new float[] {250});
                                                // When giro addresses are enabled, the company name
                                                // and address go in this box at x 250. Otherwise
                                                // four blank lines with a space keep the cell
                                                // height.
                                                secondPartAddressTable.AddCell(cfg.ChkVisGiroAdresser ? new Phrase(Environment.NewLine + Environment.NewLine + companyInfo.Name + Environment.NewLine + companyInfo.Address.Street + Environment.NewLine + companyInfo.Address.ZipCode + " " + companyInfo.Address.City, fontAddress) : new Phrase(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + " ", fontAddress));
                                                secondPartAddressTable.WriteSelectedRows(0, -1, 250, 220, writer.DirectContent);

                                                // Indbetalerbox
                                                PdfPTable thirdPartAddressTable = ITextSharp.GetTemplateTable(1, 0, 100);
                                                thirdPartAddressTable.SetTotalWidth(new float[] { 250 });

                                                // When giro addresses are enabled, the company
                                                // address is repeated in a third box at x 435.
                                                if (cfg.ChkVisGiroAdresser)
                                                {
                                                    thirdPartAddressTable.AddCell(new Phrase(Environment.NewLine + Environment.NewLine + companyInfo.Name + Environment.NewLine + companyInfo.Address.Street + Environment.NewLine + companyInfo.Address.ZipCode + " " + companyInfo.Address.City, fontAddress));
                                                }
                                                else
                                                {
                                                    secondPartAddressTable.AddCell(new Phrase(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + " ", fontAddress));
                                                }
                                                thirdPartAddressTable.WriteSelectedRows(0, -1, 435, 220, writer.DirectContent); 
                                                
                                                if(showAmountDate)
                                                {
                                                    // The balance is split at the decimal separator into whole and
                                                    // fractional parts for the two amount boxes, which
                                                    // uses the current culture's decimal separator for
                                                    // "N", e.g. 1.234,50 gives "1.234" and "50".
                                                    string willHaveBalanceSplittedAfterHeredElements = ialt.ToString("N");
                                                    string[] willBeSplittedIntoCrOneAndCrTwo = willHaveBalanceSplittedAfterHeredElements.Split(new[] { CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator }, StringSplitOptions.None);
                                                    string first_part_beloeb = willBeSplittedIntoCrOneAndCrTwo[0];
                                                    string second_part_beloeb = willBeSplittedIntoCrOneAndCrTwo[1];

                                                    // The whole part and the fractional part of the
                                                    // balance go into separate boxes at x 50 and x 105,
                                                    // the due date at x 250, and the same amount again
                                                    // at x 515 and x 570, all at y 70.
                                                    Font helveticaBoldForBalanceOnGiro = ITextSharp.MakeFont(cfg.EdiGiroBeløbStr, cfg.CmbGiroBeløb, cfg.ChkGiroBeløbFed, cfg.ChkGiroBeløbKursiv);

                                                    PdfPTable amountIndbetalingTable1 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                    amountIndbetalingTable1.SetTotalWidth(new float[] {50});
                                                    amountIndbetalingTable1.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                                    amountIndbetalingTable1.AddCell(new Phrase(first_part_beloeb, helveticaBoldForBalanceOnGiro));
                                                    amountIndbetalingTable1.WriteSelectedRows(0, -1, 50, 70, writer.DirectContent);

                                                    PdfPTable amountIndbetalingTable2 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                    amountIndbetalingTable2.SetTotalWidth(new float[] {50});
                                                    amountIndbetalingTable2.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                                    amountIndbetalingTable2.AddCell(new Phrase(second_part_beloeb, helveticaBoldForBalanceOnGiro));
                                                    amountIndbetalingTable2.WriteSelectedRows(0, -1, 105, 70, writer.DirectContent);

                                                    PdfPTable amountIndbetalingTable3 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                    amountIndbetalingTable3.SetTotalWidth(new float[] {100});
                                                    amountIndbetalingTable2.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                                    // The due date uses the fixed pattern dd.MM.yyyy,
                                                    // regardless of the current culture.
                                                    amountIndbetalingTable3.AddCell(new Phrase(dueDate.ToString("dd.MM.yyyy"), helveticaBoldForBalanceOnGiro));
                                                    amountIndbetalingTable3.WriteSelectedRows(0, -1, 250, 70, writer.DirectContent);

                                                    PdfPTable amountIndbetalingModtager1 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                    amountIndbetalingModtager1.SetTotalWidth(new float[] {50});
                                                    amountIndbetalingModtager1.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                                    amountIndbetalingModtager1.AddCell(new Phrase(first_part_beloeb, helveticaBoldForBalanceOnGiro));
                                                    amountIndbetalingModtager1.WriteSelectedRows(0, -1, 515, 70, writer.DirectContent);

                                                    PdfPTable amountIndbetalingModtager2 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                    amountIndbetalingModtager2.SetTotalWidth(new float[] {50});
                                                    amountIndbetalingModtager2.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                                    amountIndbetalingModtager2.AddCell(new Phrase(second_part_beloeb, helveticaBoldForBalanceOnGiro));
                                                    amountIndbetalingModtager2.WriteSelectedRows(0, -1, 570, 70, writer.DirectContent);
                                                }
                                                
                                                // Code line at x 15, y 20, near the bottom edge,
                                                // following the same per-type rules as the short
                                                // form.
                                                PdfPTable table3 = ITextSharp.GetTemplateTable(1, 0, 100);
                                                table3.SetTotalWidth(new float[] {300});

                                                if (companyInfo.PayInForm.Type == "71")
                                                {
                                                    table3.AddCell(new Phrase("+" + companyInfo.PayInForm.Type + "<" + FIK2 + " +" + companyInfo.PayInForm.Number + "<", fontOCR));
                                                }
                                                if (companyInfo.PayInForm.Type == "73")
                                                {
                                                    table3.AddCell(new Phrase("+" + companyInfo.PayInForm.Type + "<                  +" + companyInfo.PayInForm.Number + "<", fontOCR));
                                                }
                                                if (companyInfo.PayInForm.Type == "75")
                                                {
                                                    table3.AddCell(new Phrase("+" + companyInfo.PayInForm.Type + "<" + FIK2 + " +" + companyInfo.PayInForm.Number + "<", fontOCR));
                                                }
                                                table3.WriteSelectedRows(0, -1, 15, 20, writer.DirectContent);
                                            }
                                        } //Chk show FIK

                                        // Moves to the next partner. The new page after it makes
                                        // each partner start on a fresh page.
                                        recordset.MoveNext();

                                        document.NewPage();

                                        atLeastOnePageAdded = true;
                                    }
                                    else
                                    {
                                        // The partner is skipped and gets no page. With a single
                                        // partner in the selection this flag becomes false; with
                                        // more partners it becomes true, and documentCreated then
                                        // decides whether anything is opened.
                                        recordset.MoveNext();
                                        atLeastOnePageAdded = (numberOfBps != 1);
                                    }
                                } //while loop af bp's

                                GC.Collect();

                                // All three conditions must hold; & evaluates every operand, which
                                // gives the same result as && here.
                                if (numberOfBps > 0 & atLeastOnePageAdded & documentCreated)
                                {
                                    
                                    // Closing writes the end of the PDF and releases the file
                                    // before it is handed to the viewer.
                                    document.Close();

                                    try
                                    {
                                        // A false result and an exception both lead to the same
                                        // message; for an exception, its text is appended.
                                        if (!ExternalLauncher.Run(filePath)) Notification.MessageBox(Translation.AssociatedProgramNotFoundAcrobatReader);
                                    }
                                    catch(Exception e)
                                    {
                                        Notification.MessageBox(Translation.AssociatedProgramNotFoundAcrobatReader + "\n" + e.Message);
                                    }
                                }
                                else
                                {
                                    // Partners existed, but none of them qualified for a page.
                                    Notification.StatusbarWarning(SboTranslation.NoData);
                                }
                            }
                            else
                            {
                                // The selection query returned no partners.
                                Notification.StatusbarWarning(SboTranslation.NoData);
                            }
                        }//try
                        catch (IOException ex)
                        {
                            GC.Collect();
                            // Any IOException, including the file-in-use case named by the
                            // message, ends the run with a status bar error that carries the
                            // exception text.
                            Notification.StatusbarError(Translation.ThereIsAlreadyAnAccountBalanceOpenCloseItAndTryAgain + " (" + ex.Message + ")");
                        }
                        catch
                        {
                            GC.Collect();
                            // Other exceptions propagate unchanged; throw; keeps the original
                            // stack trace.
                            throw;
                        } //catch
                    } //of date == dueDate
                    else
                    {
                        Notification.StatusbarError(Translation.NoDueDateChosen);
                    } //of date == dueDate
                } //of date != from and to
                else
                {
                    Notification.StatusbarError(Translation.NoTermFinishDateChosen);
                } //of date != from and to
            } //of emptyDate == from
            else
            {
                Notification.StatusbarError(Translation.NoTermStartDateChosen);
            } //of emptyDate == from
        } //procedure


        /// <summary>
        /// Deletes every user table row for this partner's card code. The code goes through
        /// PrepareAsSqlValue before being placed in the N'' literal.
        /// </summary>
        private static void RemoveCustomerFromInvoiceTable(BusinessPartners bp)
        {
            B1Recordset.DoQuery("DELETE FROM [@BOY_ACCOUNT_BANK] WHERE U_BOY_CUS = N'" + bp.CardCode.PrepareAsSqlValue() + "'");
        }

        /// <summary>
        /// Opening balance: sums debit and credit over the partner's lines dated before
        /// periodStart, returns debit minus credit, and appends one InvoiceLine per line to
        /// arrInvoices. For example, lines of debit 100 and credit 30 return 70 and add two
        /// entries. No lines returns 0 and leaves the list unchanged. Both branches are identical
        /// apart from the open-only flag passed to GetPrimoBalance, and periodStart is only read.
        /// </summary>
        private static double CalculatePrimo(bool openOnlyTransactions, ref DateTime periodStart, IBusinessPartners bp, List<InvoiceLine> arrInvoices)
        {
            if (openOnlyTransactions)
            {
                B1Recordset primo = GetPrimoBalance(bp.CardCode, periodStart, true);
                if (primo.RecordCount > 0)
                {
                    double temp1 = 0;
                    double temp2 = 0;
                    while (!primo.EoF)
                    {
                        // Totals are built in double while the same row's amounts go into the
                        // InvoiceLine as the recordset's own text.
                        temp1 += primo.GetValueAsDouble("credit");
                        temp2 += primo.GetValueAsDouble("debit");

                        InvoiceLine dInv = new InvoiceLine
                                               {
                                                   DocNum = primo.GetValueAsInteger("BaseRef"),
                                                   DocType = primo.GetValueAsInteger("TransType"),
                                                   CardCode = bp.CardCode,
                                                   Debit = primo.GetValueAsString("Debit"),
                                                   Credit = primo.GetValueAsString("Credit")
                                               };
                        arrInvoices.Add(dInv);

                        primo.MoveNext();
                    }
                    return temp2 - temp1;
                }
                return 0;
            }
            else
            {
                B1Recordset primo = GetPrimoBalance(bp.CardCode, periodStart, false);
                if (primo.RecordCount > 0)
                {
                    double temp1 = 0;
                    double temp2 = 0;
                    while (!primo.EoF)
                    {
                        temp1 += primo.GetValueAsDouble("credit");
                        temp2 += primo.GetValueAsDouble("debit");

                        InvoiceLine dInv = new InvoiceLine
                                               {
                                                   DocNum = primo.GetValueAsInteger("BaseRef"),
                                                   DocType = primo.GetValueAsInteger("TransType"),
                                                   CardCode = bp.CardCode,
                                                   Debit = primo.GetValueAsString("Debit"),
                                                   Credit = primo.GetValueAsString("Credit")
                                               };
                        arrInvoices.Add(dInv);

                        primo.MoveNext();
                    }
                    return temp2 - temp1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Builds the ledger query for one partner over JDT1. Open-only mode reads the remaining
        /// balance columns but aliases them as Debit and Credit, so callers read the same names.
        /// For versions 2007 to 2009 the raw columns are read instead. Dates go in as yyyyMMdd
        /// invariant-culture literals.
        /// </summary>
        private static B1Recordset GetTransactionDetails(string bp, DateTime fromDate, string fromDateString, DateTime toDate, string toDateString, DateTime selectedDueDate, bool onlyOpenTransactions, bool excludeDocThatAreNotYetDue)
        {
            string x;
            string y;
            if (!onlyOpenTransactions)
            {
                x = "Debit";
                y = "Credit";
            }
            else
            {
                x = "BalDueDeb";
                y = "BalDueCred";
            }

            string sql;
            if ((SboVersion.Major == SboVersionMajor.Version_2007) ||
                (SboVersion.Major == SboVersionMajor.Version_2008) ||
                (SboVersion.Major == SboVersionMajor.Version_2009))
            {
                sql =
                    "SELECT T0.shortname, T0.Debit, T0.Credit, T0.TransId, T0.TransType, T0.RefDate, T0.DueDate, T0.Baseref, T0.Ref1, T0.Ref2, T0.LineMemo FROM JDT1 T0";
            }
            else
            {
                sql = "SELECT T0.shortname, T0." + x + " AS Debit, T0." + y +
                      " AS Credit, T0.TransId, T0.TransType, T0.RefDate, T0.DueDate, T0.Baseref, T0.Ref1, T0.Ref2, T0.LineMemo FROM JDT1 T0";
            }

            // Date filter chosen by which date strings are empty: none, the exact day when both
            // strings match, upper bound only, lower bound only, or both bounds inclusive. Two
            // empty strings are caught by the first test, before the equal-strings test.
            if ((fromDateString.Length == 0) && (toDateString.Length == 0))
            {
                sql += " WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "'";
            }
            else if (fromDateString == toDateString)
            {
                sql += " WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.RefDate = '" + fromDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }
            else if ((fromDateString.Length == 0) && (toDateString.Length > 0))
            {
                sql += " WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.RefDate <= '" + toDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }
            else if ((fromDateString.Length > 0) && (toDateString.Length == 0))
            {
                sql += " WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.RefDate >= '" + fromDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }
            else
            {
                sql += " WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.RefDate <= '" + toDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "' AND T0.RefDate >= '" + fromDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }

            // Optionally drops lines due after the selected due date; lines due on that date are
            // kept.
            if (excludeDocThatAreNotYetDue)
            {
                sql += " AND T0.DueDate<='" + selectedDueDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "' ";
            }

            // The open condition starts with AND, so it must follow the WHERE built above and come
            // before ORDER BY.
            if (onlyOpenTransactions)
            {
                sql += GetSbo2007AndFutureOpenTransactionCondition() + " ORDER BY T0.RefDate, T0.TransId";
            }
            else
            {
                sql += " ORDER BY T0.RefDate, T0.TransId";
            }

            // The recordset is returned unread; GenerateReport walks it with EoF and MoveNext.
            return new B1Recordset(sql);
        }

        /// <summary>
        /// Sums debit minus credit over the partner's lines due strictly after dueDate, with no
        /// posting-date limit, giving the not-yet-due amount. For example, lines of 200 debit and
        /// 50 credit due later give 150.
        /// </summary>
        private static double HentIkkeforfalden(string bp, DateTime dueDate, bool onlyOpenTransactions)
        {
            string x;
            string y;
            if (!onlyOpenTransactions)
            {
                x = "Debit";
                y = "Credit";
            }
            else
            {
                x = "BalDueDeb";
                y = "BalDueCred";
            }

            string sql;
            if ((SboVersion.Major == SboVersionMajor.Version_2007) ||
                (SboVersion.Major == SboVersionMajor.Version_2008) ||
                (SboVersion.Major == SboVersionMajor.Version_2009))
            {
                // Older versions read the raw columns, while the open-line condition below can
                // still be appended.
                sql = "SELECT T0.Credit, T0.Debit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate > '" + dueDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }
            else
            {
                sql = "SELECT T0." + y + " AS Credit, T0." + x + " AS Debit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate > '" + dueDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }

            if (onlyOpenTransactions)
            {
                sql += GetSbo2007AndFutureOpenTransactionCondition();
            }

            B1Recordset recordset = new B1Recordset(sql);
            double openBalance = 0;
            while (!recordset.EoF)
            {
                double debit = recordset.GetValueAsDouble("Debit");
                double credit = recordset.GetValueAsDouble("Credit");
                // Each line adds its own difference, so a credit-only line lowers the total.
                openBalance += debit - credit;
                recordset.MoveNext();
            }

            GC.Collect();

            return openBalance;
        }

        /// <summary>
        /// Three aging buckets relative to dueDate D, each holding debit minus credit. Index 0
        /// covers lines due from D-30 to D inclusive, index 1 from D-60 up to but not including
        /// D-30, and index 2 before D-60. For example, lines due at D-10, D-45 and D-90 land in 0,
        /// 1 and 2. Lines due after D fall in none of them and are counted by HentIkkeforfalden.
        /// </summary>
        private static double[] HentForfaldsbeløb(string bp, DateTime dueDate, bool open)
        {
            string x;
            string y;
            if (!open)
            {
                x = "Debit";
                y = "Credit";
            }
            else
            {
                x = "BalDueDeb";
                y = "BalDueCred";
            }

            string sql;
            string sql2;
            string sql3;
            double[] returnArray = new double[3];

            // startInterback is D-30 and starfInterback is D-60, the bucket edges shared by the
            // three queries.
            DateTime startInterback = dueDate.AddDays(-30);
            DateTime starfInterback = startInterback.AddDays(-30);

            // Set in the 2007 to 2009 branch, whose queries alias the debit sum as sumDebet. The
            // other branch uses sumBalDueDeb, so the reads below must match the branch.
            bool isVersion2005 = false;

            if ((SboVersion.Major == SboVersionMajor.Version_2007) ||
                (SboVersion.Major == SboVersionMajor.Version_2008) ||
                (SboVersion.Major == SboVersionMajor.Version_2009))
            {
                sql = "SELECT SUM(T0.Debit) as sumDebet, SUM(T0.Credit) as sumCredit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate <= '" + dueDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "' AND T0.DueDate >= '" + startInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
                sql2 = "SELECT SUM(T0.Debit) as sumDebet, SUM(T0.Credit) as sumCredit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate < '" + startInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "' AND T0.DueDate >= '" + starfInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
                sql3 = "SELECT SUM(T0.Debit) as sumDebet, SUM(T0.Credit) as sumCredit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate < '" + starfInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
                isVersion2005 = true;
            }
            else
            {
                sql = "SELECT SUM(T0." + x + ") as sumBalDueDeb, SUM(T0." + y + ") as sumCredit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate <= '" + dueDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "' AND T0.DueDate >= '" + startInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
                sql2 = "SELECT SUM(T0." + x + ") as sumBalDueDeb, SUM(T0." + y + ") as sumCredit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate < '" + startInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "' AND T0.DueDate >= '" + starfInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
                sql3 = "SELECT SUM(T0." + x + ") as sumBalDueDeb, SUM(T0." + y + ") as sumCredit FROM JDT1 T0 WHERE T0.shortname = N'" + bp.PrepareAsSqlValue() + "' AND T0.DueDate < '" + starfInterback.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }

            // The open condition is appended to all three queries alike, so the buckets stay
            // consistent with each other.
            if (open)
            {
                sql += GetSbo2007AndFutureOpenTransactionCondition();
                sql2 += GetSbo2007AndFutureOpenTransactionCondition();
                sql3 += GetSbo2007AndFutureOpenTransactionCondition();
            }

            if (isVersion2005)
            {
                // Each aggregate query returns a single row, which is read directly without moving
                // through the recordset.
                B1Recordset Recordset2005_one = new B1Recordset(sql);
                double credit12005 = Recordset2005_one.GetValueAsDouble("sumCredit");
                double debit12005 = Recordset2005_one.GetValueAsDouble("sumDebet");
                returnArray[0] = (debit12005 - credit12005);

                GC.Collect();

                B1Recordset Recordset2005_two = new B1Recordset(sql2);
                double credit22005 = Recordset2005_two.GetValueAsDouble("sumCredit");
                double debit22005 = Recordset2005_two.GetValueAsDouble("sumDebet");
                returnArray[1] = (debit22005 - credit22005);

                GC.Collect();

                B1Recordset Recordset2005_three = new B1Recordset(sql3);
                double credit32005 = Recordset2005_three.GetValueAsDouble("sumCredit");
                double debit32005 = Recordset2005_three.GetValueAsDouble("sumDebet");
                returnArray[2] = (debit32005 - credit32005);

                GC.Collect();
            }
            else
            {
                B1Recordset recordset = new B1Recordset(sql);
                double credit1 = recordset.GetValueAsDouble("sumCredit");
                double debit1 = recordset.GetValueAsDouble("sumBalDueDeb");
                returnArray[0] = (debit1 - credit1);

                GC.Collect();

                B1Recordset recordset2 = new B1Recordset(sql2);
                double credit2 = recordset2.GetValueAsDouble("sumCredit");
                double debit2 = recordset2.GetValueAsDouble("sumBalDueDeb");
                returnArray[1] = (debit2 - credit2);

                GC.Collect();

                B1Recordset recordset3 = new B1Recordset(sql3);
                double credit3 = recordset3.GetValueAsDouble("sumCredit");
                double debit3 = recordset3.GetValueAsDouble("sumBalDueDeb");
                returnArray[2] = (debit3 - credit3);

                GC.Collect();
            }

            return returnArray;
        }

        #region SQL code builders

        /// <summary>
        /// Partner selection on OCRD by card code range, then the property filter, card type and
        /// group. bpGroupCode -1 means no group filter. Any ignoreProperties value other than
        /// exactly "N" skips the property filter.
        /// </summary>
        private static B1Recordset GetFromToAsRecordset(string fromCardCode, string toCardCode, BoCardTypes type, int bpGroupCode, string properties, string andOr, string ignoreProperties)
        {
            bool isBpGroupCodeSpecified = ((bpGroupCode == -1) ? false : true);
            //hent bp nummer(from-to + customer/supplier/+lead/all)
            string sql;
            bool ignoreWhereClausel = false;
            // Same range cases as the ledger query: no bounds, one code, upper bound, lower bound,
            // or both bounds inclusive. Card codes are compared as strings in the database.
            if ((fromCardCode.Length == 0) && (toCardCode.Length == 0))
            {
                sql = "SELECT cardCode, CardName, CardType FROM OCRD";
                
                // Without a range the query has no WHERE yet, and AddPropertiesToSqlString adds
                // it. When properties are ignored, ignoreWhereClausel makes the type condition
                // below start the WHERE instead.
                if(ignoreProperties=="N")
                {
                    sql = AddPropertiesToSqlString(properties, andOr, sql);
                }
                else
                {
                    ignoreWhereClausel = true;
                }
                
            }
            else if (fromCardCode == toCardCode)
            {
                // Equal codes select exactly one partner, with no range comparison.
                sql =
                    "SELECT cardCode, CardName, CardType FROM OCRD WHERE cardCode = N'" + fromCardCode.PrepareAsSqlValue() + "'";
                if (ignoreProperties == "N")
                {
                    sql = AddPropertiesToSqlString(properties, andOr, sql);
                }
            }
            else if ((fromCardCode.Length == 0) && (toCardCode.Length > 0))
            {
                sql =
                    "SELECT cardCode, CardName, CardType FROM OCRD WHERE cardCode <= N'" + toCardCode.PrepareAsSqlValue() + "'";
                if (ignoreProperties == "N")
                {
                    sql = AddPropertiesToSqlString(properties, andOr, sql);
                }
            }
            else if ((fromCardCode.Length > 0) && (toCardCode.Length == 0))
            {
                sql =
                    "SELECT cardCode, CardName, CardType FROM OCRD WHERE cardCode >= N'" + fromCardCode.PrepareAsSqlValue() + "'";
                if (ignoreProperties == "N")
                {
                    sql = AddPropertiesToSqlString(properties, andOr, sql);
                }
            }
            else
            {
                sql =
                    "SELECT cardCode, CardName, CardType FROM OCRD WHERE cardCode >= N'" + fromCardCode.PrepareAsSqlValue() + "' AND cardCode <= N'" + toCardCode.PrepareAsSqlValue() + "'";
                if (ignoreProperties == "N")
                {
                    sql = AddPropertiesToSqlString(properties, andOr, sql);
                }
            }


            // Joins the card type condition with WHERE only when nothing has added one yet, and
            // with AND otherwise.
            if (ignoreWhereClausel)
            {
                sql += " WHERE ";
            }
            else
            {
                sql += " AND ";
            }

            // cCustomer maps to 'C', cLid to 'L' and cSupplier to 'S'.
            switch (type)
            {
                case BoCardTypes.cCustomer:
                    sql += "CardType = 'C'"
                        ;
                    break;
                case BoCardTypes.cLid:
                    sql += "CardType = 'L'"
                        ;
                    break;
                case BoCardTypes.cSupplier:
                    sql += "CardType = 'S'"
                        ;
                    break;
            }

            if (isBpGroupCodeSpecified)
            {
                // The group is added as a quoted number; group 100, for example, gives GroupCode
                // ='100'.
                sql += " AND GroupCode ='" + bpGroupCode + "'";
            }

            return new B1Recordset(sql);
        }

        /// <summary>
        /// Opening balance lines are those strictly before toDate, so a line dated on the period
        /// start counts in the period, not in the opening balance. Column choice and aliasing
        /// follow GetTransactionDetails.
        /// </summary>
        private static B1Recordset GetPrimoBalance(string bpCode, DateTime toDate, bool onlyOpen)
        {
            string x;
            string y;
            if (!onlyOpen)
            {
                x = "Debit";
                y = "Credit";
            }
            else
            {
                x = "BalDueDeb";
                y = "BalDueCred";
            }

            string sql;
            if ((SboVersion.Major == SboVersionMajor.Version_2007) ||
                (SboVersion.Major == SboVersionMajor.Version_2008) ||
                (SboVersion.Major == SboVersionMajor.Version_2009))
            {
                sql =
                    "SELECT T0.ShortName, T0.TransType, T0.BaseRef, T0.Debit, T0.Credit FROM JDT1 T0 WHERE T0.shortname = N'" + bpCode.PrepareAsSqlValue() + "' AND T0.RefDate < '" + toDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }
            else
            {
                sql =
                    "SELECT T0.ShortName, T0.TransType, T0.BaseRef, T0." + x + " AS Debit, T0." + y +
                    " AS Credit FROM JDT1 T0 WHERE T0.shortname = N'" + bpCode.PrepareAsSqlValue() + "' AND T0.RefDate < '" + toDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
            }

            if (onlyOpen)
            {
                sql += GetSbo2007AndFutureOpenTransactionCondition();
            }

            return new B1Recordset(sql);
        }

        /// <summary>
        /// Open-line condition, appended after an existing WHERE. A line passes when any of its
        /// balance-due columns is non-zero and its reconciled amount does not match: the ITR1 sum
        /// on the debit side differs from Debit-Credit, the sum on the credit side differs from
        /// Credit-Debit, or no reconciliation rows exist. The last test is needed because in SQL a
        /// NULL sum makes the != comparisons unknown rather than true.
        /// </summary>
        private static string GetSbo2007AndFutureOpenTransactionCondition()
        {
            return @" AND (T0.BalDueDeb!=0 OR T0.BalDueCred!=0 OR T0.BalFcDeb!=0 OR T0.BAlFcCred!=0) " +
                   @" AND ( " +
                   @" (SELECT  SUM(TS0.ReconSum)  FROM ITR1 TS0  WHERE TS0.TransId = T0.TransId  AND TS0.TransRowId=T0.Line_ID  AND TS0.IsCredit = 'D') != T0.Debit-T0.Credit " +
                   @" OR " +
                   @" (SELECT  SUM(TS0.ReconSum)  FROM ITR1 TS0  WHERE TS0.TransId = T0.TransId  AND TS0.TransRowId=T0.Line_ID  AND TS0.IsCredit = 'C') != T0.Credit-T0.Debit" +
                   @" OR " +
                   @" (SELECT  SUM(TS0.ReconSum)  FROM ITR1 TS0  WHERE TS0.TransId = T0.TransId  AND TS0.TransRowId=T0.Line_ID) IS NULL" +
                   @" )";
        }

        /// <summary>
        /// Adds the property filter. Each 'Y' at index i becomes QryGroup(i+1) = 'Y', and the terms
        /// are joined by AND when andOr is "A" and by OR otherwise, with OR terms in parentheses.
        /// For example, "YNY" with "O" gives (QryGroup1 = 'Y' OR QryGroup3 = 'Y'). With no 'Y', the
        /// term is 1 = 1, which keeps the WHERE or AND just added valid.
        /// </summary>
        private static string AddPropertiesToSqlString(string properties, string andOr, string sql)
        {
            string andOrSql = andOr == "A" ? "AND" : "OR";
            // Contains is case-sensitive, so this test relies on callers writing WHERE in upper
            // case, as every caller in this class does.
            if (!sql.Contains("WHERE"))
            {
                sql += " WHERE ";
            }
            else
            {
                sql += " AND ";
            }

            // Parentheses keep the OR group together when further AND conditions are appended
            // after it.
            if (andOrSql == "OR")
                sql += "(";

            bool termAdded = false;
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i] == 'Y')
                {
                    termAdded = true;
                    sql += "QryGroup" + (i + 1) + " = '" + properties[i] + "'";
                    sql += " " + andOrSql + " ";
                }
            }

            // Removes the connector left after the last term: 5 characters for " AND " and 4 for "
            // OR ".
            if (termAdded)
                sql = (andOrSql == "AND") ? sql.Substring(0, sql.Length - " AND ".Length) : sql.Substring(0, sql.Length - " OR ".Length);
            else
                sql += "1 = 1";
            if (andOrSql == "OR")
                sql += ")";

            return sql;
        }

        #endregion

        #region Nested type: StatusBarProgressBar

        /// <summary>
        /// Status bar counter for the partner loop. Each Increment shows "[n/total] message..." as
        /// a warning, and the step that reaches the total shows it as success with " [OK]". With 3
        /// partners, for example: [1/3], [2/3], then [3/3] ... [OK].
        /// </summary>
        private class StatusBarProgressBar
        {
            private readonly string _message;

            private readonly int _totalWork;
            private int _progress;

            public StatusBarProgressBar(string message, int totalWork)
            {
                // Rejects a null message and a total of zero or less. GenerateReport builds the
                // counter only after checking that the partner count is non-zero.
                if (message == null) throw new ArgumentNullException("message");
                if (totalWork <= 0) throw new ArgumentException("Must be greater than zero", "totalWork");
                _message = message;
                _totalWork = totalWork;
                _progress = 0;
            }

            public void Increment()
            {
                Increment(1);
            }

            /// <summary>
            /// Adds the step and redraws at once, so every call produces a status bar message.
            /// </summary>
            private void Increment(int progress)
            {
                _progress += progress;
                ShowProgress();
            }

            private void ShowProgress()
            {
                string text = "[" + _progress + "/" + _totalWork + "] " + _message + "...";

                // The count is not capped, so progress past the total would also be shown as
                // success.
                if (_progress < _totalWork)
                    Notification.StatusbarWarning(text, SAPbouiCOM.BoMessageTime.bmt_Medium);
                else
                {
                    text += " [OK]";
                    Notification.StatusbarSuccess(text, SAPbouiCOM.BoMessageTime.bmt_Medium);
                }
            }
        }

        #endregion
    }
}
