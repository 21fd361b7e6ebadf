/*
 * Loads reference tables and lookup maps on first use and keeps them in the ASP.NET application
 * cache, so later requests share one copy instead of querying again. Most getters follow one
 * pattern: test the key, load a DataSet on a miss through AdminMaster.CreateMasterCache or
 * MFManager.CreateMasterCache with a numeric selector, store its first table through
 * AddCacheObject, then read the entry back. The filtering overloads build new tables through
 * CopyRows or DataView.ToTable. Every store goes through AddCacheObject, which sets expiry. Two
 * methods parse error-code files into dictionaries once and log failures instead of throwing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data;
using System.Collections.Generic;
using System.IO;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using LORVETRO.UserBL;
using System.Web.Caching;
using System.Linq;
using System.Text.RegularExpressions;

public class CacheManager
{
    public CacheManager()
    {
    }

    /// <summary>
    /// Cache.Add does not overwrite: when the key is already present it keeps the stored item, so
    /// two requests that both miss and load end up sharing the first stored value.
    /// </summary>
    public static void AddCacheObject(string strCacheName, Object objCacheItem)
    {
        if (strCacheName == "TemplateMaster")
        {
            // Only the template map expires, at an absolute time TEMPLATEMASTER_CACHETIME minutes
            // after it is stored; after that PopulateTemplateMaster has to run again to reload it.
            HttpContext.Current.Cache.Add(strCacheName, objCacheItem, null, DateTime.Now.AddMinutes(LORVETRO.GenericBL.ConfigManager.TEMPLATEMASTER_CACHETIME), Cache.NoSlidingExpiration, CacheItemPriority.Normal, null);
        }
        else
        {
            // Other entries stay until removed or evicted under memory pressure, and High priority
            // makes eviction less likely, so database changes only show once RemoveCacheObject is
            // called for the key.
            HttpContext.Current.Cache.Add(strCacheName, objCacheItem, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.High, null);
        }
    }

    /// <summary>
    /// Removing a key makes the next matching getter reload it, which is how the non-expiring
    /// entries get refreshed.
    /// </summary>
    public static void RemoveCacheObject(string strCacheName)
    {
        if (HttpContext.Current.Cache[strCacheName] != null)
        {
            HttpContext.Current.Cache.Remove(strCacheName);
        }
    }

    /// <summary>
    /// This getter and the others like it return the cached table instance itself, not a copy, so a
    /// change a caller makes is seen by every later request.
    /// </summary>
    public static DataTable GetOccupationMasterFromCache()
    {
        if (HttpContext.Current.Cache["OccupationMaster"] == null)
        {
            DataSet dsOccupation = LORVETRO.UserBL.AdminMaster.CreateMasterCache(3);
            AddCacheObject("OccupationMaster", dsOccupation.Tables[0]);
        }
        DataTable dtOccupation = (DataTable)HttpContext.Current.Cache["OccupationMaster"];
        return dtOccupation;
    }
    public static DataTable GetTaxStatusMasterFromCache()
    {
        if (HttpContext.Current.Cache["TaxStatusMaster"] == null)
        {
            DataSet dsTaxStatus = LORVETRO.UserBL.AdminMaster.CreateMasterCache(4);
            AddCacheObject("TaxStatusMaster", dsTaxStatus.Tables[0]);
        }
        DataTable dtTaxStatus = (DataTable)HttpContext.Current.Cache["TaxStatusMaster"];
        return dtTaxStatus;

    }
    public static DataTable GetStateMasterFromCache()
    {
        if (HttpContext.Current.Cache["StateMaster"] == null)
        {
            DataSet dsState = LORVETRO.UserBL.AdminMaster.CreateMasterCache(7);
            AddCacheObject("StateMaster", dsState.Tables[0]);
        }
        DataTable dtState = (DataTable)HttpContext.Current.Cache["StateMaster"];
        return dtState;
    }

    public static DataTable GetCityMasterFromCache()
    {
        if (HttpContext.Current.Cache["CityMaster"] == null)
        {
            DataSet dsCity = LORVETRO.UserBL.AdminMaster.CreateMasterCache(8);
            AddCacheObject("CityMaster", dsCity.Tables[0]);
        }
        DataTable dtCity = (DataTable)HttpContext.Current.Cache["CityMaster"];
        return dtCity;
    }

    /// <summary>The rows as a table of the source's columns; an empty one when no row matched.</summary>
    private static DataTable CopyRows(DataTable dtSource, IEnumerable<DataRow> rows)
    {
        DataRow[] arrRows = rows.ToArray();
        // CopyToDataTable throws on an empty sequence, so an empty match yields Clone, which
        // copies the columns but no rows, and callers still get the expected schema.
        return arrRows.Length > 0 ? arrRows.CopyToDataTable() : dtSource.Clone();
    }

    public static DataTable GetCityMasterFromCache(string strStateCode)
    {
        DataTable dtCity;
        // HttpRuntime.Cache and HttpContext.Current.Cache are the same application cache; on a
        // miss the parameterless overload loads and stores the full city table.
        dtCity = (DataTable)HttpRuntime.Cache["CityMaster"] ?? GetCityMasterFromCache();
        // A code of "-1" skips filtering and returns the cached table itself. Any other code
        // copies the rows whose sStateMappingCode equals the code or is "OT". For example, code
        // "X" keeps the rows mapped to "X" plus every "OT" row, and rows with a null code match
        // neither.
        if(strStateCode!="-1")
            dtCity = CopyRows(dtCity, dtCity.AsEnumerable().Where(x => x.Field<string>("sStateMappingCode") == strStateCode || x.Field<string>("sStateMappingCode") == "OT"));
        return dtCity;
    }
    public static DataTable GetStateForCityFromCache(string strCityCode)
    {
        DataSet dsCity;
        if (HttpContext.Current.Cache["CityMaster"] == null)
        {
            dsCity = LORVETRO.UserBL.AdminMaster.CreateMasterCache(8);
            AddCacheObject("CityMaster", dsCity.Tables[0]);
        }

        // Read after the possible load. The result holds every row with that sCityCode, so a code
        // shared by several rows returns all of them and an unknown code returns an empty table.
        DataTable dtCity = (DataTable)HttpRuntime.Cache["CityMaster"];
        dtCity = CopyRows(dtCity, dtCity.AsEnumerable().Where(x => x.Field<string>("sCityCode") == strCityCode));
        return dtCity;
    }

    public static DataTable GetUserListFromCache()
    {
        if (HttpContext.Current.Cache["UserList"] == null)
        {
            DataSet dsUserList = LORVETRO.UserBL.AdminMaster.CreateMasterCache(14);
            AddCacheObject("UserList", dsUserList.Tables[0]);
        }
        DataTable dtUserList = (DataTable)HttpContext.Current.Cache["UserList"];
        return dtUserList;
    }
    public static void CreateMFMasterCache()
    {
        // Selector -1 returns four tables in one DataSet, and positions 0 to 3 map to the
        // exchange, transaction, frequency and date keys, so the loader's table order must match.
        // Keys that already exist are left as they were by Cache.Add.
        DataSet CurDS = MFManager.CreateMasterCache(-1);
        DataTable dtTempTable = CurDS.Tables[0];
        AddCacheObject("MFExchangeMaster", dtTempTable);
        dtTempTable = CurDS.Tables[1];
        AddCacheObject("MFTransactionMaster", dtTempTable);
        dtTempTable = CurDS.Tables[2];
        AddCacheObject("MFFrequencyMaster", dtTempTable);
        dtTempTable = CurDS.Tables[3];
        AddCacheObject("MFDateMaster", dtTempTable);
    }
    /// <summary>
    /// The caller supplies both the selector and the key, and only the first returned table is
    /// stored. Once a key is cached, passing a different selector with it still returns the table
    /// already stored.
    /// </summary>
    public static DataTable GetMFMasterFromCache(int intMasterId, string strCacheName)
    {
        if (HttpContext.Current.Cache[strCacheName] == null)
        {
            DataSet CurDS = MFManager.CreateMasterCache(intMasterId);
            AddCacheObject(strCacheName, CurDS.Tables[0]);
        }
        DataTable dtTempTable = (DataTable)HttpContext.Current.Cache[strCacheName];
        return dtTempTable;

    }
    public static DataTable GetDPMasterFromCache()
    {
        if (HttpContext.Current.Cache["DPMaster"] == null)
        {
            DataSet CurDS = AdminMaster.CreateMasterCache(15);
            AddCacheObject("DPMaster", CurDS.Tables[0]);
        }
        DataTable dtDPMaster = (DataTable)HttpContext.Current.Cache["DPMaster"];
        return dtDPMaster;
    }
    //Get Dictionary
    public static DataTable GetDictionaryFromCache()
    {
        if (HttpContext.Current.Cache["Dictionary"] == null)
        {
            DataSet CurDS = AdminMaster.CreateMasterCache(17);
            AddCacheObject("Dictionary", CurDS.Tables[0]);
        }
        DataTable dtDictionaryData = (DataTable)HttpContext.Current.Cache["Dictionary"];
        return dtDictionaryData;
    }

    //Get ApplicationConfiguration For SL

    public static Dictionary<string, string> GetApplicationConfigurationForSL(string strConfigPath)
    {
        // Starts as an empty dictionary, so a failure inside the try returns an empty map instead
        // of null.
        Dictionary<string, string> dictAppConfigData = new Dictionary<string, string>();
        try
        {
            if (HttpRuntime.Cache["AppConfig"] == null)
            {
                // The path matters only on the first load; later calls return the cached map
                // whatever path they pass.
                dictAppConfigData = LORVETRO.GenericBL.GenericConfigManager.PopulateConfigParamsForSL(strConfigPath, false);
                AddCacheObject("AppConfig", dictAppConfigData);
            }
            else
            {
                // The as cast yields null if something other than a string dictionary sits under
                // this key, so callers can still receive null.
                dictAppConfigData = HttpRuntime.Cache["AppConfig"] as Dictionary<string, string>;
            }
        }
        catch (Exception)
        {  }
        // When loading throws, the catch leaves the empty map and nothing cached, so the next call
        // tries to load again.
        return dictAppConfigData;
    }

    public static List<Dictionary<string, string>> GetMsgMasterForSL()
    {
        List<Dictionary<string, string>> listOfMsgData = new List<Dictionary<string, string>>();
        try
        {
            if (HttpRuntime.Cache["MsgMaster"] == null)
            {
                // Same rules as the configuration map: a load failure returns the empty list,
                // caches nothing and is retried on the next call.
                listOfMsgData = MsgManager.PopulateMsgMasterForSL();
                AddCacheObject("MsgMaster", listOfMsgData);
            }
            else
            {
                listOfMsgData = HttpRuntime.Cache["MsgMaster"] as List<Dictionary<string, string>>;
            }
        }
        catch (Exception)
        {  }
        return listOfMsgData;
    }

    public static void PopulateTemplateMaster()
    {
        try
        {
            // Returns nothing, so readers take the template map from the cache key afterwards.
            // Because this entry expires, a reader that finds the key empty needs this called
            // first. Errors are swallowed and leave the key empty.
            if (HttpRuntime.Cache["TemplateMaster"] == null)
            {
                Dictionary<string, object> dTemplateMaster = new Dictionary<string, object>();
                dTemplateMaster =  SITemplate.GetTemplate();
                AddCacheObject("TemplateMaster", dTemplateMaster);
            }
        }
        catch
        {
            // no action taken
        }
    }
    

    public static DataTable GetVendorMasterFromCache()
    {
        if (HttpContext.Current.Cache["MasterVendor"] == null)
        {
            DataSet dsVendor = AdminMaster.CreateMasterCache(12);
            AddCacheObject("MasterVendor", dsVendor.Tables[0]);
        }
        DataTable dtVendor = (DataTable)HttpContext.Current.Cache["MasterVendor"];
        // A blank configured vendor list yields an empty table; otherwise only the listed vendors
        // are kept.
        if (LORVETRO.GenericBL.ConfigManager.SEONDLEVELAUTH_VENDOR_LIST.Trim().Length > 0)
        {
            DataView dtVendorView = new DataView(dtVendor);
            // The list is inserted as is into a DataView IN expression, so it must be
            // comma-separated values valid in that syntax; for example "1,3" gives nVendorId in
            // (1,3). ToTable builds a new table, so the row added below stays out of the cache.
            dtVendorView.RowFilter = "nVendorId in (" + LORVETRO.GenericBL.ConfigManager.SEONDLEVELAUTH_VENDOR_LIST + ")";
            dtVendor = dtVendorView.ToTable();
            // With this switch ON, a fixed row with id 4 is appended after filtering, so it is
            // returned even when 4 is not in the configured list.
            if (LORVETRO.GenericBL.AdminConfigManager.WebAdmin_ECIPHER_Status == "ON")
            {
                DataRow datarow =dtVendor.NewRow();
                datarow["nVendorId"] = 4;
                datarow["sVendorName"] = "ECipher";
                datarow["nServerState"] = 1;
                dtVendor.Rows.Add(datarow);
            }
            
        }
        else
        {
            dtVendor.Rows.Clear();
        }
        return dtVendor;
    }



    //Get Dictionary for SL 
    public static Dictionary<string, string> GetSLDictionaryFromCache(string strCulture)
    {
        
        Dictionary<string, string> dictDictionaryData = new Dictionary<string, string>();
        // Shares the Dictionary key and loader with GetDictionaryFromCache, so whichever runs
        // first fills the entry for both.
        if (HttpContext.Current.Cache["Dictionary"] == null)
        {
            DataSet CurDS = AdminMaster.CreateMasterCache(17);
            AddCacheObject("Dictionary", CurDS.Tables[0]);
        }
        DataTable dtDictionaryData = (DataTable)HttpContext.Current.Cache["Dictionary"];
        DataView dvDictionary = dtDictionaryData.AsDataView();
        // Single quotes are doubled so the culture stays a literal inside the filter, and null
        // becomes an empty string. For example, O'X becomes sCulture = 'O''X'. ToTable copies the
        // matching rows and leaves the cached table unfiltered.
        dvDictionary.RowFilter = "sCulture = '" + (strCulture ?? string.Empty).Replace("'", "''") + "'";
        dtDictionaryData = dvDictionary.ToTable();
        foreach (DataRow dr in dtDictionaryData.Rows)
        {
            // When a key repeats within a culture, the first row in view order wins.
            if (!dictDictionaryData.ContainsKey(dr["sKeyV"].ToString()))
            {
                dictDictionaryData.Add(dr["sKeyV"].ToString(), dr["sValue"].ToString());
            }
        }
        return dictDictionaryData;
    }

    public static DataTable GetCountryMasterForVTSFromCache()
    {
        if (HttpContext.Current.Cache["VTSCountryMaster"] == null)
        {
            DataSet dsCountry = LORVETRO.UserBL.AdminMaster.CreateMasterCache(22);
            AddCacheObject("VTSCountryMaster", dsCountry.Tables[0]);
        }
        DataTable dtCountry = (DataTable)HttpContext.Current.Cache["VTSCountryMaster"];
        return dtCountry;
    }

    public static DataTable GetStateMasterForVTSFromCache()
    {
        if (HttpContext.Current.Cache["VTSStateMaster"] == null)
        {
            DataSet dsState = LORVETRO.UserBL.AdminMaster.CreateMasterCache(23);
            AddCacheObject("VTSStateMaster", dsState.Tables[0]);
        }
        DataTable dtState = (DataTable)HttpContext.Current.Cache["VTSStateMaster"];
        return dtState;
    }

    public static DataTable GetCityMasterForVTSFromCache()
    {
        if (HttpContext.Current.Cache["VTSCityMaster"] == null)
        {
            DataSet dsCity = LORVETRO.UserBL.AdminMaster.CreateMasterCache(24);
            AddCacheObject("VTSCityMaster", dsCity.Tables[0]);
        }
        DataTable dtCity = (DataTable)HttpContext.Current.Cache["VTSCityMaster"];
        return dtCity;
    }

    public static DataTable GetStateMasterForVTSFromCache(string strCountryCode)
    {
        // A code of "-1" returns the cached VTS state table itself. Any other code copies the rows
        // for that country plus those mapped to "OT".
        DataTable dtState = (DataTable)HttpRuntime.Cache["VTSStateMaster"] ?? GetStateMasterForVTSFromCache();
        if (strCountryCode != "-1")
            dtState = CopyRows(dtState, dtState.AsEnumerable().Where(x => x.Field<string>("sCountryMappingCode") == strCountryCode || x.Field<string>("sCountryMappingCode") == "OT"));
        return dtState;
    }

    public static DataTable GetCityMasterForVTSFromCache(string strStateCode)
    {
        // Same rule as the state overload, applied to sStateMappingCode in the VTS city table.
        DataTable dtCity = (DataTable)HttpRuntime.Cache["VTSCityMaster"] ?? GetCityMasterForVTSFromCache();
        if (strStateCode != "-1")
            dtCity = CopyRows(dtCity, dtCity.AsEnumerable().Where(x => x.Field<string>("sStateMappingCode") == strStateCode || x.Field<string>("sStateMappingCode") == "OT"));
        return dtCity;
    }

    // Reading EDIS Error Code given fileName.
    public static void ReadEDISErrorCode()
    {
        try
        {
            // The file is parsed only while the key is absent. A missing file caches and logs
            // nothing, so each call checks the disk again.
            if (HttpRuntime.Cache["EDISErrorCodes"] == null)
            {
                if (File.Exists(HttpContext.Current.Server.MapPath("~/Files/eDISErrorCodes.json")))
                {
                    string strFile = HttpContext.Current.Server.MapPath("~/Files/eDISErrorCodes.json");
                    string strData = File.ReadAllText(strFile);
                    // Splits on commas that are followed by a word, optional spaces and a colon,
                    // so other commas stay inside values and a quoted key after a comma is not a
                    // split point. For example, {E1 : "Bad", E2 : "Worse"} splits into {E1 : "Bad"
                    // and E2 : "Worse"}.
                    string[] strArryTmp = Regex.Split(strData, @",(?=\s*\w+\s*:)");
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    for (int q = 0; q < strArryTmp.Length; q++)
                    {
                        // The key stops one character before the first colon, so that character is
                        // dropped. In {E1 : "Bad" the colon is at index 4, Substring(0, 3) gives
                        // {E1, and removing the brace leaves E1. A piece with no colon gives a
                        // negative length and throws, which the catch logs, and nothing is cached.
                        string strKeyData = strArryTmp[q].Substring(0, strArryTmp[q].IndexOf(":") - 1).Replace("{", "").Trim();
                        // The value is everything after the first colon with closing braces
                        // removed and spaces trimmed, but its quotes are kept, so "Bad" is stored
                        // with the quote characters.
                        string strValue = strArryTmp[q].Substring(strArryTmp[q].IndexOf(":") + 1).Replace("}", "").Trim();
                        // A repeated key keeps its first value.
                        if (!dict.ContainsKey(strKeyData))
                        {
                            dict.Add(strKeyData, strValue);
                        }
                    }
                    AddCacheObject("EDISErrorCodes", dict);
                }
            }
        }
        catch (Exception ex)
        {
            // Logged and not rethrown, so callers continue with no EDISErrorCodes entry and a
            // later call retries.
            ErrorLog.WriteLog("NETNETSLWeb:CacheManager.cs", "ReadEDISErrorCode", ex.ToString());
        }
    }

    //Create and Cache EDIS API Response
    public static void CreateAndCacheAPIRepsosneDict() 
    {
        // Stores an empty map of API responses with no expiry. If the key already exists,
        // Cache.Add keeps the old map, so this does not reset it.
        Dictionary<string, EDISAPIResposne> eDISAPIResDict = new Dictionary<string, EDISAPIResposne>();
        AddCacheObject("EDISAPIResp", eDISAPIResDict);
    }
    
    // Reading Pledge Error Code from files.
    public static void ReadPledgeErrorCode()
    {
        try
        {
            // Same parsing and rules as ReadEDISErrorCode, applied to PledgeErrorCodes.json and
            // stored under PledgeErrorCodes.
            if (HttpRuntime.Cache["PledgeErrorCodes"] == null)
            {
                if (File.Exists(HttpContext.Current.Server.MapPath("~/Files/PledgeErrorCodes.json")))
                {
                    string strFile = HttpContext.Current.Server.MapPath("~/Files/PledgeErrorCodes.json");
                    string strData = File.ReadAllText(strFile);
                    string[] strArryTmp = Regex.Split(strData, @",(?=\s*\w+\s*:)");
                    Dictionary<string, string> dict = new Dictionary<string, string>();

                    for (int q = 0; q < strArryTmp.Length; q++)
                    {
                        string strKeyData = strArryTmp[q].Substring(0, strArryTmp[q].IndexOf(":") - 1).Replace("{", "").Trim();
                        string strValue = strArryTmp[q].Substring(strArryTmp[q].IndexOf(":") + 1).Replace("}", "").Trim();
                        if (!dict.ContainsKey(strKeyData))
                        {
                            dict.Add(strKeyData, strValue);
                        }
                    }
                    AddCacheObject("PledgeErrorCodes", dict);
                }
            }
        }
        catch (Exception ex)
        {
            // Logged under this method's name, which sets these failures apart from the EDIS
            // reader's.
            ErrorLog.WriteLog("NETNETSLWeb:CacheManager.cs", "ReadPledgeErrorCode", ex.ToString());
        }
    }

    
}
