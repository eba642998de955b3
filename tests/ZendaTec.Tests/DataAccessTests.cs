/*
 * Exercises the DAC data-access class against a live database. Each test builds DAC objects for
 * SQL text or a stored procedure and fills a DbParameterArrayList with parameters made by the
 * DAC's own GetParameter overloads. The tests then check reads, writes, single values and the
 * DACException raised on failure. xUnit creates a new instance for each test, so the constructor
 * rebuilds dac_test with two rows before every test, and the ids and counts the tests expect start
 * from that state.
 */
using System;
using System.Data;
using System.Linq;
using Dormenix.DataAccessLayer;
using Xunit;

namespace ZendaTec.Tests
{
    public class DataAccessTests
    {
        /// <summary>
        /// Builds a DAC for one command; the Text default lets most calls pass only the SQL.
        /// </summary>
        static DAC NewDAC(string text, CommandType type = CommandType.Text)
        {
            return new DAC(db.JALMEFENProviderName, db.GetConnectionString(), text, type);
        }

        public DataAccessTests()
        {
            // Dropping and recreating the table resets AUTO_INCREMENT, which the ids 1 and 2 and
            // the new id 3 in WritesAndReturnsTheNewId rely on.
            Hosts.Sql("DROP TABLE IF EXISTS dac_test; CREATE TABLE dac_test ([id] INT AUTO_INCREMENT PRIMARY KEY, [name] VARCHAR(50));" +
                      "INSERT INTO dac_test ([name]) VALUES ('alpha'), ('beta');" +
                      "DROP PROCEDURE IF EXISTS dac_by_name; CREATE PROCEDURE dac_by_name(IN WantedName VARCHAR(50)) SELECT [id], [name] FROM dac_test WHERE [name] = WantedName;");
        }

        [Fact]
        public void ReadsTextAndProcedureWithParameters()
        {
            DAC dac = NewDAC("SELECT [name] FROM dac_test WHERE [id] > @id ORDER BY [id]");
            DbParameterArrayList parameters = new DbParameterArrayList();
            // With @id = 0 both rows match, so the view holds alpha then beta in id order.
            parameters.Add(dac.GetParameter("@id", DbType.Int32, 0));
            DataView view = dac.GetDataView(parameters);
            Assert.Equal(new[] { "alpha", "beta" }, new[] { view[0]["name"], view[1]["name"] });
            // A new list for the second call: with @id = 1 only beta (id 2) is left, and
            // Assert.Single fails on any other row count.
            DbParameterArrayList second = new DbParameterArrayList();
            second.Add(dac.GetParameter("@id", DbType.Int32, 1));
            Assert.Equal("beta", Assert.Single(dac.GetDataTable(second).Rows.Cast<DataRow>())["name"]);
            Assert.Equal(2, NewDAC("SELECT * FROM dac_test").GetDataTable().Rows.Count);

            DAC proc = NewDAC("dac_by_name", CommandType.StoredProcedure);
            DbParameterArrayList byName = new DbParameterArrayList();
            byName.Add(proc.GetParameter("@WantedName", DbType.String, 50, "beta"));
            // The procedure's result comes back as the first table of the DataSet.
            Assert.Equal("beta", proc.GetDataSet(byName).Tables[0].Rows[0]["name"]);

            // The same query is set up through properties instead of the constructor: provider,
            // connection string, command type and text.
            DAC configured = new DAC();
            configured.ProviderName = db.JALMEFENProviderName;
            configured.ConnectionString = db.GetConnectionString();
            configured.TheCommandType = CommandType.Text;
            configured.TheCommandText = "SELECT * FROM dac_test";
            Assert.Equal(2, configured.GetDataTable().Rows.Count);
        }

        [Fact]
        public void WritesAndReturnsTheNewId()
        {
            // The insert and SELECT LAST_INSERT_ID() run as one batch, so InsertReturnID yields
            // this row's id: 3, after the two seeded rows.
            DAC insert = NewDAC("INSERT INTO dac_test ([name]) VALUES (@name); SELECT LAST_INSERT_ID();");
            DbParameterArrayList parameters = new DbParameterArrayList();
            parameters.Add(insert.GetParameter("@name", DbType.String, "gamma"));
            Assert.Equal(3, Convert.ToInt32(insert.InsertReturnID(parameters)));

            // Update and Delete report a bool: true when the statement hit id 3, false for id 99,
            // which matches no row.
            Assert.True(NewDAC("UPDATE dac_test SET [name] = 'delta' WHERE [id] = 3").Update());
            Assert.False(NewDAC("DELETE FROM dac_test WHERE [id] = 99").Delete());
            DAC delete = NewDAC("DELETE FROM dac_test WHERE [name] = @name");
            DbParameterArrayList named = new DbParameterArrayList();
            named.Add(delete.GetParameter("@name", DbType.String, "delta"));
            Assert.True(delete.Delete(named));
            // ExecuteNonQuery returns the affected-row count: 2 for the two-row insert.
            Assert.Equal(2, NewDAC("INSERT INTO dac_test ([name]) VALUES ('x'), ('y')").ExecuteNonQuery());
        }

        [Fact]
        public void ReturnsOneValue()
        {
            // count(*) comes back boxed as a 64-bit value, hence 2L; a boxed int 2 would not
            // compare equal.
            Assert.Equal(2L, NewDAC("SELECT count(*) FROM dac_test").ExecuteScalar());
            DAC dac = NewDAC("SELECT [name] FROM dac_test WHERE [id] = @id");
            DbParameterArrayList parameters = new DbParameterArrayList();
            // The (object) cast and the explicit direction pick the overload that takes a
            // ParameterDirection; @id = 2 selects beta.
            parameters.Add(dac.GetParameter("@id", DbType.Int32, (object)2, ParameterDirection.Input));
            Assert.Equal("beta", dac.GetScalarValue(parameters));
        }

        [Fact]
        public void FailuresSurfaceAsDACException()
        {
            // A missing table makes GetDataSet throw; the DACException names the class and method
            // where it failed and wraps the provider's error as InnerException.
            DACException failed = Assert.Throws<DACException>(() => NewDAC("SELECT * FROM no_such_table").GetDataSet());
            Assert.Equal("Dormenix.DataAccessLayer.DAC", failed.ErrorClass);
            Assert.Equal("GetDataSet", failed.ErrorMehtod);
            Assert.NotNull(failed.InnerException);

            DbParameterArrayList list = new DbParameterArrayList();
            // The list takes only parameter objects: adding a string is refused with a
            // DACException that wraps an ArgumentException.
            DACException refused = Assert.Throws<DACException>(() => list.Add((object)"not a parameter"));
            Assert.IsType<ArgumentException>(refused.InnerException);
            // AddRange gets one valid parameter followed by an int and throws; the empty-list
            // check after it shows that nothing from the range was kept, not even the valid first
            // item.
            Assert.Throws<DACException>(() => list.AddRange(new object[] { NewDAC("").GetParameter("@a", DbType.Int32, 1), 2 }));
            Assert.Empty(list);
        }
    }
}
