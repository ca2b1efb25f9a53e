using System;

#nullable disable

namespace U2.Data.Client
{
	/// <summary>
	/// Meta Data holds the description of each column in a query
	/// this meta data is required in order to read rows that are
	/// returned from the database
	/// </summary>
	internal sealed class MetaData
	{
        internal int		ordinal;
        internal TypeMap	typemap;
        internal int		size;
        internal ushort		precision;
        internal short		scale;
        internal bool		isAutoIncrement;
        internal bool		isUnique;
        internal bool		isReadOnly;
        internal bool		isNullable;
        internal bool		isRowVersion;
        internal bool		isLong;
        internal bool		isIdentity;
        internal bool		isKeyColumn;
        internal string     baseSchemaName;
        internal string		baseCatalogName;
        internal string		baseTableName;
        internal string     baseColumnName;

        internal bool isGenerated 
        {
            get
            {
                return ((null == this.baseTableName) || (0 == this.baseTableName.Length));
            }
        }

        internal bool ColumnCanBeUsedInWhereClause
        {
            get
            {
                return (((System.Data.DbType.Single != this.typemap._dbType) && 
                        (System.Data.DbType.Double != this.typemap._dbType) &&
                        (false == this.isLong) &&
                        (false == this.isGenerated)) ? true : false);
            }
        }
	}
}
