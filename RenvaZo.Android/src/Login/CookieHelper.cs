using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RenvaZo.Android.Login
{
    /// <summary>
    /// Helper Class to work with cookies
    /// </summary>
    public sealed class CookieHelper
    {
        private readonly Dictionary<string, string> _cookieDictionary;
        private static CookieHelper _instance;

        private CookieHelper()
        {
            // Keys ignore case, so "SID" and "sid" are one cookie for lookup, add and the contains
            // checks.
            _cookieDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Instantiate CookieHelper as Singleton
        /// </summary>
        public static CookieHelper Instance => _instance ?? (_instance = new CookieHelper());

        /// <summary>
        /// Function to update cookie
        /// </summary>
        public void UpdateCookie(string cookie)
        {
            if(string.IsNullOrEmpty(cookie))
            {
                return;
            }

            var cookieValues = cookie.Split(';');
            foreach (var cookieValue in cookieValues)
            {
                var separatorIndex = cookieValue.IndexOf('=');

                // Parts without '=' or with an empty name, such as "HttpOnly" or "=x", are
                // skipped; "Path=/" is stored like a cookie.
                if (separatorIndex > 0)
                {
                    var name = cookieValue.Substring(0, separatorIndex).Trim();
                    // Only the first '=' splits, so "t=a=b" stores name "t" with value "a=b".
                    var value = cookieValue.Substring(separatorIndex + 1, cookieValue.Length - (separatorIndex + 1)).Trim();

                    // A later value for a stored name replaces the earlier one.
                    _cookieDictionary[name] = value;
                }
            }
        }

        /// <summary>
        /// Check if contains cookie
        /// </summary>
        public bool ContainsCookie(string cookie)
        {
            return _cookieDictionary.ContainsKey(cookie);
        }

        /// <summary>
        /// Check if contains cookie with start
        /// </summary>
        public bool ContainsCookieNameStartingWith(string cookieName, out KeyValuePair<string, string> cookie)
        {
            // This prefix match is case-sensitive, unlike the keyed lookups.
            if(_cookieDictionary.Any(pv => pv.Key.StartsWith(cookieName)))
            {
                cookie = _cookieDictionary.FirstOrDefault(pv => pv.Key.StartsWith(cookieName));
                return true;
            }

            cookie = new KeyValuePair<string, string>();
            return false;
        }

        /// <summary>
        /// Returns single cookie
        /// </summary>
        public string GetCookie(string cookie)
        {
            if(_cookieDictionary.ContainsKey(cookie))
            {
                return _cookieDictionary[cookie];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns all cookies
        /// </summary>
        public string GetAllCookies()
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach(var cookie in _cookieDictionary)
            {
                // Every pair ends with ';', so {a:1, b:2} gives "a=1;b=2;" and an empty store
                // gives "".
                stringBuilder.Append(cookie.Key + "=" + cookie.Value + ";");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Clear all cookie
        /// </summary>
        public void ClearCookies()
        {
            _cookieDictionary.Clear();
        }
    }
}
