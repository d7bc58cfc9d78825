/*
 * Marks key properties for data access by reflection. IsUse chooses whether code or the table
 * fills the key, and ReflectHelper.IsKeyFilledByTable reads this choice.
 */
using System;

namespace Dornelor
{
    /// <summary>
    /// 主键特性。描述部分对应oracle序列；IsUse为true代表代码级别填充主键，false(或不带参数)代表由数据表自动填充主键
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbKeyAttribute : Attribute
    {
        public string Description { get; set; }
        public bool IsUse { get; set; }

        /// <summary>
        /// With no arguments, IsUse stays false, so the table fills the key.
        /// </summary>
        public DbKeyAttribute()
        {
        }

        public DbKeyAttribute(string description, bool isUse)
        {
            Description = description;
            IsUse = isUse;
        }
    }
}
