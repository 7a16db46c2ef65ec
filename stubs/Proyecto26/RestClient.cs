// Stand-in for Proyecto26's RestClient (not on NuGet): real HTTP through HttpClient, finished before
// the call returns, with JSON through LitJson. The promise is rejected on a transport error, an
// answer outside 2xx, or JSON that does not map to T.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using LitJson;
using RSG;

namespace Proyecto26
{
    public static class RestClient
    {
        private static readonly HttpClient client = new HttpClient();

        public static IPromise<T> Get<T>(string url)
        {
            return Send<T>(new HttpRequestMessage(HttpMethod.Get, url));
        }

        /// <summary>
        /// A string body is sent as it is; any other body is sent as its JSON.
        /// </summary>
        public static IPromise<T> Post<T>(string url, object body)
        {
            string json = body as string ?? JsonMapper.ToJson(body);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return Send<T>(request);
        }

        private static IPromise<T> Send<T>(HttpRequestMessage request)
        {
            Promise<T> promise = new Promise<T>();
            T answer;
            try
            {
                using (HttpResponseMessage response = client.Send(request))
                using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    string text = reader.ReadToEnd();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase + ": " + text);
                    }
                    answer = JsonMapper.ToObject<T>(text);
                }
            }
            catch (Exception ex)
            {
                promise.Reject(ex);
                return promise;
            }
            promise.Resolve(answer);
            return promise;
        }
    }
}
