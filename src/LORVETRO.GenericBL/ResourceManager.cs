using System;
using System.Collections.Generic;
using System.Data;

namespace LORVETRO.GenericBL
{
    /// <summary>The dictionary of page texts per culture, reloaded when the template-master cache time has passed.</summary>
    public static class ResourceManager
    {
        private static DateTime dtLastLoaded = DateTime.MinValue;
        private static readonly Dictionary<string, DataTable> dictCultures = new Dictionary<string, DataTable>();

        /// <summary>True when the dictionary is due to be reloaded; the reload time starts again.</summary>
        public static bool ValidateTime()
        {
            lock (dictCultures)
            {
                if (DateTime.Now < dtLastLoaded.AddMinutes(ConfigManager.TEMPLATEMASTER_CACHETIME)) return false;
                dtLastLoaded = DateTime.Now;
                return true;
            }
        }

        public static void UpdateDictionary(DataTable dtDictionary, string strCulture)
        {
            lock (dictCultures)
            {
                dictCultures[strCulture ?? ""] = dtDictionary;
            }
        }
    }
}
