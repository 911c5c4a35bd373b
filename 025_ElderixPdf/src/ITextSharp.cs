using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Elderix.Pdf
{
    /// <summary>
    /// Shorthands for building PDF documents with iTextSharp: fonts from a size, a family name and
    /// bold/italic flags, and borderless full-width tables to lay out a page.
    /// </summary>
    public static class ITextSharp
    {
        /// <summary>
        /// Helvetica, 10 points, neither bold nor italic.
        /// </summary>
        public static readonly Font Helvetica10Normal = MakeFont(10, "Helvetica", false, false);

        /// <summary>
        /// Makes a font of one of the PDF base families ("Helvetica", "Times", "Courier"; an empty or
        /// unknown name gives Helvetica). A size of zero or less gives 10 points.
        /// </summary>
        public static Font MakeFont(float size, string family, bool bold, bool italic)
        {
            int style = Font.NORMAL;
            if (bold)
            {
                style |= Font.BOLD;
            }

            if (italic)
            {
                style |= Font.ITALIC;
            }

            return new Font(GetFamily(family), size > 0 ? size : 10, style);
        }

        /// <summary>
        /// A table of the given number of equal columns over the full page width. Its cells have the
        /// given border (a mask of Rectangle.TOP, BOTTOM, LEFT, RIGHT; 0 for none) and the table keeps
        /// the given space above and below it.
        /// </summary>
        public static PdfPTable GetTemplateTable(int columns, int border, float spacingBefore = 0, float spacingAfter = 0)
        {
            var table = new PdfPTable(columns)
                            {
                                WidthPercentage = 100,
                                SpacingBefore = spacingBefore,
                                SpacingAfter = spacingAfter
                            };
            table.DefaultCell.Border = border;
            return table;
        }

        private static int GetFamily(string family)
        {
            switch ((family ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "TIMES":
                case "TIMES NEW ROMAN":
                case "TIMES-ROMAN":
                    return Font.TIMES_ROMAN;
                case "COURIER":
                case "COURIER NEW":
                    return Font.COURIER;
                default:
                    return Font.HELVETICA;
            }
        }
    }
}
