/*
 * Declares attributes that tag classes with a B1ClassIdentifierType plus a uid, and properties
 * with a B1PropertyIdentifierType plus a uid. Each subclass only fixes the type passed to its base
 * constructor, so B1Table("X") carries the same data as B1ClassIdentifier(Table, "X"). Both base
 * attributes allow several instances on one target, and B1SubObject holds no data.
 */
using System;

namespace SBO
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class B1ClassIdentifier : Attribute
	{
		/// <summary>
		/// Fixed at construction, while Type stays settable afterwards.
		/// </summary>
		public string Uid { get; private set; }
		public B1ClassIdentifierType Type { get; set; }

		public B1ClassIdentifier(B1ClassIdentifierType type, string uid)
		{
			Uid = uid;
			Type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class B1PropertyIdentifier : Attribute
	{
		public B1PropertyIdentifierType Type { get; set; }
		public string Uid { get; private set; }

		/// <summary>
		/// Null unless given as a named argument where the attribute is applied; ToString includes
		/// it.
		/// </summary>
		public object DoNotSetIfThisValue { get; set; }

		public B1PropertyIdentifier(B1PropertyIdentifierType type, string uid)
		{
			Type = type;
			Uid = uid;
		}

		public override string ToString()
		{
			return "Type: " + Type + " - Uid: " + Uid + " - DoNotSetIfThisValue: " + DoNotSetIfThisValue;
		}
	}

	public class B1Field : B1PropertyIdentifier
	{
		public B1Field(string uid)
			: base(B1PropertyIdentifierType.Field, uid)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class B1SubObject : Attribute
	{
	}

	public class B1SubTable : B1PropertyIdentifier
	{
		public string HeaderPropertyUidToMatch { get; private set; }
		public string LinesPropertyUidToMatch { get; private set; }

		/// <summary>
		/// Uses one mapping uid for both sides, the same as calling the three-argument constructor
		/// with that value twice.
		/// </summary>
		public B1SubTable(string uid, string mappingUid)
			: base(B1PropertyIdentifierType.SubTable, uid)
		{
			HeaderPropertyUidToMatch = mappingUid;
			LinesPropertyUidToMatch = mappingUid;
		}

		public B1SubTable(string uid, string headerPropertyUidToMatch, string linesPropertyUidToMatch)
			: base(B1PropertyIdentifierType.SubTable, uid)
		{
			HeaderPropertyUidToMatch = headerPropertyUidToMatch;
			LinesPropertyUidToMatch = linesPropertyUidToMatch;
		}
	}

	public class B1Table : B1ClassIdentifier
	{
		public B1Table(string uid)
			: base(B1ClassIdentifierType.Table, uid)
		{
		}
	}

	public class B1Udo : B1ClassIdentifier
	{
		public B1Udo(string uid)
			: base(B1ClassIdentifierType.Udo, uid)
		{
		}
	}

	public class B1Data : B1ClassIdentifier
	{
		public B1Data(string uid)
			: base(B1ClassIdentifierType.Data, uid)
		{
		}
	}

	public class B1DataColumn : B1PropertyIdentifier
	{
		public B1DataColumn(string uid)
			: base(B1PropertyIdentifierType.DataColumn, uid)
		{
		}
	}
}
