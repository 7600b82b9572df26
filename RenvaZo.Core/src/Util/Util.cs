using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RenvaZo.Core.Util
{
    public static class Util
    {
        /// <summary>
        /// Reads the levels that an Unauthorized description names: "required" or "current" (any
        /// case), then the first digit after it. "Required authentication level: 3, current level: 2"
        /// gives { "required": '3', "current": '2' }; a description that names neither gives none.
        /// </summary>
        public static Dictionary<string, char> GetAutLevel(string description)
        {
            var levels = new Dictionary<string, char>();
            foreach (Match match in Regex.Matches(description, @"(required|current)(?=\D*(\d))", RegexOptions.IgnoreCase))
            {
                levels.TryAdd(match.Groups[1].Value.ToLower(), match.Groups[2].Value[0]);
            }
            return levels;
        }
    }
}
