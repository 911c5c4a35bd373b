-- Stand-in for the client's company database (HANA), loaded into MariaDB by stubs/company-db.sh:
-- the client's tables and columns that the add-on reads, HANA functions MariaDB lacks, the DUMMY
-- table, the SBOCOMMON database, and a little seed data. Types are kept plain. Sessions run with
-- sql_mode ANSI_QUOTES,PIPES_AS_CONCAT; the server with lower-case table names.

SET SESSION sql_mode = 'ANSI_QUOTES,PIPES_AS_CONCAT';

-- ===== HANA functions (fixed forms; other forms are rewritten by the DI stand-in) =====
DELIMITER //
CREATE FUNCTION TO_VARCHAR(x TEXT) RETURNS NVARCHAR(5000) DETERMINISTIC NO SQL RETURN x //
CREATE FUNCTION TO_NVARCHAR(x TEXT) RETURNS NVARCHAR(5000) DETERMINISTIC NO SQL RETURN x //
CREATE FUNCTION TO_ALPHANUM(x TEXT) RETURNS NVARCHAR(5000) DETERMINISTIC NO SQL RETURN x //
CREATE FUNCTION TO_INTEGER(x TEXT) RETURNS BIGINT DETERMINISTIC NO SQL RETURN CAST(CAST(x AS DECIMAL(38,10)) AS SIGNED) //
CREATE FUNCTION TO_INT(x TEXT) RETURNS BIGINT DETERMINISTIC NO SQL RETURN CAST(CAST(x AS DECIMAL(38,10)) AS SIGNED) //
CREATE FUNCTION TO_BIGINT(x TEXT) RETURNS BIGINT DETERMINISTIC NO SQL RETURN CAST(CAST(x AS DECIMAL(38,10)) AS SIGNED) //
CREATE FUNCTION TO_DECIMAL(x TEXT) RETURNS DECIMAL(38,10) DETERMINISTIC NO SQL RETURN CAST(x AS DECIMAL(38,10)) //
CREATE FUNCTION TO_DOUBLE(x TEXT) RETURNS DOUBLE DETERMINISTIC NO SQL RETURN CAST(x AS DOUBLE) //
CREATE FUNCTION TO_DATE(x TEXT) RETURNS DATE DETERMINISTIC NO SQL RETURN CAST(x AS DATE) //
CREATE FUNCTION TO_TIMESTAMP(x TEXT) RETURNS DATETIME DETERMINISTIC NO SQL RETURN CAST(x AS DATETIME) //
CREATE FUNCTION ADD_DAYS(d DATETIME, n INT) RETURNS DATETIME DETERMINISTIC NO SQL RETURN DATE_ADD(d, INTERVAL n DAY) //
CREATE FUNCTION ADD_YEARS(d DATETIME, n INT) RETURNS DATETIME DETERMINISTIC NO SQL RETURN DATE_ADD(d, INTERVAL n YEAR) //
CREATE FUNCTION ADD_SECONDS(d DATETIME, n BIGINT) RETURNS DATETIME DETERMINISTIC NO SQL RETURN DATE_ADD(d, INTERVAL n SECOND) //
CREATE FUNCTION DAYS_BETWEEN(a DATETIME, b DATETIME) RETURNS INT DETERMINISTIC NO SQL RETURN DATEDIFF(b, a) //
CREATE FUNCTION SECONDS_BETWEEN(a DATETIME, b DATETIME) RETURNS BIGINT DETERMINISTIC NO SQL RETURN TIMESTAMPDIFF(SECOND, a, b) //

-- Adds the 64 property flags QryGroup1..QryGroup64 to a master data table.
CREATE PROCEDURE ADD_QRY_GROUPS(t VARCHAR(10))
BEGIN
  DECLARE i INT DEFAULT 1;
  WHILE i <= 64 DO
    SET @s = CONCAT('ALTER TABLE "', t, '" ADD COLUMN "QryGroup', i, '" CHAR(1) DEFAULT ''N''');
    PREPARE st FROM @s; EXECUTE st; DEALLOCATE PREPARE st;
    SET i = i + 1;
  END WHILE;
END //

