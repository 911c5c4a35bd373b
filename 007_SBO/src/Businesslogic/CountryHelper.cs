/*
 * Caches all countries from OCRY in a dictionary keyed by the upper-cased country code, loaded on
 * the first GetCountries call and replaced by Refresh. The lookup methods upper-case the requested
 * code, so "de" and "DE" find the same entry, and an unknown code yields null instead of throwing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static class CountryHelper
    {
        private static Dictionary<string, B1Country> _cachedCountries;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, B1Country> GetCountries()
        {
            return _cachedCountries ?? (_cachedCountries = GetFromDatabase());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Refresh()
        {
            // Assigns a new dictionary instead of clearing the old one, so a caller still holding
            // the earlier dictionary keeps the old data.
            _cachedCountries = GetFromDatabase();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNameFromCode(string code)
        {
            B1Country country = GetB1CountryFromCode(code);

            if (country == null)
            {
                return null;
            }

            return country.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Country GetB1CountryFromCode(string code)
        {
            Dictionary<string, B1Country> countrys = GetCountries();

            // A null code throws a NullReferenceException here rather than returning null.
            if (!countrys.ContainsKey(code.ToUpperInvariant()))
            {
                return null;
            }

            return countrys[code.ToUpperInvariant()];
        }

        #region Private

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, B1Country> GetFromDatabase()
        {
            string queryString = string.Format("SELECT Code, Name, IsEC, AddrFormat, TaxIdDigts FROM {0}", "OCRY");

            Dictionary<string, B1Country> result = new Dictionary<string, B1Country>();

            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(queryString))
            {
                foreach (var row in reader.Rows)
                {
                    // The key is upper-cased while B1Country keeps the code as stored; rows whose
                    // codes differ only in case make Add throw an ArgumentException.
                    result.Add(row.GetValueAsString("Code").ToUpperInvariant(), new B1Country(
                        row.GetValueAsString("Code"),
                        row.GetValueAsString("Name"),
                        row.GetValueAsString("IsEC") == "Y",
                        row.GetValueAsInteger("AddrFormat"),
                        row.GetValueAsInteger("TaxIdDigts")
                        ));
                }
            }

            System.GC.Collect();   // Force cleanup of reader and other related objects

            return result;
        }

        #endregion
    }
}
