/*
 * Builds ASP.NET table web controls from plain parameters. Callers make cells with
 * CreateTableCell, group them into rows with CreateTableRow, and then pass the rows to
 * CreateTable, which either builds a new Table or fills one the caller supplies. Each method wraps
 * any failure, including a null list, in a new Exception whose message is the method name.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Collections.Generic;
using System.Web.UI;

namespace LORVETRO
{
    public class GenericTable
    {
        public GenericTable()
        {
        }

        # region Create Table Method
        /// <summary>
        /// Copies the given styling onto a new Table and appends the rows in list order, so the
        /// list order is the rendered order.
        /// </summary>
        public Table CreateTable(List<TableRow> lstTableRow, string strId, string strCssClass, Color colBorderColor, int iCellPadding, int iCellSpacing)
        {
            try
            {
                Table tblRetVal = new Table();
                tblRetVal.ID = strId;
                tblRetVal.CssClass = strCssClass;
                tblRetVal.BorderColor = colBorderColor;
                tblRetVal.CellPadding = iCellPadding;
                tblRetVal.CellSpacing = iCellSpacing;

                for (int i = 0; i < lstTableRow.Count; i++)
                {
                    tblRetVal.Rows.Add(lstTableRow[i]);
                }

                return tblRetVal;
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException, so its type and stack trace
                // remain available to the caller.
                throw new Exception("CreateTable", ex);
            }
        }
        # endregion
        # region Create Table Method2
        /// <summary>
        /// This method takes predefined table information and adds rows to them
        /// </summary>
        /// <param name="tblData"></param>
        /// <param name="lstTableRow"></param>
        /// <returns></returns>
        public Table CreateTable(Table tblData, List<TableRow> lstTableRow)
        {
            try
            {
                // No copy is made: rows are added to the caller's own table, which is also the
                // return value.
                Table tblRetVal = tblData;

                for (int i = 0; i < lstTableRow.Count; i++)
                {
                    tblRetVal.Rows.Add(lstTableRow[i]);
                }

                return tblRetVal;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateTable", ex);
            }
        }
        # endregion
        # region Create Table Cell Method
        public TableCell CreateTableCell(string strInnerText, string strId, string strCssClass, int iWidth, HorizontalAlign alignment, List<Control> lstControlList, string strAttributeName, string strAttributeValue)
        {
            try
            {
                TableCell tblRetVal = new TableCell();
                tblRetVal.ID = strId;
                tblRetVal.Text = strInnerText;
                // A width of -1 leaves Width unset, so the cell gets no explicit width.
                if (iWidth != -1)
                {
                    tblRetVal.Width = iWidth;
                }
                tblRetVal.CssClass = strCssClass;
                tblRetVal.HorizontalAlign = alignment;
                // The attribute is added only when both name and value are non-empty; a null name
                // or value throws and is wrapped below.
                if (strAttributeName.Length > 0 && strAttributeValue.Length > 0)
                {
                    tblRetVal.Attributes.Add(strAttributeName, strAttributeValue);
                }
                // Unlike the row and cell lists elsewhere, a null control list is accepted and
                // simply adds no child controls.
                if (lstControlList != null)
                {
                    for (int i = 0; i < lstControlList.Count; i++)
                    {
                        tblRetVal.Controls.Add(lstControlList[i]);
                    }
                }
                return tblRetVal;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateTableCell", ex);
            }
        }
        # endregion
        # region Create Table Row Method

        public TableRow CreateTableRow(string strId, string strCssClass, string strAttributeName, string strAttributeValue, List<TableCell> lstTableCell)
        {
            try
            {
                TableRow tblRetVal = new TableRow();
                tblRetVal.ID = strId;
                tblRetVal.CssClass = strCssClass;
                // Here the name and value become a CSS style entry, not an HTML attribute as in
                // CreateTableCell; for example, name "display" with value "none" hides the row.
                if (strAttributeName.Length > 0 && strAttributeValue.Length > 0)
                {
                    tblRetVal.Style.Add(strAttributeName, strAttributeValue);
                }
                for (int i = 0; i < lstTableCell.Count; i++)
                {
                    tblRetVal.Cells.Add(lstTableCell[i]);
                }
                return tblRetVal;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateTableRow", ex);
            }
        }
        # endregion
    }
}
