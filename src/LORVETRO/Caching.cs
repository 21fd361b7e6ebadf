using System;
using System.Linq;
using System.Web.Caching;
using System.Web;



namespace LORVETRO
{
    // inserttocache method inserts the cacheitem into cache.
    internal static class Caching
    {
        #region cache expire event

        internal static event IODelegate CacheExpired;

        internal delegate void IODelegate(); 

        #endregion

        #region cache callback method
        public static void RemoveCallback(string k, object o, CacheItemRemovedReason r)
        {
            // Any removal reason, not only expiry, raises the event, but only for this key.
            if (k == "LicenseDetails")
            {
                FireCacheExpiredEvent();
            }
        }
        
        public static void FireCacheExpiredEvent()
        {
            // The event is null while nothing has subscribed.
            if (CacheExpired != null)
                CacheExpired();
        } 
        #endregion

        #region assigning oncacheremove deligate

        private static CacheItemRemovedCallback onremove = null;

        #endregion

        #region cache object

        /// <summary>
        /// Gets the default Cache object.
        /// </summary>
        /// <value>The Cache object.</value>
        /// <remarks>
        /// If the HTTP context is available, this property returns HttpContext.Cache; otherwise,
        /// it returns HttpRuntime.Cache.
        /// </remarks>
        public static Cache Cache
        {
            get
            {
                // Get Cache object from the HttpContext if it's available
                if (HttpContext.Current != null)
                {
                    return HttpContext.Current.Cache;
                }
                else
                {
                    return HttpRuntime.Cache;
                }
            }
        }
        #endregion

        #region insert to cache

        public static void Inserttocache(string strKey, object objValue)
        {
            onremove = new CacheItemRemovedCallback(RemoveCallback);
            // Add leaves an existing entry under the same key in place instead of replacing it.
            // The entry expires at the next local midnight, so one inserted at 15:00 lives nine
            // hours; TimeSpan.Zero means no sliding expiration, which an absolute expiry requires.
            Cache.Add(strKey, objValue, null, DateTime.Today.AddDays(1), TimeSpan.Zero, CacheItemPriority.High, onremove);
        }

        #endregion
    }
}
