/*
 * Each case passes a T-SQL string to Converter.ConvertToHANA and compares the result, character
 * for character, with the expected HANA text. Each theory covers one kind of rewriting: quoting
 * names, mapping functions, turning text `+` into `||`, adding FROM DUMMY, keeping parameters,
 * literals and comments, writing local variables into the statement, and refusing forms HANA
 * cannot express. The flag passed with each case decides whether plain identifiers are also
 * quoted. Without the flag, the expected texts quote only names that were bracketed or begin with
 * @.
 */
using System;
using Elderix.TSQLToHANA;
using Xunit;

namespace Tests.TSQLToHANA
{
    /// <summary>
    /// The add-on's T-SQL to HANA converter, on the statement forms the add-on itself writes.
    /// </summary>
    public class ConverterTests
    {
        [Theory]
        [InlineData("DELETE FROM [@BOY_BUTTONS_DL] WHERE Code = '1'", false, "DELETE FROM \"@BOY_BUTTONS_DL\" WHERE Code = '1'")]
        [InlineData("DELETE FROM [@BOY_BUTTONS_DL] WHERE Code = '1'", true, "DELETE FROM \"@BOY_BUTTONS_DL\" WHERE \"Code\" = '1'")]
        [InlineData("SELECT * FROM @BOY_X, OCRD WHERE @BOY_X.Code = OCRD.CardCode", false, "SELECT * FROM \"@BOY_X\", OCRD WHERE \"@BOY_X\".Code = OCRD.CardCode")]
        [InlineData("SELECT T0.AddonVer FROM [SBO-COMMON].[dbo].[SARI] T0 JOIN OARI T1 ON T0.AddOnId = T1.AddonId", true, "SELECT \"T0\".\"AddonVer\" FROM \"SBOCOMMON\".\"SARI\" \"T0\" JOIN \"OARI\" \"T1\" ON \"T0\".\"AddOnId\" = \"T1\".\"AddonId\"")]
        [InlineData("SELECT T0.* FROM dbo.OCRD T0 WITH (NOLOCK) INNER JOIN [OCRG] T1 (NOLOCK) ON T0.GroupCode=T1.GroupCode", false, "SELECT T0.* FROM OCRD T0 INNER JOIN \"OCRG\" T1 ON T0.GroupCode=T1.GroupCode")]
        [InlineData("SELECT MAX(U_BOY_SORT) AS [Max]]Sort], \"ActSep\" FROM \"OADM\" ORDER BY 1 DESC", true, "SELECT MAX(\"U_BOY_SORT\") AS \"Max]Sort\", \"ActSep\" FROM \"OADM\" ORDER BY 1 DESC")]
        [InlineData("select cardCode from OCRD where CardType = 'C' group by cardCode", true, "select \"cardCode\" from \"OCRD\" where \"CardType\" = 'C' group by \"cardCode\"")]
        [InlineData("INSERT INTO [@BOY_X] (Code, Name) VALUES (@Code, N'x')", true, "INSERT INTO \"@BOY_X\" (\"Code\", \"Name\") VALUES (@Code, N'x')")]
        public void Names_are_quoted_as_HANA_needs_and_with_their_casing_when_asked(string tsql, bool fixCasing, string hana)
        {
            Assert.Equal(hana, Converter.ConvertToHANA(tsql, fixCasing));
        }

