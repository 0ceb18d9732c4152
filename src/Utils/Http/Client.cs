/*
 * Sends multipart form POSTs synchronously and builds API URLs for a connection. Post adds each
 * parameter as a string part and each existing file as a stream part, then blocks on the request.
 * Transport errors and non-success status codes all reach the caller as HttpException. GetUrl
 * joins a configurable scheme prefix, the connection's project name and its server into a fixed
 * API path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;


namespace CydeZo.Utils.Http
{
    class Client
    {
        /// <summary>
        /// Timeout is in seconds (the default 1800 is 30 minutes); a file whose path does not exist
        /// is skipped silently rather than failing the request.
        /// </summary>
        public static HttpResponseMessage Post(string Url, Dictionary<string, string> HttpParams, Dictionary<string, HttpUploadFile> HttpFiles = null, int Timeout = 1800)
        {
            var Form = new MultipartFormDataContent();

            // http params
            foreach (var HttpParam in HttpParams)
            {
                Form.Add(new StringContent(HttpParam.Value), HttpParam.Key);
            }

            // http files
            if(HttpFiles != null)
            {
                foreach (var HttpFile in HttpFiles)
                {
                    if (File.Exists(HttpFile.Value.Path))
                    {
                        // The stream opened here belongs to Form and is closed when Form is
                        // disposed in the finally block.
                        Form.Add(new StreamContent(HttpFile.Value.GetStream()), HttpFile.Key, HttpFile.Value.Name);
                    }
                }
            }

            try
            {
                var HttpClient = new System.Net.Http.HttpClient();
                HttpClient.Timeout = new TimeSpan(0, 0, Timeout);
                var PostResponse = HttpClient.PostAsync(Url, Form);
                // Wait blocks the calling thread, and a failed request surfaces wrapped in
                // AggregateException, which the catch filter below includes.
                PostResponse.Wait();

                // no exception, check on server response
                var Response = PostResponse.Result;
                if (!Response.IsSuccessStatusCode)
                {
                    // Thrown inside the try, so the filter below catches it and rethrows it as
                    // HttpException with this as the inner exception; only successful responses
                    // are returned to the caller.
                    throw new HttpRequestException("Http.Client.Post: Server returned non successfull error code (" + Response.StatusCode + ").");
                };

                // return response
                return Response;
            }
            catch (Exception e) when (e is System.Net.Sockets.SocketException || e is HttpRequestException || e is WebException || e is AggregateException)
            {
                // http exception
                throw new HttpException("Http.Client.Post: There was an error sending request.", e);
            }
            finally
            {
                // disposing the form closes the uploaded files' streams
                Form.Dispose();
            }
        }

        public static string GetUrl(Model.Entities.Connection Connection, string Uri)
        {
            string ProjectName = Connection.ProjectName;
            string Server = Program.ConnectionsStorage.GetConnectionServer(Connection);
            string Url = Program.Config.Get("ApiUrlPrefix", "https://") + ProjectName + ".admin." + Server + "/api/v2/pohoda/" + Uri;
            return Url;
        }
    }
}
