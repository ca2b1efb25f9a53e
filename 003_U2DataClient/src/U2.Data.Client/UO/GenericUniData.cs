/*
 * Internal records that map a data object's properties to field positions and carry object values
 * and per-attribute updates, each with a named list type, plus a comparer that groups value
 * records by object type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using U2.Data.Client.UO;

namespace U2.Data.Client.UO
{
    /// <summary>
    /// 用于记录数据对象的属性信息和字段位置
    /// </summary>
    internal class U2FieldInfo
    {
        /// <summary>
        /// 相关类的某属性名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 属性所属的字段名
        /// </summary>
        public XmlElementAttribute RealName { get; set; }

        /// <summary>
        /// 属性的类型
        /// </summary>
        public Type FieldType { get; set; }

        /// <summary>
        /// 属性所对应字段的ID
        /// </summary>
        public int FieldLocation { get; set; }

        /// <summary>
        /// 属性在字段列表中的索引 (每一次的索引都可能会有变化)
        /// </summary>
        public int FieldIndex { get; set; }
    }

    /// <summary>
    /// Named list of property-to-field mappings; it adds nothing to List.
    /// </summary>
    internal class U2FieldInfoList : List<U2FieldInfo>
    {
    }

    internal class ValueData
    {
        public string ID { get; set; }

        public Type ObjectType { get; set; }

        public object ObjectData { get; set; }

        public Type ParentObjectType { get; set; }
    }

    internal class ValueDataList : List<ValueData>
    {
    }

    /// <summary>
    /// Describes one changed attribute: the owning object, the attribute name and its PropertyInfo,
    /// and the object and parent types.
    /// </summary>
    internal class UpdatedData
    {
        public string ID { get; set; }

        public object ObjectData { get; set; }

        public string Attribute { get; set; }

        public Type ObjectType { get; set; }

        public Type ParentObjectType { get; set; }

        public PropertyInfo AttrPropertyInfo { get; set; }
    }

    internal class UpdatedDataList : List<UpdatedData>
    {
    }

    internal class U2ValueDataComparer : IEqualityComparer<ValueData>
    {
        public bool Equals(ValueData x, ValueData y)
        {
            // Only ObjectType is compared, so records with different ID or ObjectData are equal
            // when their types match; Distinct, for example, keeps one record per type.
            return x.ObjectType == y.ObjectType;
        }

        public int GetHashCode(ValueData obj)
        {
            return obj.ObjectType.GetHashCode();
        }
    }
}