        /// <summary>
        /// Several mappings swap argument order, so both positions are checked. CHARINDEX('a',
        /// CardName, 3) becomes LOCATE(CardName, 'a', 3). DATEADD(unit, n, date) becomes
        /// ADD_x(date, n), and a week turns into days as 7 * (n). DATEDIFF in hours becomes
        /// FLOOR(SECONDS_BETWEEN(a, b) / 3600). Casts drop the string length: NVARCHAR(10) becomes
        /// TO_NVARCHAR(x). DECIMAL(10) gets an explicit scale, giving TO_DECIMAL(z, 10, 0). A
        /// CONVERT style number becomes the format string shown in the expected text.
        /// </summary>
        [Theory]
        [InlineData("SELECT ISNULL(RTable,'') FROM CUFD", "SELECT IFNULL(RTable,'') FROM CUFD")]
        [InlineData("SELECT GETDATE(), CONVERT(DATE, GETDATE()), CAST(GETDATE() AS DATE) FROM OADM", "SELECT CURRENT_TIMESTAMP, CURRENT_DATE, CURRENT_DATE FROM OADM")]
        [InlineData("SELECT LEN(CardName), CHARINDEX('a', CardName), CHARINDEX('a', CardName, 3), SUBSTRING(CardName, 1, 2), LEFT(CardName, 2) FROM OCRD", "SELECT LENGTH(CardName), LOCATE(CardName, 'a'), LOCATE(CardName, 'a', 3), SUBSTRING(CardName, 1, 2), LEFT(CardName, 2) FROM OCRD")]
        [InlineData("SELECT YEAR(DocDate), MONTH(DocDate), DAY(DocDate), DATEPART(hh, DocDate) FROM OINV", "SELECT YEAR(DocDate), MONTH(DocDate), DAYOFMONTH(DocDate), HOUR(DocDate) FROM OINV")]
        [InlineData("SELECT DATEADD(day, 5, DocDate), DATEADD(mm, -1, DocDate), DATEADD(yyyy, 1, DocDate), DATEADD(week, n, DocDate) FROM OINV", "SELECT ADD_DAYS(DocDate, 5), ADD_MONTHS(DocDate, -1), ADD_YEARS(DocDate, 1), ADD_DAYS(DocDate, 7 * (n)) FROM OINV")]
        [InlineData("SELECT DATEDIFF(day, DocDate, GETDATE()), DATEDIFF(month, a, b), DATEDIFF(hour, a, b) FROM OINV", "SELECT DAYS_BETWEEN(DocDate, CURRENT_TIMESTAMP), MONTHS_BETWEEN(a, b), FLOOR(SECONDS_BETWEEN(a, b) / 3600) FROM OINV")]
        [InlineData("SELECT MAX(CAST(code AS INT))+1 as nextcode, CAST(x AS NVARCHAR(10)), CONVERT(NUMERIC(19, 6), y), CAST(z AS DECIMAL(10)) FROM T", "SELECT MAX(TO_INTEGER(code))+1 as nextcode, TO_NVARCHAR(x), TO_DECIMAL(y, 19, 6), TO_DECIMAL(z, 10, 0) FROM T")]
        [InlineData("SELECT CONVERT(NVARCHAR(8), DocDate, 112), CONVERT(VARCHAR(10), DocDate, 104), CONVERT(DATETIME, '20240131', 112), CONVERT(INT, '7') FROM OINV", "SELECT TO_NVARCHAR(DocDate, 'YYYYMMDD'), TO_VARCHAR(DocDate, 'DD.MM.YYYY'), TO_TIMESTAMP('20240131', 'YYYYMMDD'), TO_INTEGER('7') FROM OINV")]
        public void TSql_functions_become_their_HANA_forms(string tsql, string hana)
        {
            Assert.Equal(hana, Converter.ConvertToHANA(tsql, false));
        }

        /// <summary>
        /// `+` turns into `||` only when an operand is text: a string literal, an ISNULL with a ''
        /// default, a subquery that concatenates names, or a CONVERT to NVARCHAR. MAX(Qty) + 1,
        /// IFNULL(Qty, 0) + Price and U_BOY_SORT+1 keep `+`. The `+` inside the literal '+' is not
        /// touched.
        /// </summary>
        [Theory]
        [InlineData("SELECT ISNULL(Segment_0,'')+'-'+ ISNULL(Segment_1,'') AS Account FROM OACT", "SELECT IFNULL(Segment_0,'')||'-'|| IFNULL(Segment_1,'') AS Account FROM OACT")]
        [InlineData("SELECT ISNULL((SELECT TS0.U_NAME FROM OUSR TS0), (SELECT TS0.firstName + ' '+TS0.lastName FROM OHEM TS0)) + '!' FROM OCLG", "SELECT IFNULL((SELECT TS0.U_NAME FROM OUSR TS0), (SELECT TS0.firstName || ' '||TS0.lastName FROM OHEM TS0)) || '!' FROM OCLG")]
        [InlineData("SELECT CONVERT(NVARCHAR(10), DocNum) + CardCode, (a + N'b') + c, UPPER(a) + b FROM OINV", "SELECT TO_NVARCHAR(DocNum) || CardCode, (a || N'b') || c, UPPER(a) || b FROM OINV")]
        [InlineData("UPDATE [@BOY_BUTTONS_DL] SET U_BOY_SORT = U_BOY_SORT+1 WHERE Code='1'", "UPDATE \"@BOY_BUTTONS_DL\" SET U_BOY_SORT = U_BOY_SORT+1 WHERE Code='1'")]
        [InlineData("SELECT MAX(Qty) + 1, ISNULL(Qty, 0) + Price, 'a' + '+' FROM RDR1", "SELECT MAX(Qty) + 1, IFNULL(Qty, 0) + Price, 'a' || '+' FROM RDR1")]
        public void Plus_between_text_becomes_a_concatenation_and_numeric_plus_stays(string tsql, string hana)
        {
            Assert.Equal(hana, Converter.ConvertToHANA(tsql, false));
        }

