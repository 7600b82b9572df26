using System.Globalization;
using System.Resources;

namespace RenvaZo.Core.Util
{
    /// <summary>
    /// Looks up the strings in the session's culture.
    /// </summary>
    public class Translate
    {
        private static readonly ResourceManager ResMan = new ResourceManager(typeof(Strings));

        public string GetString(string key)
        {
            return ResMan.GetString(key, new CultureInfo(Session.sess.CurrentCulture));
        }
    }
}
