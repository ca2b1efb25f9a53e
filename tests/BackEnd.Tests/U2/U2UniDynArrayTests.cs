/*
 * Checks U2UniDynArray: how it counts, reads and edits fields, values and subvalues split by the
 * marks, and how it converts to DataSet and DataTable and back.
 */
using System.Data;
using U2.Data.ClientTypes;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class U2UniDynArrayTests
    {
        /// <summary>
        /// The field, value and subvalue marks that split the test strings.
        /// </summary>
        private const string FM = "\u00fe", VM = "\u00fd", SM = "\u00fc";

        [Fact]
        public void EditingFollowsTheMarks()
        {
            // Four fields: a name, a field with two values where the second has a subvalue, an
            // empty field, and a city.
            var dyn = new U2UniDynArray("ANN" + FM + "555-1" + VM + "555-2" + SM + "x" + FM + "" + FM + "LONDON");

            Assert.Equal(4, dyn.GetDcount());
            Assert.Equal(2, dyn.GetDcount(2));
            // Value 2 of field 2 holds two subvalues, 555-2 and x.
            Assert.Equal(2, dyn.GetDcount(2, 2));
            Assert.Equal(0, dyn.GetDcount(3));
            // An empty field and a field past the end both count 0.
            Assert.Equal(0, dyn.GetDcount(7));
            Assert.Equal("555-2", dyn.Extract(2, 2, 1).ToString());
            // GetCount gives 1 for field 2, one less than GetDcount(2).
            Assert.Equal(1, dyn.GetCount(2));

            dyn.Replace(2, 1, "555-9");
            // Inserting at field 1 shifts every field down by one, so the name moves to field 2.
            dyn.Insert(1, "C1");
            Assert.Equal("C1" + FM + "ANN" + FM + "555-9" + VM + "555-2" + SM + "x" + FM + "" + FM + "LONDON", dyn.ToString());

            // Remove returns field 2 and takes it out, so the following Delete(3) drops the empty
            // field.
            Assert.Equal("ANN", dyn.Remove(2).ToString());
            dyn.Delete(3);
            Assert.Equal("C1" + FM + "555-9" + VM + "555-2" + SM + "x" + FM + "LONDON", dyn.ToString());
        }

        [Fact]
        public void DataSetHoldsSingleAndMultivaluedFieldsAndBuildsAnArrayBack()
        {
            var dyn = new U2UniDynArray("ANN" + FM + "555-1" + VM + "555-2" + FM + "LONDON");

            DataSet set = dyn.ToDataSet();
            // Single-valued fields fill one row of Table_FM, and each value of the multivalued
            // field gets its own row in Table_VM.
            Assert.Equal(new object[] { "ANN", "LONDON" }, set.Tables["Table_FM"].Rows[0].ItemArray);
            Assert.Equal("555-2", set.Tables["Table_VM"].Rows[1][0]);
            DataTable explode = dyn.ToDataTableExplode();
            Assert.Equal("LONDON", explode.Rows[0][1]);
            // The exploded table has one row per value and one column per field.
            Assert.Equal("555-2", explode.Rows[1][2]);

            var back = new U2UniDynArray(set);
            Assert.Equal("LONDON", back.Extract(2).ToString());
            Assert.Equal("555-2", back.Extract(3, 2).ToString());
            Assert.Equal(2, back.GetDcount(3));
            Assert.Equal("A" + FM + "B", new U2UniDynArray(new U2UniDynArray("A" + FM + "B").ToDataSet()).ToString());
            dyn.Replace(3, "PARIS");
            // Replacing field 3 changes the second single-valued column of Table_FM.
            Assert.Equal("PARIS", dyn.ToDataSet().Tables["Table_FM"].Rows[0][1]);
        }
    }
}
