/*
 * Runs DataFetcher against the database named by PG_CONN_STRING and checks the rows it returns,
 * along with the error number and message it sets through the ref parameters. Each call builds a
 * fresh fetcher through PGFetcher. The cases cover an Exec call, a bare procedure call, an output
 * parameter read back by a trailing select, and an unknown procedure, which yields null.
 */
using System.IO;
using System.Collections.Generic;
using LORVETRO.GenericBL;
using GenericDBManipulation;
using Xunit;

namespace NetNet.Tests
{
    public class DataFetcherTests
    {
        // begins behind the licence check: loads the startup parameters as License.cs does after a licence passes
        private static DataFetcher PGFetcher()
        {
            GenericConfigManager.LoadApplicationStartupParams(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..", "web", "SingleConStrings.DAT"), new Dictionary<string, string>(), "1", "");
            return new DataFetcher(GenericConfigManager.PG_CONN_STRING);
        }

        [Fact]
        public void ExecAndBareCallFormsReturnProcedureRows()
        {
            int intErr = -1; string strMsg = null;
            // The quoted argument holds a doubled quote, a backslash, a comma and the word select.
            // Row 2 must return it as O'Ne\il, select, with the doubled quote undone and the
            // backslash kept.
            var dt = PGFetcher().ExecuteTable("Exec stp_TestDataFetcher N'O''Ne\\il, select', 3", ref intErr, ref strMsg, 0);
            Assert.Equal(0, intErr);
            Assert.Equal(3, dt.Rows.Count);
            Assert.Equal("O'Ne\\il, select", dt.Rows[2]["sName"]);
            // Leading and trailing spaces, a dbo. prefix and no Exec keyword: the bare form must
            // still run the procedure, and its scalar must be the first argument, x.
            Assert.Equal("x", PGFetcher().ExecuteScalar(" dbo.stp_TestDataFetcher 'x',1 ", ref intErr, ref strMsg));
        }

        [Fact]
        public void DeclaredOutputParameterComesBack()
        {
            int intErr = -1; string strMsg = null;
            // @nLen is filled by the procedure and is expected as 4 for 'abcd'. @nNone is never
            // assigned, so isnull turns its null into 0.
            var ds = PGFetcher().ExecuteDataSet("declare @nLen int declare @nNone int Execute stp_TestDataFetcherOut 'abcd', @nLen output select @nLen, isnull(@nNone,0)", ref intErr, ref strMsg);
            Assert.Equal(0, intErr);
            Assert.Equal(4L, System.Convert.ToInt64(ds.Tables[0].Rows[0][0]));
            Assert.Equal(0L, System.Convert.ToInt64(ds.Tables[0].Rows[0][1]));
        }

        [Fact]
        public void BadStatementReturnsErrorNumberAndMessage()
        {
            // intErr starts at 0, so the test proves that the failing call sets a non-zero error
            // number.
            int intErr = 0; string strMsg = "";
            Assert.Null(PGFetcher().ExecuteTable("Exec stp_NoSuchProcedure 'a'", ref intErr, ref strMsg));
            Assert.NotEqual(0, intErr);
            Assert.Contains("stp_NoSuchProcedure", strMsg);
        }
    }
}
