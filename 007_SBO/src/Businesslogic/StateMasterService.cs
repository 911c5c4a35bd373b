/*
 * Keeps an in-memory list of states read from OCST and serves every lookup from it. The first
 * GetStates call loads the list, and later calls reuse it until Refresh reloads it from the
 * database. Codes and countries are upper-cased when loaded, and lookups upper-case their
 * arguments too, so matching ignores case.
 */
using SBO.DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace SBO.Businesslogic
{
    public static class StateHelper
    {
        private static List<State> _cachedStates;

        public static List<State> GetStates(string country)
        {
            return GetStates().Where(state => state.Country.ToUpperInvariant() == country.ToUpperInvariant()).ToList();
        }

        public static State GetState(string country, string stateCode)
        {
            // Returns null for a null or empty country or code, and FirstOrDefault also yields
            // null when no state in that country has the code.
            if (string.IsNullOrEmpty(country) || string.IsNullOrEmpty(stateCode)) return null;
            return GetStates(country).Where(state => state.Code.ToUpperInvariant() == stateCode.ToUpperInvariant()).FirstOrDefault();
        }

        public static List<State> GetStates()
        {
            // Null means not loaded yet; storing the load result means later calls skip the
            // database.
            return _cachedStates ?? (_cachedStates = GetFromDatabase());
        }

        public static void Refresh()
        {
            _cachedStates = GetFromDatabase();
        }

        private static List<State> GetFromDatabase()
        {
            List<State> states = new List<State>();

            using (IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT Code, Name, Country FROM OCST"))
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    State state = new State(row.GetValueAsString("Code").ToUpperInvariant(), row.GetValueAsString("Name"), row.GetValueAsString("Country").ToUpperInvariant());
                    states.Add(state);
                }
            }

            return states;
        }
    }

    public class State
    {
        public State(string code, string name, string country)
        {
            Code = code;
            Name = name;
            Country = country;
        }
        public string Code { get; private set; }
        public string Name { get; private set; }
        public string Country { get; private set; }
    }
}
