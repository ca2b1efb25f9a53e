/*
 * Marker strings, with a regular expression built from them, for tagging table, alias and column
 * names, plus placeholder literals for the CURRENT_DATE and CURRENT_TIME keywords.
 */
namespace U2.Data.Client
{
    internal sealed class U2EFConsts
    {

        public static string sep_lingq_table = "__lingq__table";
        public static string sep_lingq_alias = "__lingq__alias";
        public static string sep_lingq_column = "__lingq__column";
        public static string start = "_start";
        public static string end = "_end";
        /// <summary>
        /// Lazy match between markers: in "A__lingq__alias_startB__lingq__alias_endC" it matches
        /// everything from the first marker through "_end", leaving "A" and "C".
        /// </summary>
        public static string sep_reg_todel = "__lingq__.*?" + start + ".*?__lingq__.*?" + end;

        public static string uv_current_date = "CURRENT_DATE";
        public static string uv_current_date_lingq = "'uvCURRENT_DATE_lingq'";

        public static string uv_current_time = "CURRENT_TIME";
        public static string uv_current_time_lingq = "'uvCURRENT_TIME_lingq'";
    }
}
