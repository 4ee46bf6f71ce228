using System;
using System.Globalization;

namespace SelmeLor
{
    public static class CommonFunctions
    {
        private static readonly string[] DateFormats = { "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "yyyy-MM-dd", "MM/dd/yyyy" };

        /// <summary>
        /// Null for an empty or unreadable date.
        /// </summary>
        public static DateTime? ConvertStringToDateTime(string Value)
        {
            DateTime date;
            if (string.IsNullOrWhiteSpace(Value)) return null;
            if (DateTime.TryParseExact(Value.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
            return null;
        }

        /// <summary>
        /// True when no range is given; otherwise the DOB must be a date within it.
        /// </summary>
        public static bool IsDateBetween(DateTime? DateFrom, DateTime? DateTo, string DOB)
        {
            if (DateFrom == null && DateTo == null) return true;
            DateTime? dob = ConvertStringToDateTime(DOB);
            if (dob == null) return false;
            return (DateFrom == null || dob >= DateFrom.Value.Date) && (DateTo == null || dob <= DateTo.Value.Date);
        }
    }
}
