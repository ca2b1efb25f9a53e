using System.Collections.Generic;
using System.Data;
using U2.Data.Client.U2Metadata;
using U2.Data.Client;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class U2ReflectionTests
    {
        /// <summary>
        /// Property order sets field order: Name is field 1, Age field 2 and Phones field 3.
        /// </summary>
        public class Customer
        {
            public string Name { get; set; }
            public int Age { get; set; }
            public List<string> Phones { get; set; }
        }

        [Fact]
        public void MultivalueRowsBecomeObjectsAndBack()
        {
            var parameter = new U2Parameter();
            var customers = new List<Customer>
            {
                new Customer { Name = "ANN", Age = 41, Phones = new List<string> { "555-1", "555-2" } },
                new Customer { Name = "BOB", Age = 7, Phones = new List<string> { "555-3" } },
            };

            parameter.POCO_To_MV(customers, ThrowExceptionOnError: true);
            Assert.Equal("ANN\u00fe41\u00fe555-1\u00fd555-2\u00ffBOB\u00fe7\u00fe555-3", parameter.Value);

            List<Customer> back = parameter.MV_To_POCO<Customer>(ThrowExceptionOnError: true);
            Assert.Equal(2, back.Count);
            Assert.Equal("BOB", back[1].Name);
            Assert.Equal(7, back[1].Age);
            Assert.Equal(new[] { "555-1", "555-2" }, back[0].Phones);

            // An unset int is written as 0 and a null list as an empty field, so the record still
            // has three fields and ends with a field mark.
            parameter.POCO_To_MV(new List<Customer> { new Customer { Name = "CY" } }, ThrowExceptionOnError: true);
            Assert.Equal("CY\u00fe0\u00fe", parameter.Value);
            // On the way back an empty Age field becomes 0 and the single phone becomes a one-item
            // list.
            parameter.Value = "CY\u00fe\u00fe555-4";
            Customer cy = Assert.Single(parameter.MV_To_POCO<Customer>(ThrowExceptionOnError: true));
            Assert.Equal(0, cy.Age);
            Assert.Equal(new[] { "555-4" }, cy.Phones);
        }

        public class FileRow
        {
            public string Name { get; set; }
            public int Records { get; set; }
        }

        [Fact]
        public void ListBecomesDataTableAndBack()
        {
            var files = new List<FileRow> { new FileRow { Name = "VOC", Records = 12 }, new FileRow { Name = "CUSTOMERS", Records = 3 } };

            DataTable table = files.toDataTable();
            // The table is named after the element type with List appended, and the columns follow
            // property order.
            Assert.Equal("FileRowList", table.TableName);
            Assert.Equal(new[] { "Name", "Records" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
            Assert.Equal("CUSTOMERS", table.Rows[1]["Name"]);

            // Rows come back as objects in the same order, with both properties restored.
            List<FileRow> back = table.toList<FileRow>();
            Assert.Equal(3, back[1].Records);
            Assert.Equal("VOC", back[0].Name);
        }
    }
}
