using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SBO.DI;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.LineLoop.Control
{
    /// <summary>
    /// Runs a line loop function: goes through the lines of a matrix of the form, does a line
    /// action on each (the same on every line, or the one the line's SQL result names), keeps the
    /// final result the actions build, and afterwards runs the functions of the final result lines
    /// that match it. The functions get the line's row as their event's row.
    /// </summary>
    public class LineLoopRunner
    {
        // Document matrices mark their text and subtotal lines in this column (the line type).
        private const string LineTypeColumn = "257";

        private readonly IFunctionActivationArguments _arguments;
        private readonly ConfigurationLineLoop _lineLoop;
        private readonly HashSet<ConfigurationLineLoopAction> _passedActions = new HashSet<ConfigurationLineLoopAction>();
        private string _finalResult = string.Empty;

        public LineLoopRunner(IFunctionActivationArguments arguments, ConfigurationLineLoop lineLoop)
        {
            _arguments = arguments;
            _lineLoop = lineLoop;
        }

        /// <summary>
        /// Runs the loop on the arguments' form; a form without the matrix gets a status bar error.
        /// Errors of the SQL or the functions are thrown.
        /// </summary>
        public void Run()
        {
            B1Form form = _arguments.CurrentForm;
            if (form == null || !form.Matrixes.Contains(_lineLoop.ItemUid))
            {
                Notification.StatusbarError("The form has no matrix {0} to run the line loop on", _lineLoop.ItemUid);
                return;
            }

            B1Matrix matrix = form.Matrixes[_lineLoop.ItemUid];
            using (_lineLoop.FreezeDuringLineLoop ? form.Freeze() : null)
            {
                foreach (int row in GetRows(matrix))
                {
                    ConfigurationLineLoopAction action = GetLineAction(form, row);
                    if (action == null)
                    {
                        continue;
                    }

                    CommonEventObject lineEvent = GetLineEvent(row);
                    if (_passedActions.Add(action))
                    {
                        RunUniversalFunction(action.UniversalFunctions.FirstPassUniversalFunction, lineEvent);
                    }
                    RunUniversalFunction(action.UniversalFunctions.LinePassUniversalFunction, lineEvent);
                    _finalResult = GetFinalResult(action.FinalResultType, FunctionKeywords.ReplaceInValue(action.FinalResultValue, form, row));

                    var sqlLineAction = action as ConfigurationLineLoopLineAction;
                    if (sqlLineAction != null && sqlLineAction.BreakLoop)
                    {
                        break;
                    }
                }
            }

            RunFinalResults();
        }

        /// <summary>
        /// The rows to go through, in the loop's direction: all (the last one left out when set),
        /// without the text and subtotal lines of a document matrix when set.
        /// </summary>
        private List<int> GetRows(B1Matrix matrix)
        {
            int count = _lineLoop.IgnoreLastLine ? matrix.RowCount - 1 : matrix.RowCount;
            IEnumerable<int> rows = Enumerable.Range(1, count < 0 ? 0 : count);
            if (_lineLoop.IgnoreTextLinesAndSubTotals && matrix.Columns.Any(c => c.UniqueID == LineTypeColumn))
            {
                B1Column lineType = matrix.Columns[LineTypeColumn];
                rows = rows.Where(row => lineType.GetValueAsString(row) == string.Empty);
            }

            return _lineLoop.Direction == "UP" ? rows.Reverse().ToList() : rows.ToList();
        }

        /// <summary>
        /// The action of the line: without condition always the same; with the SQL condition the
        /// first line action whose result equals the SQL's first value for the row, or none.
        /// </summary>
        private ConfigurationLineLoopAction GetLineAction(B1Form form, int row)
        {
            if (_lineLoop.ConditionType != "2")
            {
                return _lineLoop.NoCondition.LineLoopAction;
            }

            string result = B1Recordset.GetStringValueFromSQL(FunctionKeywords.ReplaceInSql(_lineLoop.SqlCondition.Sql, form, row));
            return _lineLoop.SqlCondition.LineActions.OrderBy(a => a.LineId).FirstOrDefault(a => a.Result == result);
        }

        /// <summary>
        /// The final result after a line brought its value: set to it, the value added or
        /// subtracted (as numbers) or appended (as text); unchanged without a type.
        /// </summary>
        private string GetFinalResult(string type, string value)
        {
            switch (type)
            {
                case "SET":
                    return value;
                case "ADD":
                    return (B1ValueText.ToDecimal(_finalResult) + B1ValueText.ToDecimal(value)).ToString(CultureInfo.InvariantCulture);
                case "SUBTRACT":
                    return (B1ValueText.ToDecimal(_finalResult) - B1ValueText.ToDecimal(value)).ToString(CultureInfo.InvariantCulture);
                case "APPEND":
                    return _finalResult + value;
                default:
                    return _finalResult;
            }
        }

        /// <summary>
        /// Runs the function of each final result line that applies, in line order: an IF line
        /// when its comparison matches, an ELSEIF line when it matches and nothing since the last
        /// IF has, an ELSE line when nothing since the last IF has.
        /// </summary>
        private void RunFinalResults()
        {
            bool chainMatched = false;
            foreach (ConfigurationLineLoopFinalResult line in _lineLoop.FinalResults.OrderBy(f => f.LineId))
            {
                bool run;
                switch (line.Condition)
                {
                    case "ELSEIF":
                        run = !chainMatched && Matches(line);
                        break;
                    case "ELSE":
                        run = !chainMatched;
                        break;
                    default:
                        chainMatched = false;
                        run = Matches(line);
                        break;
                }

                chainMatched |= run;
                if (run)
                {
                    RunUniversalFunction(line.UniversalFunctionToExecute, _arguments.CommonEvent);
                }
            }
        }

        /// <summary>
        /// Whether the final result compares to the line's value as the line says (equal when no
        /// comparison is chosen), as text, number or date.
        /// </summary>
        private bool Matches(ConfigurationLineLoopFinalResult line)
        {
            int comparison;
            switch (line.CompareValueType)
            {
                case "NUMBER":
                    comparison = B1ValueText.ToDecimal(_finalResult).CompareTo(B1ValueText.ToDecimal(line.CompareValue));
                    break;
                case "DATE":
                    comparison = B1ValueText.ToDateTime(_finalResult).CompareTo(B1ValueText.ToDateTime(line.CompareValue));
                    break;
                default:
                    comparison = string.CompareOrdinal(_finalResult, line.CompareValue);
                    break;
            }

            switch (line.CompareType)
            {
                case "NE":
                    return comparison != 0;
                case "GT":
                    return comparison > 0;
                case "GE":
                    return comparison >= 0;
                case "LT":
                    return comparison < 0;
                case "LE":
                    return comparison <= 0;
                default:
                    return comparison == 0;
            }
        }

        /// <summary>
        /// The event that started the loop, for a row of the matrix.
        /// </summary>
        private CommonEventObject GetLineEvent(int row)
        {
            CommonEventObject startEvent = _arguments.CommonEvent;
            return new CommonEventObject(startEvent.BubbleEvent, row, startEvent.EventType, startEvent.FormTypeEx, _lineLoop.ItemUid, startEvent.RawEvent);
        }

        /// <summary>
        /// Runs a function (none for an empty code) on the form for the event; a function that
        /// blocks the event blocks the event that started the loop.
        /// </summary>
        private void RunUniversalFunction(string code, CommonEventObject commonEvent)
        {
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            new Function().Activate(new FunctionActivationArguments(code)
            {
                AddOnData = _arguments.AddOnData,
                CommonEvent = commonEvent,
                CurrentForm = _arguments.CurrentForm,
                PreviousForm = _arguments.PreviousForm
            });
            if (!commonEvent.BubbleEvent)
            {
                _arguments.CommonEvent.BubbleEvent = false;
            }
        }
    }
}
