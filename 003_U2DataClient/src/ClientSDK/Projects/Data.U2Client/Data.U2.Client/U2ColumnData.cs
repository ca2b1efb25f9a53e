/*
 * Holds one column's type and its values as a growing list of boxed objects.
 */
using System.Collections.Generic;

namespace U2.Data.Client;

internal sealed class U2ColumnData
{
    internal U2DATATYPE type;
    internal List<object> dataList = new ();
}
