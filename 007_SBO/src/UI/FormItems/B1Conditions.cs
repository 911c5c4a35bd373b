using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Conditions of a DB data source query or a choose-from-list, built from field-value pairs.
    /// </summary>
    public class B1Conditions
    {
        private readonly Conditions _innerConditions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Conditions()
        {
            _innerConditions = new ConditionsClass();
        }

        /// <summary>
        /// One condition: alias equals value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Conditions(string alias, string value) : this()
        {
            Add(alias, BoConditionOperation.co_EQUAL, value);
        }

        /// <summary>
        /// Alias equals any of the values (the conditions joined by OR).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Conditions(string alias, IEnumerable<string> values) : this()
        {
            foreach (var value in values)
                Add(alias, BoConditionOperation.co_EQUAL, value, BoConditionRelationship.cr_OR);
        }

        /// <summary>
        /// Each pair's alias equals its value; the conditions are joined by AND (or by OR).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Conditions(ConditionPairs pairs, bool joinWithAnd) : this()
        {
            foreach (var pair in pairs)
                Add(pair.Key, BoConditionOperation.co_EQUAL, pair.Value, joinWithAnd ? BoConditionRelationship.cr_AND : BoConditionRelationship.cr_OR);
        }

        /// <summary>
        /// Wraps conditions the client gave (e.g. a choose-from-list's).
        /// </summary>
        public B1Conditions(Conditions innerConditions)
        {
            _innerConditions = innerConditions ?? new ConditionsClass();
        }

        public Conditions InnerConditions { get { return _innerConditions; } }

        /// <summary>
        /// The conditions as the client's conditions XML.
        /// </summary>
        public string GetAsXml()
        {
            return _innerConditions.GetAsXML();
        }

        public int Count { get { return _innerConditions.Count; } }

        /// <summary>
        /// Adds a condition; the relationship joins it to the condition before it.
        /// </summary>
        public void Add(string alias, BoConditionOperation operation, string value, BoConditionRelationship relationship = BoConditionRelationship.cr_AND)
        {
            if (_innerConditions.Count > 0)
                _innerConditions.Item(_innerConditions.Count - 1).Relationship = relationship;
            var condition = _innerConditions.Add();
            condition.Alias = alias;
            condition.Operation = operation;
            condition.CondVal = value ?? string.Empty;
        }

        /// <summary>
        /// Conditions the add-on uses in several places.
        /// </summary>
        public static class CommonConditions
        {
            /// <summary>
            /// Business partners that are customers (CardType C).
            /// </summary>
            public static B1Conditions BpOnlyCustomers { get { return new B1Conditions("CardType", "C"); } }

            /// <summary>
            /// Business partners that are suppliers (CardType S).
            /// </summary>
            public static B1Conditions BpOnlySuppliers { get { return new B1Conditions("CardType", "S"); } }
        }
    }

    /// <summary>
    /// Field-value pairs for B1Conditions, in the order added; a field may occur more than once.
    /// </summary>
    public class ConditionPairs : List<KeyValuePair<string, string>>
    {
        public void Add(string alias, string value)
        {
            Add(new KeyValuePair<string, string>(alias, value));
        }
    }
}
