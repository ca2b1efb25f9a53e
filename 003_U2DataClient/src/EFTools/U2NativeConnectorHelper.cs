/*
 * Declares two plain property bags: EFInfo groups entity names, column and extent lists and a
 * string-to-string lookup, while NativeCommandInfo groups fields, an action, a file name and U2
 * attribute metadata.
 */
using System.Collections.Generic;

namespace U2.Data.Client
{
    class EFInfo
    {
        public string EntityName { get; set; }
        public string EntityName2 { get; set; }
        public List<string> Columns { get; set; }
        public List<string> Extents { get; set; }
        public List<string> EntitySetBaseList { get; set; }
        public Dictionary<string,string> EntityTableLookup { get; set; }
    }
    class NativeCommandInfo
    {
        public string[] Fields { get; set; }
        public string Action { get; set; }
        public string FileName { get; set; }
        public List<U2Metadata.U2Attribute> U2AttributeList { get; set; }
    }
}
