using System.Collections.Generic;
using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The line loop settings (type 9).
        /// </summary>
        [B1SubObject]
        public ConfigurationLineLoop LineLoop { get; set; }

        // The generator reads line tables of the function itself only, so the line loop's two
        // line tables are mapped here and kept in the line loop settings.
        [B1SubTable("@BOY_41_FUNC_L04", "Code")]
        private List<ConfigurationLineLoopLineAction> LineLoopLineActions
        {
            get { return LineLoop.SqlCondition.LineActions; }
            set { LineLoop.SqlCondition.LineActions = value; }
        }

        [B1SubTable("@BOY_41_FUNC_L05", "Code")]
        private List<ConfigurationLineLoopFinalResult> LineLoopFinalResults
        {
            get { return LineLoop.FinalResults; }
            set { LineLoop.FinalResults = value; }
        }
    }

    /// <summary>
    /// The line loop settings of a universal function (pane 9 of the setup form): the matrix whose
    /// lines are run through and how, what each line does (without condition, or by the result of
    /// a SQL per line) and the functions run by the final result.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationLineLoop
    {
        public ConfigurationLineLoop()
        {
            NoCondition = new ConfigurationLineLoopNoCondition();
            SqlCondition = new ConfigurationLineLoopSqlCondition();
        }

        /// <summary>The uid of the matrix on the current form.</summary>
        [B1Field("U_BOY_LL_IUID")]
        public string ItemUid { get; set; }

        /// <summary>DOWN (first to last line) or UP.</summary>
        [B1Field("U_BOY_LL_DIR")]
        public string Direction { get; set; }

        [B1Field("U_BOY_LL_ILL")]
        public bool IgnoreLastLine { get; set; }

        [B1Field("U_BOY_LL_ITLST")]
        public bool IgnoreTextLinesAndSubTotals { get; set; }

        [B1Field("U_BOY_LL_FDLL")]
        public bool FreezeDuringLineLoop { get; set; }

        /// <summary>The chosen option: "1" no condition, "2" SQL condition.</summary>
        [B1Field("U_BOY_LL_CT")]
        public string ConditionType { get; set; }

        /// <summary>What every line does when there is no condition.</summary>
        public ConfigurationLineLoopNoCondition NoCondition { get; set; }

        /// <summary>The SQL run per line and what a line does by its result.</summary>
        public ConfigurationLineLoopSqlCondition SqlCondition { get; set; }

        /// <summary>The functions run after the loop by its final result (@BOY_41_FUNC_L05).</summary>
        public List<ConfigurationLineLoopFinalResult> FinalResults { get; set; }

        // The generator fills the fields of a sub-object only, not objects within it: these carry
        // the fields of the two conditions into them.
        [B1Field("U_BOY_LL_NCFPUF")]
        private string NoConditionFirstPassUniversalFunction
        {
            get { return NoCondition.LineLoopAction.UniversalFunctions.FirstPassUniversalFunction; }
            set { NoCondition.LineLoopAction.UniversalFunctions.FirstPassUniversalFunction = value; }
        }

        [B1Field("U_BOY_LL_NCLUF")]
        private string NoConditionLinePassUniversalFunction
        {
            get { return NoCondition.LineLoopAction.UniversalFunctions.LinePassUniversalFunction; }
            set { NoCondition.LineLoopAction.UniversalFunctions.LinePassUniversalFunction = value; }
        }

        [B1Field("U_BOY_LL_NCFRV")]
        private string NoConditionFinalResultValue
        {
            get { return NoCondition.LineLoopAction.FinalResultValue; }
            set { NoCondition.LineLoopAction.FinalResultValue = value; }
        }

        [B1Field("U_BOY_LL_NCFRT")]
        private string NoConditionFinalResultType
        {
            get { return NoCondition.LineLoopAction.FinalResultType; }
            set { NoCondition.LineLoopAction.FinalResultType = value; }
        }

        [B1Field("U_BOY_LL_SCSQL")]
        private string SqlConditionSql
        {
            get { return SqlCondition.Sql; }
            set { SqlCondition.Sql = value; }
        }
    }

    /// <summary>
    /// A line loop without condition: every line does the same.
    /// </summary>
    public class ConfigurationLineLoopNoCondition
    {
        public ConfigurationLineLoopNoCondition()
        {
            LineLoopAction = new ConfigurationLineLoopAction();
        }

        public ConfigurationLineLoopAction LineLoopAction { get; set; }
    }

    /// <summary>
    /// A line loop with a SQL condition: the SQL is run for each line, and the line action whose
    /// result equals its first value is done.
    /// </summary>
    public class ConfigurationLineLoopSqlCondition
    {
        /// <summary>The SQL; it may hold $[ROW] and the keywords of the form and the line.</summary>
        public string Sql { get; set; }

        /// <summary>What a line does by the SQL's result (@BOY_41_FUNC_L04).</summary>
        public List<ConfigurationLineLoopLineAction> LineActions { get; set; }
    }

    /// <summary>
    /// What a line does: the functions it runs and how it changes the loop's final result.
    /// </summary>
    public class ConfigurationLineLoopAction
    {
        public ConfigurationLineLoopAction()
        {
            UniversalFunctions = new ConfigurationLineLoopUniversalFunctions();
        }

        public ConfigurationLineLoopUniversalFunctions UniversalFunctions { get; set; }

        /// <summary>The value the line brings to the final result; it may hold keywords.</summary>
        public string FinalResultValue { get; set; }

        /// <summary>SET, ADD, SUBTRACT or APPEND the value to the final result.</summary>
        public string FinalResultType { get; set; }
    }

    /// <summary>
    /// The functions of a line action: the first pass function runs on the first line that does the
    /// action, the line pass function on each such line.
    /// </summary>
    public class ConfigurationLineLoopUniversalFunctions
    {
        public string FirstPassUniversalFunction { get; set; }
        public string LinePassUniversalFunction { get; set; }
    }

    /// <summary>
    /// A line action of a SQL condition (@BOY_41_FUNC_L04): done on the lines whose SQL gives
    /// Result; it may end the loop.
    /// </summary>
    [B1Table("@BOY_41_FUNC_L04")]
    public class ConfigurationLineLoopLineAction : ConfigurationLineLoopAction
    {
        /// <summary>The function the line belongs to; the generator matches lines by it.</summary>
        [B1Field("Code")]
        private string Code { get; set; }

        [B1Field("LineId")]
        public int LineId { get; set; }

        [B1Field("U_BOY_LL_RES")]
        public string Result { get; set; }

        [B1Field("U_BOY_LL_BL")]
        public bool BreakLoop { get; set; }

        [B1Field("U_BOY_LL_FPUF")]
        private string LineFirstPassUniversalFunction
        {
            get { return UniversalFunctions.FirstPassUniversalFunction; }
            set { UniversalFunctions.FirstPassUniversalFunction = value; }
        }

        [B1Field("U_BOY_LL_LUF")]
        private string LineLinePassUniversalFunction
        {
            get { return UniversalFunctions.LinePassUniversalFunction; }
            set { UniversalFunctions.LinePassUniversalFunction = value; }
        }

        [B1Field("U_BOY_LL_FRVEX")]
        private string LineFinalResultValue
        {
            get { return FinalResultValue; }
            set { FinalResultValue = value; }
        }

        [B1Field("U_BOY_LL_FRT")]
        private string LineFinalResultType
        {
            get { return FinalResultType; }
            set { FinalResultType = value; }
        }
    }

    /// <summary>
    /// A final result line (@BOY_41_FUNC_L05): compares the loop's final result with a value and
    /// runs a function when it matches. The lines chain as IF, ELSEIF and ELSE.
    /// </summary>
    [B1Table("@BOY_41_FUNC_L05")]
    public class ConfigurationLineLoopFinalResult
    {
        /// <summary>The function the line belongs to; the generator matches lines by it.</summary>
        [B1Field("Code")]
        private string Code { get; set; }

        [B1Field("LineId")]
        public int LineId { get; set; }

        /// <summary>IF, ELSEIF or ELSE.</summary>
        [B1Field("U_BOY_LL_FRC")]
        public string Condition { get; set; }

        /// <summary>TEXT, NUMBER or DATE: as what both values are compared.</summary>
        [B1Field("U_BOY_LL_FRCVT")]
        public string CompareValueType { get; set; }

        /// <summary>EQ, NE, GT, GE, LT or LE, the final result on the left.</summary>
        [B1Field("U_BOY_LL_FRCT")]
        public string CompareType { get; set; }

        [B1Field("U_BOY_LL_FRCCV")]
        public string CompareValue { get; set; }

        [B1Field("U_BOY_LL_FRUF")]
        public string UniversalFunctionToExecute { get; set; }
    }
}
