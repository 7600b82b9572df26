using System;

namespace RenvaZo.Core.Util
{
    /// <summary>
    /// An error of the app; a REST call fills in the status, its description and the response.
    /// </summary>
    public class AppException : Exception
    {
        public AppException(string message) : base(message)
        {
        }

        public string HttpStatusCode { get; set; }
        public string Description { get; set; }
        public string Response { get; set; }
    }
}
