/*
 * Maps a row of @BOY_SBO_QUERYCACHE. Each row stores a query in T-SQL and HANA form, together with
 * a version number.
 */
using System;

namespace SBO.AddonLogic.Model
{
	[B1Table("@BOY_SBO_QUERYCACHE")]
	public class QueryCache : IB1Object
	{
		[B1Field("Code")]
		public String Code { get; private set; }
		[B1Field("Name")]
		public String Name { get; private set; }
		[B1Field("U_BOY_TSQL")]
		public String Tsql { get; set; }
		[B1Field("U_BOY_HANA")]
		public String Hana { get; set; }
		[B1Field("U_BOY_VERSION")]
		public int Version { get; set; }


		public QueryCache()
		{

		}

		/// <summary>
		/// Sets neither Code nor Name, so both remain null here.
		/// </summary>
		public QueryCache(String tsql, String hana, int version)
		{
			this.Tsql = tsql;
			this.Hana = hana;
			this.Version = version;
		}

	}
}
