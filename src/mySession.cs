/*
 * Gives typed static access to values in the current ASP.NET session, each stored under a key
 * equal to its property name. Every property needs HttpContext.Current with a session.
 */
using System;
using System.Data;
using System.Web;
namespace Common.Business.Components
{    
    public static class mySession
    {
        public static string LoginID
        {
            // Convert.ToString turns a missing entry into an empty string, so unset string
            // properties read as "" rather than null.
            get { return Convert.ToString(HttpContext.Current.Session["LoginID"]); }
            set { HttpContext.Current.Session["LoginID"] = value; }
        }
        public static string LoginName
        {
            get { return Convert.ToString(HttpContext.Current.Session["LoginName"]); }
            set { HttpContext.Current.Session["LoginName"] = value; }
        }
        public static string deptID
        {
            get { return Convert.ToString(HttpContext.Current.Session["deptID"]); }
            set { HttpContext.Current.Session["deptID"] = value; }
        }
        public static int WrongAttempt
        {
            // A missing entry converts to 0, so the counter starts at zero without being set
            // first.
            get { return Convert.ToInt32(HttpContext.Current.Session["WrongAttempt"]); }
            set { HttpContext.Current.Session["WrongAttempt"] = value; }
        }

        public static string LastLoginDate
        {
            get { return Convert.ToString(HttpContext.Current.Session["LastLoginDate"]); }
            set { HttpContext.Current.Session["LastLoginDate"] = value; }
        }

        public static string GroupID
        {
            get { return Convert.ToString(HttpContext.Current.Session["GroupID"]); }
            set { HttpContext.Current.Session["GroupID"] = value; }
        }

        public static DataTable dtUserGroup
        {
            // Plain cast: a missing entry reads as null, and a value of another type throws
            // InvalidCastException.
            get { return (DataTable)HttpContext.Current.Session["dtUserGroup"]; }
            set { HttpContext.Current.Session["dtUserGroup"] = value; }
        }

        public static DataTable dtUser
        {
            get { return (DataTable)HttpContext.Current.Session["dtUser"]; }
            set { HttpContext.Current.Session["dtUser"] = value; }
        }
    }
}
