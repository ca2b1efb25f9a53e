/*
 * Describes one column returned by a stored subroutine: its schema and routine, name and position,
 * provider and .NET type, size, precision, scale and nullability.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2SubroutineColumns
    {
        public string Schema { get; set; }
        public string StoredProcedure { get; set; }
        public string Name { get; set; }
        public int Ordinal { get; set; }
        public int ProviderType { get; set; }
        /// <summary>
        /// Holds the .NET Type object itself rather than a type name.
        /// </summary>
        public Type FrameworkType { get; set; }
        public int MaxLength { get; set; }
        public short Precision { get; set; }
        public short Scale { get; set; }
        public bool IsNullable { get; set; }


    }
}
