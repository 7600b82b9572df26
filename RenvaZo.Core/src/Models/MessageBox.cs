using RenvaZo.Core.Util;

namespace RenvaZo.Core.Models
{
    /// <summary>
    /// The open mailbox and the message open in it.
    /// </summary>
    public class MessageBox
    {
        public Constants.Mailbox Type { get; set; }
        public Message CurrentMessage { get; set; }
    }
}
