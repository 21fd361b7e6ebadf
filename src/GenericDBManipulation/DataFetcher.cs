using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace GenericDBManipulation
{
    /// <summary>
    /// Runs the SQL text the pages build (mostly "Exec stp_... 'a', 1") on one database. Errors do not throw:
    /// the error number (0 = success) and message come back through the ref arguments.
    /// </summary>
    public class DataFetcher
    {
        #region Declarations
        private readonly string strConnectionString;
        private Database dbFetcher;
        private IDataReader drOpen;
        #endregion

        public DataFetcher(string strpConnectionString)
        {
            strConnectionString = strpConnectionString;
        }

        /// <summary>True while a reader from ExecuteReader holds the connection open.</summary>
        public bool IsConnected
        {
            get { return drOpen != null && !drOpen.IsClosed; }
        }

        #region Execute
        public DataSet ExecuteDataSet(string strQuery, ref int intErrorNo, ref string strErrorMsg)
        {
            return Execute(strQuery, ref intErrorNo, ref strErrorMsg, db => db.ExecuteDataSet(CommandType.Text, strQuery));
        }

        /// <summary>The intTableIndex'th result set of the query.</summary>
        public DataTable ExecuteTable(string strQuery, ref int intErrorNo, ref string strErrorMsg, int intTableIndex = 0)
        {
            DataSet ds = ExecuteDataSet(strQuery, ref intErrorNo, ref strErrorMsg);
            return ds != null && ds.Tables.Count > intTableIndex ? ds.Tables[intTableIndex] : null;
        }

        public object ExecuteScalar(string strQuery, ref int intErrorNo, ref string strErrorMsg)
        {
            return Execute(strQuery, ref intErrorNo, ref strErrorMsg, db => db.ExecuteScalar(CommandType.Text, strQuery));
        }

        /// <summary>Runs a statement that returns no rows; returns the rows affected.</summary>
        public int ExecuteQuery(string strQuery, ref int intErrorNo, ref string strErrorMsg)
        {
            return Execute(strQuery, ref intErrorNo, ref strErrorMsg, db => db.ExecuteNonQuery(CommandType.Text, strQuery));
        }

        /// <summary>The reader keeps the connection open until it is closed or CloseConnection is called.</summary>
        public IDataReader ExecuteReader(string strQuery, ref int intErrorNo, ref string strErrorMsg)
        {
            CloseConnection();
            drOpen = Execute(strQuery, ref intErrorNo, ref strErrorMsg, db => db.ExecuteReader(CommandType.Text, strQuery));
            return drOpen;
        }

        public void CloseConnection()
        {
            if (drOpen != null)
                drOpen.Dispose();
            drOpen = null;
        }

        private T Execute<T>(string strQuery, ref int intErrorNo, ref string strErrorMsg, Func<Database, T> fnExecute)
        {
            try
            {
                intErrorNo = 0;
                strErrorMsg = "";
                if (dbFetcher == null)
                    dbFetcher = DatabaseFactory.CreateDatabase(strConnectionString, true);
                return fnExecute(dbFetcher);
            }
            catch (MySqlConnector.MySqlException ex)
            {
                intErrorNo = ex.Number != 0 ? ex.Number : -1;
                strErrorMsg = ex.Message;
            }
            catch (Exception ex)
            {
                intErrorNo = -1;
                strErrorMsg = ex.Message;
            }
            return default(T);
        }
        #endregion

        /// <summary>
        /// Splits a connection string into { database, the string without its database } so that the caller can open
        /// the server and change to the database; the database is "" when the string names none.
        /// </summary>
        public static string[] SharedConnStrModifier(string strpConnectionString)
        {
            DbConnectionStringBuilder csbConn = new DbConnectionStringBuilder { ConnectionString = strpConnectionString };
            string strDatabase = "";
            foreach (string strKey in new[] { "Database", "Initial Catalog" })
            {
                object objValue;
                if (csbConn.TryGetValue(strKey, out objValue))
                {
                    strDatabase = Convert.ToString(objValue);
                    csbConn.Remove(strKey);
                }
            }
            return new[] { strDatabase, csbConn.ConnectionString };
        }
    }
}
