using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using LORVETRO.GenericBL;

namespace WEBBL
{
    /// <summary>Helpers of the terminal services.</summary>
    public static class GenericMethods
    {
        /// <summary>
        /// The SI template of the name (the first one when no name is given) from the WEBADMIN template master,
        /// kept in the cache for TEMPLATEMASTER_CACHETIME minutes under the key CacheManager uses; null when unknown.
        /// </summary>
        public static SITemplate GetSITemplateObject(string strSITemplate)
        {
            try
            {
                foreach (SITemplate objTemplate in GetTemplates())
                {
                    if (string.IsNullOrEmpty(strSITemplate) || string.Equals(objTemplate.TemplateName, strSITemplate.Trim(), StringComparison.OrdinalIgnoreCase))
                        return objTemplate;
                }
            }
            catch (Exception ex)
            {
                ErrorLogInfo.WriteWCFErrorLog("GenericMethods.cs", "GetSITemplateObject", ex);
            }
            return null;
        }

        /// <summary>Every SI template of the template master.</summary>
        public static List<SITemplate> GetTemplates()
        {
            Dictionary<string, object> dTemplateMaster = HttpRuntime.Cache["TemplateMaster"] as Dictionary<string, object>;
            if (dTemplateMaster == null)
            {
                dTemplateMaster = SITemplate.GetTemplate();
                HttpRuntime.Cache.Insert("TemplateMaster", dTemplateMaster, null,
                    DateTime.Now.AddMinutes(Math.Max(ConfigManager.TEMPLATEMASTER_CACHETIME, 1)), Cache.NoSlidingExpiration);
            }
            List<SITemplate> lstTemplates = new List<SITemplate>();
            foreach (object objTemplate in dTemplateMaster.Values)
            {
                if (objTemplate is SITemplate) lstTemplates.Add((SITemplate)objTemplate);
            }
            return lstTemplates;
        }
    }
}
