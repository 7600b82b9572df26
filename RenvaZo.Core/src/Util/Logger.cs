using System;

namespace RenvaZo.Core.Util
{
    public static class Logger
    {
        /// <summary>
        /// Writes the line to standard output (on a phone, Android's log).
        /// </summary>
        public static void Logg(string message)
        {
            Console.WriteLine(message);
        }
    }
}
