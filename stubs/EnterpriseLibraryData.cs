// Stand-in for Microsoft Enterprise Library Data (Microsoft.Practices.EnterpriseLibrary.Data: DatabaseFactory, Database),
// which the package registry does not serve. Only the members the code calls, over MySqlConnector and MariaDB.
// It also turns the T-SQL call forms the code sends ("Exec proc 'a',1", "Execute ...", a bare "proc 'a'" and the
// "declare @x int Exec proc @x output select @x" batch) into MariaDB CALL statements.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>The callers pass the connection string itself.</summary>
        public static Database CreateDatabase(string strConnectionString)
        {
            return new Database(strConnectionString);
        }

        public static Database CreateDatabase(string strConnectionString, bool bIsConnectionString)
        {
            return new Database(strConnectionString);
        }
    }

    public class Database
    {
        #region Declarations
        private static readonly Regex rxDeclare = new Regex(@"^\s*declare\s+(@\w+\s+\w+(\s*\([\d\s,]*\))?\s*,?\s*)+;?", RegexOptions.IgnoreCase);
        private static readonly Regex rxExec = new Regex(@"^\s*(exec|execute)\s+", RegexOptions.IgnoreCase);
        private static readonly Regex rxFirstWord = new Regex(@"^\s*([\w\.\[\]]+)(\s|$)");
        private static readonly HashSet<string> hsKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "select", "insert", "update", "delete", "set", "call", "with", "create", "drop", "alter", "truncate", "replace",
            "show", "begin", "use", "if", "do", "commit", "rollback", "start", "explain", "describe", "grant", "lock", "unlock" };
        #endregion

        public Database(string strConnectionString)
        {
            // the batch form reads @variables back, so MySqlConnector must leave them to the server; the code uses no System.Transactions,
            // and Mono's WCF leaves an ambient transaction on its thread, which later commands must not join (XA, never committed)
            ConnectionString = new MySqlConnectionStringBuilder(strConnectionString) { AllowUserVariables = true, AutoEnlist = false }.ConnectionString;
        }

        public string ConnectionString { get; private set; }

        #region Stored procedure with values bound to its parameters in order
        public DataSet ExecuteDataSet(string strProcName, params object[] objValues)
        {
            return Run(CommandType.StoredProcedure, strProcName, objValues, Fill);
        }

        public object ExecuteScalar(string strProcName, params object[] objValues)
        {
            return Run(CommandType.StoredProcedure, strProcName, objValues, cmd => cmd.ExecuteScalar());
        }

        public int ExecuteNonQuery(string strProcName, params object[] objValues)
        {
            return Run(CommandType.StoredProcedure, strProcName, objValues, cmd => cmd.ExecuteNonQuery());
        }
        #endregion

        #region Command text (T-SQL call forms translated)
        public DataSet ExecuteDataSet(CommandType cmdType, string strCommandText)
        {
            return Run(cmdType, strCommandText, null, Fill);
        }

        public object ExecuteScalar(CommandType cmdType, string strCommandText)
        {
            return Run(cmdType, strCommandText, null, cmd => cmd.ExecuteScalar());
        }

        public int ExecuteNonQuery(CommandType cmdType, string strCommandText)
        {
            return Run(cmdType, strCommandText, null, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>The reader holds the connection open; closing the reader closes it.</summary>
        public IDataReader ExecuteReader(CommandType cmdType, string strCommandText)
        {
            MySqlConnection con = new MySqlConnection(ConnectionString);
            try
            {
                con.Open();
                return PrepareCommand(con, cmdType, strCommandText, null).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                con.Dispose();
                throw;
            }
        }
        #endregion

        #region Helpers
        private static DataSet Fill(MySqlCommand cmd)
        {
            DataSet ds = new DataSet();
            new MySqlDataAdapter(cmd).Fill(ds);
            return ds;
        }

        private T Run<T>(CommandType cmdType, string strText, object[] objValues, Func<MySqlCommand, T> fnExecute)
        {
            using (MySqlConnection con = new MySqlConnection(ConnectionString))
            {
                con.Open();
                return fnExecute(PrepareCommand(con, cmdType, strText, objValues));
            }
        }

        private static MySqlCommand PrepareCommand(MySqlConnection con, CommandType cmdType, string strText, object[] objValues)
        {
            MySqlCommand cmd = new MySqlCommand { Connection = con, CommandType = cmdType, CommandTimeout = 0 };
            if (cmdType != CommandType.StoredProcedure)
            {
                cmd.CommandText = PadCall(con, TranslateSql(strText));
                return cmd;
            }
            cmd.CommandText = ProcName(strText);
            if (objValues == null)
                return cmd;
            // as Enterprise Library does: discover the procedure's parameters and give them the values in order
            MySqlCommandBuilder.DeriveParameters(cmd);
            List<MySqlParameter> lstParams = new List<MySqlParameter>();
            foreach (MySqlParameter param in cmd.Parameters)
                if (param.Direction != ParameterDirection.ReturnValue)
                    lstParams.Add(param);
            if (lstParams.Count < objValues.Length)
                throw new InvalidOperationException("The number of parameters does not match number of values for stored procedure " + cmd.CommandText);
            // parameters past the values given take NULL, as a T-SQL parameter's default would
            for (int intIndex = 0; intIndex < lstParams.Count; intIndex++)
                lstParams[intIndex].Value = intIndex < objValues.Length ? objValues[intIndex] ?? DBNull.Value : DBNull.Value;
            return cmd;
        }

        /// <summary>
        /// A T-SQL call may leave out the trailing parameters that have defaults (callers of one procedure pass 15 to 21
        /// values): a translated "CALL p(...)" gets NULL for each parameter of p past the arguments given.
        /// </summary>
        private static string PadCall(MySqlConnection con, string strSql)
        {
            Match match = Regex.Match(strSql, @"^CALL (\w+)\((.*)\)$", RegexOptions.Singleline);
            if (!match.Success)
                return strSql;
            int intArgs = 0, intDepth = 0;
            bool bQuoted = false;
            string strArgs = match.Groups[2].Value;
            for (int intPos = 0; intPos < strArgs.Length; intPos++)
            {
                char ch = strArgs[intPos];
                if (bQuoted && ch == '\\') intPos++;
                else if (ch == '\'') bQuoted = !bQuoted;
                else if (!bQuoted && ch == '(') intDepth++;
                else if (!bQuoted && ch == ')' && --intDepth < 0) return strSql;     // a batch: the CALL ends before
                else if (!bQuoted && intDepth == 0 && ch == ',') intArgs++;
            }
            if (strArgs.Trim().Length > 0) intArgs++;
            MySqlCommand cmdCount = new MySqlCommand("SELECT COUNT(*) FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() " +
                "AND SPECIFIC_NAME = @p AND ROUTINE_TYPE = 'PROCEDURE'", con);
            cmdCount.Parameters.AddWithValue("@p", match.Groups[1].Value);
            int intParams = Convert.ToInt32(cmdCount.ExecuteScalar());
            if (intParams <= intArgs)
                return strSql;
            StringBuilder sbSql = new StringBuilder(strSql, 0, strSql.Length - 1, strSql.Length + 6 * intParams);
            for (int intIndex = intArgs; intIndex < intParams; intIndex++)
                sbSql.Append(intIndex == 0 ? "NULL" : ", NULL");
            return sbSql.Append(')').ToString();
        }

        private static string ProcName(string strName)
        {
            strName = strName.Trim().Replace("[", "").Replace("]", "");
            return strName.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase) ? strName.Substring(4) : strName;
        }

        /// <summary>
        /// Turns the T-SQL procedure call forms into MariaDB: "Exec p 'a', 1" / "Execute p" / "p 'a'" become "CALL p('a', 1)";
        /// "declare @x int ... Exec p 'a', @x output select @x" becomes "SET @x = CAST(NULL AS SIGNED); CALL p('a', @x); SELECT @x".
        /// Any other statement is sent as it is.
        /// </summary>
        public static string TranslateSql(string strSql)
        {
            string strText = strSql.Trim().TrimEnd(';');
            List<string> lstVars = new List<string>();
            Match match;
            while ((match = rxDeclare.Match(strText)).Success)
            {
                foreach (Match var in Regex.Matches(match.Value.Substring(match.Value.IndexOf('@')), @"(@\w+)\s+(\w+)"))
                    lstVars.Add(var.Groups[1].Value + " = " + TypedNull(var.Groups[2].Value.ToLower()));
                strText = strText.Substring(match.Length);
            }
            match = rxExec.Match(strText);
            if (match.Success)
                strText = strText.Substring(match.Length);
            else
            {
                match = rxFirstWord.Match(strText);
                if (lstVars.Count == 0 && (!match.Success || hsKeywords.Contains(match.Groups[1].Value)))
                    return strSql;
            }
            match = rxFirstWord.Match(strText);
            if (!match.Success)
                return strSql;
            StringBuilder sbSql = new StringBuilder();
            if (lstVars.Count > 0)
                sbSql.Append("SET ").Append(string.Join(", ", lstVars)).Append("; ");
            sbSql.Append("CALL ").Append(ProcName(match.Groups[1].Value)).Append('(');
            string strRest = SplitArguments(strText.Substring(match.Groups[1].Index + match.Groups[1].Length), sbSql);
            sbSql.Append(')');
            if (strRest.Length > 0)
                sbSql.Append("; ").Append(Regex.Replace(strRest, @"\bisnull\s*\(", "IFNULL(", RegexOptions.IgnoreCase));
            return sbSql.ToString();
        }

        /// <summary>A NULL of the declared T-SQL type, so that an output variable left unset keeps its type.</summary>
        private static string TypedNull(string strType)
        {
            if (Regex.IsMatch(strType, "int|bit")) return "CAST(NULL AS SIGNED)";
            if (Regex.IsMatch(strType, "float|real")) return "CAST(NULL AS DOUBLE)";
            if (Regex.IsMatch(strType, "decimal|numeric|money")) return "CAST(NULL AS DECIMAL(38,10))";
            return Regex.IsMatch(strType, "date|time") ? "CAST(NULL AS DATETIME)" : "CAST(NULL AS CHAR)";
        }

        /// <summary>Appends the comma separated arguments as CALL arguments; returns what follows them (the batch's select).</summary>
        private static string SplitArguments(string strArgs, StringBuilder sbSql)
        {
            StringBuilder sbArg = new StringBuilder();
            int intDepth = 0;
            bool bFirst = true;
            int intPos = 0;
            for (; intPos <= strArgs.Length; intPos++)
            {
                char ch = intPos < strArgs.Length ? strArgs[intPos] : ',';
                if (ch == '\'')
                {
                    // a T-SQL literal: '' stays as it is, a backslash is doubled for MariaDB
                    if (sbArg.ToString().Trim() == "N" || sbArg.ToString().Trim() == "n")
                        sbArg.Clear();
                    sbArg.Append('\'');
                    for (intPos++; intPos < strArgs.Length; intPos++)
                    {
                        if (strArgs[intPos] == '\'' && (intPos + 1 >= strArgs.Length || strArgs[intPos + 1] != '\''))
                            break;
                        if (strArgs[intPos] == '\'')
                            sbArg.Append(strArgs[intPos++]);
                        sbArg.Append(strArgs[intPos] == '\\' ? "\\\\" : strArgs[intPos].ToString());
                    }
                    sbArg.Append('\'');
                    continue;
                }
                if (ch == '(') intDepth++;
                if (ch == ')') intDepth--;
                bool bSelect = intDepth == 0 && Regex.IsMatch(strArgs.Substring(intPos), @"^select\b", RegexOptions.IgnoreCase)
                    && (intPos == 0 || !char.IsLetterOrDigit(strArgs[intPos - 1]) && strArgs[intPos - 1] != '_');
                if (intDepth == 0 && (ch == ',' || bSelect || ch == ';'))
                {
                    string strArg = Regex.Replace(sbArg.ToString().Trim(), @"^(@\w+)\s+(output|out)$", "$1", RegexOptions.IgnoreCase);
                    if (strArg.Length > 0 || !bFirst || ch == ',')
                        sbSql.Append(bFirst ? "" : ", ").Append(strArg);
                    bFirst = false;
                    sbArg.Clear();
                    if (ch != ',')
                        break;
                    continue;
                }
                sbArg.Append(ch);
            }
            return intPos < strArgs.Length ? strArgs.Substring(intPos).TrimStart(';', ' ').Trim() : "";
        }
        #endregion
    }
}
