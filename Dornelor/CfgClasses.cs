/*
 * Plain data classes for configuration sections. A section has a name, tag, mode and test string
 * plus a data set. The data set pairs column definitions in HeaderList with rows in RowList. Each
 * row is a list of fields that carry a name, a value, a type and key markers. The classes hold no
 * logic, and the flags iskey, isprimary, emptyable and viewable are strings, not booleans.
 */
using System.Collections.Generic;

namespace Dornelor
{
    /// <summary>
    /// 配置节中的一行
    /// </summary>
    public class Cfg_Row
    {
        /// <summary>
        /// Starts as an empty list, so fields can be added without a null check. HeaderList and
        /// RowList in Cfg_Ds start as null.
        /// </summary>
        public List<Cfg_Field> FieldList { get; set; } = new List<Cfg_Field>();
    }

    /// <summary>
    /// 配置行中的一个字段
    /// </summary>
    public class Cfg_Field
    {
        public string name { get; set; }
        public string value { get; set; }
        public int type { get; set; }
        public string isprimary { get; set; }
        public string iskey { get; set; }
    }

    /// <summary>
    /// 配置列表表头定义
    /// </summary>
    public class Cfg_Field_Define
    {
        public string name { get; set; }
        public int type { get; set; }
        public int width { get; set; }
        public string iskey { get; set; }
        public string isprimary { get; set; }
        public string emptyable { get; set; }
        public string viewable { get; set; }
        public string validate { get; set; }
        public string remark { get; set; }
    }

    /// <summary>
    /// 配置数据集:表头与行
    /// </summary>
    public class Cfg_Ds
    {
        public List<Cfg_Field_Define> HeaderList { get; set; }
        public List<Cfg_Row> RowList { get; set; }
    }

    /// <summary>
    /// 配置节
    /// </summary>
    public class Cfg_Section
    {
        public string Name { get; set; }
        public string Tag { get; set; }
        public string Mode { get; set; }
        public string Test { get; set; }
        public Cfg_Ds Cfg_Ds { get; set; }
    }
}
