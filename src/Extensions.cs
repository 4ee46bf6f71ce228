using System;
using System.Linq;

namespace SelmeLor
{
    /// <summary>
    /// Reads a number from a nullable, a DataRow cell or a one-column query, with 0 for no value.
    /// </summary>
    public static class Extensions
    {
        public static int ToInt(this int? Value)
        {
            return Value ?? 0;
        }

        public static int ToInt(this object Value)
        {
            if (Value == null || Value == DBNull.Value) return 0;
            return Convert.ToInt32(Value);
        }

        /// <summary>
        /// The first row's only column, as in db.Settings.Select(b => new { b.HTAllottmentMode }).
        /// </summary>
        public static int ToInt<T>(this IQueryable<T> Query)
        {
            T row = Query.FirstOrDefault();
            if (row == null) return 0;
            return typeof(T).GetProperties()[0].GetValue(row).ToInt();
        }
    }
}
