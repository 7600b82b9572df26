using System;

namespace RenvaZo.Core.Util
{
    /// <summary>
    /// Status texts in the session's language, the portal's address and the shared enums.
    /// </summary>
    public static class Constants
    {
        public static string Sent;
        public static string SentCorres;
        public static string Unread;
        public static string Read;

        /// <summary>
        /// The portal's address, from the RENVAZO_PORTAL environment variable when it is set.
        /// </summary>
        public static string PortalAddress = Environment.GetEnvironmentVariable("RENVAZO_PORTAL") ?? "https://www.portal.example";

        public enum Mailbox { Inbox, Archive }

        public enum MessageType { FormTask }
    }
}
