namespace RenvaZo.Core.Models
{
    /// <summary>
    /// A message's form; the signing flags are "true" or "false" as the portal sends them.
    /// </summary>
    public class Form
    {
        public string Name { get; set; }
        public string SigningLocked { get; set; }
        public string SignedByDefault { get; set; }
    }
}
