/*
 * Contract for a query command: SQL text plus a list of named, typed parameters, and three
 * read-only renderings of that text for the different providers.
 */
using System;
using System.Collections.Generic;

namespace SBO.DataAccess
{
    /// <summary>
    /// A query with named parameters, rendered for the provider that runs it.
    /// </summary>
    public interface IDataLayerCommand
    {
        string CommandText { get; set; }
        List<IDataLayerCommandParameter> Parameters { get; set; }
        string CommandTextWithParameterDeclaration { get; }
        string CommandTextWithPreparedParameters { get; }
        string CommandTextAsHanaSql { get; }

        /// <summary>
        /// There is one overload for each of the five DataLayerCommandParameterType values.
        /// </summary>
        void AddParameter(string parameterName, string value);
        void AddParameter(string parameterName, int value);
        void AddParameter(string parameterName, double value);
        void AddParameter(string parameterName, decimal value);
        /// <summary>
        /// Dates default to DateOnly, so a caller must pass DateAndTime to keep the time of day.
        /// </summary>
        void AddParameter(string parameterName, DateTime value, DateTimeParameterOptions options = DateTimeParameterOptions.DateOnly);
    }
}
