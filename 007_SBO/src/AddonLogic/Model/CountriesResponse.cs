/*
 * Holds data for a country list: one country as an Id, Iso2 and Name, and a wrapper holding a
 * sequence of them.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    class PortalCountryResponseDto
    {
        public int Id { get; set; }
        public string Iso2 { get; set; }
        public string Name { get; set; }
        
        public PortalCountryResponseDto(int id, string iso2, string name)
        {
            Id = id;
            Iso2 = iso2;
            Name = name;
        }

        /// <summary>
        /// The parameterless constructor leaves Id at 0 and both strings null.
        /// </summary>
        public PortalCountryResponseDto() { }
    }

    class PortalCountriesCollection
    {
        public IEnumerable<PortalCountryResponseDto> Countries { get; set; }

        /// <summary>
        /// The passed sequence is stored by reference, so a lazy enumerable is evaluated again on
        /// each enumeration of Countries.
        /// </summary>
        public PortalCountriesCollection(IEnumerable<PortalCountryResponseDto> countryResponseDtos)
        {
            Countries = countryResponseDtos;
        }

        public PortalCountriesCollection() { }
    }

}
