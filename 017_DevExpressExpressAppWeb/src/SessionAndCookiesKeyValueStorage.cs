/*
 * Stores string values per key in the ASP.NET session and mirrors keys registered for cookies into
 * response cookies. Save writes the session and queues registered keys. PostStateToCookies later
 * copies each queued key's session value into a cookie and empties the queue. Load reads the
 * session first and falls back to the request cookie only for registered keys. The constructor is
 * private, so callers get the instance through Instance, which creates the value manager and the
 * storage lazily on first access.
 */
using System;
using System.Web;
using System.Collections.Generic;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Web {
    public class SessionAndCookiesKeyValueStorage : IKeyValueStorage {
        private List<string> keysNotInCookies;
        private List<string> keysToBeStoredInCookies;
        static IValueManager<SessionAndCookiesKeyValueStorage> instanceManager;
        public static SessionAndCookiesKeyValueStorage Instance {
            get {
                if(instanceManager == null) {
                    instanceManager = ValueManager.CreateValueManager<SessionAndCookiesKeyValueStorage>();
                }
                if(instanceManager.Value == null) {
                    SessionAndCookiesKeyValueStorage storage = new SessionAndCookiesKeyValueStorage();
                    instanceManager.Value = storage;
                }
                return instanceManager.Value;
            }
        }
        /// <summary>
        /// The default cookie lifetime is 30 days, counted from the moment PostStateToCookies
        /// writes the cookie, not from the Save.
        /// </summary>
        private TimeSpan aliveInterval = new TimeSpan(30, 0, 0, 0);
        private SessionAndCookiesKeyValueStorage() {
            keysNotInCookies = new List<string>();
            keysToBeStoredInCookies = new List<string>();
        }

        public TimeSpan AliveInterval {
            get { return aliveInterval; }
            set { aliveInterval = value; }
        }
        public void PostStateToCookies() {
            lock(keysNotInCookies) {
                foreach(string key in keysNotInCookies) {
                    PostValueFromSessionToCookie(key);
                }
                // Clearing inside the lock means a key saved again later is queued again, so each
                // Save of a registered key leads to one more cookie write.
                keysNotInCookies.Clear();
            }
        }
        private void PostValueFromSessionToCookie(string key) {
            if(HttpContext.Current != null) {
                string value = HttpContext.Current.Session[key] as string;
                // A missing or non-string session value writes no cookie, so a key saved as null
                // keeps whatever cookie the request already carried.
                if(value != null) {
                    HttpCookie cookie = HttpContext.Current.Request.Cookies[key];
                    if(cookie == null) {
                        cookie = new HttpCookie(key);
                    }
                    cookie.Expires = DateTime.Now.Add(aliveInterval);
                    // URL-encoding here pairs with the UrlDecode in Load.
                    cookie.Value = HttpUtility.UrlEncode(value);
                    HttpContext.Current.Response.Cookies.Set(cookie);
                }
            }
        }
        public void RegisterKeyForCookies(string key) {
            lock(keysToBeStoredInCookies) {
                if(!keysToBeStoredInCookies.Contains(key)) {
                    keysToBeStoredInCookies.Add(key);
                }
            }
        }

        public string Load(string key) {
            string value = null;
            if(HttpContext.Current != null) {
                if(HttpContext.Current.Session[key] != null) {
                    // A non-null session value that is not a string gives null here, and the
                    // cookie is not consulted.
                    value = HttpContext.Current.Session[key] as string;
                } else {
                    lock(keysToBeStoredInCookies) {
                        if(keysToBeStoredInCookies.Contains(key)) {
                            HttpCookie cookie = HttpContext.Current.Request.Cookies[key];
                            if(cookie != null) {
                                value = HttpUtility.UrlDecode(cookie.Value);
                            }
                        }
                    }
                }
            }
            return value;
        }
        public void Save(string key, string value) {
            if(HttpContext.Current != null) {
                HttpContext.Current.Session[key] = value;
                // Save is the only place that holds both lists' locks, taking
                // keysToBeStoredInCookies first and keysNotInCookies second; PostStateToCookies
                // takes only the second.
                lock(keysToBeStoredInCookies) {
                    if(keysToBeStoredInCookies.Contains(key)) {
                        lock(keysNotInCookies) {
                            if(!keysNotInCookies.Contains(key)) {
                                keysNotInCookies.Add(key);
                            }
                        }
                    }
                }
            }
        }
    }
}
