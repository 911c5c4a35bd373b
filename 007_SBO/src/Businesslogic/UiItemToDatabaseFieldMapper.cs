/*
 * Finds the database field behind a form's UI item: the form type picks a table, a freshly built
 * table-to-item map is searched with upper-cased keys, and null means no match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.ID;

namespace SBO.Businesslogic
{
	public static partial class UiItemToDatabaseFieldMapper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DatabaseFieldInformation GetDatabaseFieldInformationFromUi(String formType, String itemUid)
		{
			var databaseTable = SBO.ID.Table.GetFromFormType(formType).ToUpperInvariant();

			// No comparer is given, so lookups are case-sensitive ordinal and depend on the
			// upper-casing done here.
			var databaseFieldMap = new Dictionary<String, Dictionary<String, String>>();
			UiItemToDatabaseFieldMapper.BuildDataStructure(databaseFieldMap);

			if (databaseFieldMap.ContainsKey(databaseTable))
			{
				var uiItemMap = databaseFieldMap[databaseTable];
				var desiredUiItem = itemUid.ToUpperInvariant();
				if (uiItemMap.ContainsKey(desiredUiItem))
				{
					return new DatabaseFieldInformation(databaseTable, uiItemMap[desiredUiItem]);
				}
			}

			// Reached when either the table or the item is absent.
			return null;
		}
	}
}
