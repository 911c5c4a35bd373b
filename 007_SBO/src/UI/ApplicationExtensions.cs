/*
 * Adds OpenForm extensions to the UI Application that convert an object type string to a
 * BoFormObjectEnum and wrap the opened form in a B1Form.
 */
using System.Globalization;

namespace SBO.UI
{
	public static class ApplicationExtensions
	{
		public static B1Form OpenForm(this SAPbouiCOM.Application application, string objectType, string primaryKey)
		{
			SAPbouiCOM.BoFormObjectEnum boObjectType = SBO.ID.ObjectType.GetAsBoFormObjectEnum(objectType);
			SAPbouiCOM.Form form = application.OpenForm(boObjectType, string.Empty, primaryKey);
			// A null form gives null rather than an empty wrapper.
			if (form == null)
				return null;

			return new B1Form(form);
		}

		public static B1Form OpenForm(this SAPbouiCOM.Application application, string objectType, int primaryKey)
		{
			// Invariant culture formats the key without culture-specific rules; 1234 becomes
			// "1234".
			return OpenForm(application, objectType, primaryKey.ToString(CultureInfo.InvariantCulture));
		}
	}
}
