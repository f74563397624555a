// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine, not available here): a real
// HTTP request made on a background task; the operation is done when the answer (or failure) is in.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly HttpMethod method;
        readonly byte[] body;

        UnityWebRequest(string url, HttpMethod method, byte[] body)
        {
            this.url = url;
            this.method = method;
            this.body = body;
        }

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, HttpMethod.Put, bodyData);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(method, url) { Content = new ByteArrayContent(body) };
                    using (var response = await client.SendAsync(request))
                    {
                        var responseCode = (long)response.StatusCode;
                        isHttpError = responseCode >= 400;
                        if (isHttpError)
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                // isDone is set from a worker thread, whereas Unity completes requests on the main
                // thread.
                op.isDone = true;
            });
            return op;
        }
    }
}
