using System;

namespace RenvaZo.Core.Models
{
    /// <summary>
    /// A message in the portal's message box.
    /// </summary>
    public class Message
    {
        public string MessageId { get; set; }
        public string Subject { get; set; }
        public string Type { get; set; }
        public DateTime LastChangedDateTime { get; set; }
        public _Links Links { get; set; }
    }
}
