/*
 * Marks a member with a category whose displayed text is localized by passing the stored key to
 * GetLocalizedString, which looks it up through Res.GetString.
 */
namespace U2.Data.Client
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;

    [
    AttributeUsage(AttributeTargets.All)
    ]
    sealed internal class U2CategoryAttribute : CategoryAttribute
    {
        public U2CategoryAttribute(string category) : base(category) {
        }

        protected override string GetLocalizedString(string value) {
            return Res.GetString(value);
        }
    }
}
