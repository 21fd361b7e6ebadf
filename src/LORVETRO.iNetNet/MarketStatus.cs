/*
 * Page_Load runs ShowMarketStatus and then ShowIndexTicker inside one try, so an exception while
 * building the status table also skips the ticker and is only logged. The status table puts a
 * header row above one row per segment, ordered by segment number. The ticker reshapes the first
 * table of the index data into four text columns before flattening it. Every text is HTML-encoded
 * before it reaches a control, and a null or empty source leaves its part of the page blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// The market-status page: the status of each exchange segment (Open, Close or AMO) as a table, and the index
    /// ticker as delimited text (name|value|change|%change, rows split by ~) for the console's scroller.
    /// </summary>
    public class MarketStatus : LORVETRO.BasePage
    {
        protected PlaceHolder plhMarketStatus;
        protected Literal litIndexTicker;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                ShowMarketStatus();
                ShowIndexTicker();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MarketStatus.aspx", "Page_Load", ex.ToString());
            }
        }

        #region Helper Methods
        private void ShowMarketStatus()
        {
            Hashtable htMarketStatus = CommonMethods.GetMarketStatus();
            if (htMarketStatus == null)
            {
                return;
            }
            List<int> lstSegments = new List<int>();
            foreach (string strSegment in htMarketStatus.Keys)
            {
                lstSegments.Add(Convert.ToInt32(strSegment));
            }
            // The keys are strings, so they are sorted as integers: segments 2 and 13 come out as
            // 2, 13 rather than the string order 13, 2.
            lstSegments.Sort();

            GenericTable objTable = new GenericTable();
            List<TableRow> lstRows = new List<TableRow>();
            lstRows.Add(CreateRow(objTable, "trHeader", "hdr", "Exchange", "Segment", "Status"));
            foreach (int intSegment in lstSegments)
            {
                string strStatus = Convert.ToString(htMarketStatus[intSegment.ToString()]);
                // Segment 13 gets the row id trSeg13, and CreateRow names its cells trSeg13c0 to
                // trSeg13c2. An empty status is shown as "-".
                lstRows.Add(CreateRow(objTable, "trSeg" + intSegment, "row", Utility.GetMappedExchangeName(intSegment.ToString()),
                    intSegment.ToString(), strStatus == "" ? "-" : strStatus));
            }
            plhMarketStatus.Controls.Add(objTable.CreateTable(lstRows, "tblMarketStatus", "mktStatus", Color.Gray, 2, 0));
        }

        private TableRow CreateRow(GenericTable objTable, string strId, string strCss, params string[] arrTexts)
        {
            List<TableCell> lstCells = new List<TableCell>();
            for (int i = 0; i < arrTexts.Length; i++)
            {
                lstCells.Add(objTable.CreateTableCell(Server.HtmlEncode(arrTexts[i]), strId + "c" + i, strCss, -1, HorizontalAlign.Left, null, "", ""));
            }
            return objTable.CreateTableRow(strId, strCss, "", "", lstCells);
        }

        private void ShowIndexTicker()
        {
            DataSet dsIndex = CommonMethods.GetIndexInfo();
            if (dsIndex == null || dsIndex.Tables.Count == 0)
            {
                return;
            }
            DataTable dtTicker = new DataTable();
            dtTicker.Columns.Add("sIndexName");
            dtTicker.Columns.Add("sValue");
            dtTicker.Columns.Add("sChange");
            dtTicker.Columns.Add("sPercentChange");
            foreach (DataRow dr in dsIndex.Tables[0].Rows)
            {
                // The percent change is formatted to two decimals, so 1.237 becomes "1.24". The
                // value and the change go through Utility.ConvertToRe instead.
                dtTicker.Rows.Add(dr["sIndexName"], Utility.ConvertToRe(Convert.ToString(dr["nIndexValue"])),
                    Utility.ConvertToRe(Convert.ToString(dr["nChange"])), Convert.ToDouble(dr["nPercentChange"]).ToString("0.00"));
            }
            // The joined text is encoded as a whole before it is set on the literal.
            litIndexTicker.Text = Server.HtmlEncode(FECommonMethod.ProcessDataTable(dtTicker, "|", "~"));
        }
        #endregion
    }
}
