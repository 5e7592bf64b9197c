// Stand-in for the COSystemLib framework: only the members that ObteLix.O2O calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace COSystemLib.Base
{
    /// <summary>
    /// The rows of a table as entities: each column fills the property of the same name
    /// (case-insensitive), converted to the property's type.
    /// </summary>
    public class NSList<T> : List<T> where T : NSEntityBase, new()
    {
        /// <summary>
        /// Total of a paged query, set by the caller.
        /// </summary>
        public int RecodeCount { get; set; }

        public NSList(DataTable table)
        {
            var properties = new List<KeyValuePair<DataColumn, PropertyInfo>>();
            foreach (DataColumn column in table.Columns)
            {
                PropertyInfo property = typeof(T).GetProperty(column.ColumnName,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    properties.Add(new KeyValuePair<DataColumn, PropertyInfo>(column, property));
                }
            }
            foreach (DataRow row in table.Rows)
            {
                var entity = new T();
                foreach (var pair in properties)
                {
                    pair.Value.SetValue(entity, ConvertTo(row[pair.Key], pair.Value.PropertyType));
                }
                Add(entity);
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return value is string text && !int.TryParse(text, out _)
                    ? Enum.Parse(target, text, true)
                    : Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(string))
            {
                return value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (target == typeof(bool) && value is string flag)
            {
                return flag == "1" || flag.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
