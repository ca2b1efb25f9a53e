/*
 * Holds one untyped value of any kind in a single settable property.
 */
namespace U2.Data.Client.Common
{
	internal class MVClass
	{
        public object MyVal { get; set; }
	}
}
