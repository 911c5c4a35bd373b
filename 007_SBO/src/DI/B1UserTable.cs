/*
 * Wraps a DI API user table object from the connected company so that rows can be read, added,
 * updated and removed, either field by field or by mapping objects that implement IB1Object onto a
 * row. The reflection helpers ask ObjectGeneratorHelper for the property-to-field map of a type
 * and of each sub-object property. SetUserTableValues copies values into the current row and
 * ObjectGenerator.GetValues copies them back, so a parent object and its sub-objects share one
 * row. Codes for new rows are either the highest numeric Code (optionally also Name) plus one,
 * zero-padded to eight digits, or a 30-character string built from a GUID. Field objects are
 * fetched lazily and cached per instance by name and by index, under a lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace SBO.DI
{
  public class B1UserTable
  {
    #region Class methods and properties

    /// <summary>
    /// Looks up the table by name through the company's UserTables collection and blanks Code and
    /// Name on the returned object. Any failure, including an unknown name, is rethrown as a plain
    /// Exception carrying the table name, with the original as inner exception.
    /// </summary>
    public B1UserTable(string tableName)
    {
      try
      {
        // Starts with no field list; InnerUserFields loads it on first access.
        _innerFields = null;
        InnerUserTable = (UserTable)Connection.SboCompany.UserTables.Item( tableName );
        InnerUserTable.Code = string.Empty;
        InnerUserTable.Name = string.Empty;
      }
      catch (Exception exception)
      {
        throw new Exception("Could not find table: " + tableName, exception);
      }
    }

    /// <summary>
    /// When the wrapper is finalized, both COM references are dropped and a full collection is
    /// requested.
    /// </summary>
    ~B1UserTable()
    {
      _innerFields = null;
      InnerUserTable = null;
      GC.Collect();
    }

    /// <summary>
    /// Returns the Field object for a column name, fetching it from the field list only on the
    /// first request. The key is upper-cased with the invariant culture, so "U_Qty" and "u_qty"
    /// share one entry, while the field-list lookup uses the name exactly as first passed. The lock
    /// on the instance keeps concurrent callers from adding the same key twice.
    /// </summary>
    private SAPbobsCOM.Field GetCachedFieldByFieldName(string fieldName)
    {
      lock (this)
      {
        if (_cachedFieldsByFieldName == null)
        {
          _cachedFieldsByFieldName = new Dictionary<string, SAPbobsCOM.Field>();
        }

        var key = fieldName.ToUpperInvariant();
        if (!_cachedFieldsByFieldName.ContainsKey( key ))
        {
          var fld = (SAPbobsCOM.Field)InnerUserFields.Item( fieldName );
          _cachedFieldsByFieldName.Add( key, fld );
        }
        return _cachedFieldsByFieldName[key];
      }
    }

    /// <summary>
    /// Same caching as by name but keyed by position. This cache is separate, so a field reached
    /// once by name and once by index is fetched and stored twice.
    /// </summary>
    private SAPbobsCOM.Field GetCachedFieldByIndex(int index)
    {
      lock (this)
      {
        if (_cachedFieldsByIndex == null)
        {
          _cachedFieldsByIndex = new Dictionary<int, SAPbobsCOM.Field>();
        }

        if (!_cachedFieldsByIndex.ContainsKey( index ))
        {
          var fld = (SAPbobsCOM.Field)InnerUserFields.Item( index );
          _cachedFieldsByIndex.Add( index, fld );
        }
        return _cachedFieldsByIndex[index];
      }
    }

    /// <summary>
    /// Loaded once from the table's UserFields and kept, so every cached Field comes from the same
    /// Fields collection.
    /// </summary>
    private SAPbobsCOM.Fields InnerUserFields
    {
      get { return _innerFields ?? (_innerFields = InnerUserTable.UserFields.Fields); }
    }

    /// <summary>
    /// Counts the user tables in the connected company, not the rows or fields of this table.
    /// </summary>
    public static int UserTableCount
    {
      get { return Connection.SboCompany.UserTables.Count; }
    }

    /// <summary>
    /// Creates a wrapper through the constructor, which takes the table name without the leading @.
    /// </summary>
    public static B1UserTable GetUserTable(string tableName)
    {
      B1UserTable userTable;
      try
      {
        userTable = new B1UserTable( tableName );
      }
      catch (System.Runtime.InteropServices.COMException com)
      {
        throw new Exception(String.Format("Error getting usertable: {0} (Usertables must be referenced without the @): {1}", tableName, com.Message));
      }
      return userTable;
    }

    #endregion Class methods and properties

    #region Properties

    /// <summary>
    /// The DI API object every member delegates to; its Code, Name and field values form the
    /// current row that Add, Update and Remove act on.
    /// </summary>
    public UserTable InnerUserTable { get; private set; }

    private SAPbobsCOM.Fields _innerFields;

    private Dictionary<string, SAPbobsCOM.Field> _cachedFieldsByFieldName;

    private Dictionary<int, SAPbobsCOM.Field> _cachedFieldsByIndex;

    #endregion Properties

    #region Methods

    public void SaveXml(ref string fileName)
    {
      InnerUserTable.SaveXML(fileName);
    }

    /// <summary>
    /// Deletes the row currently loaded by GetByKey. Returns true only when the DI API returns 0;
    /// otherwise callers read the error through GetLastError.
    /// </summary>
    public bool Remove()
    {
      return InnerUserTable.Remove() == 0;
    }

    /// <summary>
    /// The setter wraps a COMException with the table name and the rejected value so that the
    /// failing assignment can be identified.
    /// </summary>
    public string Code
    {
      get { return InnerUserTable.Code; }

      set
      {
        try
        {
          InnerUserTable.Code = value;
        }
        catch (System.Runtime.InteropServices.COMException com)
        {
          throw new System.Runtime.InteropServices.COMException("Error setting code in usertable: '" + InnerUserTable.TableName + "' with value: '" + value + "' Remember that a name can max. be 30 chars", com);
        }
      }
    }

    public string TableName
    {
      get { return InnerUserTable.TableName; }
    }

    /// <summary>
    /// Loads the row with this Code into the wrapper, so later field reads, Update and Remove act
    /// on it. Returns false when no row has that key.
    /// </summary>
    public bool GetByKey(string code)
    {
      return InnerUserTable.GetByKey(code);
    }

    public string Name
    {
      get { return InnerUserTable.Name; }

      set
      {
        try
        {
          InnerUserTable.Name = value;
        }
        catch (System.Runtime.InteropServices.COMException com)
        {
          throw new System.Runtime.InteropServices.COMException("Error setting name in usertable: '" + InnerUserTable.TableName + "' with value: '" + value + "' Remember that a name can max. be 30 chars", com);
        }
      }
    }

    public string TableDescription
    {
      get { return InnerUserTable.TableDescription; }
    }

    public string GetAsXml()
    {
      return InnerUserTable.GetAsXML();
    }

    /// <summary>
    /// Writes the loaded row back. As with Add and Remove, success means a return code of 0.
    /// </summary>
    public bool Update()
    {
      return InnerUserTable.Update() == 0;
    }

    public bool Add()
    {
      return InnerUserTable.Add() == 0;
    }

    /// <summary>
    /// Assigns the next numeric code, zero-padded, before adding. When alsoIncludeAutoName is true,
    /// Name gets the same string and the code search also scans numeric Names; e.g. highest Code 7
    /// and highest Name 20 give "00000021".
    /// </summary>
    public bool AddWithAutoCode(bool alsoIncludeAutoName, out string newCode)
    {
      newCode = GetNextAutoCodeWithLeadingZeroes( alsoIncludeAutoName );

      InnerUserTable.Code = newCode;
      if (alsoIncludeAutoName)
      {
        InnerUserTable.Name = InnerUserTable.Code;
      }
      return InnerUserTable.Add() == 0;
    }

    public bool AddWithAutoCode(bool alsoIncludeAutoName)
    {
      string newCode = GetNextAutoCodeWithLeadingZeroes( alsoIncludeAutoName );

      InnerUserTable.Code = newCode;
      if (alsoIncludeAutoName)
      {
        InnerUserTable.Name = InnerUserTable.Code;
      }
      return InnerUserTable.Add() == 0;
    }

    /// <summary>
    /// The generated code is handed back through newCode, and Code keeps it after the add.
    /// </summary>
    public bool AddWithGuidAsCode(bool alsoIncludeAutoName, out string newCode)
    {
      return AddWithGuidAsCodeRetrySystem( alsoIncludeAutoName, out newCode );
    }

    /// <summary>
    /// Generates a GUID-based code and adds under a lock on the inner table object, so code
    /// assignment and Add run as one step for threads locking that same object. Name gets the same
    /// 30-character string when requested.
    /// </summary>
    private bool AddWithGuidAsCodeRetrySystem(bool alsoIncludeAutoName, out string newCode)
    {
      lock (InnerUserTable)
      {
        newCode = GetNextGuid();

        InnerUserTable.Code = newCode;
        if (alsoIncludeAutoName)
        {
          InnerUserTable.Name = newCode;
        }
        return InnerUserTable.Add() == 0;
      }
    }

    /// <summary>
    /// Same as the overload above, with the generated code discarded.
    /// </summary>
    public bool AddWithGuidAsCode(bool alsoIncludeAutoName)
    {
      string lol;
      return AddWithGuidAsCode( alsoIncludeAutoName, out lol );
    }

    /// <summary>
    /// Builds a 30-character code. The GUID's 16 bytes give 24 Base64 characters, which may include
    /// '+', '/' and '='. Six uppercase letters are then inserted at random positions, one per loop
    /// pass. Each letter comes from Floor(26 * r + 65), i.e. character codes 65 to 90, 'A' to 'Z'.
    /// </summary>
    public static string GetNextGuid()
    {
      string s = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
      while (s.Length < 30)
      {
        var r2 = new Random(new Random((int)Stopwatch.GetTimestamp()).Next());
        var c = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * r2.NextDouble() + 65)));

        // Next(0, s.Length) excludes the upper bound, so each letter is inserted before an
        // existing character, never appended at the end.
        s = s.Insert(r2.Next(0, s.Length), c.ToString());
      }
      if (s.Length > 30)
      {
        s = s.Substring( 0, 30 );
      }
      return s;
    }
    public void SaveToFile(string fileName)
    {
      InnerUserTable.SaveToFile(fileName);
    }

    /// <summary>
    /// Returns a new B1UserTableField wrapper around the cached Field on every call. Any failure,
    /// including an unknown name, becomes a COMException naming the field.
    /// </summary>
    public B1UserTableField this[string fieldName]
    {
      get
      {
        try
        {
          return new B1UserTableField( GetCachedFieldByFieldName( fieldName ) );
        }
        catch (Exception exception)
        {
          throw new System.Runtime.InteropServices.COMException("Error getting field '" + fieldName + "' for B1UserTable: " + exception.Message, exception);
        }
      }
    }

    /// <summary>
    /// Positional variant of the indexer above; valid positions run from 0 to UserFieldCount - 1.
    /// </summary>
    public B1UserTableField this[int index]
    {
      get
      {
        try
        {
          return new B1UserTableField( GetCachedFieldByIndex( index ) );
        }
        catch (Exception exception)
        {
          throw new System.Runtime.InteropServices.COMException("Error getting index " + index + " for B1UserTable: " + exception.Message, exception);
        }
      }
    }

    /// <summary>
    /// Number of user-defined fields; it bounds the index indexer and the loop in Reset.
    /// </summary>
    public int UserFieldCount
    {
      get { return InnerUserFields.Count; }
    }

    /// <summary>
    /// Returns one more than the highest numeric Code. On HANA every code is parsed on the client.
    /// Otherwise SQL Server casts the rows that ISNUMERIC accepts and computes MAX + 1 in the
    /// query. TableName has no @, so the prefix is added in the SQL.
    /// </summary>
    public int GetNextAutoCode()
    {
      lock (this)
      {
        if (Addon.IsHanaConnection)
        {
          return GetNextAutoCodeHana();
        }

        var sqlSetNextCode = string.Format( @"SELECT MAX(CAST(code AS INT))+1 as nextcode FROM [@{0}] WHERE ISNUMERIC(Code)=1",
                                            InnerUserTable.TableName );

        return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger( sqlSetNextCode, QueryParsingOptions.Default );
      }
    }

    /// <summary>
    /// With takeNameValueIntoAccount, the result exceeds both the highest numeric Code and the
    /// highest numeric Name; otherwise only Code is used.
    /// </summary>
    public int GetNextAutoCode(bool takeNameValueIntoAccount)
    {
      if (takeNameValueIntoAccount)
      {
        lock (this)
        {
          if (Addon.IsHanaConnection)
          {
            return GetNextAutoCodeWithNameTakenIntoAccountHana();
          }

          // The batch fills one variable per column and then selects the larger one, so only a
          // single value comes back.
          var sqlSetNextCode = new System.Text.StringBuilder();

          sqlSetNextCode.AppendFormat( " DECLARE @NewCode INT" );
          // If either subquery finds no numeric rows, its variable stays NULL. The comparison
          // treats NULL as 0, so in that case the other variable is returned.
          sqlSetNextCode.AppendFormat( " SET @NewCode = (SELECT MAX(CAST(Code AS INT))+1 as nextcode FROM [@{0}] WHERE ISNUMERIC(Code)=1)", InnerUserTable.TableName );
          sqlSetNextCode.AppendFormat( " DECLARE @NewName INT" );
          sqlSetNextCode.AppendFormat( " SET @NewName = (SELECT MAX(CAST(Name AS INT))+1 as nextcode FROM [@{0}] WHERE ISNUMERIC(Name)=1)", InnerUserTable.TableName );
          sqlSetNextCode.AppendFormat( " IF(ISNULL(@NewCode, 0) > ISNULL(@NewName, 0))" );
          sqlSetNextCode.AppendFormat( " BEGIN" );
          sqlSetNextCode.AppendFormat( " \tSELECT @NewCode" );
          sqlSetNextCode.AppendFormat( " END" );
          sqlSetNextCode.AppendFormat( " ELSE" );
          sqlSetNextCode.AppendFormat( " BEGIN" );
          sqlSetNextCode.AppendFormat( "  SELECT @NewName" );
          sqlSetNextCode.AppendFormat( " END" );

          return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger( sqlSetNextCode.ToString(), QueryParsingOptions.Default );
        }
      }
      else
      {
        return GetNextAutoCode();
      }
    }

    /// <summary>
    /// Reads every Code as a string without conversion and parses them here. With codes "00000007",
    /// "ABC" and "12", the highest is 12 and 13 is returned; an empty table gives 1.
    /// </summary>
    private int GetNextAutoCodeHana()
    {
      var sqlFindMaxCode = string.Format( @"SELECT ""Code"" FROM ""@{0}""", InnerUserTable.TableName );

      var codeAsStrings = B1Recordset.GetArrayAsStrings( sqlFindMaxCode, QueryParsingOptions.NoConversion );

      return GetHighestNumberFromStringArray( codeAsStrings ) + 1;
    }

    /// <summary>
    /// Runs one query per column. For example, highest Code 7 and highest Name 20 give Math.Max(7,
    /// 20) + 1 = 21.
    /// </summary>
    private int GetNextAutoCodeWithNameTakenIntoAccountHana()
    {
      var sqlFindMaxCode = string.Format( @"SELECT ""Code"" FROM ""@{0}""", InnerUserTable.TableName );
      var codeAsStrings = B1Recordset.GetArrayAsStrings( sqlFindMaxCode, QueryParsingOptions.NoConversion );
      int maxFromCode = GetHighestNumberFromStringArray( codeAsStrings );

      var sqlFindMaxName = string.Format( @"SELECT ""Name"" FROM ""@{0}""", InnerUserTable.TableName );
      var nameAsStrings = B1Recordset.GetArrayAsStrings( sqlFindMaxName, QueryParsingOptions.NoConversion );
      int maxFromName = GetHighestNumberFromStringArray( nameAsStrings );

      return Math.Max( maxFromCode, maxFromName ) + 1;
    }

    /// <summary>
    /// Starts at 0, so an empty array, negative numbers and entries that fail int.TryParse (text,
    /// or values beyond int range) all leave the result at 0. Leading zeroes parse normally:
    /// "00000042" counts as 42.
    /// </summary>
    private static int GetHighestNumberFromStringArray(string[] stringNumbers)
    {
      int value = 0;
      foreach (var stringValue in stringNumbers)
      {
        int valueAsInt;
        if (int.TryParse( stringValue, out valueAsInt ))
        {
          if (valueAsInt > value)
          {
            value = valueAsInt;
          }
        }
      }
      return value;
    }

    public string GetNextAutoCodeWithLeadingZeroes()
    {
      int nextAutoCode = GetNextAutoCode();
      return AddZeroesToNextCode( nextAutoCode );
    }

    public string GetNextAutoCodeWithLeadingZeroes(bool takeNameIntoAccount)
    {
      int nextAutoCode = GetNextAutoCode( takeNameIntoAccount );
      return AddZeroesToNextCode( nextAutoCode );
    }

    /// <summary>
    /// Pads to eight characters with leading zeroes; e.g. 42 becomes "00000042". Numbers with nine
    /// or more digits are returned unpadded.
    /// </summary>
    public string AddZeroesToNextCode(int nextAutoCode)
    {
      return nextAutoCode.ToString().PadLeft(8, '0');
    }

    /// <summary>
    /// Clears the loaded row: Code and Name become empty and every user field is set to an empty
    /// string by index, bypassing both caches.
    /// </summary>
    public void Reset()
    {
      InnerUserTable.Code = string.Empty;
      InnerUserTable.Name = string.Empty;
      for (int i = 0; i < InnerUserFields.Count; i++)
      {
        InnerUserFields.Item( i ).Value = string.Empty;
      }
    }

    #endregion Methods

    #region Generic functions

    /// <summary>
    /// Adds using the Code and Name already held by the object, so both must be non-empty.
    /// </summary>
    public static string AddRecord(IB1Object @object)
    {
      return AddRecord(@object, false, false);
    }

    /// <summary>
    /// Maps the object and each sub-object onto a new row of the table named by the class
    /// attribute, then adds it and returns the Code that was stored.
    /// </summary>
    public static string AddRecord(IB1Object @object, bool autoCode, bool autoName)
    {
      var t = new B1UserTable(GetTableName(@object.GetType()));

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);
      var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(@object.GetType());

      SetUserTableValues(@object, t, propertyMap);

      foreach (var subObj in subObjectMap)
      {
        var val = subObj.PropertyInfo.GetValue(@object, null);
        var sPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(val.GetType(), B1PropertyIdentifierType.Field);

        SetUserTableValues( val, t, sPropertyMap );
      }

      // Because | binds tighter than &&, this reads (code set or autoCode) and (name set or
      // autoName): each of Code and Name must either come from the object or be generated.
      if (!string.IsNullOrEmpty(t.Code) | autoCode && !string.IsNullOrEmpty(t.Name) | autoName)
      {
        // With autoCode, any code from the object is overwritten by the generated one, and
        // autoName makes Name equal to that code.
        if (autoCode)
        {
          if (!t.AddWithAutoCode(autoName))
          {
            throw new Exception("Could not add record: " + GetLastError.ErrorNumberAndDescription);
          }
        }
        else
        {
          if (!t.Add())
          {
            throw new Exception("Could not add record: " + GetLastError.ErrorNumberAndDescription);
          }
        }
      }
      else
      {
        throw new Exception("Could not add record: Code or name was not defined");
      }
      GC.Collect();

      // Reflects the generated code when autoCode was used.
      return t.Code;
    }

    /// <summary>
    /// Like AddRecord with autoCode, but the code is a GUID-based string, and only Name must come
    /// from the object unless autoName is set. Everything runs under a lock on the inner table,
    /// which AddWithGuidAsCode takes again on the same thread.
    /// </summary>
    public static string AddRecordWithGuidAsCode(IB1Object @object, bool autoName)
    {
      var t = new B1UserTable(GetTableName(@object.GetType()));

      lock (t.InnerUserTable)
      {
        var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap( @object.GetType(), B1PropertyIdentifierType.Field );
        var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap( @object.GetType() );

        SetUserTableValues( @object, t, propertyMap );

        foreach (var subObj in subObjectMap)
        {
          var val = subObj.PropertyInfo.GetValue( @object, null );
          var sPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap( val.GetType(), B1PropertyIdentifierType.Field );

          SetUserTableValues( val, t, sPropertyMap );
        }

        if (!string.IsNullOrEmpty( t.Name ) | autoName)
        {
          if (!t.AddWithGuidAsCode( autoName ))
          {
            throw new Exception( "Could not add record: " + GetLastError.ErrorNumberAndDescription );
          }
        }
        else
        {
          throw new Exception( "Could not add record: Code or name was not defined" );
        }

        GC.Collect();

        return t.Code;
      }
    }

    /// <summary>
    /// Looks up the row by the object's Code, overwrites its fields from the object and its
    /// sub-objects, and writes the row back. An empty or missing Code returns without doing
    /// anything; a Code with no row throws.
    /// </summary>
    public static void UpdateRecord(IB1Object @object)
    {
      var t = new B1UserTable(GetTableName(@object.GetType()));

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);

      string Code = GetCode(@object, propertyMap);

      if (!string.IsNullOrEmpty(Code))
      {
        if (t.GetByKey(Code))
        {
          var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(@object.GetType());

          SetUserTableValues(@object, t, propertyMap);

          foreach (var subObj in subObjectMap)
          {
            var val = subObj.PropertyInfo.GetValue(@object, null);
            var sPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(val.GetType(), B1PropertyIdentifierType.Field);

            SetUserTableValues( val, t, sPropertyMap );
          }

          if (!string.IsNullOrEmpty( t.Name ))
          {
            if (!t.Update())
            {
              throw new Exception( "Could not add record: " + GetLastError.ErrorNumberAndDescription );
            }
          }
          else
          {
            throw new Exception( "Could not add record: Name was not defined" );
          }
        }
        else
        {
          throw new Exception( "Could not update record as it was not found" );
        }
      }
      GC.Collect();
    }

    /// <summary>
    /// Deletes the row keyed by the object's Code. A missing or empty Code throws, while a Code
    /// with no matching row returns without error.
    /// </summary>
    public static void RemoveRecord(IB1Object @object)
    {
      var t = new B1UserTable(GetTableName(@object.GetType()));

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);

      string Code = GetCode(@object, propertyMap);

      if (!string.IsNullOrEmpty(Code))
      {
        if (t.GetByKey(Code))
        {
          if (!t.Remove())
          {
            throw new Exception("Could not remove record: " + GetLastError.ErrorNumberAndDescription);
          }
        }
      }
      else
      {
        throw new Exception("Could not remove record: Code was not defined");
      }
      GC.Collect();
    }

    /// <summary>
    /// Adds the object only when no row has its Code; an existing row is left as it is, not
    /// updated.
    /// </summary>
    public static void AddRecordIfItDoesNotExist(IB1Object @object)
    {
      var objType = @object.GetType();
      var TableName = GetTableName(objType);

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(objType, B1PropertyIdentifierType.Field);

      string Code = GetCode(@object, propertyMap);

      var t = new B1UserTable(TableName);

      if (!t.GetByKey(Code))
      {
        AddRecord(@object);
      }
      GC.Collect();
    }

    /// <summary>
    /// Chooses the operation from the object's Code. No Code means an add with a generated code,
    /// also generating the name only when the object has none. A Code with no row means a plain
    /// add, which needs both Code and Name. An existing row means an update. The table opened here
    /// serves only the existence check, since AddRecord and UpdateRecord open their own.
    /// </summary>
    public static void AddOrUpdateRecord(IB1Object @object)
    {
      var objType = @object.GetType();
      var tableName = GetTableName(objType);

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(objType, B1PropertyIdentifierType.Field);

      string code = GetCode(@object, propertyMap);

      var t = new B1UserTable(tableName);

      if (string.IsNullOrEmpty(code))
      {
        string name = GetName(@object, propertyMap);
        AddRecord(@object, true, string.IsNullOrEmpty(name));
      }
      else if (!t.GetByKey(code))
      {
        AddRecord(@object);
      }
      else
      {
        UpdateRecord(@object);
      }

      GC.Collect();
    }

    private static string GetTableName(Type type)
    {
      var tableName = ObjectGeneratorHelper.GetInformationFromClassAttribute(type, B1ClassIdentifierType.Table).Uid;

      if (tableName.StartsWith("@"))
      {
        tableName = tableName.Substring(1);
      }

      return tableName;
    }

    /// <summary>
    /// Finds the property mapped to the Uid "CODE" in any letter case, and returns null when the
    /// type maps none; GetName does the same for "NAME".
    /// </summary>
    private static string GetCode(IB1Object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
    {
      string Code = null;
      var codeProperty = propertyMap.FirstOrDefault(x => x.PropertyIdentifier.Uid.ToUpperInvariant() == "CODE");
      if (codeProperty != null)
      {
        Code = GetPropertyValueAsString(codeProperty.PropertyInfo, @object);
      }

      return Code;
    }

    private static string GetName(IB1Object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
    {
      string name = null;
      var codeProperty = propertyMap.FirstOrDefault(x => x.PropertyIdentifier.Uid.ToUpperInvariant() == "NAME");
      if (codeProperty != null)
      {
        name = GetPropertyValueAsString(codeProperty.PropertyInfo, @object);
      }

      return name;
    }

    /// <summary>
    /// Copies every mapped property into the table's current row. CODE and NAME go to the row's own
    /// columns; every other Uid names a user field and is written through the setter that matches
    /// the mapping's ValueType. Each unboxing cast needs the property to hold exactly that value
    /// type. A COMException from a field is rethrown with the field name and the value.
    /// </summary>
    private static void SetUserTableValues(object @object, B1UserTable ut, List<ObjectGeneratorHelper.PropertyMap> propertyMap)
    {
      foreach (var property in propertyMap)
      {
        var uid = property.PropertyIdentifier.Uid.ToUpperInvariant();
        switch (uid)
        {
          case "CODE":
            ut.Code = GetPropertyValueAsString(property.PropertyInfo, @object);
            break;
          case "NAME":
            ut.Name = GetPropertyValueAsString(property.PropertyInfo, @object);
            break;
          default:
            var field = ut[property.PropertyIdentifier.Uid];
            switch (property.ValueType)
            {
              case B1ValueType.String:
                // A null string is written as empty rather than passed on.
                var stringVal = (string)property.PropertyInfo.GetValue(@object, null) ?? string.Empty;
                try
                {
                  field.ValueAsString = stringVal;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  // The field size and the value length are included, so an over-long string shows
                  // in the message.
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with string-value '{1}' [Max Lenght: {2} - Used Lenght: {3}] ({4})",
                                                                                        property.PropertyIdentifier.Uid, stringVal, field.Size, stringVal.Length, com.Message));
                }
                break;
              case B1ValueType.Integer:
                var intVal = (int)property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.ValueAsInteger = intVal;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with integer-value '{1}' ({2})", property.PropertyIdentifier.Uid, intVal, com.Message));
                }
                break;
              case B1ValueType.Enum:
                // Enums are stored as their integer in invariant text; e.g. value 3 becomes "3".
                var enumVal = ((int)property.PropertyInfo.GetValue(@object, null)).ToString(CultureInfo.InvariantCulture);
                try
                {
                  field.Value = enumVal;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with enum-value '{1}' ({2})", property.PropertyIdentifier.Uid, enumVal, com.Message));
                }
                break;
              case B1ValueType.Double:
                var doubleValue = (Double)property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.ValueAsDouble = doubleValue;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with double-value '{1}' ({2})", property.PropertyIdentifier.Uid, doubleValue, com.Message));
                }
                break;
              case B1ValueType.Decimal:
                var deciamlValue = (Decimal)property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.ValueAsDecimal = deciamlValue;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with decimal-value '{1}' ({2})", property.PropertyIdentifier.Uid, deciamlValue, com.Message));
                }
                break;
              case B1ValueType.DateTime:
                var dateTimeValue = (DateTime)property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.ValueAsDateTimeEx = dateTimeValue;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with DateTime-value '{1}' ({2})", property.PropertyIdentifier.Uid, dateTimeValue, com.Message));
                }
                break;
              case B1ValueType.B1Time:
                var b1TimeValue = (B1Time)property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.ValueAsB1Time = b1TimeValue;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with B1Time-value '{1}' ({2})", property.PropertyIdentifier.Uid, b1TimeValue, com.Message));
                }
                break;
              case B1ValueType.Boolean:
                bool boolVal = (bool)property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.ValueAsBool = boolVal;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with bool-value '{1}' ({2})", property.PropertyIdentifier.Uid, boolVal, com.Message));
                }
                break;
              case B1ValueType.Object:
                var objectVal = property.PropertyInfo.GetValue(@object, null);
                try
                {
                  field.Value = objectVal;
                }
                catch (System.Runtime.InteropServices.COMException com)
                {
                  throw new System.Runtime.InteropServices.COMException(string.Format("Error setting field '{0}' with object-value '{1}' ({2})", property.PropertyIdentifier.Uid, objectVal, com.Message));
                }
                break;
              default:
                // Any ValueType not listed stops the copy with an exception; fields written before
                // it stay set on the row.
                throw new ArgumentOutOfRangeException();
            }

            break;
        }
      }
    }

    /// <summary>
    /// Direct cast, so the property must be string-typed or hold null.
    /// </summary>
    private static string GetPropertyValueAsString(System.Reflection.PropertyInfo property, object @object)
    {
      return (string)property.GetValue(@object, null);
    }

    #region Object generation

    /// <summary>
    /// Builds a T from the row currently loaded in this wrapper, so a row must be loaded first,
    /// e.g. by GetByKey. T must implement IB1Object, which is checked at run time. Each sub-object
    /// property gets a fresh instance from its type's parameterless constructor, filled from the
    /// same row.
    /// </summary>
    public T GenerateObject<T>() where T : new()
    {
      var t = new T();
      if (!(t is IB1Object))
      {
        throw new Exception( "T does not have the correct interface implementation" );
      }

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap( t.GetType(), B1PropertyIdentifierType.Field );
      var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap( t.GetType() );

      ObjectGenerator<T>.GetValues( this, t, propertyMap );

      foreach (var subObj in subObjectMap)
      {
        var lol = Activator.CreateInstance( subObj.PropertyInfo.PropertyType );
        subObj.PropertyInfo.SetValue( t, lol, null );

        var sPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap( lol.GetType(), B1PropertyIdentifierType.Field );

        ObjectGenerator<T>.GetValues( this, lol, sPropertyMap );
      }

      GC.Collect();
      return t;
    }

    /// <summary>
    /// Copies an object's values and its sub-objects' values into this wrapper's current row
    /// without saving; Add or Update must follow.
    /// </summary>
    public void FillFromObject(IB1Object @object)
    {
      var objType = @object.GetType();

      var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(objType, B1PropertyIdentifierType.Field);
      var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(objType);

      SetUserTableValues(@object, this, propertyMap);

      foreach (var subObj in subObjectMap)
      {
        var val = subObj.PropertyInfo.GetValue(@object, null);
        var sPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(val.GetType(), B1PropertyIdentifierType.Field);

        SetUserTableValues(val, this, sPropertyMap);
      }
    }

    /// <summary>
    /// Here the database table name carries the @, so it is added when missing.
    /// </summary>
    public static bool HasRows(string tableName)
    {
      if (!tableName.StartsWith("@"))
      {
        tableName = "@" + tableName;
      }

      return DataLayer.GetConfiguredReadOnlyInstance().HasRows(tableName);
    }

    #endregion Object generation

    #endregion Generic functions

    #region Nested types

    /// <summary>
    /// Reads rows into objects of type T. GetValues is the reverse of SetUserTableValues and is
    /// shared with GenerateObject.
    /// </summary>
    public static class ObjectGenerator<T> where T : new()
    {
      /// <summary>
      /// Loads the row with the given code into a new T. If the row is missing and actionIfNotFound
      /// is given, the action receives the table wrapper (e.g. to add the row) and the lookup is
      /// repeated once. A second miss, or a miss with no action, throws.
      /// </summary>
      public static T GetRecord(string code, Action<B1UserTable> actionIfNotFound = null)
      {
        var obj = new T();
        if (!(obj is IB1Object))
        {
          throw new Exception("T does not have the correct interface implementation");
        }

        var ut = new B1UserTable(GetTableName(obj.GetType()));
        var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(obj.GetType(), B1PropertyIdentifierType.Field);
        var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(obj.GetType());

        if (!ut.GetByKey(code))
        {
          if (actionIfNotFound != null)
          {
            actionIfNotFound(ut);
            if (!ut.GetByKey(code))
            {
              throw new Exception(string.Format("Record with code {0} was not found", code));
            }
          }
          else
          {
            throw new Exception(string.Format("Record with code {0} was not found", code));
          }
        }

        GetValues(ut, obj, propertyMap);

        foreach (var subObj in subObjectMap)
        {
          var val = Activator.CreateInstance(subObj.PropertyInfo.PropertyType);
          subObj.PropertyInfo.SetValue(obj, val, null);

          var sPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(val.GetType(), B1PropertyIdentifierType.Field);

          GetValues(ut, val, sPropertyMap);
        }

        GC.Collect();
        return obj;
      }

      /// <summary>
      /// Sets each mapped property from the current row, choosing the field getter by ValueType;
      /// Enum properties receive the field's integer value.
      /// </summary>
      internal static void GetValues(B1UserTable ut, object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
      {
        foreach (var property in propertyMap)
        {
          var uid = property.PropertyIdentifier.Uid.ToUpperInvariant();
          switch (uid)
          {
            case "CODE":
              // Code and Name are read from the row's own columns, not from user fields.
              property.PropertyInfo.SetValue(@object, ut.Code, null);
              break;
            case "NAME":
              property.PropertyInfo.SetValue(@object, ut.Name, null);
              break;
            default:
              var field = ut[property.PropertyIdentifier.Uid];
              switch (property.ValueType)
              {
                case B1ValueType.String:
                  property.PropertyInfo.SetValue(@object, field.ValueAsString, null);
                  break;
                case B1ValueType.Integer:
                  property.PropertyInfo.SetValue(@object, field.ValueAsInteger, null);
                  break;
                case B1ValueType.Enum:
                  property.PropertyInfo.SetValue(@object, field.ValueAsInteger, null);
                  break;
                case B1ValueType.Double:
                  property.PropertyInfo.SetValue(@object, field.ValueAsDouble, null);
                  break;
                case B1ValueType.Decimal:
                  property.PropertyInfo.SetValue(@object, field.ValueAsDecimal, null);
                  break;
                case B1ValueType.DateTime:
                  property.PropertyInfo.SetValue(@object, field.ValueAsDateTimeEx, null);
                  break;
                case B1ValueType.B1Time:
                  property.PropertyInfo.SetValue(@object, field.ValueAsB1Time, null);
                  break;
                case B1ValueType.Boolean:
                  property.PropertyInfo.SetValue(@object, field.ValueAsBool, null);
                  break;
                case B1ValueType.Object:
                  property.PropertyInfo.SetValue(@object, field.Value, null);
                  break;
                default:
                  throw new ArgumentOutOfRangeException();
              }

              break;
          }
        }
      }
    }
    #endregion Nested types
  }
}
