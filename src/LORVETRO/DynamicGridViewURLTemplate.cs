/*
 * Builds the cells of one dynamically defined GridView column at run time. Each instance serves a
 * single column for a single row type, creating either a header label or a set of data-row
 * controls in InstantiateIn. Every created control gets a DataBinding handler. When the grid
 * binds, hdr_DataBind or cntrl_DataBind reads fields of the row's DataItem by string key and
 * writes text, CSS classes, link URLs and client script calls into the control and its
 * GridViewRow. The column id decides both which controls GetColumnControl creates and which branch
 * of cntrl_DataBind casts them, so the two must agree for every id and device combination. The
 * mobile and tablet flags choose between three layouts, and GetNavigateUrl supplies link targets
 * or a descriptive scrip name for the small-screen ones.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using LORVETRO.TradingBL;
using LORVETRO.GenericBL;

namespace LORVETRO
{
    /// <summary>
    /// Implements ITemplate so a GridView template field can call InstantiateIn once per row of the
    /// constructor's row type. The same instance, with the same column attributes and device flags,
    /// is shared by every row of that type.
    /// </summary>
    public class DynamicGridViewURLTemplate : ITemplate
    {
        #region "Member Variables"

        private const string strHidBuyPrice = "hidBuyPrice";
        private const string strHidSellPrice = "hidSellPrice";

        /// <summary>
        /// Row kind this instance builds for. InstantiateIn handles Header and DataRow and adds
        /// nothing for Footer or any other kind.
        /// </summary>
        private DataControlRowType _rowType;
        /// <summary>
        /// Style folder, picked again on every read. A session Product value of NETNETSL wins
        /// first, then a current UI culture of hi-IN, and otherwise the default folder is used.
        /// Convert.ToString turns a missing session entry into an empty string, so a session
        /// without the key falls through to the culture test. Both comparisons are case-sensitive,
        /// and a current HttpContext with session state is required.
        /// </summary>
        public static string CSSFolder
        {
            get
            {
                if (Convert.ToString(System.Web.HttpContext.Current.Session["Product"]).Equals("NETNETSL"))
                    return ConfigManager.CSS_SL_FOLDER_PATH;
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                    return ConfigManager.CSS_HINDI_FOLDER_PATH;
                else
                    return ConfigManager.CSS_NETNET_FOLDER_PATH;
            }
        }
        /// <summary>
        /// Image folder chosen from the session Product value alone, with no culture test. It is
        /// read afresh for each image URL built in GetColumnControl.
        /// </summary>
        public static string IMAGESFolder
        {
            get
            {
                if (Convert.ToString(System.Web.HttpContext.Current.Session["Product"]).Equals("NETNETSL"))
                    return ConfigManager.SL_IMAGES_FOLDER_PATH;
                else
                    return ConfigManager.NETNET_IMAGES_FOLDER_PATH;
            }
        }

        /// <summary>
        /// News icon file names, resolved by the constructor only when news is switched ON.
        /// Otherwise they stay empty, and the column "40" image URLs in GetColumnControl are just
        /// the images folder.
        /// </summary>
        private string strHotNewsFile = String.Empty;
        private string strReadNewsFile = String.Empty;
        private string strUnReadNewsFile = String.Empty;
        private string strDefaultNewsFile = String.Empty;

        /// <summary>
        /// Column definition. Its id selects the controls and the binding branch; its name,
        /// visibility, CSS and feature flags shape the output.
        /// </summary>
        private ColumnAttributes objColAttr;
        /// <summary>
        /// Layout switches, where neither set means desktop. Branches test them in different
        /// orders, so when both are true the result depends on the branch; for example, the header
        /// still gets an ID because the tablet test runs after the mobile one.
        /// </summary>
        private bool bMobileDevice;
        private bool bTabletDevice;
        private DataTable _dtReportGrid;
        private int iRowCount;
        private int iMktId;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Stores its arguments and, when the news feature is ON, maps each configured colour to an
        /// icon file once, so every row reuses the same names.
        /// </summary>
        public DynamicGridViewURLTemplate(ColumnAttributes objAttr, DataControlRowType RowType, bool MobileDevice, DataTable dtReportGrid, bool Tablet)
        {
            objColAttr = objAttr;
            _rowType = RowType;
            bMobileDevice = MobileDevice;
            bTabletDevice = Tablet;
            _dtReportGrid = dtReportGrid;

            if (ConfigManager.CONST_NEWS_ALLOWED == "ON")
            {
                strHotNewsFile = this.GetNewsIndicatorFile(ConfigManager.CONST_NEWS_HOT_INDICATOR_COLOUR);
                strReadNewsFile = this.GetNewsIndicatorFile(ConfigManager.CONST_NEWS_READ_INDICATOR_COLOUR);
                strUnReadNewsFile = this.GetNewsIndicatorFile(ConfigManager.CONST_NEWS_UNREAD_INDICATOR_COLOUR);
                strDefaultNewsFile = this.GetNewsIndicatorFile(ConfigManager.CONST_NEWS_DEFAULT_INDICATOR_COLOUR);
            }
        }

        #endregion


        #region "ITemplate Methods"

        /// <summary>
        /// Called by the GridView for each row of this type as the row is created, before data
        /// binding. Controls are only created and wired here; their content is filled later by the
        /// DataBinding handlers.
        /// </summary>
        public void InstantiateIn(Control container)
        {
            Label label;
            switch (_rowType)
            {
                // The header cell gets one label. Whenever the mobile flag is off, the column name
                // is wrapped in a centered bold div; on mobile it is plain text.
                case DataControlRowType.Header:
                    label = new Label();
                    label.DataBinding += new EventHandler(hdr_DataBind);

                    if (!bMobileDevice)
                    {
                        label.Text = "<div class='txtCt txtbd'>" + objColAttr.strColName + "</div>";
                    }
                    else
                    {
                        label.Text = objColAttr.strColName;
                    }


                    // A hidden column is left out of the output on mobile, since Visible false
                    // renders nothing. Elsewhere it stays in the markup with display:none.
                    if (!objColAttr.isVisible)
                    {
                        if (bMobileDevice)
                        {
                            ((DataControlFieldHeaderCell)container).Visible = false;
                        }
                        else
                        {
                            ((DataControlFieldHeaderCell)container).Style.Add("display", "none");
                        }

                        // A hidden News column is dropped from the output on every layout,
                        // overriding the display:none above. The cast works because a header cell
                        // derives from DataControlFieldCell.
                        if (objColAttr.strColName == "News")
                        {
                            ((DataControlFieldCell)container).Visible = false;
                        }
                    }

                    // The header cell takes the column id as its ID whenever the mobile flag is
                    // off. The tablet test below also sets it when both flags are true.
                    if (!bMobileDevice)
                    {
                        container.ID = objColAttr.strColId;
                    }

                    if (bTabletDevice)
                    {
                        container.ID = objColAttr.strColId;
                    }
                    container.Controls.Add(label);
                    break;

                // Data cells receive the list from GetColumnControl in order, and that order is
                // also the on-screen order of the buttons. Every control shares the cntrl_DataBind
                // handler.
                case DataControlRowType.DataRow:
                    List<Control> lstControl = GetColumnControl(objColAttr.strColId);
                    for (int i = 0; i < lstControl.Count; i++)
                    {
                        Control c1 = lstControl[i];
                        c1.DataBinding += new EventHandler(cntrl_DataBind);

                        // Mirrors the header rule, so the header and data cells of one column are
                        // hidden alike. It runs once per control, with the same result each time.
                        if (!objColAttr.isVisible)
                        {
                            if (bMobileDevice)
                            {
                                ((DataControlFieldCell)container).Visible = false;
                            }
                            else
                            {
                                ((DataControlFieldCell)container).Style.Add("display", "none");
                            }

                            if (objColAttr.strColName == "News")
                            {
                                ((DataControlFieldCell)container).Visible = false;
                            }
                        }


                        // Fixed IDs such as imgBuy repeat on every row without clashing, because
                        // each GridViewRow is a naming container.
                        container.Controls.Add(c1);
                    }
                    break;
                // Footer rows receive no controls.
                case DataControlRowType.Footer:
                    break;
            }
        }

        /// <summary>
        /// Runs once per header label, so once per column, and repeats identical row settings each
        /// time. The label's naming container is the header GridViewRow, because cells do not start
        /// a naming scope.
        /// </summary>
        private void hdr_DataBind(object sender, EventArgs e)
        {
            GridViewRow row = null;

            Label label = (Label)sender;

            // A right-click on the header calls ShowOptions with the column id and '1', and the
            // handler returns ShowOptions' result to the browser.
            label.Attributes.Add("oncontextmenu", "javascript:return ShowOptions('" + objColAttr.strColId + "', '1'); return false");

            row = (GridViewRow)label.NamingContainer;
            if (row.RowType == DataControlRowType.Header)
            {
                // Marking the row as TableHeader makes the GridView render it inside a thead
                // element, ahead of the body rows.
                row.TableSection = TableRowSection.TableHeader;
                
                row.CssClass = objColAttr.strCssClass;
            }
        }

        /// <summary>
        /// Fills each data control when its row binds, choosing a branch by column id. The cast in
        /// each branch must match the control type GetColumnControl made for that id and those
        /// device flags, or an InvalidCastException is thrown. After the column-specific work,
        /// every call also stamps the row itself, so the row settings are reapplied once per
        /// control of every column with the same values.
        /// </summary>
        private void cntrl_DataBind(object sender, EventArgs e)
        {
            GridViewRow row = null;
            // Starts true and is only lowered in the mobile Action branch.
            Boolean bLoginAllow = true;

            // Column "31" shows a generated description on mobile and tablet through
            // GetNavigateUrl's SCRIPDESC mode. On desktop it shows the raw value as a link that
            // selects the row.
            if (objColAttr.strColId == Convert.ToString(31))
            {
                if (bMobileDevice || bTabletDevice)
                {
                    Literal literal = (Literal)sender;
                    row = (GridViewRow)literal.NamingContainer;
                    literal.Text = GetNavigateUrl(row, "SCRIPDESC");
                }
                else
                {
                    LinkButton linkButton = (LinkButton)sender;
                    row = (GridViewRow)linkButton.NamingContainer;
                    linkButton.Text = DataBinder.Eval(row.DataItem, objColAttr.strColId).ToString();
                    // Rows are identified to the client by their MktSegId and "7" values.
                    // SelectRow's return value becomes the click handler's result, so it decides
                    // whether the LinkButton posts back.
                    linkButton.OnClientClick = "javascript:return SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');";
                    // A double-click selects the row, sets the buy side and returns
                    // PopulateOrderEntry's result.
                    linkButton.Attributes.Add("ondblclick", "javascript:SelectRow('"
                                                             + DataBinder.Eval(row.DataItem, "MktSegId") + "','"
                                                             + DataBinder.Eval(row.DataItem, "7") + "'); SetBuySell(C_V_ORDER_BUY); return PopulateOrderEntry();");
                   
                    linkButton.CssClass = objColAttr.strSymbolCss;
                    linkButton.ToolTip = "Double click to populate into Order Entry";
                }
            }
            else if (objColAttr.strColId == "Action")
            {
                if (bMobileDevice)
                {
                    HyperLink hyperLink = (HyperLink)sender;
                    row = (GridViewRow)hyperLink.NamingContainer;

                    // When the row's column "1" is NSE or BSE and the matching configured switch
                    // is OFF, all three links lose their text and get no URL, so the cell renders
                    // empty. Any other exchange value takes the else branch.
                    if ((DataBinder.Eval(row.DataItem, "1").ToString().Trim() == "NSE" && ConfigManager.LBS_NSE_ON == "OFF")
                    || (DataBinder.Eval(row.DataItem, "1").ToString().Trim() == "BSE" && ConfigManager.LBS_BSE_ON == "OFF"))
                    {

                        if (hyperLink.ID == "hlkBuy")
                            hyperLink.Text = "";
                        if (hyperLink.ID == "hlkSell")
                            hyperLink.Text = "";
                        if (hyperLink.ID == "hlkB5")
                            hyperLink.Text = "";
                    }
                    else
                    {
                        // Trading permission comes from the logged-in user's LoginAllowed value
                        // and the row's segment. A GlobalIndexFlag of "1" denies it in every case,
                        // so such rows never get Buy or Sell links.
                        bLoginAllow = TradingBL.CommonMethods.IsLoginAllowed(SessionManager.GetLoggedinUser.LoginAllowed, DataBinder.Eval(row.DataItem, "MktSegId").ToString().Trim());

                        if (DataBinder.Eval(row.DataItem, "GlobalIndexFlag").ToString() == "1")
                        {
                            bLoginAllow = false;
                        }

                        // Buy and Sell links are blanked when permission is denied. The best-five
                        // link below gets its URL regardless of permission.
                        if (hyperLink.ID == "hlkBuy")
                        {
                            if (bLoginAllow)
                            {
                                hyperLink.NavigateUrl = GetNavigateUrl(row, "Buy");
                                hyperLink.CssClass = "tcB pR2";
                            }
                            else
                                hyperLink.Text = "";
                        }

                        if (hyperLink.ID == "hlkSell")
                        {
                            if (bLoginAllow)
                            {
                                hyperLink.NavigateUrl = GetNavigateUrl(row, "Sell");
                                hyperLink.CssClass = "tcR pR2";
                            }
                            else
                                hyperLink.Text = "";
                        }

                        if (hyperLink.ID == "hlkB5")
                        {
                            hyperLink.NavigateUrl = GetNavigateUrl(row, "BestFive");
                            hyperLink.CssClass = "lnkTxt pR2";
                        }
                    }
                    // The ID is cleared only after every test above has used it to tell the three
                    // links apart, so this must stay the last step of the branch. A later bind of
                    // the same control would match none of the tests.
                    hyperLink.ID = "";
                }
                else if (bTabletDevice)
                {
                    // The tablet layout shows one action image; tapping it opens the popup menu
                    // for the row's MktSegId and "7" values.
                    Image image = (Image)sender;
                    row = (GridViewRow)image.NamingContainer;

                    if (image.ID == "imgpopMenu")
                    {
                        image.Attributes.Add("onclick", "javascript:return OpenPopupMenu('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "')");
                    }
                }
                else
                {
                    // Desktop buttons are matched by the IDs GetColumnControl assigned. Each click
                    // first selects the row and then runs the button's own script, and the
                    // ChangeImage key swaps the image on hover. A button whose ID has no branch
                    // still gets the shared CSS class at the end.
                    ImageButton imageButton = (ImageButton)sender;

                    row = (GridViewRow)imageButton.NamingContainer;

                    if (imageButton.ID == "imgBuy")
                    {
                        // Buy and Sell differ only in the side passed to SetBuySell before
                        // PopulateOrderEntry.
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');SetBuySell(C_V_ORDER_BUY);return PopulateOrderEntry();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'BUY'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'BUY'); return false;");
                        imageButton.ToolTip = "Buy Order";
                    }
                    else if (imageButton.ID == "imgSell")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "'); SetBuySell(C_V_ORDER_SELL); return PopulateOrderEntry();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'SELL'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'SELL'); return false;");
                        imageButton.ToolTip = "Sell Order";
                    }
                    else if (imageButton.ID == "imgB5")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "'); return OpenBestFive();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'B5'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'B5'); return false;");
                        imageButton.ToolTip = "Best Five";
                    }
                    else if (imageButton.ID == "imgB5CD")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "'); return OpenCombinedDepth();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'CD'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'CD'); return false;");
                        imageButton.ToolTip = "Combined Depth";
                    }
                    else if (imageButton.ID == "imgSOR")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "'); return OpenSOR();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'SOR'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'SOR'); return false;");
                        imageButton.ToolTip = "Smart Order Routing";
                    }
                    else if (imageButton.ID == "imgAlert")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "'); return OpenSetAlerts();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'SetAlert'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'SetAlert'); return false;");
                        imageButton.ToolTip = "Set Alert";
                    }
                    else if (imageButton.ID == "imgMktMov")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');" +
                                                    "return OpenMarketMov();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'MKTMOV'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'MKTMOV'); return false;");
                        imageButton.ToolTip = "Market Movement";
                    }
                    else if (imageButton.ID == "imgSecInfo")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');return OpenScripInfo();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'SCRIPINFO'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'SCRIPINFO'); return false;");
                        imageButton.ToolTip = "Scrip Info";
                    }
                    else if (imageButton.ID == "imgCharts")
                    {
                        imageButton.OnClientClick = "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');return OpenHTMLCharts();";

                        imageButton.Attributes.Add("onmouseover", "javascript:return ChangeImage(this, 'CHART'); return false;");
                        imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'CHART'); return false;");
                        imageButton.ToolTip = "Charts";
                    }
                    imageButton.CssClass = "pL2 pR2";
                }
            }
            else if (objColAttr.strColId == "Remove")
            {
                // The remove script takes the "7" value first and MktSegId second, the reverse of
                // SelectRow's order. Keep this in step with the client function.
                ImageButton imageButton = (ImageButton)sender;
                row = (GridViewRow)imageButton.NamingContainer;

                imageButton.OnClientClick = "javascript:return RemoveScrip('" + DataBinder.Eval(row.DataItem, "7") + "','" + DataBinder.Eval(row.DataItem, "MktSegId") + "')";

                imageButton.Attributes.Add("onmouseover", "javascript:ChangeImage(this, 'REMOVE'); return false;");
                imageButton.Attributes.Add("onmouseout", "javascript:ChangeImage(this, 'REMOVE'); return false;");
                imageButton.CssClass = "mL3";
            }
            else if (objColAttr.strColId == Convert.ToString(1001))
            {
                // Column "1001" reuses the column "31" desktop link but shows plain text only on
                // tablet. On mobile without tablet it still binds a LinkButton, matching what
                // GetColumnControl creates.
                if (bTabletDevice)
                {
                    Literal lit = (Literal)sender;
                    row = (GridViewRow)lit.NamingContainer;
                    lit.Text = DataBinder.Eval(row.DataItem, objColAttr.strColId).ToString();
                }
                else
                {
                    LinkButton linkButton = (LinkButton)sender;
                    row = (GridViewRow)linkButton.NamingContainer;
                    linkButton.Text = DataBinder.Eval(row.DataItem, objColAttr.strColId).ToString();
                    linkButton.OnClientClick = "javascript:return SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');";
                    linkButton.Attributes.Add("ondblclick", "javascript:SelectRow('"
                                                             + DataBinder.Eval(row.DataItem, "MktSegId") + "','"
                                                             + DataBinder.Eval(row.DataItem, "7") + "'); SetBuySell(C_V_ORDER_BUY); return PopulateOrderEntry();");
                   
                    linkButton.CssClass = objColAttr.strSymbolCss;
                    linkButton.ToolTip = "Double click to populate into Order Entry";
                }
            }
            else if (objColAttr.strColId == Convert.ToString(8))
            {
                // On mobile and tablet, column "8" styles its value by the row's LTPIndicator. "+"
                // and "-" get the buy and sell classes, "=" gets a neutral one, and any other
                // value leaves the label without a class.
                if (bMobileDevice || bTabletDevice)
                {
                    Label label = (Label)sender;
                    row = (GridViewRow)label.NamingContainer;

                    label.Text = DataBinder.Eval(row.DataItem, objColAttr.strColId).ToString();

                    if (DataBinder.Eval(row.DataItem, "LTPIndicator").ToString() == "+")
                        label.CssClass = "oeBuy mwbdr";
                    else if (DataBinder.Eval(row.DataItem, "LTPIndicator").ToString() == "-")
                        label.CssClass = "oeSell mwbdr";
                    else if (DataBinder.Eval(row.DataItem, "LTPIndicator").ToString() == "=")
                        label.CssClass = "mw";
                }
                else
                {
                    Label label = (Label)sender;
                    row = (GridViewRow)label.NamingContainer;

                    label.Text = DataBinder.Eval(row.DataItem, objColAttr.strColId).ToString();
                }
            }
            else if (objColAttr.strColId == Convert.ToString(40))
            {
                // All four news icons get the same click handler. It passes the clicked element
                // itself plus the row's MktSegId and "7" values.
                ImageButton imageButton = (ImageButton)sender;
                row = (GridViewRow)imageButton.NamingContainer;
                imageButton.OnClientClick = "javascript:return OpenNewsInfo(this,'" + DataBinder.Eval(row.DataItem, "MktSegId").ToString() + "','" + DataBinder.Eval(row.DataItem, "7").ToString() + "');";

            }
            else if (objColAttr.strColId == Convert.ToString(199))
            {
                // Column "199" only needs the row for the shared steps below; its Literal stays
                // empty.
                row = (GridViewRow)((Control)sender).NamingContainer;
            }
            else
            {
                // Every other column id shows its raw value as text, read from the DataItem under
                // the column id. A null value makes ToString throw.
                Literal lit = (Literal)sender;
                row = (GridViewRow)lit.NamingContainer;
                lit.Text = DataBinder.Eval(row.DataItem, objColAttr.strColId).ToString();
            }

            // Desktop rows get an ID built from row values; for example, MktSegId 1 and a "7"
            // value of 500 give "|1|500|". A click anywhere in the row selects it.
            if (!bMobileDevice && !bTabletDevice)
            {
                row.ID = "|" + DataBinder.Eval(row.DataItem, "MktSegId").ToString() + "|" + DataBinder.Eval(row.DataItem, "7").ToString() + "|";
                // The name attribute joins ISIN, MktSegId, the "7" value and AssetToken with
                // pipes, with no leading or trailing pipe.
                row.Attributes.Add("name", DataBinder.Eval(row.DataItem, "ISIN").ToString() + "|" + DataBinder.Eval(row.DataItem, "MktSegId").ToString() + "|" + DataBinder.Eval(row.DataItem, "7").ToString() + "|" + DataBinder.Eval(row.DataItem, "AssetToken").ToString());

                row.Attributes.Add("onclick", "javascript:SelectRow('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "');");
                row.CssClass = objColAttr.strRowCss;

            }
            else if (bTabletDevice)
            {
                // Tablet row IDs add the column "31" value as a third part. A context-menu event
                // opens the popup menu with those same three values.
                row.ID = "|" + DataBinder.Eval(row.DataItem, "MktSegId").ToString() + "|" + DataBinder.Eval(row.DataItem, "7").ToString() + "|" + DataBinder.Eval(row.DataItem, "31").ToString() + "|";
                row.Attributes.Add("oncontextmenu", "javascript:return OpenPopupMenu('" + DataBinder.Eval(row.DataItem, "MktSegId") + "','" + DataBinder.Eval(row.DataItem, "7") + "','" + DataBinder.Eval(row.DataItem, "31") + "')");
            }
            // Every data row, on any layout, goes in the table body section, the counterpart of
            // the header's thead.
            row.TableSection = TableRowSection.TableBody;
        }


        #endregion


        #region "Helper Methods"

        /// <summary>
        /// Returns either a link target built by CommonMethods.GetNavigateUrl or, for the page name
        /// SCRIPDESC, a space-joined description of the scrip. All fields are read before the page
        /// name is checked. A row missing any of these keys, or holding a null value, therefore
        /// lands in the catch, which logs the exception and returns an empty string.
        /// </summary>
        private string GetNavigateUrl(GridViewRow row, string strPageName)
        {
            string sNavigateUrl = "";
            string scripname_url = "";
           
            try
            {
                String strScripId = DataBinder.Eval(row.DataItem, "7").ToString().Trim();
                String strMktId = DataBinder.Eval(row.DataItem, "MktSegId").ToString().Trim();
                String strBorse = DataBinder.Eval(row.DataItem, "1").ToString().Trim();
                String strCompanyName = DataBinder.Eval(row.DataItem, "31").ToString().Trim();
                String strSector = DataBinder.Eval(row.DataItem, "35").ToString().Trim();
                String strStrike = DataBinder.Eval(row.DataItem, "34").ToString().Trim();
                String strExpiry = DataBinder.Eval(row.DataItem, "33").ToString().Trim();
                String strProduct = DataBinder.Eval(row.DataItem, "32").ToString().Trim();
                String strInstType = DataBinder.Eval(row.DataItem, "43").ToString().Trim();
                String strHolidayFlag = DataBinder.Eval(row.DataItem, "47").ToString().Trim();
                String strOptType = DataBinder.Eval(row.DataItem, "48").ToString().Trim();
                String strMultiplier = DataBinder.Eval(row.DataItem, "399").ToString().Trim();
                String strPreviousQty = "";

                // Only Buy and Sell pass a previous quantity, read from "6" and "3" respectively.
                // Other pages send an empty one.
                if (strPageName == "Buy")
                {
                    strPreviousQty = DataBinder.Eval(row.DataItem, "6").ToString().Trim();
                }

                if (strPageName == "Sell")
                {
                    strPreviousQty = DataBinder.Eval(row.DataItem, "3").ToString().Trim();
                }

                if (strPageName == "SCRIPDESC")
                {
                    string strMktSegNameDesc = "";

                    // The segment label comes from the mobile mapper when the mobile flag is set,
                    // and from the tablet mapper otherwise.
                    if (bMobileDevice)
                        strMktSegNameDesc = CommonMethods.ConvertToMappedSegmentMobile(strMktId, strInstType);
                    else
                        strMktSegNameDesc = CommonMethods.ConvertToMappedSegmentTablet(strMktId, strInstType);

                    // A field is blanked when its trimmed, upper-cased text contains NA anywhere.
                    // The same test is applied to expiry, strike and sector below.
                    if (strProduct.Trim().ToUpper().Contains("NA"))
                        strProduct = "";

                    // Convert.ToInt32 throws on a non-numeric segment id, which sends the whole
                    // call to the catch and returns an empty description.
                    if (Convert.ToInt32(strMktId) == 6 || Convert.ToInt32(strMktId) == 22 || Convert.ToInt32(strMktId) == 26 || Convert.ToInt32(strMktId) == 20 || Convert.ToInt32(strMktId) == 8 || Convert.ToInt32(strMktId) == 10 || Convert.ToInt32(strMktId) == 14 || Convert.ToInt32(strMktId) == 12 || Convert.ToInt32(strMktId) == 39)
                        strProduct = ""; // for PF do not display PRODUCT

                    if (strExpiry.Trim().ToUpper().Contains("NA"))
                        strExpiry = "";
                    else
                    {
                        // Expiry is parsed with the current culture. Mobile prints day, month
                        // number and four-digit year with no separators. Tablet prints the
                        // abbreviated month name upper-cased, in the current culture's language.
                        // An unparsable expiry ends in the catch.
                        if (bMobileDevice) // mobile
                            strExpiry = Convert.ToDateTime(strExpiry).ToString("ddMMyyyy");
                        else // tablet
                            strExpiry = Convert.ToDateTime(strExpiry).ToString("ddMMMyyyy").ToUpper();
                    }

                    if (strStrike.Trim().ToUpper().Contains("NA"))
                        strStrike = "";

                    if (strSector.Trim().ToUpper().Contains("NA"))
                        strSector = "";

                    // Tablet leads with the company name and ends with the segment, while mobile
                    // leads with the segment and product. Blank parts leave runs of spaces inside
                    // the text, and only the outer spaces are trimmed.
                    if (bTabletDevice)
                        scripname_url = strCompanyName + " " + strExpiry + " " + strStrike + "  " + strSector + " " + strProduct + " " + strMktSegNameDesc;
                    else
                        scripname_url = strMktSegNameDesc + " " + strProduct + " " + strCompanyName + " " + strExpiry + " " + strStrike + "  " + strSector;

                    sNavigateUrl = scripname_url.Trim();
                }
                else
                {
                    // Other pages delegate to CommonMethods with the fixed arguments 1 and an
                    // empty string, the user's LoginAllowed value and a device label. Any caller
                    // without the tablet flag gets "Mobile".
                    if (bTabletDevice)
                        sNavigateUrl = CommonMethods.GetNavigateUrl(strPageName, strScripId, strMktId, strPreviousQty, 1, "", SessionManager.GetLoggedinUser.LoginAllowed, "Tablet");
                    else
                        sNavigateUrl = CommonMethods.GetNavigateUrl(strPageName, strScripId, strMktId, strPreviousQty, 1, "", SessionManager.GetLoggedinUser.LoginAllowed, "Mobile");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under this file and method name, with stack-trace output
                // controlled by configuration, and are not rethrown.
                LORVETRO.GenericBL.ErrorLog.WriteLog("DynamicGridViewURLTemplate.cs", "GetNavigateUrl()", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return sNavigateUrl;
        }

        /// <summary>
        /// Creates fresh controls for one data cell. View state is switched off on each, so values
        /// set during data binding are not saved and must be bound again to reappear after a
        /// postback. The types returned here are what cntrl_DataBind casts the sender to.
        /// </summary>
        private List<Control> GetColumnControl(string strColId)
        {
            List<Control> lstControls = new List<Control>();

            if (strColId == Convert.ToString(31))
            {
                if (bMobileDevice || bTabletDevice)
                {
                    Literal lit = new Literal();
                    lit.EnableViewState = false;
                    lstControls.Add(lit);
                }
                else
                {
                    LinkButton linkButton = new LinkButton();
                    linkButton.EnableViewState = false;
                    lstControls.Add(linkButton);
                }
            }
            else if (strColId == "Action")
            {
                // Mobile without tablet gets the text links B, S and B5, whose IDs cntrl_DataBind
                // tests. Tablet gets a single action image.
                if (bMobileDevice && !bTabletDevice)
                {
                    HyperLink hyperlink = new HyperLink();
                    hyperlink.Text = "B";
                    hyperlink.ID = "hlkBuy";
                    hyperlink.EnableViewState = false;
                    lstControls.Add(hyperlink);

                    hyperlink = new HyperLink();
                    hyperlink.Text = "S";
                    hyperlink.ID = "hlkSell";
                    hyperlink.EnableViewState = false;
                    lstControls.Add(hyperlink);


                    hyperlink = new HyperLink();
                    hyperlink.Text = "B5";
                    hyperlink.ID = "hlkB5";
                    hyperlink.EnableViewState = false;
                    lstControls.Add(hyperlink);
                }
                else if (bTabletDevice)
                {
                    Image img = new Image();
                    img.ImageUrl = IMAGESFolder + "Tablet/action.png";
                    img.ID = "imgpopMenu";
                    img.CssClass = "actionbtn";
                    img.EnableViewState = false;
                    lstControls.Add(img);
                }
                else
                {
                    // Desktop buttons are added in display order. SOR and Alert appear only when
                    // their flag is ON and the user's LoginMode is 2, and Charts only when its
                    // flag is ON; the other buttons are always added.
                    ImageButton imgBtn = new ImageButton();
                    imgBtn.ImageUrl = IMAGESFolder + "btn_buy16.gif";
                    imgBtn.ID = "imgBuy";
                    imgBtn.EnableViewState = false;
                    lstControls.Add(imgBtn);

                    imgBtn = new ImageButton();
                    imgBtn.ImageUrl = IMAGESFolder + "btn_sell16.gif";
                    imgBtn.ID = "imgSell";
                    imgBtn.EnableViewState = false;
                    lstControls.Add(imgBtn);


                    imgBtn = new ImageButton();
                    imgBtn.ImageUrl = IMAGESFolder + "btn_best516.gif";
                    imgBtn.ID = "imgB5";
                    imgBtn.EnableViewState = false;
                    lstControls.Add(imgBtn);

                    imgBtn = new ImageButton();
                    imgBtn.ImageUrl = IMAGESFolder + "btn_combineddepth16.gif";
                    imgBtn.ID = "imgB5CD";
                    imgBtn.EnableViewState = false;
                    lstControls.Add(imgBtn);

                    if (objColAttr.SORAllowed == "ON" && SessionManager.GetLoggedinUser.LoginMode == 2)
                    {
                        imgBtn = new ImageButton();
                        imgBtn.ImageUrl = IMAGESFolder + "btn_SOR.gif";
                        imgBtn.ID = "imgSOR";
                        imgBtn.EnableViewState = false;
                        lstControls.Add(imgBtn);
                    }

                    if (objColAttr.AlertAllowed == "ON" && SessionManager.GetLoggedinUser.LoginMode == 2)
                    {
                        imgBtn = new ImageButton();
                        imgBtn.ImageUrl = IMAGESFolder + "btn_Alert16.gif";
                        imgBtn.ID = "imgAlert";
                        imgBtn.EnableViewState = false;
                        lstControls.Add(imgBtn);
                    }

                    imgBtn = new ImageButton();
                    imgBtn.ImageUrl = IMAGESFolder + "market-movement16.gif";
                    imgBtn.ID = "imgMktMov";
                    imgBtn.EnableViewState = false;
                    lstControls.Add(imgBtn);

                    imgBtn = new ImageButton();
                    imgBtn.ImageUrl = IMAGESFolder + "securityinfo16.gif";
                    imgBtn.ID = "imgSecInfo";
                    imgBtn.EnableViewState = false;
                    lstControls.Add(imgBtn);

                    if (objColAttr.ChartsAllowed == "ON")
                    {
                        imgBtn = new ImageButton();
                        imgBtn.ImageUrl = IMAGESFolder + "btn_odinChart16.gif";
                        imgBtn.ID = "imgCharts";
                        imgBtn.EnableViewState = false;
                        lstControls.Add(imgBtn);
                    }
                }
            }
            else if (strColId == Convert.ToString(1001))
            {
                if (bTabletDevice)
                {
                    Literal lit = new Literal();
                    lit.EnableViewState = false;
                    lstControls.Add(lit);
                }
                else
                {
                    LinkButton linkButton = new LinkButton();
                    linkButton.EnableViewState = false;
                    lstControls.Add(linkButton);
                }
            }
            else if (strColId == "Remove")
            {
                // The remove button has no ID; cntrl_DataBind identifies it by column id alone.
                ImageButton imgBtn = new ImageButton();
                imgBtn.ImageUrl = IMAGESFolder + "btn_delete.gif";
                imgBtn.EnableViewState = false;
                lstControls.Add(imgBtn);
            }
            else if (strColId == Convert.ToString(8))
            {
                Label lbl = new Label();
                lbl.EnableViewState = false;

                lstControls.Add(lbl);
            }
            else if (strColId == Convert.ToString(40))
            {
                // Four news icons, one per indicator colour. The three coloured ones start hidden
                // with display:none, so only the default icon is visible as rendered.
                ImageButton imgBtnB = new ImageButton();
                imgBtnB.ImageUrl = IMAGESFolder + strUnReadNewsFile;
                imgBtnB.ID = "imgNewsB";
                imgBtnB.Style.Add("display", "none");
                imgBtnB.EnableViewState = false;
                lstControls.Add(imgBtnB);

                ImageButton imgBtnR = new ImageButton();
                imgBtnR.ImageUrl = IMAGESFolder + strHotNewsFile;
                imgBtnR.ID = "imgNewsR";
                imgBtnR.Style.Add("display", "none");
                imgBtnR.EnableViewState = false;
                lstControls.Add(imgBtnR);

                ImageButton imgBtnG = new ImageButton();
                imgBtnG.ImageUrl = IMAGESFolder + strReadNewsFile;
                imgBtnG.ID = "imgNewsG";
                imgBtnG.Style.Add("display", "none");
                imgBtnG.EnableViewState = false;
                lstControls.Add(imgBtnG);

                ImageButton imgBtnW = new ImageButton();
                imgBtnW.ImageUrl = IMAGESFolder + strDefaultNewsFile;
                imgBtnW.ID = "imgNewsW";
                imgBtnW.EnableViewState = false;
                lstControls.Add(imgBtnW);
            }

            else
            {
                // Any other column id, including "199", gets an empty Literal.
                Literal lit = new Literal();
                lit.EnableViewState = false;
                lstControls.Add(lit);
            }
            return lstControls;
        }

        /// <summary>
        /// Maps an indicator colour to its icon file. Matching is exact and case-sensitive, so an
        /// unlisted value such as lower-case red falls back to the white icon, as WHITE itself
        /// does.
        /// </summary>
        private string GetNewsIndicatorFile
        (string strIndicator)
        {
            string strNewsIndicator = "iconNewsW.gif";

            switch (strIndicator)
            {
                case "RED":
                    strNewsIndicator = "iconNewsR.gif";
                    break;
                case "BLUE":
                    strNewsIndicator = "iconNewsB.gif";
                    break;
                case "WHITE":
                    strNewsIndicator = "iconNewsW.gif";
                    break;
                case "GREEN":
                    strNewsIndicator = "iconNewsG.gif";
                    break;
            }
            return strNewsIndicator;
        }

        #endregion
    }
}
