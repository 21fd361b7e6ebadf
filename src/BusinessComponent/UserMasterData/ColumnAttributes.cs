/*
 * Holds the display settings of one column as plain get/set properties with no validation or side
 * effects. It covers header text and id, CSS classes for the cell, symbol, row and item, width,
 * paddings, item colors, alignment, a control to place in the column, a page name, and three flags
 * named for charts, SOR and alerts. Setters store values as given, and no property is derived from
 * another.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// This Class encapsulate All the attributes associated with display a Column.
namespace LORVETRO
{
public class ColumnAttributes
{
	private string _strColName = string.Empty;	
	private	string _strCssClass = string.Empty;
	/// <summary>
	/// No initializer, so the width is 0 until a caller sets it; nothing here treats 0 specially.
	/// </summary>
	private	int    _iColWidth ;
	private	string _strColId = string.Empty;
	/// <summary>
	/// Columns start visible, so a caller must set false to hide one.
	/// </summary>
	private	bool   _isVisible = true;
	/// <summary>
	/// Stays null unless a caller assigns a control, so readers must handle a column with no
	/// control.
	/// </summary>
	private System.Web.UI.Control _colCntrol;
	private string _strSymbolCss = string.Empty;
	private string _strRowCss = string.Empty;
	private string _strLeftPad = string.Empty;
	private string _strRightPad = string.Empty;
	private string _strItemCss = string.Empty;
	private string _strItemBackColor = string.Empty;
	private string _strItemForeColor = string.Empty;

	/// <summary>
	/// Defaults to centered, while every text setting in this class defaults to an empty string.
	/// </summary>
	private System.Web.UI.WebControls.HorizontalAlign _HorizontalAlign = HorizontalAlign.Center;

	private string _strPageName = string.Empty;
	/// <summary>
	/// These three flags are strings, not booleans, and are stored without parsing, so whatever
	/// reads them decides which values count.
	/// </summary>
	private string _strChartsAllowed = string.Empty;
	private string _strSORAllowed = string.Empty;
	private string _strAlertAllowed = string.Empty;

	public ColumnAttributes()
	{	}

	public string strColName
	{
		get	{	return _strColName;		}
		set	{	_strColName = value; 	}
	}

	public string strCssClass
	{
		get	{	return _strCssClass;		}
		set	{	_strCssClass = value; 	}
	}

	public int    iColWidth
	{
		get	{	return _iColWidth;		}
		set	{	 _iColWidth = value;	}
	}

	public string strColId
	{
		get	{	return _strColId;		}
		set	{	_strColId = value; 	}
	}

	public bool   isVisible
	{
		get	{	return _isVisible;		}
		set	{	 _isVisible = value;	}
	}

      public Control colCntrol
	{	get { return _colCntrol; }
		set { _colCntrol = value; }
	}

	 public string strSymbolCss
	{
		get	{	return _strSymbolCss;		}
		set	{   _strSymbolCss = value;	}
	}

	 public string strRowCss
	{
		get	{	return _strRowCss;		}
		set	{   _strRowCss = value;	}
	}

	 public string strLeftPad
	{
		get	{	return _strLeftPad;		}
		set	{   _strLeftPad = value;	}
	}

	 public string strRightPad
	{
		get	{	return _strRightPad;		}
		set	{   _strRightPad = value;	}
	}

	 public string strItemCss
	{
		get	{	return _strItemCss;		}
		set	{   _strItemCss = value;	}
	}

	 public string strItemBackColor
	{
		get	{	return _strItemBackColor;		}
		set	{   _strItemBackColor = value;	}
	}

	 public string strItemForeColor
	{
		get	{	return _strItemForeColor;		}
		set	{   _strItemForeColor = value;	}
	}

	 public HorizontalAlign HorizontalAlign
	{
		get	{	return _HorizontalAlign;		}
		set	{	_HorizontalAlign = value;	}
	}

	 public string strPageName
	{
		get	{	return _strPageName;		}
		set	{	_strPageName = value;	}
	}
	 public string ChartsAllowed
	{
		get	{	return _strChartsAllowed;		}
		set	{	_strChartsAllowed = value;	}
	}
	public string SORAllowed
	{
		get	{	return _strSORAllowed;		}
		set	{	_strSORAllowed = value;	}
	}
	public string AlertAllowed
	{
		get { return _strAlertAllowed; }
		set { _strAlertAllowed = value; }
	}

}

}
