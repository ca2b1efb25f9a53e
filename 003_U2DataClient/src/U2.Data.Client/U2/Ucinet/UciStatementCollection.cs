/*
 * Defines a linked list of UciStatement objects with only an empty constructor.
 */
using System.Collections.Generic;

namespace U2.Data.Client.Ucinet
{
    internal sealed class UciStatementCollection : LinkedList<UciStatement>
    {
        public UciStatementCollection()
        {

        }
    }
}
