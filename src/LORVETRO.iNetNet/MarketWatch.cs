using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using LORVETRO.GenericBL;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// The market-watch page: the scrips of one of the user's profiles (query string Profile, default DEFAULT) in a
    /// GridView whose columns are DynamicGridViewURLTemplate templates for desktop, mobile or tablet, and the
    /// segment|token list of the scrips (rows split by ~) that the console subscribes to.
    /// </summary>
    public class MarketWatch : LORVETRO.BasePage
    {
        #region Member Variables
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
                string strProfile = Request.QueryString["Profile"] ?? "DEFAULT";
                DataTable dtScrips = GetProfileScrips(objUser, strProfile);
                bool bMobile = LORVETRO.Utility.IsMobileDevice();
                bool bTablet = LORVETRO.Utility.IsTabletDevice();

                GridView gvMarketWatch = new GridView();
                gvMarketWatch.ID = "gvMarketWatch";
                gvMarketWatch.AutoGenerateColumns = false;
                foreach (ColumnAttributes objAttr in GetColumns(bMobile, bTablet))
                {
                    TemplateField tfColumn = new TemplateField();
                    tfColumn.HeaderTemplate = new DynamicGridViewURLTemplate(objAttr, DataControlRowType.Header, bMobile, dtScrips, bTablet);
                    tfColumn.ItemTemplate = new DynamicGridViewURLTemplate(objAttr, DataControlRowType.DataRow, bMobile, dtScrips, bTablet);
                    gvMarketWatch.Columns.Add(tfColumn);
                }
                plhMarketWatch.Controls.Add(gvMarketWatch);
                gvMarketWatch.DataSource = dtScrips;
                gvMarketWatch.DataBind();

                hidScrips.Value = FECommonMethod.ProcessDataTable(dtScrips.DefaultView.ToTable(false, "MktSegId", "7"), "|", "~");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MarketWatch.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        #region Helper Methods
        /// <summary>The profile's scrips from the user's ODIN database, one row per scrip with the grid's columns.</summary>
        private DataTable GetProfileScrips(LORVETRO.TradingBL.User objUser, string strProfile)
        {
            DataTable dtScrips = new DataTable();
            foreach (string strColumn in arrDataColumns)
            {
                dtScrips.Columns.Add(strColumn);
            }
            int iRetVal = 0;
            string sMessage = "";
            GenericDBManipulation.DataFetcher dbOM = new GenericDBManipulation.DataFetcher(objUser.UserInfo.OMConString);
            DataTable dtProfile = dbOM.ExecuteTable("Exec stp_GetMarketWatchScrips '" + objUser.UserId.Replace("'", "''") + "','"
                + strProfile.Replace("'", "''") + "'", ref iRetVal, ref sMessage);
            if (iRetVal != 0 || dtProfile == null)
            {
                LogWriter.WriteLog("MarketWatch.aspx", "GetProfileScrips", sMessage);
                return dtScrips;
            }
            foreach (DataRow dr in dtProfile.Rows)
            {
                int intSegment = Convert.ToInt32(dr["nMarketSegmentId"]);
                DataRow drScrip = dtScrips.NewRow();
                drScrip["MktSegId"] = intSegment;
                drScrip["7"] = dr["nToken"];
                drScrip["1"] = Utility.GetExchangeName(intSegment);
                drScrip["31"] = dr["sSymbol"];
                drScrip["32"] = dr["sSeries"];
                drScrip["33"] = "NA";
                drScrip["34"] = "NA";
                drScrip["35"] = "NA";
                drScrip["43"] = dr["sInstrumentName"];
                drScrip["47"] = "0";
                drScrip["48"] = "NA";
                drScrip["399"] = "1";
                drScrip["6"] = "0";
                drScrip["3"] = "0";
                drScrip["8"] = Utility.ConvertToRe(Convert.ToString(dr["nLTP"]), false, Utility.GetMappedMarketSegmentId(intSegment), "100");
                drScrip["ISIN"] = "";
                drScrip["AssetToken"] = dr["nToken"];
                drScrip["GlobalIndexFlag"] = "0";
                drScrip["LTPIndicator"] = dr["sLTPIndicator"];
                dtScrips.Rows.Add(drScrip);
            }
            return dtScrips;
        }

        /// <summary>Symbol, exchange, last price and the actions; desktop and tablet can also remove a scrip.</summary>
        private List<ColumnAttributes> GetColumns(bool bMobile, bool bTablet)
        {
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
