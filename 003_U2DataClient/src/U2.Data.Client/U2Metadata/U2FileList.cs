/*
 * Names a list of U2File objects; it adds nothing to List<U2File>.
 */
using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    class U2FileList : List<U2File>
    {
        public U2FileList() { }
    }
}
