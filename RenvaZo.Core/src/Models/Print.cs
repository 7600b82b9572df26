namespace RenvaZo.Core.Models
{
    /// <summary>
    /// The link to a message's printable version.
    /// </summary>
    public class Print
    {
        public string Href { get; set; }
        public string Mimetype { get; set; }
    }
}
