/*
 * Extension methods that turn loosely typed values into concrete ones and write them into
 * DataRows. Each numeric, bool and date conversion formats the value through ConvertToString and
 * parses the result, so null and unparsable input both yield the type's default instead of an
 * exception. GetDescription maps an enum value to its DescriptionAttribute text. SetValue picks
 * the converter from the target column's DataType and writes only when the converted value differs
 * from the stored one or the cell is DBNull.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.Windows;
using System.Globalization;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.Utils
{
    public static class ExtensionHelper
    {
        /// <summary>
        /// Looks up the field named by ToString(); a combined flags value such as "A, B" matches no
        /// member, so the method falls back to ToString().
        /// </summary>
        public static string GetDescription(this Enum enumeration)
        {
            Type type = enumeration.GetType();
            MemberInfo[] memInfo = type.GetMember(enumeration.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }           
            return enumeration.ToString();
        }

        public static string ConvertToString(this object obj)
        {
            if (obj != null)
            {
                return obj.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// bool.TryParse accepts only "true" or "false" in any case, with surrounding whitespace;
        /// "1" or "yes" give false.
        /// </summary>
        public static bool ConvertToBool(this object obj)
        {
            bool rst = false;
            bool.TryParse(obj.ConvertToString(), out rst);
            return rst;
        }

        /// <summary>
        /// NumberStyles.Any with the current culture accepts group separators, currency symbols,
        /// parentheses and exponents, so "1,234" gives 1234 under an English culture; "1.5" and
        /// values outside the int range fail and give 0.
        /// </summary>
        public static int ConvertToInt(this object obj)
        {
            int rst = 0;
            int.TryParse(obj.ConvertToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out rst);
            return rst;
        }

        public static long ConvertToLong(this object obj)
        {
            long rst = 0;
            long.TryParse(obj.ConvertToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out rst);
            return rst;
        }

        public static decimal ConvertToDecimal(this object obj)
        {
            decimal rst = 0;
            decimal.TryParse(obj.ConvertToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out rst);
            return rst;
        }

        /// <summary>
        /// A boxed DateTime is returned as is; any other value is parsed with the current culture,
        /// and a failed parse gives DateTime.MinValue.
        /// </summary>
        public static DateTime ConvertToDateTime(this object obj)
        {
            if (obj is DateTime)
            {
                return (DateTime)obj;
            }
            DateTime rst = new DateTime();
            DateTime.TryParse(obj.ConvertToString(), out rst);
            return rst;
        }

        /// <summary>
        /// Works only when the unboxing cast succeeds; null and any value the cast rejects give
        /// Collapsed.
        /// </summary>
        public static Visibility ConvertToVisibility(this object obj)
        {
            try
            {
                return (Visibility)obj;
            }
            catch
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Does nothing for a null row or a missing column, and leaves columns whose type is not
        /// listed below unchanged.
        /// </summary>
        public static void SetValue(this DataRow dr, string columnName, object value)
        {
            try
            {
                if (dr != null && dr.Table.Columns.Contains(columnName))
                {
                    if (dr.Table.Columns[columnName].DataType == typeof(string))
                    {
                        string v = value.ConvertToString();
                        // The stored value is cast to the column type for comparison, and the cell
                        // is written only when it is DBNull or holds a different value.
                        if (dr[columnName] is DBNull || (string)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                    else if (dr.Table.Columns[columnName].DataType == typeof(bool))
                    {
                        bool v = value.ConvertToBool();
                        if (dr[columnName] is DBNull || (bool)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                    else if (dr.Table.Columns[columnName].DataType == typeof(int))
                    {
                        int v = value.ConvertToInt();
                        if (dr[columnName] is DBNull || (int)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                    else if (dr.Table.Columns[columnName].DataType == typeof(long))
                    {
                        long v = value.ConvertToLong();
                        if (dr[columnName] is DBNull || (long)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                    else if (dr.Table.Columns[columnName].DataType == typeof(decimal))
                    {
                        decimal v = value.ConvertToDecimal();
                        if (dr[columnName] is DBNull || (decimal)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                    else if (dr.Table.Columns[columnName].DataType == typeof(Visibility))
                    {
                        Visibility v = value.ConvertToVisibility();
                        if (dr[columnName] is DBNull || (Visibility)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                    else if (dr.Table.Columns[columnName].DataType == typeof(DateTime))
                    {
                        DateTime v = value.ConvertToDateTime();
                        if (dr[columnName] is DBNull || (DateTime)dr[columnName] != v)
                        {
                            dr[columnName] = v;
                        }
                    }
                }
            }
            catch (InvalidCastException ex)
            {
                LogHandler.Error(ex);
                throw ex;
            }          
        }
    }
}
