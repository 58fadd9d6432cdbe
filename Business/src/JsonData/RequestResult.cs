/*
 * Holds the token and state strings returned by a request.
 */
namespace Business.JsonData
{
    public class RequestResult
    {
        public string token { get; set; }
        public string state { get; set; }
    }
}
