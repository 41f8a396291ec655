namespace MelroRio.Server {

    /// <summary>
    /// Unsuccessful answer of the API, with its status code and raw body
    /// </summary>
    public partial class ApiException : System.Exception
    {
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public ApiException(string message, int statusCode, string response, System.Exception innerException)
            : base(message + " Status: " + statusCode + ".", innerException)
        {
            StatusCode = statusCode;
            Response = response;
        }
    }
}
