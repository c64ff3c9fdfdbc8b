/*
 * Small string helpers for input checks, quote doubling, null-to-empty conversion and fixed-format
 * date parsing.
 */
using System;
using System.Text.RegularExpressions;

namespace Common.Business.Components
{
    public class InputValidator
    {
        public bool IsNumeric(string parameter)
        {

            // Validation for integers.
            Match m1 = Regex.Match(parameter, @"^[0-9]*$");
            // The pattern allows zero digits, so "" counts as numeric, while signs, decimal points
            // and spaces do not; a null parameter throws.
            if (!m1.Success)
            { return false; }
            else 
            {
                
                return true; 
            }
        }

        public static string MapQuery(string query)
        {
            // Doubles each single quote, so "O'Brien" becomes "O''Brien".
            return query.Replace("'", "''");
        }

        public static bool IsChar(string parameter)
        {

            // Validation for letters and spaces
            Match m1 = Regex.Match(parameter, @"^[a-z A-Z]*$");
            // Only ASCII letters and the space character pass, and empty input passes too.
            if (!m1.Success)
            { return false; }
            else
            {

                return true;
            }
        }

        public static string NoNullString(object obj)
        {
            if (obj == null)
                return "";
            else
                return obj.ToString();
        }
        public static DateTime ToDateTime(string strDate)
        {
            // Requires a two-digit day, a two-digit month and a four-digit year joined by hyphens;
            // anything else throws FormatException.
            return DateTime.ParseExact(strDate, "dd-MM-yyyy", null);
        }
    }
}
