using System;
using SBO;

namespace AccountBalance.Control
{
    /// <summary>
    /// The statement's settings, one row (Code "Setup") of the table @BOY_KU_CONFIG: the dialog's
    /// defaults (partner type, period modes, lines per page, flags) and the PDF layout (fonts, what
    /// the header shows, blank lines at the top, footer text). Each property is read from the field
    /// named in its B1Field attribute; an empty field keeps the default given here.
    /// </summary>
    public class Config
    {
        /// <summary>"C" for customers or "S" for suppliers.</summary>
        [B1Field("U_BOY_KU_CARDTYPE")]
        public string KundeLeverandør { get; set; } = "C";

        /// <summary>Period start: "FD" the fixed date, "FM" the first of this month, "FA" the first of this year.</summary>
        [B1Field("U_BOY_KU_FROMMODE")]
        public string RdoDatoFra { get; set; } = "FM";

        [B1Field("U_BOY_KU_FROMDATE")]
        public DateTime EdiFastDatoFra { get; set; }

        /// <summary>Period end: "FD" the fixed date, "SM" the last of this month, "SA" the last of this year.</summary>
        [B1Field("U_BOY_KU_TOMODE")]
        public string RdoDatoTil { get; set; } = "SM";

        [B1Field("U_BOY_KU_TODATE")]
        public DateTime EdiFastDatoTil { get; set; }

        /// <summary>Statement lines per page after the first.</summary>
        [B1Field("U_BOY_KU_LINES")]
        public int EdiAntalLinierPrSide { get; set; } = 30;

        /// <summary>Blank lines above the address block.</summary>
        [B1Field("U_BOY_KU_TOPLINES")]
        public int EdiAntalLinierFraTop { get; set; } = 3;

        [B1Field("U_BOY_KU_OPENONLY")]
        public bool ChkVisKunÅbneTransaktioner { get; set; }

        [B1Field("U_BOY_KU_DUEAMOUNT")]
        public bool ChkVisIkkeForfalsbeløb { get; set; }

        /// <summary>Payment slip (FIK) on the statement.</summary>
        [B1Field("U_BOY_KU_PAYSLIP")]
        public bool ChkIndbetalingskort { get; set; }

        [B1Field("U_BOY_KU_AMOUNTDATE")]
        public bool ChkVisBeløbOgForfaldsdato { get; set; }

        [B1Field("U_BOY_KU_INVTABLE")]
        public bool ChkAddToInvoiceTable { get; set; }

        [B1Field("U_BOY_KU_ONLYFIK")]
        public bool ChkOnlyFikNumber { get; set; }

        [B1Field("U_BOY_KU_SHOWHEAD")]
        public bool ChkVisOverskrift { get; set; } = true;

        [B1Field("U_BOY_KU_SHOWCOMP")]
        public bool ChkVisFirmaAdresse { get; set; } = true;

        [B1Field("U_BOY_KU_SHOWBANK")]
        public bool ChkVisBankOplysninger { get; set; } = true;

        [B1Field("U_BOY_KU_SHOWGADR")]
        public bool ChkVisGiroAdresser { get; set; } = true;

        /// <summary>Footer text; underscores print as spaces.</summary>
        [B1Field("U_BOY_KU_TEXT")]
        public string Tekst { get; set; } = string.Empty;

        /// <summary>Font of the statement lines: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_LIN_S")]
        public int EdiLinierStr { get; set; } = 9;

