// Stand-in for the client's DI API (SAPbobsCOM): the user permission tree (OUPT, UPT1) and a
// user's permissions (Users with UserPermission, kept in USR3).
using System;
using System.Linq;

namespace SAPbobsCOM
{
    public class UserPermissionForms
    {
        internal class Line
        {
            internal string FormType = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.FormType));

        public string FormType
        {
            get { return Lines.Current.FormType; }
            set { Lines.Current.FormType = value ?? string.Empty; }
        }

        public int Count => Lines.Count;
        public void Add() => Lines.Add();
    }

    public class UserPermissionTree
    {
        private readonly Company _company;

        internal UserPermissionTree(Company company)
        {
            _company = company;
        }

        public string PermissionID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string ParentID { get; set; } = string.Empty;
        public BoUPTOptions Options { get; set; } = BoUPTOptions.bou_FullNone;
        public UserPermissionForms UserPermissionForms { get; } = new UserPermissionForms();

        public int Add()
        {
            _company.ClearError();
            if (string.IsNullOrEmpty(PermissionID) || string.IsNullOrEmpty(Name)) return _company.Fail(-5002, "A permission needs an id and a name");
            if (_company.Scalar("SELECT 1 FROM \"OUPT\" WHERE \"AbsId\" = @p0", PermissionID) != null)
                return _company.Fail(-2035, "Permission '" + PermissionID + "' already exists");
            if (!string.IsNullOrEmpty(ParentID) && _company.Scalar("SELECT 1 FROM \"OUPT\" WHERE \"AbsId\" = @p0", ParentID) == null)
                return _company.Fail(-2028, "Parent permission '" + ParentID + "' not found");
            try
            {
                _company.Exec("INSERT INTO \"OUPT\" (\"AbsId\", \"Name\", \"Options\", \"ParentID\") VALUES (@p0, @p1, @p2, @p3)",
                    PermissionID, Name, (int)Options, string.IsNullOrEmpty(ParentID) ? null : ParentID);
                foreach (var f in UserPermissionForms.Lines.Filled)
                    _company.Exec("INSERT INTO \"UPT1\" (\"PermId\", \"FormId\") VALUES (@p0, @p1)", PermissionID, f.FormType);
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }

    public class UserPermission
    {
        internal class Line
        {
            internal string PermissionID = string.Empty;
            internal BoPermission Permission = BoPermission.boper_Full;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.PermissionID));

        public string PermissionID
        {
            get { return Lines.Current.PermissionID; }
            set { Lines.Current.PermissionID = value ?? string.Empty; }
        }

        public BoPermission Permission
        {
            get { return Lines.Current.Permission; }
            set { Lines.Current.Permission = value; }
        }

        public int Count => Lines.Count;
        public void Add() => Lines.Add();
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
    }

    /// <summary>
    /// Only the user's permission lines are held here: GetByKey loads nothing but those lines, and
    /// Update rewrites nothing but those rows. This differs from the DI API's Users object, which
    /// also carries and saves the user's code, name and other fields.
    /// </summary>
    public class Users
    {
        private readonly Company _company;
        private int? _key;

        internal Users(Company company)
        {
            _company = company;
        }

        public UserPermission UserPermission { get; } = new UserPermission();

        /// <summary>Loads a user by OUSR.INTERNAL_K.</summary>
        public bool GetByKey(int internalKey)
        {
            if (_company.Scalar("SELECT 1 FROM \"OUSR\" WHERE \"INTERNAL_K\" = @p0", internalKey) == null) return false;
            _key = internalKey;
            UserPermission.Lines.Load(_company.Rows("SELECT \"PermId\", \"Permission\" FROM \"USR3\" WHERE \"UserLink\" = @p0", internalKey).Select(r => new UserPermission.Line
            {
                PermissionID = (string)r["PermId"], Permission = (BoPermission)Convert.ToString(r["Permission"])[0]
            }));
            return true;
        }

        /// <summary>Saves the loaded user's permissions.</summary>
        public int Update()
        {
            _company.ClearError();
            if (_key == null) return _company.Fail(-2028, "No user loaded");
            var unknown = UserPermission.Lines.Filled.FirstOrDefault(p => _company.Scalar("SELECT 1 FROM \"OUPT\" WHERE \"AbsId\" = @p0", p.PermissionID) == null);
            if (unknown != null) return _company.Fail(-2028, "Permission '" + unknown.PermissionID + "' not found");
            try
            {
                _company.Exec("DELETE FROM \"USR3\" WHERE \"UserLink\" = @p0", _key);
                foreach (var p in UserPermission.Lines.Filled)
                    _company.Exec("INSERT INTO \"USR3\" (\"UserLink\", \"PermId\", \"Permission\") VALUES (@p0, @p1, @p2)", _key, p.PermissionID, ((char)p.Permission).ToString());
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }
}