-- Creates a marketing document header table and its lines table with the common columns.
CREATE PROCEDURE ADD_DOCUMENT(h VARCHAR(10), l VARCHAR(10), objType VARCHAR(20))
BEGIN
  SET @s = CONCAT('CREATE TABLE "', h, '" ("DocEntry" INT NOT NULL PRIMARY KEY, "DocNum" INT, "DocType" CHAR(1) DEFAULT ''I'', "CANCELED" CHAR(1) DEFAULT ''N'', ',
    '"DocStatus" CHAR(1) DEFAULT ''O'', "ObjType" NVARCHAR(20) DEFAULT ''', objType, ''', "DocDate" DATETIME, "DocDueDate" DATETIME, "TaxDate" DATETIME, ',
    '"CardCode" NVARCHAR(50), "CardName" NVARCHAR(100), "NumAtCard" NVARCHAR(100), "CntctCode" INT, "SlpCode" INT DEFAULT -1, "OwnerCode" INT, ',
    '"DocCur" NVARCHAR(3), "DocRate" DECIMAL(19,6) DEFAULT 1, "DocTotal" DECIMAL(19,6) DEFAULT 0, "VatSum" DECIMAL(19,6) DEFAULT 0, "PaidToDate" DECIMAL(19,6) DEFAULT 0, ',
    '"Comments" NVARCHAR(254), "JrnlMemo" NVARCHAR(50), "Project" NVARCHAR(20), "Series" INT, "GroupNum" INT, "TransId" INT, "Address" NVARCHAR(254), ',
    '"PeyMethod" NVARCHAR(15), "CancelDate" DATETIME, "ReqDate" DATETIME, "Indicator" NVARCHAR(2), "LicTradNum" NVARCHAR(32), "SummryType" CHAR(1) DEFAULT ''N'', ',
    '"Pick" CHAR(1) DEFAULT ''N'', "Confirmed" CHAR(1) DEFAULT ''Y'', "PartSupply" CHAR(1) DEFAULT ''Y'', "PickRmrk" NVARCHAR(254), "BPChCode" NVARCHAR(15), ',
    '"BPChCntc" INT, "TrnspCode" INT, "TrackNo" NVARCHAR(100), "DiscPrcnt" DECIMAL(19,6) DEFAULT 0, ',
    '"UserSign" INT, "CreateDate" DATETIME, "UpdateDate" DATETIME)');
  PREPARE st FROM @s; EXECUTE st; DEALLOCATE PREPARE st;
  SET @s = CONCAT('CREATE TABLE "', l, '" ("DocEntry" INT NOT NULL, "LineNum" INT NOT NULL, "VisOrder" INT, "ItemCode" NVARCHAR(50), "Dscription" NVARCHAR(100), ',
    '"Quantity" DECIMAL(19,6) DEFAULT 0, "Price" DECIMAL(19,6) DEFAULT 0, "Currency" NVARCHAR(3), "LineTotal" DECIMAL(19,6) DEFAULT 0, "DiscPrcnt" DECIMAL(19,6) DEFAULT 0, ',
    '"WhsCode" NVARCHAR(8), "AcctCode" NVARCHAR(15), "VatGroup" NVARCHAR(8), "OcrCode" NVARCHAR(8), "Project" NVARCHAR(20), "LineStatus" CHAR(1) DEFAULT ''O'', ',
    '"BaseType" INT DEFAULT -1, "BaseEntry" INT, "BaseLine" INT, "TargetType" INT DEFAULT -1, "TrgetEntry" INT, "FreeTxt" NVARCHAR(100), ',
    '"OpenQty" DECIMAL(19,6), "GrossBase" INT DEFAULT 0, ',
    'PRIMARY KEY ("DocEntry", "LineNum"))');
  PREPARE st FROM @s; EXECUTE st; DEALLOCATE PREPARE st;
END //
DELIMITER ;

CREATE TABLE "DUMMY" ("DUMMY" NVARCHAR(1));
INSERT INTO "DUMMY" VALUES ('X');

-- ===== Company, users, installation =====
CREATE TABLE "OADM" ("CompnyName" NVARCHAR(100), "CompnyAddr" NVARCHAR(254), "Country" NVARCHAR(3), "LawsSet" NVARCHAR(3), "MainCurncy" NVARCHAR(3),
  "SysCurrncy" NVARCHAR(3), "Phone1" NVARCHAR(20), "E_Mail" NVARCHAR(100), "TaxIdNum" NVARCHAR(32), "ActSep" NVARCHAR(1), "UseMltDims" CHAR(1) DEFAULT 'N',
  "DfltWhs" NVARCHAR(8));
CREATE TABLE "CINF" ("Version" INT, "LawsSet" NVARCHAR(3), "CompnyName" NVARCHAR(100));
CREATE TABLE "OUSR" ("USERID" INT NOT NULL PRIMARY KEY, "INTERNAL_K" INT NOT NULL UNIQUE, "USER_CODE" NVARCHAR(25) NOT NULL UNIQUE, "U_NAME" NVARCHAR(155),
  "SUPERUSER" CHAR(1) DEFAULT 'N', "DspCockpit" CHAR(1) DEFAULT 'N', "GROUPS" INT DEFAULT 0, "E_Mail" NVARCHAR(100), "Locked" CHAR(1) DEFAULT 'N', "Department" INT, "Branch" INT, "Language" INT);
CREATE TABLE "OUPT" ("AbsId" NVARCHAR(64) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Options" INT, "ParentID" NVARCHAR(64));
CREATE TABLE "UPT1" ("PermId" NVARCHAR(64) NOT NULL, "FormId" NVARCHAR(20) NOT NULL);
CREATE TABLE "USR3" ("UserLink" INT NOT NULL, "PermId" NVARCHAR(64) NOT NULL, "Permission" CHAR(1), PRIMARY KEY ("UserLink", "PermId"));
CREATE TABLE "OUDP" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(20), "Remarks" NVARCHAR(100));
CREATE TABLE "OUBR" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(20), "Remarks" NVARCHAR(100));
CREATE TABLE "OARI" ("AddOnID" INT NOT NULL PRIMARY KEY, "AddOnName" NVARCHAR(100));

-- ===== Metadata of user tables, fields, keys and objects =====
CREATE TABLE "OUTB" ("TableName" NVARCHAR(51) NOT NULL PRIMARY KEY, "Descr" NVARCHAR(100), "TblNum" INT, "ObjectType" INT DEFAULT 0,
  "UsedInObj" CHAR(1) DEFAULT 'N', "LogTable" NVARCHAR(51));
CREATE TABLE "CUFD" ("TableID" NVARCHAR(51) NOT NULL, "FieldID" INT NOT NULL, "AliasID" NVARCHAR(50) NOT NULL, "Descr" NVARCHAR(100), "TypeID" NVARCHAR(1),
  "EditType" NVARCHAR(1) DEFAULT '', "SizeID" INT, "EditSize" INT, "Dflt" NVARCHAR(254), "NotNull" CHAR(1) DEFAULT 'N', "RTable" NVARCHAR(51),
  "RelUDO" NVARCHAR(51), PRIMARY KEY ("TableID", "FieldID"));
CREATE TABLE "UFD1" ("TableID" NVARCHAR(51) NOT NULL, "FieldID" INT NOT NULL, "IndexID" INT NOT NULL, "FldValue" NVARCHAR(254), "Descr" NVARCHAR(254),
  PRIMARY KEY ("TableID", "FieldID", "IndexID"));
CREATE TABLE "OUKD" ("TableName" NVARCHAR(51) NOT NULL, "TableID" NVARCHAR(51), "KeyId" INT NOT NULL, "KeyName" NVARCHAR(50), "UniqueKey" CHAR(1) DEFAULT 'N',
  PRIMARY KEY ("TableName", "KeyId"));
CREATE TABLE "UKD1" ("TableName" NVARCHAR(51) NOT NULL, "KeyId" INT NOT NULL, "UKeyId" INT NOT NULL, "ColAlias" NVARCHAR(50), PRIMARY KEY ("TableName", "KeyId", "UKeyId"));
CREATE TABLE "OUDO" ("Code" NVARCHAR(51) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "TableName" NVARCHAR(51), "LogTable" NVARCHAR(51), "TYPE" INT,
  "MngSeries" CHAR(1) DEFAULT 'N', "CanDelete" CHAR(1) DEFAULT 'N', "CanClose" CHAR(1) DEFAULT 'N', "CanCancel" CHAR(1) DEFAULT 'N', "ExtName" NVARCHAR(100),
  "CanFind" CHAR(1) DEFAULT 'N', "CanYrTrnsf" CHAR(1) DEFAULT 'N', "CanDefForm" CHAR(1) DEFAULT 'N', "CanLog" CHAR(1) DEFAULT 'N', "OvrWrtDll" CHAR(1) DEFAULT 'N',
  "UIDFormat" CHAR(1) DEFAULT 'N', "CanArchive" CHAR(1) DEFAULT 'N');
CREATE TABLE "UDO1" ("Code" NVARCHAR(51) NOT NULL, "SonNum" INT NOT NULL, "TableName" NVARCHAR(51), "LogName" NVARCHAR(51), "ObjectName" NVARCHAR(51),
  PRIMARY KEY ("Code", "SonNum"));
CREATE TABLE "UDO2" ("Code" NVARCHAR(51) NOT NULL, "ColumnNum" INT NOT NULL, "ColAlias" NVARCHAR(50), "ColumnDesc" NVARCHAR(100), PRIMARY KEY ("Code", "ColumnNum"));

-- ===== Master data =====
CREATE TABLE "OCRN" ("CurrCode" NVARCHAR(3) NOT NULL PRIMARY KEY, "CurrName" NVARCHAR(20), "DocCurrCod" NVARCHAR(3), "ISOCurrCod" NVARCHAR(3), "Locked" CHAR(1) DEFAULT 'N');
CREATE TABLE "ORTT" ("RateDate" DATETIME NOT NULL, "Currency" NVARCHAR(3) NOT NULL, "Rate" DECIMAL(19,6), "DataSource" CHAR(1) DEFAULT 'I', "UserSign" INT,
  PRIMARY KEY ("RateDate", "Currency"));
CREATE TABLE "OCRG" ("GroupCode" INT NOT NULL PRIMARY KEY, "GroupName" NVARCHAR(20), "GroupType" CHAR(1), "Locked" CHAR(1) DEFAULT 'N');
CREATE TABLE "OCRD" ("CardCode" NVARCHAR(15) NOT NULL PRIMARY KEY, "CardName" NVARCHAR(100), "CardFName" NVARCHAR(100), "CardType" CHAR(1) DEFAULT 'C',
  "GroupCode" INT, "Address" NVARCHAR(100), "ZipCode" NVARCHAR(20), "City" NVARCHAR(100), "Country" NVARCHAR(3), "Phone1" NVARCHAR(20), "Phone2" NVARCHAR(20),
  "Cellular" NVARCHAR(50), "Fax" NVARCHAR(20), "E_Mail" NVARCHAR(100), "IntrntSite" NVARCHAR(100), "CntctPrsn" NVARCHAR(90), "Currency" NVARCHAR(3),
  "LicTradNum" NVARCHAR(32), "VatGroup" NVARCHAR(8), "VatStatus" CHAR(1) DEFAULT 'Y', "GroupNum" INT DEFAULT -1, "ListNum" INT DEFAULT 1, "SlpCode" INT DEFAULT -1,
  "Territory" INT, "Balance" DECIMAL(19,6) DEFAULT 0, "CreditLine" DECIMAL(19,6) DEFAULT 0, "DscntObjct" INT, "DscntRel" CHAR(1), "BillToDef" NVARCHAR(50),
  "ShipToDef" NVARCHAR(50), "DebPayAcct" NVARCHAR(15), "Notes" NVARCHAR(100), "Free_Text" LONGTEXT, "frozenFor" CHAR(1) DEFAULT 'N', "frozenFrom" DATETIME,
  "frozenTo" DATETIME, "validFor" CHAR(1) DEFAULT 'N', "validFrom" DATETIME, "validTo" DATETIME, "UserSign" INT, "CreateDate" DATETIME, "UpdateDate" DATETIME);
CALL ADD_QRY_GROUPS('OCRD');
CREATE TABLE "CRD1" ("CardCode" NVARCHAR(15) NOT NULL, "Address" NVARCHAR(50) NOT NULL, "AdresType" CHAR(1) NOT NULL, "Street" NVARCHAR(100), "Block" NVARCHAR(100),
  "ZipCode" NVARCHAR(20), "City" NVARCHAR(100), "County" NVARCHAR(100), "Country" NVARCHAR(3), "State" NVARCHAR(3), "Building" LONGTEXT, "LineNum" INT,
  PRIMARY KEY ("CardCode", "Address", "AdresType"));
CREATE TABLE "OCPR" ("CntctCode" INT NOT NULL PRIMARY KEY, "CardCode" NVARCHAR(15), "Name" NVARCHAR(50), "FirstName" NVARCHAR(50), "MiddleName" NVARCHAR(50),
  "LastName" NVARCHAR(50), "Position" NVARCHAR(90), "Tel1" NVARCHAR(20), "Cellolar" NVARCHAR(50), "E_MailL" NVARCHAR(100), "Active" CHAR(1) DEFAULT 'Y',
  "UserSign" INT, "CreateDate" DATETIME, "UpdateDate" DATETIME);
CREATE TABLE "OCQG" ("GroupCode" INT NOT NULL PRIMARY KEY, "GroupName" NVARCHAR(20));
CREATE TABLE "OITB" ("ItmsGrpCod" INT NOT NULL PRIMARY KEY, "ItmsGrpNam" NVARCHAR(20), "Locked" CHAR(1) DEFAULT 'N');
CREATE TABLE "OITG" ("ItmsTypCod" INT NOT NULL PRIMARY KEY, "ItmsGrpNam" NVARCHAR(20));
CREATE TABLE "OMRC" ("FirmCode" INT NOT NULL PRIMARY KEY, "FirmName" NVARCHAR(30));
CREATE TABLE "OITM" ("ItemCode" NVARCHAR(50) NOT NULL PRIMARY KEY, "ItemName" NVARCHAR(100), "FrgnName" NVARCHAR(100), "ItmsGrpCod" INT DEFAULT 100,
  "ItemType" CHAR(1) DEFAULT 'I', "InvntItem" CHAR(1) DEFAULT 'Y', "SellItem" CHAR(1) DEFAULT 'Y', "PrchseItem" CHAR(1) DEFAULT 'Y', "FirmCode" INT DEFAULT -1,
  "CodeBars" NVARCHAR(254), "BuyUnitMsr" NVARCHAR(100), "SalUnitMsr" NVARCHAR(100), "InvntryUom" NVARCHAR(100), "OnHand" DECIMAL(19,6) DEFAULT 0,
  "IsCommited" DECIMAL(19,6) DEFAULT 0, "OnOrder" DECIMAL(19,6) DEFAULT 0, "AvgPrice" DECIMAL(19,6) DEFAULT 0, "LastPurPrc" DECIMAL(19,6) DEFAULT 0,
  "LastPurCur" NVARCHAR(3), "LstEvlPric" DECIMAL(19,6) DEFAULT 0, "CardCode" NVARCHAR(15), "DfltWH" NVARCHAR(8), "VatGourpSa" NVARCHAR(8), "VatGroupPu" NVARCHAR(8),
  "EvalSystem" CHAR(1) DEFAULT 'A', "GLMethod" CHAR(1) DEFAULT 'W', "PlaningSys" CHAR(1) DEFAULT 'N', "PrcrmntMtd" CHAR(1) DEFAULT 'B', "ManBtchNum" CHAR(1) DEFAULT 'N',
  "ManSerNum" CHAR(1) DEFAULT 'N', "UserText" LONGTEXT, "frozenFor" CHAR(1) DEFAULT 'N', "frozenFrom" DATETIME, "frozenTo" DATETIME, "validFor" CHAR(1) DEFAULT 'N',
  "validFrom" DATETIME, "validTo" DATETIME, "UserSign" INT, "CreateDate" DATETIME, "UpdateDate" DATETIME);
CALL ADD_QRY_GROUPS('OITM');
-- Bills of materials: the item they make and their type (P production, A assembly, S sales, T template).
CREATE TABLE "OITT" ("Code" NVARCHAR(50) NOT NULL PRIMARY KEY, "TreeType" CHAR(1) DEFAULT 'P');
-- Item master data the item manager sets (general, inventory, planning, purchase, sales, Intrastat).
ALTER TABLE "OITM" ADD COLUMN "AssetItem" CHAR(1) DEFAULT 'N', ADD COLUMN "Phantom" CHAR(1) DEFAULT 'N', ADD COLUMN "IssueMthd" CHAR(1) DEFAULT 'B',
  ADD COLUMN "ShipType" INT, ADD COLUMN "ByWh" CHAR(1) DEFAULT 'N', ADD COLUMN "ReorderQty" DECIMAL(19,6) DEFAULT 0, ADD COLUMN "MaxLevel" DECIMAL(19,6) DEFAULT 0,
  ADD COLUMN "MinLevel" DECIMAL(19,6) DEFAULT 0, ADD COLUMN "OrdrMulti" DECIMAL(19,6) DEFAULT 0, ADD COLUMN "MinOrdrQty" DECIMAL(19,6) DEFAULT 0,
  ADD COLUMN "LeadTime" INT, ADD COLUMN "OrdrIntrvl" NVARCHAR(20), ADD COLUMN "CstGrpCode" INT DEFAULT -1, ADD COLUMN "PurPackMsr" NVARCHAR(100),
  ADD COLUMN "PurFactor1" DECIMAL(19,6) DEFAULT 1, ADD COLUMN "PurFactor2" DECIMAL(19,6) DEFAULT 1, ADD COLUMN "PurFactor3" DECIMAL(19,6) DEFAULT 1,
  ADD COLUMN "PurFactor4" DECIMAL(19,6) DEFAULT 1, ADD COLUMN "SalPackMsr" NVARCHAR(100), ADD COLUMN "SalFactor1" DECIMAL(19,6) DEFAULT 1,
  ADD COLUMN "SalFactor2" DECIMAL(19,6) DEFAULT 1, ADD COLUMN "SalFactor3" DECIMAL(19,6) DEFAULT 1, ADD COLUMN "SalFactor4" DECIMAL(19,6) DEFAULT 1,
  ADD COLUMN "IntrRelvnt" CHAR(1) DEFAULT 'N', ADD COLUMN "ISCommCode" INT, ADD COLUMN "SuppUnit" INT, ADD COLUMN "SuppFactor" DECIMAL(19,6) DEFAULT 1,
  ADD COLUMN "UseWeight" CHAR(1) DEFAULT 'N', ADD COLUMN "ImpRegCtr" NVARCHAR(3), ADD COLUMN "ImpRegSt" INT, ADD COLUMN "ImpNatTrn" INT, ADD COLUMN "ImpStatPr" INT,
  ADD COLUMN "ExpRegCtr" NVARCHAR(3), ADD COLUMN "ExpRegSt" INT, ADD COLUMN "ExpNatTrn" INT, ADD COLUMN "ExpStatPr" INT, ADD COLUMN "CountryOrg" NVARCHAR(3);
CREATE TABLE "ITM1" ("ItemCode" NVARCHAR(50) NOT NULL, "PriceList" INT NOT NULL, "Price" DECIMAL(19,6) DEFAULT 0, "Currency" NVARCHAR(3), PRIMARY KEY ("ItemCode", "PriceList"));
CREATE TABLE "OITW" ("ItemCode" NVARCHAR(50) NOT NULL, "WhsCode" NVARCHAR(8) NOT NULL, "OnHand" DECIMAL(19,6) DEFAULT 0, "IsCommited" DECIMAL(19,6) DEFAULT 0,
  "OnOrder" DECIMAL(19,6) DEFAULT 0, PRIMARY KEY ("ItemCode", "WhsCode"));
CREATE TABLE "OWHS" ("WhsCode" NVARCHAR(8) NOT NULL PRIMARY KEY, "WhsName" NVARCHAR(100), "Inactive" CHAR(1) DEFAULT 'N');
CREATE TABLE "OPLN" ("ListNum" INT NOT NULL PRIMARY KEY, "ListName" NVARCHAR(32), "BASE_NUM" INT, "Factor" DECIMAL(19,6) DEFAULT 1);
CREATE TABLE "OCTG" ("GroupNum" INT NOT NULL PRIMARY KEY, "PymntGroup" NVARCHAR(100), "ExtraDays" INT DEFAULT 0, "DiscCode" NVARCHAR(20));
CREATE TABLE "OCDC" ("Code" NVARCHAR(20) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Freight" CHAR(1) DEFAULT 'N', "ByDate" CHAR(1) DEFAULT 'N', "BaseDate" CHAR(1));
CREATE TABLE "CDC1" ("CdcCode" NVARCHAR(20) NOT NULL, "LineId" INT NOT NULL, "NumOfDays" INT, "Discount" DECIMAL(19,6), "Day" INT, "Month" INT, PRIMARY KEY ("CdcCode", "LineId"));
CREATE TABLE "OSLP" ("SlpCode" INT NOT NULL PRIMARY KEY, "SlpName" NVARCHAR(155), "Memo" NVARCHAR(50), "Commission" DECIMAL(19,6) DEFAULT 0, "Active" CHAR(1) DEFAULT 'Y');
CREATE TABLE "OHEM" ("empID" INT NOT NULL PRIMARY KEY, "firstName" NVARCHAR(50), "middleName" NVARCHAR(50), "lastName" NVARCHAR(50), "jobTitle" NVARCHAR(20),
  "dept" INT, "branch" INT, "position" INT, "email" NVARCHAR(100), "officeTel" NVARCHAR(20), "mobile" NVARCHAR(50), "userId" INT, "salesPrson" INT,
  "Active" CHAR(1) DEFAULT 'Y', "startDate" DATETIME, "termDate" DATETIME, "sex" CHAR(1), "UserSign" INT, "CreateDate" DATETIME, "UpdateDate" DATETIME);
CREATE TABLE "OHTY" ("typeID" INT NOT NULL PRIMARY KEY, "name" NVARCHAR(20), "descriptio" NVARCHAR(50));
CREATE TABLE "OHTM" ("teamID" INT NOT NULL PRIMARY KEY, "name" NVARCHAR(20), "descriptio" NVARCHAR(50));
-- Employee data the employee manager sets; employee roles (HEM6) and team members (HTM1).
ALTER TABLE "OHEM" ADD COLUMN "manager" INT, ADD COLUMN "status" INT, ADD COLUMN "termReason" INT, ADD COLUMN "martStatus" CHAR(1) DEFAULT 'S',
  ADD COLUMN "brthCountr" NVARCHAR(3), ADD COLUMN "citizenshp" NVARCHAR(3), ADD COLUMN "salary" DECIMAL(19,6) DEFAULT 0, ADD COLUMN "salaryCurr" NVARCHAR(3),
  ADD COLUMN "salaryUnit" CHAR(1) DEFAULT 'M', ADD COLUMN "empCost" DECIMAL(19,6) DEFAULT 0, ADD COLUMN "empCostCur" NVARCHAR(3), ADD COLUMN "empCostUnt" CHAR(1) DEFAULT 'M';
-- Column layouts of forms per user (form preferences service).
CREATE TABLE "CPRF" ("FormID" NVARCHAR(20) NOT NULL, "ItemID" NVARCHAR(20) NOT NULL, "ColID" NVARCHAR(20) NOT NULL, "UserSign" INT NOT NULL,
  "VisInForm" CHAR(1) DEFAULT 'Y', "Width" INT DEFAULT 0, PRIMARY KEY ("FormID", "ItemID", "ColID", "UserSign"));
CREATE TABLE "HEM6" ("empID" INT NOT NULL, "line" INT NOT NULL, "roleID" INT NOT NULL, PRIMARY KEY ("empID", "line"));
CREATE TABLE "HTM1" ("teamID" INT NOT NULL, "line" INT NOT NULL, "empID" INT NOT NULL, "role" CHAR(1) DEFAULT 'M', PRIMARY KEY ("teamID", "line"));
CREATE TABLE "OHPS" ("posID" INT NOT NULL PRIMARY KEY, "name" NVARCHAR(20), "descriptio" NVARCHAR(50));
CREATE TABLE "OHST" ("statusID" INT NOT NULL PRIMARY KEY, "name" NVARCHAR(20), "descriptio" NVARCHAR(50));
CREATE TABLE "OHED" ("edType" INT NOT NULL PRIMARY KEY, "name" NVARCHAR(20));
CREATE TABLE "OHTR" ("reasonID" INT NOT NULL PRIMARY KEY, "name" NVARCHAR(20));
CREATE TABLE "OPRJ" ("PrjCode" NVARCHAR(20) NOT NULL PRIMARY KEY, "PrjName" NVARCHAR(100), "Locked" CHAR(1) DEFAULT 'N', "Active" CHAR(1) DEFAULT 'Y');
CREATE TABLE "OPRC" ("PrcCode" NVARCHAR(8) NOT NULL PRIMARY KEY, "PrcName" NVARCHAR(30), "DimCode" INT DEFAULT 1, "Active" CHAR(1) DEFAULT 'Y');
CREATE TABLE "OOCR" ("OcrCode" NVARCHAR(8) NOT NULL PRIMARY KEY, "OcrName" NVARCHAR(30), "DimCode" INT DEFAULT 1, "Active" CHAR(1) DEFAULT 'Y');
CREATE TABLE "OACT" ("AcctCode" NVARCHAR(15) NOT NULL PRIMARY KEY, "AcctName" NVARCHAR(100), "FormatCode" NVARCHAR(210), "Segment_0" NVARCHAR(50),
  "Segment_1" NVARCHAR(50), "Segment_2" NVARCHAR(50), "Segment_3" NVARCHAR(50), "Segment_4" NVARCHAR(50), "Segment_5" NVARCHAR(50), "Segment_6" NVARCHAR(50),
  "Segment_7" NVARCHAR(50), "Segment_8" NVARCHAR(50), "Segment_9" NVARCHAR(50), "FatherNum" NVARCHAR(15), "GroupMask" INT, "GrpLine" INT, "Levels" INT,
  "Postable" CHAR(1) DEFAULT 'Y', "ActType" CHAR(1) DEFAULT 'N', "ActCurr" NVARCHAR(3), "CurrTotal" DECIMAL(19,6) DEFAULT 0, "Frozen" CHAR(1) DEFAULT 'N',
  "Protected" CHAR(1) DEFAULT 'N', "Budget" CHAR(1) DEFAULT 'N', "UserSign" INT, "CreateDate" DATETIME, "UpdateDate" DATETIME);
CREATE TABLE "OCRY" ("Code" NVARCHAR(3) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "IsEC" CHAR(1) DEFAULT 'N', "AddrFormat" INT, "TaxIdDigts" INT);
CREATE TABLE "OCST" ("Code" NVARCHAR(3) NOT NULL, "Country" NVARCHAR(3) NOT NULL, "Name" NVARCHAR(100), PRIMARY KEY ("Code", "Country"));
-- The account statement's reads: a partner's bill-to details and house bank, the company's address details (ADM1),
-- default bank (ODSC) and payment slip type and number, and the address formats of the countries (OADF).
ALTER TABLE "OCRD" ADD "Block" NVARCHAR(100), ADD "County" NVARCHAR(100), ADD "State1" NVARCHAR(3), ADD "Building" LONGTEXT,
  ADD "HouseBank" NVARCHAR(30), ADD "HousBnkAct" NVARCHAR(50), ADD "HousBnkBrn" NVARCHAR(50);
ALTER TABLE "CRD1" ADD "StreetNo" NVARCHAR(100);
CREATE TABLE "ADM1" ("Street" NVARCHAR(100), "Block" NVARCHAR(100), "ZipCode" NVARCHAR(20), "City" NVARCHAR(100), "County" NVARCHAR(100),
  "Country" NVARCHAR(3), "State" NVARCHAR(3));
CREATE TABLE "ODSC" ("BankCode" NVARCHAR(30) NOT NULL PRIMARY KEY, "BankName" NVARCHAR(250), "CountryCod" NVARCHAR(3));
CREATE TABLE "OADF" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Format" LONGTEXT);
CREATE TABLE "OTER" ("territryID" INT NOT NULL PRIMARY KEY, "descript" NVARCHAR(30), "parent" INT);
CREATE TABLE "OARG" ("CstGrpCode" INT NOT NULL PRIMARY KEY, "CstGrpName" NVARCHAR(20));
CREATE TABLE "OBPP" ("PrioCode" INT NOT NULL PRIMARY KEY, "PrioDesc" NVARCHAR(30));
CREATE TABLE "OQCN" ("CategoryId" INT NOT NULL PRIMARY KEY, "CatName" NVARCHAR(100));
CREATE TABLE "OUQR" ("IntrnalKey" INT NOT NULL PRIMARY KEY, "QCategory" INT DEFAULT -1, "QName" NVARCHAR(100), "QString" LONGTEXT, "QType" CHAR(1) DEFAULT 'W');
CREATE TABLE "CSHS" ("IndexID" INT NOT NULL PRIMARY KEY, "FormID" NVARCHAR(20), "ItemID" NVARCHAR(50), "ColID" NVARCHAR(50) DEFAULT '-1', "ActionT" INT DEFAULT 2, "QueryId" INT);
CREATE TABLE "OHLD" ("HldCode" NVARCHAR(20) NOT NULL PRIMARY KEY, "WndFrm" NVARCHAR(1), "WndTo" NVARCHAR(1));
CREATE TABLE "HLD1" ("HldCode" NVARCHAR(20) NOT NULL, "StrDate" DATETIME NOT NULL, "EndDate" DATETIME, "Rmrks" NVARCHAR(50), PRIMARY KEY ("HldCode", "StrDate"));
CREATE TABLE "OVTG" ("Code" NVARCHAR(8) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Category" CHAR(1), "Rate" DECIMAL(19,6) DEFAULT 0, "Inactive" CHAR(1) DEFAULT 'N');
CREATE TABLE "OSTC" ("Code" NVARCHAR(8) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Rate" DECIMAL(19,6) DEFAULT 0, "ValidForAR" CHAR(1) DEFAULT 'Y', "ValidForAP" CHAR(1) DEFAULT 'Y');
CREATE TABLE "OLNG" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100));
CREATE TABLE "OSHP" ("TrnspCode" INT NOT NULL PRIMARY KEY, "TrnspName" NVARCHAR(40));
CREATE TABLE "OIDC" ("Code" NVARCHAR(2) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100));
CREATE TABLE "OLGT" ("UnitCode" INT NOT NULL PRIMARY KEY, "UnitDisply" NVARCHAR(10), "UnitName" NVARCHAR(20), "VolDisply" NVARCHAR(10), "SizeInMM" DECIMAL(19,6));
CREATE TABLE "OWGT" ("UnitCode" INT NOT NULL PRIMARY KEY, "UnitDisply" NVARCHAR(10), "UnitName" NVARCHAR(20), "WightInMG" DECIMAL(19,6));
CREATE TABLE "OPYM" ("PayMethCod" NVARCHAR(15) NOT NULL PRIMARY KEY, "Descript" NVARCHAR(100), "Type" CHAR(1), "Active" CHAR(1) DEFAULT 'Y');
CREATE TABLE "OPYB" ("AbsEntry" INT NOT NULL PRIMARY KEY, "PayBlock" NVARCHAR(30));
CREATE TABLE "OCLT" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100));
CREATE TABLE "OCLS" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100));
CREATE TABLE "OCLO" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100));
CREATE TABLE "OEXD" ("ExpnsCode" INT NOT NULL PRIMARY KEY, "ExpnsName" NVARCHAR(20));
CREATE TABLE "OBGD" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(30));
CREATE TABLE "ODUT" ("Code" NVARCHAR(20) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100));
CREATE TABLE "OCYC" ("Code" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(20));
CREATE TABLE "OFPR" ("AbsEntry" INT NOT NULL PRIMARY KEY, "Code" NVARCHAR(20), "Name" NVARCHAR(20), "F_RefDate" DATETIME, "T_RefDate" DATETIME,
  "F_DueDate" DATETIME, "T_DueDate" DATETIME, "PeriodStat" CHAR(1) DEFAULT 'N');
CREATE TABLE "NNM1" ("ObjectCode" NVARCHAR(20) NOT NULL, "Series" INT NOT NULL PRIMARY KEY, "SeriesName" NVARCHAR(8), "InitialNum" INT, "NextNumber" INT,
  "LastNum" INT, "Locked" CHAR(1) DEFAULT 'N');

-- ===== Transactions and documents =====
CREATE TABLE "OJDT" ("TransId" INT NOT NULL PRIMARY KEY, "Number" INT, "TransType" NVARCHAR(20), "BaseRef" NVARCHAR(11), "RefDate" DATETIME, "DueDate" DATETIME,
  "TaxDate" DATETIME, "Memo" NVARCHAR(50), "Ref1" NVARCHAR(100), "Ref2" NVARCHAR(100), "LocTotal" DECIMAL(19,6) DEFAULT 0, "UserSign" INT, "CreateDate" DATETIME);
CREATE TABLE "JDT1" ("TransId" INT NOT NULL, "Line_ID" INT NOT NULL, "Account" NVARCHAR(15), "ShortName" NVARCHAR(15), "ContraAct" NVARCHAR(15),
  "Debit" DECIMAL(19,6) DEFAULT 0, "Credit" DECIMAL(19,6) DEFAULT 0, "FCDebit" DECIMAL(19,6) DEFAULT 0, "FCCredit" DECIMAL(19,6) DEFAULT 0, "FCCurrency" NVARCHAR(3),
  "BalDueDeb" DECIMAL(19,6) DEFAULT 0, "BalDueCred" DECIMAL(19,6) DEFAULT 0, "BalFcDeb" DECIMAL(19,6) DEFAULT 0, "BalFcCred" DECIMAL(19,6) DEFAULT 0,
  "TransType" NVARCHAR(20), "BaseRef" NVARCHAR(11), "RefDate" DATETIME, "DueDate" DATETIME, "TaxDate" DATETIME, "Ref1" NVARCHAR(100), "Ref2" NVARCHAR(100),
  "Ref3Line" NVARCHAR(27), "LineMemo" NVARCHAR(50), "Project" NVARCHAR(20), "ProfitCode" NVARCHAR(8), PRIMARY KEY ("TransId", "Line_ID"));
CREATE TABLE "OITR" ("ReconNum" INT NOT NULL PRIMARY KEY, "ReconDate" DATETIME, "Total" DECIMAL(19,6) DEFAULT 0, "Canceled" CHAR(1) DEFAULT 'N');
CREATE TABLE "ITR1" ("ReconNum" INT NOT NULL, "LineSeq" INT NOT NULL, "ShortName" NVARCHAR(15), "TransId" INT, "TransRowId" INT, "ReconSum" DECIMAL(19,6) DEFAULT 0,
  "IsCredit" CHAR(1), PRIMARY KEY ("ReconNum", "LineSeq"));
CALL ADD_DOCUMENT('OQUT', 'QUT1', '23');
CALL ADD_DOCUMENT('ORDR', 'RDR1', '17');
CALL ADD_DOCUMENT('ODLN', 'DLN1', '15');
CALL ADD_DOCUMENT('ORDN', 'RDN1', '16');
CALL ADD_DOCUMENT('OINV', 'INV1', '13');
CALL ADD_DOCUMENT('ORIN', 'RIN1', '14');
CALL ADD_DOCUMENT('OPQT', 'PQT1', '540000006');
CALL ADD_DOCUMENT('OPRQ', 'PRQ1', '1470000113');
CALL ADD_DOCUMENT('OPOR', 'POR1', '22');
CALL ADD_DOCUMENT('OPDN', 'PDN1', '20');
CALL ADD_DOCUMENT('ORPD', 'RPD1', '21');
CALL ADD_DOCUMENT('OPCH', 'PCH1', '18');
CALL ADD_DOCUMENT('ORPC', 'RPC1', '19');
CALL ADD_DOCUMENT('ODRF', 'DRF1', '112');
CALL ADD_DOCUMENT('OIGN', 'IGN1', '59');
CALL ADD_DOCUMENT('OIGE', 'IGE1', '60');
CALL ADD_DOCUMENT('OWTR', 'WTR1', '67');
CALL ADD_DOCUMENT('ODPI', 'DPI1', '203');
CALL ADD_DOCUMENT('ODPO', 'DPO1', '204');
CALL ADD_DOCUMENT('OWTQ', 'WTQ1', '1250000001');
CREATE TABLE "OIPF" ("DocEntry" INT NOT NULL PRIMARY KEY, "DocNum" INT);
CREATE TABLE "ORCT" ("DocEntry" INT NOT NULL PRIMARY KEY, "DocNum" INT, "DocType" CHAR(1) DEFAULT 'C', "Canceled" CHAR(1) DEFAULT 'N', "DocDate" DATETIME,
  "DocDueDate" DATETIME, "TaxDate" DATETIME, "CardCode" NVARCHAR(15), "CardName" NVARCHAR(100), "CntctCode" INT, "DocCurr" NVARCHAR(3), "DocTotal" DECIMAL(19,6) DEFAULT 0,
  "CashSum" DECIMAL(19,6) DEFAULT 0, "TrsfrSum" DECIMAL(19,6) DEFAULT 0, "CheckSum" DECIMAL(19,6) DEFAULT 0, "Comments" NVARCHAR(254), "JrnlMemo" NVARCHAR(50),
  "PrjCode" NVARCHAR(20), "TransId" INT, "UserSign" INT, "CreateDate" DATETIME);
CREATE TABLE "OVPM" LIKE "ORCT";
CREATE TABLE "RCT2" ("DocNum" INT NOT NULL, "InvoiceId" INT NOT NULL, "DocEntry" INT, "InvType" NVARCHAR(20), "SumApplied" DECIMAL(19,6) DEFAULT 0, PRIMARY KEY ("DocNum", "InvoiceId"));
CREATE TABLE "VPM2" LIKE "RCT2";
CREATE TABLE "OCLG" ("ClgCode" INT NOT NULL PRIMARY KEY, "CardCode" NVARCHAR(15), "CntctCode" INT, "Action" CHAR(1) DEFAULT 'C', "CntctType" INT, "CntctSbjct" INT,
  "Details" NVARCHAR(254), "Notes" LONGTEXT, "CntctDate" DATETIME, "CntctTime" INT, "Recontact" DATETIME, "BeginTime" INT, "endDate" DATETIME, "ENDTime" INT,
  "AttendUser" INT, "AttendEmpl" INT, "Closed" CHAR(1) DEFAULT 'N', "Priority" CHAR(1) DEFAULT '1', "DocType" NVARCHAR(20), "DocEntry" INT, "UserSign" INT,
  "CreateDate" DATETIME);
CREATE TABLE "OSCL" ("callID" INT NOT NULL PRIMARY KEY, "DocNum" INT, "subject" NVARCHAR(254), "customer" NVARCHAR(15), "custmrName" NVARCHAR(100),
  "contctCode" INT, "itemCode" NVARCHAR(50), "status" INT DEFAULT -3, "priority" CHAR(1) DEFAULT 'L', "callType" INT, "origin" INT, "problemTyp" INT,
  "assignee" INT, "technician" INT, "descrption" LONGTEXT, "resolution" LONGTEXT, "createDate" DATETIME, "closeDate" DATETIME, "UserSign" INT);
CREATE TABLE "OOPR" ("OpprId" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "CardCode" NVARCHAR(15), "CardName" NVARCHAR(100), "CprCode" INT, "SlpCode" INT,
  "Owner" INT, "OpenDate" DATETIME, "CloseDate" DATETIME, "Status" CHAR(1) DEFAULT 'O', "MaxSumLoc" DECIMAL(19,6) DEFAULT 0, "WtSumLoc" DECIMAL(19,6) DEFAULT 0,
  "UserSign" INT);
CREATE TABLE "OWOR" ("DocEntry" INT NOT NULL PRIMARY KEY, "DocNum" INT, "Type" CHAR(1) DEFAULT 'S', "Status" CHAR(1) DEFAULT 'P', "ItemCode" NVARCHAR(50),
  "PlannedQty" DECIMAL(19,6) DEFAULT 0, "CmpltQty" DECIMAL(19,6) DEFAULT 0, "PostDate" DATETIME, "DueDate" DATETIME, "Warehouse" NVARCHAR(8),
  "Comments" NVARCHAR(254), "Project" NVARCHAR(20), "UserSign" INT, "CreateDate" DATETIME);
CREATE TABLE "WOR1" ("DocEntry" INT NOT NULL, "LineNum" INT NOT NULL, "ItemCode" NVARCHAR(50), "BaseQty" DECIMAL(19,6) DEFAULT 0, "PlannedQty" DECIMAL(19,6) DEFAULT 0,
  "IssuedQty" DECIMAL(19,6) DEFAULT 0, "IssueType" CHAR(1) DEFAULT 'M', "wareHouse" NVARCHAR(8), PRIMARY KEY ("DocEntry", "LineNum"));

DROP PROCEDURE ADD_QRY_GROUPS;
DROP PROCEDURE ADD_DOCUMENT;

-- ===== SBOCOMMON: the installation's add-on registry =====
CREATE TABLE sbocommon."SARI" ("AddOnId" INT NOT NULL, "EName" NVARCHAR(100) NOT NULL, "AddOnName" NVARCHAR(100), "AddOnVer" NVARCHAR(20),
  "AddPlat" NVARCHAR(1), "Partner" NVARCHAR(100), PRIMARY KEY ("AddOnId", "AddPlat"));

-- ===== Seed data =====
INSERT INTO "OADM" VALUES ('Torlavik Demo Company', 'Harbour Street 1, Springfield', 'US', 'US', 'USD', 'USD', '555-0100', 'office@company.example', '12-3456789', '-', 'N', '01');
ALTER TABLE "OADM" ADD "DflBnkCode" NVARCHAR(30), ADD "DflBnkAcct" NVARCHAR(50), ADD "DflBranch" NVARCHAR(50), ADD "PayInType" NVARCHAR(2),
  ADD "PayInNum" NVARCHAR(20);
INSERT INTO "CINF" VALUES (1000190, 'US', 'Torlavik Demo Company');
INSERT INTO "OUSR" ("USERID", "INTERNAL_K", "USER_CODE", "U_NAME", "SUPERUSER", "GROUPS", "E_Mail") VALUES
  (1, 1, 'manager', 'Manager', 'Y', 0, 'manager@company.example'),
  (2, 2, 'clerk', 'Sales Clerk', 'N', 0, 'clerk@company.example'),
  (3, 3, 'B1i', 'Integration User', 'N', 99, NULL);
INSERT INTO "OARI" VALUES (1, 'TORLAVIK');
INSERT INTO sbocommon."SARI" VALUES (1, 'TORLAVIK.exe', 'TORLAVIK', '1.0.0', 'X', 'Elderix'), (1, 'TORLAVIK.exe', 'TORLAVIK', '1.0.0', 'N', 'Elderix');
INSERT INTO "OUDP" VALUES (-2, 'General', NULL), (1, 'Sales', NULL);
INSERT INTO "OUBR" VALUES (-2, 'Main', NULL);
INSERT INTO "OCRN" VALUES ('USD', 'US Dollar', '$', 'USD', 'N'), ('EUR', 'Euro', 'EUR', 'EUR', 'N'), ('DKK', 'Danish Krone', 'DKK', 'DKK', 'N'), ('GBP', 'Pound Sterling', 'GBP', 'GBP', 'N');
INSERT INTO "ORTT" ("RateDate", "Currency", "Rate") VALUES (CURRENT_DATE, 'EUR', 1.08), (CURRENT_DATE, 'DKK', 0.145), (CURRENT_DATE, 'GBP', 1.27);
INSERT INTO "OCRG" VALUES (100, 'Customers', 'C', 'N'), (101, 'Vendors', 'S', 'N');
INSERT INTO "OCTG" VALUES (-1, 'Cash Basic', 0, NULL), (1, 'Net 30', 30, NULL);
INSERT INTO "OPLN" VALUES (1, 'Base Price', 1, 1), (2, 'Purchase Price', 2, 1);
INSERT INTO "OSLP" VALUES (-1, '-No Sales Employee-', NULL, 0, 'Y'), (1, 'Anna Berg', NULL, 0, 'Y');
INSERT INTO "OHEM" ("empID", "firstName", "lastName", "email", "userId", "salesPrson", "startDate") VALUES (1, 'Anna', 'Berg', 'anna@company.example', 1, 1, '2020-01-01');
INSERT INTO "OCRY" VALUES ('US', 'USA', 'N', 1, 9), ('DK', 'Denmark', 'Y', 1, 8), ('GB', 'United Kingdom', 'N', 1, 9);
INSERT INTO "OADF" VALUES (1, 'Street, zip code and city', '$1$N$3 $2');
INSERT INTO "OWHS" VALUES ('01', 'General Warehouse', 'N');
INSERT INTO "OITB" VALUES (100, 'Items', 'N');
INSERT INTO "OPRJ" VALUES ('P100', 'Website', 'N', 'Y');
INSERT INTO "OOCR" VALUES ('SALES', 'Sales', 1, 'Y');
INSERT INTO "OPRC" VALUES ('SALES', 'Sales', 1, 'Y');
INSERT INTO "OACT" ("AcctCode", "AcctName", "FormatCode", "Segment_0", "FatherNum", "GroupMask", "GrpLine", "Levels", "Postable", "ActType") VALUES
  ('1000', 'Assets', '1000', '1000', NULL, 1, 1, 1, 'N', 'N'),
  ('1100', 'Cash', '1100', '1100', '1000', 1, 2, 2, 'Y', 'N'),
  ('1200', 'Accounts Receivable', '1200', '1200', '1000', 1, 3, 2, 'Y', 'N'),
  ('4000', 'Revenues', '4000', '4000', NULL, 4, 1, 1, 'N', 'I'),
  ('4100', 'Sales Revenue', '4100', '4100', '4000', 4, 2, 2, 'Y', 'I');
INSERT INTO "OCRD" ("CardCode", "CardName", "CardType", "GroupCode", "City", "Country", "Phone1", "E_Mail", "Currency", "GroupNum", "ListNum", "SlpCode",
  "BillToDef", "ShipToDef", "CreateDate") VALUES
  ('C20000', 'Norm Thompson', 'C', 100, 'Portland', 'US', '555-0101', 'norm@customer.example', 'USD', 1, 1, 1, 'Bill to', 'Ship to', '2020-01-01'),
  ('C30000', 'Maxi-Teq', 'C', 100, 'Seattle', 'US', '555-0102', 'info@maxiteq.example', 'USD', 1, 1, -1, 'Bill to', 'Ship to', '2020-02-01'),
  ('C40000', 'Nordisk Handel', 'C', 100, 'Aarhus', 'DK', '555-0103', 'salg@nordisk.example', 'DKK', -1, 1, -1, NULL, NULL, '2021-03-01'),
  ('L10000', 'Prospect Lead Inc.', 'L', 100, 'Denver', 'US', '555-0104', 'hello@lead.example', 'USD', -1, 1, -1, NULL, NULL, '2022-01-01'),
  ('V10000', 'Acme Supplies', 'S', 101, 'Chicago', 'US', '555-0201', 'orders@acme.example', 'USD', 1, 2, -1, NULL, NULL, '2020-01-01'),
  ('V20000', 'Euro Parts GmbH', 'S', 101, 'Hamburg', 'DE', '555-0202', 'sales@europarts.example', 'EUR', 1, 2, -1, NULL, NULL, '2020-06-01');
INSERT INTO "CRD1" ("CardCode", "Address", "AdresType", "Street", "ZipCode", "City", "Country", "LineNum") VALUES
  ('C20000', 'Bill to', 'B', '1 Main Street', '97201', 'Portland', 'US', 0),
  ('C20000', 'Ship to', 'S', '2 Dock Road', '97202', 'Portland', 'US', 1),
  ('C30000', 'Bill to', 'B', '10 Pine Ave', '98101', 'Seattle', 'US', 0),
  ('C30000', 'Ship to', 'S', '10 Pine Ave', '98101', 'Seattle', 'US', 1);
INSERT INTO "OCPR" ("CntctCode", "CardCode", "Name", "FirstName", "LastName", "Tel1", "E_MailL") VALUES
  (1, 'C20000', 'Norm Thompson', 'Norm', 'Thompson', '555-0101', 'norm@customer.example'),
  (2, 'C30000', 'Mary Maxi', 'Mary', 'Maxi', '555-0102', 'mary@maxiteq.example'),
  (3, 'V10000', 'Bob Acme', 'Bob', 'Acme', '555-0201', 'bob@acme.example');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItmsGrpCod", "InvntItem", "SellItem", "PrchseItem", "OnHand", "LastPurPrc", "LastPurCur", "DfltWH", "CreateDate") VALUES
  ('A00001', 'IBM Infoprint 1312', 100, 'Y', 'Y', 'Y', 100, 400, 'USD', '01', '2020-01-01'),
  ('A00002', 'IBM Infoprint 1222', 100, 'Y', 'Y', 'Y', 50, 350, 'USD', '01', '2020-01-01'),
  ('C00001', 'Motherboard BTX', 100, 'Y', 'Y', 'Y', 20, 120, 'USD', '01', '2020-01-01'),
  ('S10000', 'Installation service', 100, 'N', 'Y', 'N', 0, 0, 'USD', NULL, '2020-01-01');
INSERT INTO "ITM1" VALUES ('A00001', 1, 500, 'USD'), ('A00001', 2, 400, 'USD'), ('A00002', 1, 450, 'USD'), ('A00002', 2, 350, 'USD'),
  ('C00001', 1, 160, 'USD'), ('C00001', 2, 120, 'USD'), ('S10000', 1, 80, 'USD'), ('S10000', 2, 0, 'USD');
INSERT INTO "OITW" VALUES ('A00001', '01', 100, 0, 0), ('A00002', '01', 50, 0, 0), ('C00001', '01', 20, 0, 0);
INSERT INTO "OFPR" VALUES (1, CONCAT(YEAR(CURRENT_DATE), '-01'), CONCAT(YEAR(CURRENT_DATE), '-01'), MAKEDATE(YEAR(CURRENT_DATE), 1),
  DATE_ADD(MAKEDATE(YEAR(CURRENT_DATE), 1), INTERVAL 1 YEAR) - INTERVAL 1 DAY, MAKEDATE(YEAR(CURRENT_DATE), 1),
  DATE_ADD(MAKEDATE(YEAR(CURRENT_DATE), 1), INTERVAL 1 YEAR) - INTERVAL 1 DAY, 'N');
INSERT INTO "OPYM" VALUES ('CHECK', 'Check', 'I', 'Y'), ('WIRE', 'Bank transfer', 'O', 'Y');
INSERT INTO "OVTG" VALUES ('O1', 'Output tax', 'O', 10, 'N'), ('I1', 'Input tax', 'I', 10, 'N');
INSERT INTO "OLNG" VALUES (3, 'English (United States)'), (11, 'Danish');
INSERT INTO "OSHP" VALUES (1, 'Courier');
INSERT INTO "NNM1" VALUES ('30', 1, 'Primary', 1, 1, NULL, 'N'), ('17', 2, 'Primary', 1, 1, NULL, 'N'), ('13', 3, 'Primary', 1, 1, NULL, 'N');
-- Quick create (part 018): what a new partner takes and gets (series, group price list and
-- discount relation, payment terms and defaults of the company), contact and address details.
ALTER TABLE "OCRD" ADD "Series" INT, ADD "LangCode" INT, ADD "ShipType" INT, ADD "ProjectCod" NVARCHAR(20), ADD "IntrstRate" DECIMAL(19,6) DEFAULT 0,
  ADD "Discount" DECIMAL(19,6) DEFAULT 0, ADD "DebtLine" DECIMAL(19,6) DEFAULT 0, ADD "HousBnkCry" NVARCHAR(3);
ALTER TABLE "OCPR" ADD "Tel2" NVARCHAR(20), ADD "Fax" NVARCHAR(20), ADD "Title" NVARCHAR(10);
ALTER TABLE "OCRG" ADD "PriceList" INT DEFAULT 1, ADD "DiscRel" CHAR(1) DEFAULT 'L';
ALTER TABLE "NNM1" ADD "DocSubType" NVARCHAR(2) DEFAULT '--', ADD "BeginStr" NVARCHAR(20);
CREATE TABLE "ONNM" ("ObjectCode" NVARCHAR(20) NOT NULL, "DocSubType" NVARCHAR(2) NOT NULL, "DfltSeries" INT, PRIMARY KEY ("ObjectCode", "DocSubType"));
ALTER TABLE "OADM" ADD "DfltCustPT" INT DEFAULT -1, ADD "DfltVendPT" INT DEFAULT -1, ADD "DfltLang" INT DEFAULT 3, ADD "DfltSlp" INT DEFAULT -1;
INSERT INTO "NNM1" ("ObjectCode", "Series", "SeriesName", "InitialNum", "NextNumber", "Locked", "DocSubType", "BeginStr")
  VALUES ('2', 10, 'Cust', 1, 20001, 'N', 'C', 'C'), ('2', 11, 'Supp', 1, 70001, 'N', 'S', 'S');
INSERT INTO "ONNM" VALUES ('2', 'C', 10), ('2', 'S', 11);
-- Master data manager (part 017): what the partner, G/L account, payment, activity, production
-- order and service call updates write (control accounts CRD3, payment methods CRD2, Intrastat).
ALTER TABLE "OCRD" ADD "ChannlBP" NVARCHAR(15), ADD "DfTcnician" INT, ADD "Indicator" NVARCHAR(2), ADD "DunTerm" NVARCHAR(25), ADD "Priority" INT,
  ADD "PartDelivr" CHAR(1) DEFAULT 'Y', ADD "BackOrder" CHAR(1) DEFAULT 'Y', ADD "SinglePaym" CHAR(1) DEFAULT 'N', ADD "CollecAuth" CHAR(1) DEFAULT 'N',
  ADD "PymCode" NVARCHAR(15), ADD "BlockDunn" CHAR(1) DEFAULT 'N', ADD "DpmClear" NVARCHAR(15), ADD "IntrRelvnt" CHAR(1) DEFAULT 'N', ADD "NatOfTrans" INT,
  ADD "StatProc" INT, ADD "Incoterms" INT, ADD "TransMode" INT, ADD "PortOfEnt" INT, ADD "CustProc" INT, ADD "DomFrnId" INT;
CREATE TABLE "CRD2" ("CardCode" NVARCHAR(15) NOT NULL, "LineNum" INT NOT NULL, "PymCode" NVARCHAR(15), PRIMARY KEY ("CardCode", "LineNum"));
CREATE TABLE "CRD3" ("CardCode" NVARCHAR(15) NOT NULL, "LineNum" INT NOT NULL, "AcctType" INT, "AcctCode" NVARCHAR(15), PRIMARY KEY ("CardCode", "LineNum"));
ALTER TABLE "OACT" ADD "Project" NVARCHAR(20), ADD "PrjRelvnt" CHAR(1) DEFAULT 'N', ADD "DimRelvnt" CHAR(1) DEFAULT 'N', ADD "Dim2Relvnt" CHAR(1) DEFAULT 'N', ADD "Dim3Relvnt" CHAR(1) DEFAULT 'N',
  ADD "Dim4Relvnt" CHAR(1) DEFAULT 'N', ADD "Dim5Relvnt" CHAR(1) DEFAULT 'N', ADD "OcrCode" NVARCHAR(8),
  ADD "OcrCode2" NVARCHAR(8), ADD "OcrCode3" NVARCHAR(8), ADD "OcrCode4" NVARCHAR(8), ADD "OcrCode5" NVARCHAR(8), ADD "Category" INT;
ALTER TABLE "ORCT" ADD "CounterRef" NVARCHAR(8), ADD "CancelDate" DATETIME, ADD "ObjType" NVARCHAR(20) DEFAULT '24';
ALTER TABLE "OVPM" ADD "CounterRef" NVARCHAR(8), ADD "CancelDate" DATETIME, ADD "ObjType" NVARCHAR(20) DEFAULT '46';
ALTER TABLE "OCLG" ADD "Location" INT, ADD "Reminder" CHAR(1) DEFAULT 'N', ADD "RemQty" DECIMAL(19,6), ADD "RemType" CHAR(1) DEFAULT 'M',
  ADD "inactive" CHAR(1) DEFAULT 'N', ADD "personal" CHAR(1) DEFAULT 'N';
ALTER TABLE "OWOR" ADD "CardCode" NVARCHAR(15), ADD "ProdName" NVARCHAR(100), ADD "OcrCode" NVARCHAR(8), ADD "OcrCode2" NVARCHAR(8), ADD "OcrCode3" NVARCHAR(8),
  ADD "OcrCode4" NVARCHAR(8), ADD "OcrCode5" NVARCHAR(8);
ALTER TABLE "OSCL" ADD "queue" NVARCHAR(20);
ALTER TABLE "OCLS" ADD "Type" INT;
CREATE TABLE "OSCS" ("statusID" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(30));
CREATE TABLE "OSCO" ("originID" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(30));
CREATE TABLE "OSCT" ("callTypeID" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(30));
CREATE TABLE "OSCP" ("prblmTypID" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(30));
CREATE TABLE "OQUE" ("queueID" NVARCHAR(20) NOT NULL PRIMARY KEY, "descript" NVARCHAR(50));
CREATE TABLE "OACG" ("AbsId" INT NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Source" NVARCHAR(1));
INSERT INTO "OSCS" VALUES (-3, 'Open'), (-2, 'Pending'), (-1, 'Closed');
-- Print and delivery reads: whether the company keeps texts in several languages (OADM), the
-- client's translations of a record's field (OMLT header, MLT1 per language) and the company's
-- folders (OADP).
ALTER TABLE "OADM" ADD "MultiLang" CHAR(1) DEFAULT 'N';
CREATE TABLE "OMLT" ("TranEntry" INT NOT NULL PRIMARY KEY, "TableName" NVARCHAR(20), "FieldAlias" NVARCHAR(50), "PK" NVARCHAR(100));
CREATE TABLE "MLT1" ("TranEntry" INT NOT NULL, "LangCode" INT NOT NULL, "Trans" NVARCHAR(254), PRIMARY KEY ("TranEntry", "LangCode"));
CREATE TABLE "OADP" ("AttachPath" NVARCHAR(254), "WordPath" NVARCHAR(254), "BitmapPath" NVARCHAR(254), "ExcelPath" NVARCHAR(254),
  "ExtPath" NVARCHAR(254), "XmlPath" NVARCHAR(254));
INSERT INTO "OADP" VALUES ('/tmp/b1/attachments', '/tmp/b1/word', '/tmp/b1/bitmaps', '/tmp/b1/excel', '/tmp/b1/extensions', '/tmp/b1/xml');
-- Print and delivery writes: report attachments (OATC header, ATC1 its files), the attachment of an
-- activity (OCLG.AtcEntry) and internal messages (OALR message, ALR2 its linked data column,
-- OAIB one inbox row per recipient user).
CREATE TABLE "OATC" ("AbsEntry" INT NOT NULL PRIMARY KEY);
CREATE TABLE "ATC1" ("AbsEntry" INT NOT NULL, "Line" INT NOT NULL, "srcPath" NVARCHAR(254), "trgtPath" NVARCHAR(254), "FileName" NVARCHAR(254),
  "FileExt" NVARCHAR(8), "Date" DATETIME, "UsrID" INT, "Copied" CHAR(1) DEFAULT 'Y', PRIMARY KEY ("AbsEntry", "Line"));
ALTER TABLE "OCLG" ADD "AtcEntry" INT;
CREATE TABLE "OALR" ("Code" INT NOT NULL PRIMARY KEY, "Type" CHAR(1) DEFAULT 'M', "Priority" CHAR(1) DEFAULT '1', "Subject" NVARCHAR(254), "UserText" LONGTEXT,
  "AtcEntry" INT, "UserSign" INT, "CreateDate" DATETIME);
CREATE TABLE "ALR2" ("Code" INT NOT NULL, "Location" INT NOT NULL, "ColName" NVARCHAR(254), "Value" NVARCHAR(254), "ObjType" NVARCHAR(20), "KeyStr" NVARCHAR(254),
  PRIMARY KEY ("Code", "Location"));
CREATE TABLE "OAIB" ("AlertCode" INT NOT NULL, "UserSign" INT NOT NULL, "Opened" CHAR(1) DEFAULT 'N', "RecDate" DATETIME, PRIMARY KEY ("AlertCode", "UserSign"));
