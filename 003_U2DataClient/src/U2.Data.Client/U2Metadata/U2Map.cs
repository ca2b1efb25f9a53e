/*
 * Converts between DataTable rows and lists of objects by reflection, matching column names to
 * public member names. toList creates one T per row and hands it to mapRow, which copies every
 * column that has a same-named property, converting each value through getData. toDataTable builds
 * one column per public instance property or field of the list's element type. It then adds one
 * row per item by reading each column's member back by name. The generic toDataTable overload only
 * casts the list and forwards to the IList one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Data;

namespace U2.Data.Client.U2Metadata
{
    static class U2MapUtil
    {
        // Data Table to List

        public static List<T> toList<T>(this DataTable table)
        {
            List<T> lista = new List<T>();
            T t;
            Type type = typeof(T);

            for (int i = 0; i < table.Rows.Count; i++)
            {
                t = (T)Activator.CreateInstance(type);

                mapRow(t, table, type, i);

                lista.Add(t);
            }
            return lista;
        }

        private static void mapRow(object vOb, DataTable table, Type type, int row)
        {
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                string col_name = table.Columns[i].ColumnName;
                // GetProperty looks up a public property by exact, case-sensitive name. A column
                // with no match is skipped, which leaves that property at the value its
                // constructor gave it.
                PropertyInfo prop = type.GetProperty(col_name);
                if (prop == null)
                    continue;

                object value = getData(prop, table.Rows[row][i]);
                prop.SetValue(vOb, value, null);
            }
        }

        private static object getData(PropertyInfo prop, object value)
        {
            // A database null for a value-type property becomes that type's default, so DBNull
            // into an Int32 gives 0 rather than reaching the Convert calls below.
            if (value == DBNull.Value && prop.PropertyType.IsValueType)
                return Activator.CreateInstance(prop.PropertyType);
            if (prop.PropertyType.Name.Equals("Int32"))
                return Convert.ToInt32(value);
            else if (prop.PropertyType.Name.Equals("Int16"))
                return Convert.ToInt16(value);
            else if (prop.PropertyType.Name.Equals("Double"))
                return Convert.ToDouble(value);
            else if (prop.PropertyType.Name.Equals("DateTime"))
                return Convert.ToDateTime(value);
            else
                return Convert.ToString(value).Trim();
        }

        // List to Data Table

        public static DataTable toDataTable<T>(List<T> list)
        {
            return toDataTable((IList)list);
        }

        /// <summary>
        /// Returns null when the list's runtime type isn't generic, such as an ArrayList. Otherwise
        /// the element type comes from the first generic argument.
        /// </summary>
        public static DataTable toDataTable(this IList list)
        {
            DataTable table = null;
            Type type = list.GetType();
            if (type.IsGenericType)
            {
                Type typeOfTable = type.GetGenericArguments()[0]; // List type
                // The table is named after the element type, so a list of Customer gives
                // "CustomerList".
                table = new DataTable(typeOfTable.Name + "List");
                //generate columns
                foreach (MemberInfo memberInfo in typeOfTable.GetMembers(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (memberInfo.MemberType == MemberTypes.Property)
                    {
                        PropertyInfo prop = memberInfo as PropertyInfo;
                        table.Columns.Add(prop.Name, prop.PropertyType);
                    }
                    else if (memberInfo.MemberType == MemberTypes.Field)
                    {
                        FieldInfo field = memberInfo as FieldInfo;
                        table.Columns.Add(field.Name, field.FieldType);
                    }
                }

                // generate rows
                foreach (object objectInList in list)
                {

                    int index = 0;
                    // itemArray follows column order, and index tracks the current column position
                    // for Rows.Add.
                    object[] itemArray = new object[table.Columns.Count];
                    foreach (DataColumn column in table.Columns)
                    {
                        // Columns were created from public member names, so GetMember finds at
                        // least one entry. [0] takes the first when a name has several matches.
                        MemberInfo memberInfo = typeOfTable.GetMember(column.ColumnName)[0];
                        if (memberInfo.MemberType == MemberTypes.Property)
                        {
                            PropertyInfo prop = memberInfo as PropertyInfo;
                            itemArray[index] = prop.GetValue(objectInList, null);
                        }
                        else if (memberInfo.MemberType == MemberTypes.Field)
                        {
                            FieldInfo field = memberInfo as FieldInfo;
                            itemArray[index] = field.GetValue(objectInList);
                        }
                        index++;
                    }
                    table.Rows.Add(itemArray);
                }
            }

            return table;
        }
    }
}
