/*
 * Holds one table entry as plain strings: its name, type and base file name, its expression,
 * association, SlistName, access setting and description, all assigned by callers.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal sealed class U2SQLTAB
    {
        public string TableName { get; set; }
        public string TableType { get; set; }
        public string BaseFileName { get; set; }
        public string TableExpression { get; set; }
        public string Association { get; set; }
        public string SlistName { get; set; }
        public string AccessSetting { get; set; }
        public string Description { get; set; }
    }
}
