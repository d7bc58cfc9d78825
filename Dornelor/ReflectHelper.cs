/*
 * Reflection helpers for data access and form callbacks. They find the key properties and the
 * properties without setters on a model type, tell whether a key is filled by the table, and call
 * a public instance method by name. Trailing optional parameters left out of a call get their
 * default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dornelor
{
    /// <summary>
    /// 反射助手
    /// </summary>
    public static class ReflectHelper
    {
        /// <summary>
        /// 获取第一个标记[DbKey]的属性,没有时返回null
        /// </summary>
        public static PropertyInfo getFirstDbKeyField<T>()
        {
            // Null when the type has no property marked with DbKeyAttribute.
            return getDbKeyFields<T>().FirstOrDefault();
        }

        /// <summary>
        /// 获取所有标记[DbKey]的属性
        /// </summary>
        public static List<PropertyInfo> getDbKeyFields<T>()
        {
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.IsDefined(typeof(DbKeyAttribute), true)).ToList();
        }

        /// <summary>
        /// 获取只读属性(不能写入数据库)
        /// </summary>
        public static List<PropertyInfo> getDbOnlyReadFields<T>()
        {
            // Returns public instance properties that have no set accessor.
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => !p.CanWrite).ToList();
        }

        /// <summary>
        /// 主键是否由数据表自动填充(新增时不写入主键)
        /// </summary>
        public static bool IsKeyFilledByTable(PropertyInfo pi)
        {
            DbKeyAttribute attr = (DbKeyAttribute)Attribute.GetCustomAttribute(pi, typeof(DbKeyAttribute));
            // A property without the attribute gives false, the same answer as IsUse true.
            return attr != null && !attr.IsUse;
        }

        /// <summary>
        /// 按名称调用对象的公共方法
        /// </summary>
        public static object MethodInvoke(object target, string methodName, params object[] args)
        {
            // A null args array, e.g. from passing null straight to the params parameter, becomes
            // one null argument.
            if (args == null)
            {
                args = new object[] { null };
            }
            // 未传的参数须为可选参数,取其默认值
            MethodInfo mi = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length >= args.Length
                    && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            // Throws MissingMethodException naming the type when no public method has that name
            // and enough parameters with optional extras. Argument types are not checked here, so
            // a type mismatch shows up later, when Invoke throws.
            if (mi == null)
            {
                throw new MissingMethodException(target.GetType().FullName, methodName);
            }
            // Given arguments fill the leading parameters, and the rest take their declared
            // defaults; e.g. M(string a, int b = 0) called with one argument gets {arg, 0}.
            object[] values = mi.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
            // An exception thrown inside the target method comes out wrapped in
            // TargetInvocationException.
            return mi.Invoke(target, values);
        }
    }
}
