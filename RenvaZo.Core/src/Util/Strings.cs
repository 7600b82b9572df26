namespace RenvaZo.Core.Util
{
    /// <summary>
    /// Names the string resources beside it: Strings.resx (English) and its nb-NO and nn-NO files.
    /// </summary>
    public class Strings
    {
    }
}
