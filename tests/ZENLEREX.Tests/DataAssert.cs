using System.Data;
using System.Linq;

namespace ZENLEREX.Tests
{
    internal static class DataAssert
    {
        /// <summary>The column's values, row by row, are exactly these.</summary>
        public static void Rows(DataTable table, string column, params string[] values)
        {
            Xunit.Assert.Equal(values, table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray());
        }
    }
}
