/*
 * A serializable List of U2Schema objects that adds no members of its own.
 */
using System;
using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2SchemaList : List<U2Schema>
    {
    }
}