        /// <summary>
        /// TOP n stays as it is, and TOP (5) loses its parentheses. Every SELECT without FROM gets
        /// FROM DUMMY, including each branch of a UNION, a subquery in IN (...) and an INSERT ...
        /// SELECT. There it goes before the WHERE. A trailing FOR BROWSE is removed together with
        /// the line break before it.
        /// </summary>
        [Theory]
        [InlineData("SELECT TOP 1 T0.ListNum FROM OCRD T0", "SELECT TOP 1 T0.ListNum FROM OCRD T0")]
        [InlineData("SELECT DISTINCT TOP (5) CardCode FROM OCRD", "SELECT DISTINCT TOP 5 CardCode FROM OCRD")]
        [InlineData("SELECT 'TEST'", "SELECT 'TEST' FROM DUMMY")]
        [InlineData("SELECT 'TEST' FROM DUMMY", "SELECT 'TEST' FROM DUMMY")]
        [InlineData("SELECT CASE WHEN 1 = 1 THEN 'a' ELSE 'b' END\r\nFOR BROWSE", "SELECT CASE WHEN 1 = 1 THEN 'a' ELSE 'b' END FROM DUMMY")]
        [InlineData("SELECT @p UNION ALL SELECT Code FROM OCRD WHERE Code IN (SELECT 'C1') ORDER BY 1", "SELECT @p FROM DUMMY UNION ALL SELECT Code FROM OCRD WHERE Code IN (SELECT 'C1' FROM DUMMY) ORDER BY 1")]
        [InlineData("INSERT INTO OCRN (CurrCode) SELECT N'EUR' WHERE 1 = 1", "INSERT INTO OCRN (CurrCode) SELECT N'EUR' FROM DUMMY WHERE 1 = 1")]
        public void Top_is_kept_and_a_select_without_from_reads_from_dummy(string tsql, string hana)
        {
            Assert.Equal(hana, Converter.ConvertToHANA(tsql, false));
        }

        [Theory]
        [InlineData("SELECT AbsEntry FROM OFPR WHERE @DocDate BETWEEN F_RefDate AND T_RefDate AND x = @DocEntry",
            "SELECT \"AbsEntry\" FROM \"OFPR\" WHERE @DocDate BETWEEN \"F_RefDate\" AND \"T_RefDate\" AND \"x\" = @DocEntry")]
        [InlineData("SELECT Code FROM [@BOY_X] WHERE U_A = N'[a]+ISNULL(b) GETDATE() ''c''' -- [x] + 'y'\r\nAND U_B = '@p'",
            "SELECT \"Code\" FROM \"@BOY_X\" WHERE \"U_A\" = N'[a]+ISNULL(b) GETDATE() ''c''' -- [x] + 'y'\r\nAND \"U_B\" = '@p'")]
        [InlineData("(SELECT ISNULL(RTable,'') AS 'Table' FROM CUFD WHERE TableID = @table /* [c] */)",
            "(SELECT IFNULL(\"RTable\",'') AS \"Table\" FROM \"CUFD\" WHERE \"TableID\" = @table /* [c] */)")]
        [InlineData("SELECT @@version", "SELECT @@version FROM DUMMY")]
        public void Parameters_literals_and_comments_are_kept(string tsql, string hana)
        {
            Assert.Equal(hana, Converter.ConvertToHANA(tsql, true));
        }

        [Theory]
        [InlineData("DECLARE @keyword AS NVARCHAR(100) DECLARE @today AS VARCHAR(100) SET @keyword = '%'+N'ab'+'%' SET @today = GETDATE() SELECT DISTINCT TOP 10 ItemCode FROM OITM WHERE (ItemName LIKE @keyword) AND ValidFrom <= @today AND U_X = @Param",
            "SELECT DISTINCT TOP 10 ItemCode FROM OITM WHERE (ItemName LIKE ('%'||N'ab'||'%')) AND ValidFrom <= (CURRENT_TIMESTAMP) AND U_X = @Param")]
        [InlineData("DECLARE @a INT = 5, @b NVARCHAR(10), @c INT; SET @b = 'x' + CAST(@a AS NVARCHAR(10)); SELECT @b, @c",
            "SELECT ('x' || TO_NVARCHAR(5)), NULL FROM DUMMY")]
        public void Local_variables_are_written_into_the_statement(string tsql, string hana)
        {
            Assert.Equal(hana, Converter.ConvertToHANA(tsql, false));
        }

        /// <summary>
        /// Each row must throw NotSupportedException: an IF ... BEGIN block, DATEPART with quarter,
        /// CONVERT with style 999 and CAST to XML.
        /// </summary>
        [Theory]
        [InlineData(" DECLARE @NewCode INT IF(@NewCode > 1) BEGIN SELECT @NewCode END")]
        [InlineData("SELECT DATEPART(quarter, DocDate) FROM OINV")]
        [InlineData("SELECT CONVERT(NVARCHAR(20), DocDate, 999) FROM OINV")]
        [InlineData("SELECT CAST(Doc AS XML) FROM OINV")]
        public void What_HANA_has_no_counterpart_for_is_refused(string tsql)
        {
            Assert.Throws<NotSupportedException>(() => Converter.ConvertToHANA(tsql, false));
        }
    }
}
