/*
 * Row-updating event data whose Command property is typed as U2Command; every constructor argument
 * passes unchanged to the RowUpdatingEventArgs base.
 */
using System.Data;
using System.Data.Common;


namespace U2.Data.Client
{
    public sealed class U2RowUpdatingEventArgs : RowUpdatingEventArgs
    {

        public U2RowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping)
        {

        }

        new public U2Command Command
        {
            get
            {
                // A null base command casts to null, but any other IDbCommand type throws
                // InvalidCastException.
                return (U2Command)base.Command;
            }
            set
            {
                base.Command = value;
            }
        }

    }
}
