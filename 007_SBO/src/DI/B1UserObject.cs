/*
 * Copies attributed C# objects into SAP Business One user-defined object entries through the DI
 * API general service, and back out to the service for add, update and delete. An instance wraps
 * one GeneralService for a UDO code and holds the current entry as a B1UserObjectLine. That entry
 * starts as an empty data interface for adding, and GetByKey replaces it with a loaded entry. The
 * static AddUdoEntry, UpdateUdoEntry and RemoveUdoEntry read the UDO code from the object's class
 * attribute and look up whether it is master data or a document. They then build the matching
 * subclass and copy header fields, nested sub-object fields and child-table lines by reflection
 * before calling the service. Cancel, Close and Remove pass the key parameters field that
 * GetByKey(property, value) fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using SBO.DI.Metadata;

namespace SBO.DI
{
    public abstract class B1UserObject
    {
        /// <summary>
        /// Equals the SAPbobsCOM.GeneralService
        /// </summary>
        private readonly GeneralService _innerGeneralService;
        /// <summary>
        /// Key parameters from the last GetByKey(property, value) call. The field is null until
        /// then, and Cancel, Close and Remove pass it to the service as is.
        /// </summary>
        private GeneralDataParams _innerGeneralDataParams;
        /// <summary>
        /// The current entry. After construction it is an empty GeneralData that header and line
        /// values are written into before Add. After GetByKey it is the stored entry that Update
        /// sends back.
        /// </summary>
        private B1UserObjectLine _innerGeneralData;
        private readonly string _uid;

        /// <summary>
        /// Creates the general service for the given UDO code and an empty data object for it. No
        /// entry is read from the database here.
        /// </summary>
        protected B1UserObject(string uid)
        {
            _uid = uid;
            // Uses the shared company connection, so Connection.SboCompany must be connected
            // before any instance is created.
            _innerGeneralService = ((ICompanyService)Connection.SboCompany.GetCompanyService()).GetGeneralService(uid);
            _innerGeneralData = new B1UserObjectLine((GeneralData)_innerGeneralService.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData));
        }

        public string Uid => _uid;

        /// <summary>
        /// Gets the current UDO entry from DI based on the property and value passed
        /// </summary>
        /// <param name="property">Property name to use to find the entry</param>
        /// <param name="value">Value to use to find the entry</param>
        public void GetByKey(string property, string value)
        {
            // A new params object is built on each call and kept in the field, so later Cancel,
            // Close and Remove act on this key.
            _innerGeneralDataParams = (GeneralDataParams)_innerGeneralService.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralDataParams);
            _innerGeneralDataParams.SetProperty(property, value);
            // Replaces the current entry. Values written into the previous data object before this
            // call are not carried over.
            _innerGeneralData = new B1UserObjectLine(_innerGeneralService.GetByParams(_innerGeneralDataParams));
        }

        /// <summary>
        /// Updates the UDO entry in DI
        /// </summary>
        public void Update()
        {
            _innerGeneralService.Update(_innerGeneralData.InnerGeneralData);
        }

        /// <summary>
        /// Add the loaded UDO entry to DI
        /// </summary>
        public GeneralDataParams Add()
        {
            // Sends the current data object, filled beforehand through the indexer and Childs. The
            // returned params identify the entry the service created.
            return _innerGeneralService.Add(_innerGeneralData.InnerGeneralData);
        }

        public void Cancel()
        {
            _innerGeneralService.Cancel(_innerGeneralDataParams);
        }

        public void Close()
        {
            _innerGeneralService.Close(_innerGeneralDataParams);
        }

        /// <summary>
        /// Removes the loaded UDO entry from DI
        /// </summary>
        public void Remove()
        {
            _innerGeneralService.Delete(_innerGeneralDataParams);
        }

        /// <summary>
        /// Gets a list of loaded UDO entries from DI
        /// </summary>
        public B1UserObjectCollection GetList()
        {
            return new B1UserObjectCollection(_innerGeneralService.GetList());
        }

        /// <summary>
        /// Execute the specified UDO method
        /// </summary>
        /// <param name="invokeInputString">XML string to pass as parameters to the method</param>
        /// <returns>The results of method invoked as InvokeParams</returns>
        public InvokeParams InvokeMethod(string invokeInputString)
        {
            // Both interfaces are created fresh here, so the call receives an empty GeneralData
            // rather than the loaded entry. Only the string in invokeParams carries input.
            var invokeParams = (InvokeParams)_innerGeneralService.GetDataInterface(GeneralServiceDataInterfaces.gsIvokeParams);
            var generalData = (GeneralData)_innerGeneralService.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData);

            invokeParams.Value = invokeInputString;
            return _innerGeneralService.InvokeMethod(invokeParams, generalData);
        }

        /// <summary>
        /// Easy access to the user fields for the UDO entry loaded
        /// </summary>
        public B1UserObjectField this[string fieldUid] => _innerGeneralData[fieldUid];

        /// <summary>
        /// Builds a new wrapper over the current entry on each access, so it always reflects the
        /// entry GetByKey last loaded.
        /// </summary>
        public B1UserObjectChildCollection Childs => new B1UserObjectChildCollection(_innerGeneralData);

        /// <summary>
        /// Determines if this UDO is a Master Data or Documents UDO
        /// </summary>
        /// <returns>Will be either BoUDOObjType.boud_MasterData or BoUDOObjType.boud_Document</returns>
        public BoUDOObjType GetUserObjectType()
        {
            // The code is bound as a parameter rather than spliced into the SQL text. The single
            // integer result is cast directly to BoUDOObjType.
            var udoTypeCommand = new B1RecordsetCommand($"SELECT Type FROM OUDO WHERE Code = @Uid");
            udoTypeCommand.AddParameter("@Uid", Uid);
            return (BoUDOObjType)udoTypeCommand.ExecuteAndGetIntegerValue();
        }

        /// <summary>
        /// Add the entry represented by the object to the UDO defined by the object
        /// </summary>
        /// <param name="object">UDO C# object</param>
        /// <returns>GeneralDataParams to determine the result of the Add</returns>
        public static object AddUdoEntry(IB1Object @object)
        {
            // Reads the UDO code from the class attribute and the UDO type from the cached UDO
            // list. This throws if the code is not registered.
            GetUdoData(@object.GetType(), out var udoUid, out var udoType);

            B1UserObject udo;

            // Only master data and document UDOs are supported; any other type throws before any
            // field is touched.
            switch (udoType)
            {
                case BoUDOObjType.boud_MasterData:
                    udo = new B1UserObjectMasterData(udoUid);
                    break;
                case BoUDOObjType.boud_Document:
                    udo = new B1UserObjectDocument(udoUid);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var headerFieldsPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);
            var subClassMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(@object.GetType());

            // Header fields are written into the empty entry. For document UDOs, DocEntry and
            // DocNum are skipped because the service assigns them.
            SetHeaderValues(@object, udo, udoType, headerFieldsPropertyMap);

            // Each mapped sub-object is a nested class whose fields are written onto the same
            // header, flattening it. The sub-object value must not be null, because GetType is
            // called on it.
            foreach (var subMap in subClassMap)
            {
                var subObject = subMap.PropertyInfo.GetValue(@object, null);

                var subPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);

                SetHeaderValues(subObject, udo, udoType, subPropertyMap);
            }

            var subTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(@object.GetType());

            if (subTablePropertyMap.Count > 0)
            {
                foreach (var subTableMap in subTablePropertyMap)
                {
                    // Each list property mapped as a sub-table is appended as new child lines of
                    // the matching child table.
                    AddLineValues(@object, udo, subTableMap, udoType);
                }
            }

            try
            {
                // The cast to the concrete subclass selects that type's Add. Its result is
                // returned boxed as object.
                return udoType switch
                {
                    BoUDOObjType.boud_MasterData => ((B1UserObjectMasterData)udo).Add(),
                    BoUDOObjType.boud_Document => ((B1UserObjectDocument)udo).Add(),
                    _ => throw new ArgumentOutOfRangeException()
                };
            }
            finally
            {
                // In a finally block, so the forced collection runs whether Add succeeds or
                // throws.
                GC.Collect();
            }
        }

        /// <summary>
        /// Updates the UDO entry represented by the object in DI for the UDO with the specified UDO Uid based on the key property of the object
        /// </summary>
        /// <param name="object">UDO C# object that has the key property (with the B1PrimaryKey attribute) set to the entry to update</param>
        public static void UpdateUdoEntry(IB1Object @object)
        {
            GetUdoData(@object.GetType(), out var udoUid, out var udoType);

            B1UserObject udo;

            switch (udoType)
            {
                case BoUDOObjType.boud_MasterData:
                    udo = new B1UserObjectMasterData(udoUid);
                    // Loads the stored entry by the object's Code value before any field is set.
                    // The header and lines below then overwrite stored values instead of filling
                    // an empty entry.
                    var masterDataCode = GetPrimaryMasterDataCode(@object);
                    ((B1UserObjectMasterData)udo).GetByKey(masterDataCode);
                    break;
                case BoUDOObjType.boud_Document:
                    udo = new B1UserObjectDocument(udoUid);
                    // The object's DocEntry field is converted to int and used to load the stored
                    // document entry.
                    var docNum = GetPrimaryDocumentDataDocEntry(@object);
                    ((B1UserObjectDocument)udo).GetByKey(docNum);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var headerFieldsPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);
            var subClassMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(@object.GetType());

            // The same header copy as in AddUdoEntry, so values equal to a field's
            // DoNotSetIfThisValue keep what is stored.
            SetHeaderValues(@object, udo, udoType, headerFieldsPropertyMap);

            foreach (var subMap in subClassMap)
            {
                var subObject = subMap.PropertyInfo.GetValue(@object, null);

                var subPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);

                SetHeaderValues(subObject, udo, udoType, subPropertyMap);
            }

            var subTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(@object.GetType());

            if (subTablePropertyMap.Count > 0)
            {
                foreach (var subTableMap in subTablePropertyMap)
                {
                    // Unlike the add path, lines are matched by LineId, so existing lines are
                    // updated, new ones added and unlisted ones removed.
                    UpdateLineValues(@object, udo, subTableMap, udoType);
                }
            }
            
            try
            {
                // Sends the loaded entry with the changes written into it above.
                udo.Update();
            }
            finally
            {
                // Runs after Update whether it succeeds or throws.
                GC.Collect();
            }
        }

        /// <summary>
        /// Removes the UDO entry represented by the object in DI for the UDO with the specified UDO Uid based on the key property of the object
        /// </summary>
        /// <param name="object">UDO C# object that has the key property (with the B1PrimaryKey attribute) set to the entry to remove</param>
        public static void RemoveUdoEntry(IB1Object @object)
        {
            // Remove needs only the key. The entry is loaded by Code or DocEntry, and no other
            // field of the object is read.
            GetUdoData(@object.GetType(), out var udoUid, out var udoType);

            B1UserObject udo;

            switch (udoType)
            {
                case BoUDOObjType.boud_MasterData:
                    udo = new B1UserObjectMasterData(udoUid);
                    var masterDataCode = GetPrimaryMasterDataCode(@object);
                    ((B1UserObjectMasterData)udo).GetByKey(masterDataCode);
                    break;
                case BoUDOObjType.boud_Document:
                    udo = new B1UserObjectDocument(udoUid);
                    var docNum = GetPrimaryDocumentDataDocEntry(@object);
                    ((B1UserObjectDocument)udo).GetByKey(docNum);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            try
            {
                udo.Remove();
            }
            finally
            {
                GC.Collect();
            }
        }

        private static int GetPrimaryDocumentDataDocEntry(IB1Object @object)
        {
            // Parses the key text, so "42" gives 42. A non-numeric value makes Convert.ToInt32
            // throw FormatException.
            return Convert.ToInt32(GetPrimaryKey(@object, "DocEntry"));
        }

        private static string GetPrimaryMasterDataCode(IB1Object @object)
        {
            return GetPrimaryKey(@object, "Code");
        }

        private static string GetPrimaryKey(IB1Object @object, string propertyUidToFind)
        {
            // Matches the mapped field UID without regard to case, so a UID "docentry" matches
            // "DocEntry". The first match's value is returned as text.
            foreach (var map in ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field).Where(map => map.PropertyIdentifier.Uid.ToUpperInvariant() == propertyUidToFind.ToUpperInvariant()))
            {
                return map.PropertyInfo.GetValue(@object, null).ToString();
            }

            // Reached only when no mapped field has the requested UID.
            throw new Exception($"Could not find a property with UID = {propertyUidToFind} to find the UDO record");
        }

        /// <summary>
        /// Appends one child line per list element. The property must be a generic list, and its
        /// first generic argument gives the line class whose field map is applied to every element.
        /// </summary>
        private static void AddLineValues(IB1Object @object, B1UserObject udo, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, BoUDOObjType udoType)
        {
            var classType = subTableMap.PropertyInfo.PropertyType.GetGenericArguments()[0];

            var linesFielPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(classType, B1PropertyIdentifierType.Field);

            var subClassMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(classType);

            var subTableName = subTableMap.Uid;

            // Child tables are looked up without the leading @, so "@MYLINES" becomes "MYLINES".
            if (subTableName.StartsWith("@"))
            {
                subTableName = subTableName.Substring(1);
            }

            var udoLines = udo.Childs[subTableName].Lines;

            // Lines are appended after any lines already on the entry. A null list property makes
            // the foreach throw.
            foreach (var listObject in (System.Collections.IList) subTableMap.PropertyInfo.GetValue(@object, null))
            {
                var line = udoLines.Add();
                // Key columns are filtered out inside SetUdoLine, so LineId and VisOrder values on
                // the element are not written.
                SetUdoLine(line, linesFielPropertyMap, listObject, udoType);

                // Nested sub-objects of each line are flattened onto that same line, just as
                // sub-objects are for the header.
                foreach (var subMap in subClassMap)
                {
                    var subObject = subMap.PropertyInfo.GetValue(listObject, null);

                    var subPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);

                    SetUdoLine(line, subPropertyMap, subObject, udoType);
                }
            }
        }

        /// <summary>
        /// Reconciles the object's list with the entry's existing child lines by LineId. An element
        /// whose LineId is -1 is added, an element with a known LineId updates that line, and
        /// stored lines not listed are removed.
        /// </summary>
        private static void UpdateLineValues(IB1Object @object, B1UserObject udo, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, BoUDOObjType udoType)
        {
            var classType = subTableMap.PropertyInfo.PropertyType.GetGenericArguments()[0];

            var linesFielPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(classType, B1PropertyIdentifierType.Field);

            var subClassMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(classType);

            var subTableName = subTableMap.Uid;

            if (subTableName.StartsWith("@"))
            {
                subTableName = subTableName.Substring(1);
            }

            var udoLines = udo.Childs[subTableName].Lines;

            var udoLineIdMap = new Dictionary<int, int>();

            for (var i = 0; i < udoLines.Count; i++)
            {
                // Maps each stored line's LineId to its position. Duplicate LineIds among stored
                // lines would make Dictionary.Add throw.
                udoLineIdMap.Add(udoLines[i]["LineId"].ValueAsInteger, i);
            }

            var loopOverThisObject = (System.Collections.IList) subTableMap.PropertyInfo.GetValue(@object, null);

            // The line class must map a field with UID LineId in any case. Otherwise the method
            // throws before any line is changed.
            var lineIdProperty = linesFielPropertyMap.Where(map => map.PropertyIdentifier.Uid.ToUpperInvariant() == "LINEID")
                .Select(map => map.PropertyInfo)
                .FirstOrDefault();

            if (lineIdProperty == null)
            {
                throw new Exception($"Could not find a property with UID = LineId to find the UDO line record");
            }

            foreach (var listObject in loopOverThisObject)
            {
                // The property value is unboxed as int, so it must be a non-null int. The value -1
                // marks an element that has no stored line yet.
                var lineId = (int)lineIdProperty.GetValue(listObject, null);

                if (lineId == -1)
                {
                    var line = udoLines.Add();
                    SetUdoLine(line, linesFielPropertyMap, listObject, udoType);

                    foreach (var subMap in subClassMap)
                    {
                        var subObject = subMap.PropertyInfo.GetValue(listObject, null);

                        var subPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);

                        SetUdoLine(line, subPropertyMap, subObject, udoType);
                    }
                }
                else if (udoLineIdMap.ContainsKey(lineId))
                {
                    // Position of the stored line with this LineId. Fields are written over its
                    // current values.
                    var index = udoLineIdMap[lineId];

                    SetUdoLine(udoLines[index], linesFielPropertyMap, listObject, udoType);

                    foreach (var subMap in subClassMap)
                    {
                        var subObject = subMap.PropertyInfo.GetValue(listObject, null);

                        var subPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);

                        SetUdoLine(udoLines[index], subPropertyMap, subObject, udoType);
                    }

                    // Dropping the matched id leaves in the map only stored lines absent from the
                    // list. If a LineId appears twice in the list, the second occurrence is no
                    // longer found and goes to the else branch.
                    udoLineIdMap.Remove(lineId);
                }
                else
                {
                    // A LineId that is neither -1 nor stored is appended as a new line. Only the
                    // line's own field map is applied here, without its sub-objects.
                    SetUdoLine(udoLines.Add(), linesFielPropertyMap, listObject, udoType);
                }
            }

            // Removes from the highest index down so earlier positions do not shift. For example,
            // stored LineIds 1, 2 and 3 sit at indices 0, 1 and 2. If the list holds LineIds 2 and
            // -1, indices 2 and then 0 are removed.
            foreach (var lineIndex in udoLineIdMap.Values.OrderByDescending(x => x))
            {
                udoLines.Remove(lineIndex);
            }
        }

        /// <summary>
        /// Writes one object's mapped fields into a child line, converting each value by its
        /// declared value type. Values equal to the field's DoNotSetIfThisValue are skipped.
        /// </summary>
        private static void SetUdoLine(B1UserObjectLine objectLine, IEnumerable<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap, object listObject, BoUDOObjType udoType)
        {
            foreach (var map in linesFieldPropertyMap.Where(map =>
                {
                    var upperUid = map.PropertyIdentifier.Uid.ToUpperInvariant();

                    // Document UDOs skip DocEntry, LineId and VisOrder. The next filter makes
                    // master data skip Code, LineId and VisOrder, and any other UDO type passes
                    // both filters.
                    return udoType != BoUDOObjType.boud_Document || (upperUid != "DOCENTRY" && upperUid != "LINEID" && upperUid != "VISORDER");
                })
                .Where(map =>
                {
                    var upperUid = map.PropertyIdentifier.Uid.ToUpperInvariant();

                    return udoType != BoUDOObjType.boud_MasterData || (upperUid != "CODE" && upperUid != "LINEID" && upperUid != "VISORDER");
                }))
            {
                
                var fieldIdentifer = map.PropertyIdentifier;
                var fieldUid = fieldIdentifer.Uid;

                switch (map.ValueType)
                {
                    case B1ValueType.String:
                        // A null string becomes empty before the comparison, so a
                        // DoNotSetIfThisValue of "" also suppresses null.
                        var stringValue = (string)map.PropertyInfo.GetValue(listObject, null) ?? string.Empty;

                        if (fieldIdentifer.DoNotSetIfThisValue == null || stringValue != (string)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            objectLine[fieldUid].ValueAsString = stringValue;
                        }
                        break;
                    case B1ValueType.Integer:
                        // Unboxing requires the property to hold exactly an int. A null value
                        // throws.
                        var integerValue = (int)map.PropertyInfo.GetValue(listObject, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || integerValue != (int)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            objectLine[fieldUid].ValueAsInteger = integerValue;
                        }
                        break;
                    case B1ValueType.Enum:
                        // The enum is unboxed as int and written as its number in text, so a value
                        // of 2 is written as "2". The skip check compares the same text forms.
                        var enumValue = ((int)map.PropertyInfo.GetValue(listObject, null)).ToString();

                        if (fieldIdentifer.DoNotSetIfThisValue != null && enumValue == ((int)fieldIdentifer.DoNotSetIfThisValue).ToString())
                        {
                            break;
                        }

                        objectLine[fieldUid].ValueAsString = enumValue;

                        break;
                    case B1ValueType.Double:
                        var doubleValue = (double)map.PropertyInfo.GetValue(listObject, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || doubleValue != (double)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            objectLine[fieldUid].ValueAsDouble = doubleValue;
                        }
                        break;
                    case B1ValueType.Decimal:
                        var decimalValue = (decimal)map.PropertyInfo.GetValue(listObject, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || decimalValue != (decimal)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            objectLine[fieldUid].ValueAsDecimal = decimalValue;
                        }
                        break;
                    case B1ValueType.DateTime:
                        var dateTimeValue = (DateTime)map.PropertyInfo.GetValue(listObject, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || dateTimeValue != (DateTime)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            objectLine[fieldUid].ValueAsDateTime = dateTimeValue;
                        }
                        break;
                    case B1ValueType.B1Time:
                        // Any field mapped as B1Time makes the whole write fail with this
                        // exception.
                        throw new Exception("Could not add B1Time to UDO as the underlying structure does not support the value type");
                    case B1ValueType.Boolean:
                        var booleanValue = (bool)map.PropertyInfo.GetValue(listObject, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || booleanValue != (bool)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            // Booleans are stored as "Y" or "N" text.
                            objectLine[fieldUid].ValueAsString = booleanValue ? "Y" : "N";
                        }
                        break;
                    case B1ValueType.Object:
                        var objectValue = map.PropertyInfo.GetValue(listObject, null);

                        // Both operands are typed object, so != compares references. The value is
                        // then written through ToString, which requires it to be non-null.
                        if (fieldIdentifer.DoNotSetIfThisValue == null || objectValue != fieldIdentifer.DoNotSetIfThisValue)
                        {
                            objectLine[fieldUid].ValueAsString = objectValue.ToString();
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Resolves the UDO code from the class attribute and the UDO's type from the list returned
        /// by UserDefinedObjects.GetAllUdos. The list is keyed by upper-cased code, so the lookup
        /// uses the upper-cased code.
        /// </summary>
        private static void GetUdoData(Type type, out string uid, out BoUDOObjType udoType)
        {
            var information = ObjectGeneratorHelper.GetInformationFromClassAttribute(type, B1ClassIdentifierType.Udo);

            uid = information.Uid;

            var udos = UserDefinedObjects.GetAllUdos();

            if (!udos.ContainsKey(uid.ToUpperInvariant()))
            {
                // Thrown when the attribute names a code that is not among the registered UDOs.
                throw new Exception($"Could not find UDO with UID: {uid} so can't determine the type");
            }

            udoType = udos[uid.ToUpperInvariant()].Type;
        }

        /// <summary>
        /// Writes mapped fields into the entry header through the indexer, using the same per-type
        /// conversions and DoNotSetIfThisValue skips as SetUdoLine. For documents, only DocEntry
        /// and DocNum are excluded, so master data Code is written.
        /// </summary>
        private static void SetHeaderValues(object @object, B1UserObject udo, BoUDOObjType udoType, List<ObjectGeneratorHelper.PropertyMap> propertyMap)
        {
            foreach (var map in propertyMap.Where(map => udoType != BoUDOObjType.boud_Document || (map.PropertyIdentifier.Uid.ToUpperInvariant() != "DOCENTRY" && map.PropertyIdentifier.Uid.ToUpperInvariant() != "DOCNUM")))
                
            {
                var fieldIdentifer = map.PropertyIdentifier;
                
                var fieldUid = fieldIdentifer.Uid;

                switch (map.ValueType)
                {
                    case B1ValueType.String:
                        // A null string becomes empty before both the comparison and the write.
                        var stringValue = (string)map.PropertyInfo.GetValue(@object, null) ?? string.Empty;

                        if (fieldIdentifer.DoNotSetIfThisValue == null || stringValue != (string)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            udo[fieldUid].ValueAsString = stringValue;
                        }
                        break;
                    case B1ValueType.Integer:
                        var integerValue = (int)map.PropertyInfo.GetValue(@object, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || integerValue != (int)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            udo[fieldUid].ValueAsInteger = integerValue;
                        }
                        break;
                    case B1ValueType.Enum:

                        // Written as the enum's numeric value in text. The value matches the skip
                        // value when both give the same number text.
                        var enumValue = ((int)map.PropertyInfo.GetValue(@object, null)).ToString();

                        if (fieldIdentifer.DoNotSetIfThisValue != null && enumValue == ((int)fieldIdentifer.DoNotSetIfThisValue).ToString())
                        {
                            break;
                        }

                        udo[fieldUid].ValueAsString = enumValue;

                        break;
                    case B1ValueType.Double:
                        var doubleValue = (double)map.PropertyInfo.GetValue(@object, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || doubleValue != (double)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            udo[fieldUid].ValueAsDouble = doubleValue;
                        }
                        break;
                    case B1ValueType.Decimal:
                        var decimalValue = (decimal)map.PropertyInfo.GetValue(@object, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || decimalValue != (decimal)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            udo[fieldUid].ValueAsDecimal = decimalValue;
                        }
                        break;
                    case B1ValueType.DateTime:
                        var dateTimeValue = (DateTime)map.PropertyInfo.GetValue(@object, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || dateTimeValue != (DateTime)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            udo[fieldUid].ValueAsDateTime = dateTimeValue;
                        }
                        break;
                    case B1ValueType.B1Time:
                        // Aborts the whole add or update at the first B1Time-mapped header field.
                        throw new Exception("Could not add B1Time to UDO as the underlying structure does not support the value type");
                    case B1ValueType.Boolean:
                        var booleanValue = (bool)map.PropertyInfo.GetValue(@object, null);

                        if (fieldIdentifer.DoNotSetIfThisValue == null || booleanValue != (bool)fieldIdentifer.DoNotSetIfThisValue)
                        {
                            // Booleans are stored as "Y" or "N" text, as on lines.
                            udo[fieldUid].ValueAsString = booleanValue ? "Y" : "N";
                        }
                        break;
                    case B1ValueType.Object:
                        var objectValue = map.PropertyInfo.GetValue(@object, null);

                        // Reference comparison, because both operands are typed object. A null
                        // value that is not skipped throws at ToString.
                        if (fieldIdentifer.DoNotSetIfThisValue == null || objectValue != fieldIdentifer.DoNotSetIfThisValue)
                        {
                            udo[fieldUid].ValueAsString = objectValue.ToString();
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }


}
