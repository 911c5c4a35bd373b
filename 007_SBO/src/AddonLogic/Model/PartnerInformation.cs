/*
 * Maps a row of the @BOY_SBO_PARTNER user table to Code, Name and Email through the B1Table and
 * B1Field attributes.
 */
using System;

namespace SBO.AddonLogic.Model
{
	[B1Table("@BOY_SBO_PARTNER")]
	public class PartnerInformation : IB1Object
	{
		[B1Field("Code")]
		public String Code { get; private set; }
		[B1Field("Name")]
		public String Name { get; private set; }
		[B1Field("U_BOY_EMAIL")]
		public String Email { get; private set; }

		/// <summary>
		/// Leaves all three properties null.
		/// </summary>
		public PartnerInformation()
		{

		}

		public PartnerInformation(String code, String name, String email)
		{
			this.Code = code;
			this.Name = name;
			this.Email = email;
		}
	}
}
