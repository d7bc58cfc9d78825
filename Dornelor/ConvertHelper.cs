/*
 * Parses objects into int or long through their trimmed string form. The int parse signals failure
 * with int.MinValue, and the no-null variant maps that result to 0.
 */
using System;

namespace Dornelor
{
    /// <summary>
    /// 类型转换助手
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// 转换为整数,失败返回int.MinValue
        /// </summary>
        public static int ConvertToIntWithMinValue(object value)
        {
            int i;
            // Trimming lets " 42 " parse as 42. Text like "4.5" or an out-of-range number fails.
            if (value != null && int.TryParse(value.ToString().Trim(), out i))
            {
                return i;
            }
            return int.MinValue;
        }

        /// <summary>
        /// 转换为整数,空值或失败返回0
        /// </summary>
        public static int ConvertToIntWithOutNull(object value)
        {
            int i = ConvertToIntWithMinValue(value);
            // A real int.MinValue input also becomes 0, because it cannot be told apart from a
            // failure.
            return i == int.MinValue ? 0 : i;
        }

        /// <summary>
        /// 转换为长整数,空值或失败返回0
        /// </summary>
        public static long ConvertToLongWithOutNull(object value)
        {
            long l;
            // Same rules as the int parse, but failure goes straight to 0.
            if (value != null && long.TryParse(value.ToString().Trim(), out l))
            {
                return l;
            }
            return 0;
        }
    }
}
