using System.Collections.Generic;

namespace RenvaZo.Core.Models
{
    /// <summary>
    /// A message's links: its attachments, its forms and its printable version.
    /// </summary>
    public class _Links
    {
        public List<Attachment> Attachment { get; set; }
        public List<Form> Form { get; set; }
        public Print Print { get; set; }
    }
}