        [B1Field("U_BOY_KU_LIN_F")]
        public string CmbLiner { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_LIN_B")]
        public bool ChkLinierFed { get; set; }

        [B1Field("U_BOY_KU_LIN_I")]
        public bool ChkLinierKursiv { get; set; }

        /// <summary>Font of the partner's and company's address: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_ADR_S")]
        public int EdiAdresseStr { get; set; } = 10;

        [B1Field("U_BOY_KU_ADR_F")]
        public string CmbAdresse { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_ADR_B")]
        public bool ChkAdresseFed { get; set; } = true;

        [B1Field("U_BOY_KU_ADR_I")]
        public bool ChkAdresseKursiv { get; set; }

        /// <summary>Font of the heading: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_HEAD_S")]
        public int EdiOverskriftStr { get; set; } = 12;

        [B1Field("U_BOY_KU_HEAD_F")]
        public string CmbOverskrift { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_HEAD_B")]
        public bool ChkOverskriftFed { get; set; } = true;

        [B1Field("U_BOY_KU_HEAD_I")]
        public bool ChkOverskriftKursiv { get; set; }

        /// <summary>Font of the customer number and period line: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_INFO_S")]
        public int EdiHeaderInfoStr { get; set; } = 8;

        [B1Field("U_BOY_KU_INFO_F")]
        public string CmbHeaderInfo { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_INFO_B")]
        public bool ChkHeaderInfoFed { get; set; } = true;

        [B1Field("U_BOY_KU_INFO_I")]
        public bool ChkHeaderInfoKursiv { get; set; }

        /// <summary>Font of the column headings: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_LHEAD_S")]
        public int EdiLinieHeaderStr { get; set; } = 8;

        [B1Field("U_BOY_KU_LHEAD_F")]
        public string CmbLinieHeader { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_LHEAD_B")]
        public bool ChkLinieHeaderFed { get; set; } = true;

        [B1Field("U_BOY_KU_LHEAD_I")]
        public bool ChkLinieHeaderKursiv { get; set; }

        /// <summary>Font of the footer text: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_TXT_S")]
        public int EdiTekstStr { get; set; } = 9;

        [B1Field("U_BOY_KU_TXT_F")]
        public string CmbTekst { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_TXT_B")]
        public bool ChkTekstFed { get; set; }

        [B1Field("U_BOY_KU_TXT_I")]
        public bool ChkTekstKursiv { get; set; }

        /// <summary>Font of the due amounts: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_DUE_S")]
        public int EdiForfaldsbeløbStr { get; set; } = 9;

        [B1Field("U_BOY_KU_DUE_F")]
        public string CmbForfaldsbeløb { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_DUE_B")]
        public bool ChkForfaldsbeløbFed { get; set; }

        [B1Field("U_BOY_KU_DUE_I")]
        public bool ChkForfaldsbeløbKursiv { get; set; }

        /// <summary>Font of the payment slip's code line: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_FIK_S")]
        public int EdiGiroFikNrStr { get; set; } = 12;

        [B1Field("U_BOY_KU_FIK_F")]
        public string CmbGiroFikNr { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_FIK_B")]
        public bool ChkGiroFikNrFed { get; set; }

        [B1Field("U_BOY_KU_FIK_I")]
        public bool ChkGiroFikNrKursiv { get; set; }

        /// <summary>Font of the payment slip's addresses: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_GADR_S")]
        public int EdiGiroAdresserStr { get; set; } = 9;

        [B1Field("U_BOY_KU_GADR_F")]
        public string CmbGiroAdresser { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_GADR_B")]
        public bool ChkGiroAdresserFed { get; set; }

        [B1Field("U_BOY_KU_GADR_I")]
        public bool ChkGiroAdresserKursiv { get; set; }

        /// <summary>Font of the payment slip's creditor number: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_GCRE_S")]
        public int EdiGiroKreditoNrStr { get; set; } = 10;

        [B1Field("U_BOY_KU_GCRE_F")]
        public string CmbGiroKreditoNr { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_GCRE_B")]
        public bool ChkGiroKreditorNrFed { get; set; } = true;

        [B1Field("U_BOY_KU_GCRE_I")]
        public bool ChkGiroKreditorNrKursiv { get; set; }

        /// <summary>Font of the payment slip's amount: size, family, bold, italic.</summary>
        [B1Field("U_BOY_KU_GAMT_S")]
        public int EdiGiroBeløbStr { get; set; } = 10;

        [B1Field("U_BOY_KU_GAMT_F")]
        public string CmbGiroBeløb { get; set; } = "Helvetica";

        [B1Field("U_BOY_KU_GAMT_B")]
        public bool ChkGiroBeløbFed { get; set; } = true;

        [B1Field("U_BOY_KU_GAMT_I")]
        public bool ChkGiroBeløbKursiv { get; set; }    }
}
