/*
 * Builds the market-watch grid for the signed-in user. GetProfileScrips finds the chosen profile
 * in the profile database and looks up each of its scrips in the database at OMConString. It fills
 * one row per scrip into a table with fixed columns. GetColumns picks the visible columns for the
 * device, and each becomes a template field whose header and item templates receive the whole
 * scrip table. The same table then yields the hidden segment and token list. Any exception is
 * logged, and the page renders whatever was added before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using LORVETRO.GenericBL;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// The market-watch page: the scrips of one of the user's market-watch profiles (query string Profile, else the
    /// default profile) in a GridView whose columns are DynamicGridViewURLTemplate templates for desktop, mobile or
    /// tablet, and the segment|token list of the scrips (rows split by ~) that the console subscribes to.
    /// </summary>
    public class MarketWatch : LORVETRO.BasePage
    {
        #region Member Variables
        /// <summary>
        /// Every column name assigned in GetProfileScrips must be in this list, or that assignment
        /// throws and the whole load falls to the catch.
        /// </summary>
        private static readonly string[] arrDataColumns = { "MktSegId", "7", "1", "31", "32", "33", "34", "35", "43", "47", "48", "399",
                                                            "6", "3", "8", "ISIN", "AssetToken", "GlobalIndexFlag", "LTPIndicator" };
        protected PlaceHolder plhMarketWatch;
        protected HiddenField hidScrips;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                LORVETRO.TradingBL.User objUser = SessionManager.GetLoggedinUser;
                // A missing Profile parameter selects the row with bDefault = 1 instead of a row
                // matched by name.
                string strProfile = Request.QueryString["Profile"];
                DataTable dtScrips = GetProfileScrips(objUser, strProfile);
                // Both flags come from the session cache; a tablet agent never counts as mobile,
                // so the flags are exclusive when computed from the same agent.
                bool bMobile = LORVETRO.Utility.IsMobileDevice();
                bool bTablet = LORVETRO.Utility.IsTabletDevice();

                GridView gvMarketWatch = new GridView();
                gvMarketWatch.ID = "gvMarketWatch";
                gvMarketWatch.AutoGenerateColumns = false;
                foreach (ColumnAttributes objAttr in GetColumns(bMobile, bTablet))
                {
                    TemplateField tfColumn = new TemplateField();
                    // The header and the item templates are separate instances built from the same
                    // attributes and the full scrip table.
                    tfColumn.HeaderTemplate = new DynamicGridViewURLTemplate(objAttr, DataControlRowType.Header, bMobile, dtScrips, bTablet);
                    tfColumn.ItemTemplate = new DynamicGridViewURLTemplate(objAttr, DataControlRowType.DataRow, bMobile, dtScrips, bTablet);
                    gvMarketWatch.Columns.Add(tfColumn);
                }
                plhMarketWatch.Controls.Add(gvMarketWatch);
                gvMarketWatch.DataSource = dtScrips;
                gvMarketWatch.DataBind();

                // Only the MktSegId and "7" columns, which GetProfileScrips fills with the
                // profile's segment and token, go into the list, in grid row order.
                hidScrips.Value = FECommonMethod.ProcessDataTable(dtScrips.DefaultView.ToTable(false, "MktSegId", "7"), "|", "~");
            }
            catch (Exception ex)
            {
                // After an exception hidScrips keeps its previous value, because the assignment
                // above never runs.
                ErrorLog.WriteLog("MarketWatch.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        #region Helper Methods
        /// <summary>
        /// The scrips of the user's profile of that name (else the default one) from the OC profile database, each with its
        /// scrip master row and last price from the user's ODIN database, one row per scrip with the grid's columns.
        /// </summary>
        private DataTable GetProfileScrips(LORVETRO.TradingBL.User objUser, string strProfile)
        {
            // The schema is built before any lookup, so each early return still gives the grid a
            // table with the expected columns and zero rows.
            DataTable dtScrips = new DataTable();
            foreach (string strColumn in arrDataColumns)
            {
                dtScrips.Columns.Add(strColumn);
            }
            int iRetVal = 0;
            string sMessage = "";
            // Quotes are doubled because the user id is placed inside the text of the Exec
            // statements.
            string strUserId = objUser.UserId.Replace("'", "''");
            GenericDBManipulation.DataFetcher dbProfile = new GenericDBManipulation.DataFetcher(objUser.UserInfo.OCProfileDBConString);
            // iRetVal and sMessage are shared by every call in this method, so each logged message
            // is the one left by the latest call.
            DataTable dtProfiles = dbProfile.ExecuteTable("Exec stp_GetProfileList '" + strUserId + "'", ref iRetVal, ref sMessage);
            // A null profile list yields no match. If several rows match the Select filter, only
            // arrProfile[0] is used.
            DataRow[] arrProfile = dtProfiles == null ? new DataRow[0] : dtProfiles.Select(strProfile == null
                ? "bDefault = 1" : "sProfileName = '" + strProfile.Replace("'", "''") + "'");
            if (arrProfile.Length == 0)
            {
                // For the default profile strProfile is null, so the log text reads "No profile "
                // followed by the message.
                LogWriter.WriteLog("MarketWatch.aspx", "GetProfileScrips", "No profile " + strProfile + " " + sMessage);
                return dtScrips;
            }
            DataTable dtProfile = dbProfile.ExecuteTable("Exec stp_GetProfileScrips '" + strUserId + "'," + arrProfile[0]["nProfileId"], ref iRetVal, ref sMessage);
            if (dtProfile == null)
            {
                LogWriter.WriteLog("MarketWatch.aspx", "GetProfileScrips", sMessage);
                return dtScrips;
            }
            GenericDBManipulation.DataFetcher dbOM = new GenericDBManipulation.DataFetcher(objUser.UserInfo.OMConString);
            // Each scrip needs its own lookup. A failed call, a null table or an empty result is
            // logged and skipped, so the grid can have fewer rows than the profile. Only the first
            // result row is read.
            foreach (DataRow drProfile in dtProfile.Rows)
            {
                int intSegment = Convert.ToInt32(drProfile["nMarketSegmentId"]);
                DataTable dtScrip = dbOM.ExecuteTable("Exec stp_GetMarketWatchScrip " + intSegment + "," + drProfile["nToken"], ref iRetVal, ref sMessage);
                if (iRetVal != 0 || dtScrip == null || dtScrip.Rows.Count == 0)
                {
                    LogWriter.WriteLog("MarketWatch.aspx", "GetProfileScrips", sMessage);
                    continue;
                }
                DataRow dr = dtScrip.Rows[0];
                DataRow drScrip = dtScrips.NewRow();
                // MktSegId holds the profile's segment as an int, while "7" and AssetToken both
                // hold the profile's nToken.
                drScrip["MktSegId"] = intSegment;
                drScrip["7"] = drProfile["nToken"];
                drScrip["1"] = Utility.GetExchangeName(intSegment);
                drScrip["31"] = dr["sSymbol"];
                drScrip["32"] = dr["sSeries"];
                // A missing expiry, a zero strike and an empty option type each become "NA"; a
                // strike of 0 gives "NA" and 250 gives "250".
                drScrip["33"] = dr["dtExpiryDate"] == DBNull.Value ? "NA" : Convert.ToDateTime(dr["dtExpiryDate"]).ToString("dd-MMM-yyyy");
                drScrip["34"] = Convert.ToDouble(dr["nStrikePrice"]) == 0 ? "NA" : Convert.ToString(dr["nStrikePrice"]);
                // Convert.ToString of DBNull is "", so a null option type also becomes "NA".
                drScrip["35"] = Convert.ToString(dr["sOptionType"]) == "" ? "NA" : dr["sOptionType"];
                drScrip["43"] = dr["sInstrumentName"];
                drScrip["47"] = "0";
                // This copies column 35 after its "NA" substitution.
                drScrip["48"] = drScrip["35"];
                drScrip["399"] = "1";
                drScrip["6"] = "0";
                drScrip["3"] = "0";
                // The raw nLTP goes to Utility.ConvertToRe with the mapped segment id, not the
                // profile segment, and with the row's decimal locator as text.
                drScrip["8"] = Utility.ConvertToRe(Convert.ToString(dr["nLTP"]), false, Utility.GetMappedMarketSegmentId(intSegment), Convert.ToString(dr["nDecimalLocator"]));
                drScrip["ISIN"] = dr["sISIN"];
                drScrip["AssetToken"] = drProfile["nToken"];
                drScrip["GlobalIndexFlag"] = "0";
                drScrip["LTPIndicator"] = dr["sLTPIndicator"];
                dtScrips.Rows.Add(drScrip);
            }
            return dtScrips;
        }

        /// <summary>Symbol, exchange, last price and the actions; desktop and tablet can also remove a scrip.</summary>
        private List<ColumnAttributes> GetColumns(bool bMobile, bool bTablet)
        {
            // The order is Symbol, Exchange, LTP, Action, Remove. Desktop gets all 5 columns,
            // tablet 4 (no Remove) and mobile 3 (no Exchange or Remove). "Action" and "Remove" are
            // ids that are not columns of the scrip table.
            List<ColumnAttributes> lstColumns = new List<ColumnAttributes>();
            lstColumns.Add(NewColumn("31", "Symbol"));
            if (!bMobile)
            {
                lstColumns.Add(NewColumn("1", "Exchange"));
            }
            lstColumns.Add(NewColumn("8", "LTP"));
            lstColumns.Add(NewColumn("Action", "Action"));
            if (!bMobile && !bTablet)
            {
                lstColumns.Add(NewColumn("Remove", "Remove"));
            }
            return lstColumns;
        }

        /// <summary>
        /// Every column shares the same CSS classes and the "ON" chart flag. The SOR and alert
        /// flags come from this page's own SORAllowed and AlertAllowed members.
        /// </summary>
        private ColumnAttributes NewColumn(string strColId, string strColName)
        {
            ColumnAttributes objAttr = new ColumnAttributes();
            objAttr.strColId = strColId;
            objAttr.strColName = strColName;
            objAttr.strCssClass = "mwHdr";
            objAttr.strSymbolCss = "mwSymbol";
            objAttr.strRowCss = "mwRow";
            objAttr.ChartsAllowed = "ON";
            objAttr.SORAllowed = SORAllowed;
            objAttr.AlertAllowed = AlertAllowed;
            return objAttr;
        }
        #endregion
    }
}
