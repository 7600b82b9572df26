namespace RenvaZo.Core.Models
{
    /// <summary>
    /// A message's attachment; the signing flags are "true" or "false" as the portal sends them.
    /// </summary>
    public class Attachment
    {
        public string Name { get; set; }
        public string Href { get; set; }
        public string Mimetype { get; set; }
        public string SigningLocked { get; set; }
        public string SignedByDefault { get; set; }
    }
}
