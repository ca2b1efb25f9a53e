/*
 * A description attribute whose text is a Res key, replaced on first read by Res's string, or kept
 * when Res has none.
 */
namespace U2.Data.Client
{
    using System;
    using System.ComponentModel;

    [
    AttributeUsage(AttributeTargets.All)
    ]
    sealed internal class U2DescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;

        public U2DescriptionAttribute(string description) : base(description) {
        }

        public override string Description {
            get {
                if (!replaced) {
                    replaced = true;
                    // Storing the looked-up text means later reads skip the lookup.
                    DescriptionValue = Res.GetString(base.Description);
                }
                return base.Description;
            }
        }
    }
}
