using RenvaZo.Core.Models;

namespace RenvaZo.Core.Util
{
    /// <summary>
    /// The app's one session: its language and culture, and the open mailbox. A new session speaks
    /// Bokmål and has the inbox open.
    /// </summary>
    public class Session
    {
        public static Session sess = new Session();

        public MessageBox Mmb { get; set; } = new MessageBox();
        public string CurrentLanguage { get; set; } = "1044";
        public string CurrentCulture { get; set; } = "nb-NO";
        public bool PreserveSession { get; set; }

        /// <summary>
        /// Forgets the open mailbox and its message; the language and PreserveSession stay.
        /// </summary>
        public void Logout()
        {
            Mmb = new MessageBox();
        }
    }
}
