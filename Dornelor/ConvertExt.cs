/*
 * Extension methods on object that turn loosely typed values, such as data row cells and stored
 * times, into int, DateTime or formatted date text. A value that does not convert gives 0 or
 * MinDate instead of an exception.
 */
using System;

namespace Dornelor
{
    /// <summary>
    /// 类型转换扩展方法
    /// </summary>
    public static class ConvertExt
    {
        /// <summary>
        /// 不能转换时返回的时间,表示从未设置(如从未同步)
        /// </summary>
        public static readonly DateTime MinDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// 转换为整数(枚举取其数值),失败返回0
        /// </summary>
        public static int ToInt(this object value)
        {
            // Enums go through Convert.ToInt32 to get their number. Parsing their ToString would
            // yield the member name and fail.
            if (value is Enum)
            {
                return Convert.ToInt32(value);
            }
            return ConvertHelper.ConvertToIntWithOutNull(value);
        }

        /// <summary>
        /// 转换为时间,失败返回1900-01-01
        /// </summary>
        public static DateTime ToDateTime(this object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime d;
            // Null, DBNull and unparsable text all end at MinDate, so a time that was never set
            // compares earlier than any real one.
            if (value != null && DateTime.TryParse(value.ToString(), out d))
            {
                return d;
            }
            return MinDate;
        }

        /// <summary>
        /// 按格式输出时间字符串
        /// </summary>
        public static string ToDateString(this object value, string format)
        {
            // A value that does not convert is printed as MinDate in the given format.
            return value.ToDateTime().ToString(format);
        }
    }
}
