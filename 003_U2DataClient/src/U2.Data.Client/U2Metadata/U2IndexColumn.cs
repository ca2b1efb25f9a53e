/*
 * Declares an empty type whose only member is a parameterless constructor.
 */
namespace U2.Data.Client.U2Metadata
{
    class U2IndexColumn
    {
        public U2IndexColumn()
        {
        }
    }
}
