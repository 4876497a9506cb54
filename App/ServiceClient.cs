using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace App
{
    /// <summary>
    /// Talks to the update server. An HTTP error status or an unreachable server throws.
    /// </summary>
    public class ServiceClient
    {
        private readonly HttpClient _httpClient;

        /// <summary>
        /// The address should end with a slash, so that file names resolve beneath it.
        /// </summary>
        public ServiceClient(string address)
        {
            _httpClient = new HttpClient { BaseAddress = new Uri(address) };
        }

        /// <summary>
        /// The version the server names, trimmed. Null name and type ask for the configurator's own.
        /// </summary>
        public string? GetVersion(string? name, string? releaseType)
        {
            var query = new List<string>();
            if (name != null)
            {
                query.Add("name=" + Uri.EscapeDataString(name));
            }

            if (releaseType != null)
            {
                query.Add("type=" + Uri.EscapeDataString(releaseType));
            }

            using var response = Get(query.Count == 0 ? "version" : "version?" + string.Join("&", query));
            using var reader = new StreamReader(response.Content.ReadAsStream());
            return reader.ReadToEnd().Trim();
        }

        /// <summary>
        /// Downloads the server's file by name to filePath, which is written only after the server
        /// has answered with success.
        /// </summary>
        public void DownloadFile(string name, string filePath)
        {
            using var response = Get(name);
            using var file = File.Create(filePath);
            response.Content.ReadAsStream().CopyTo(file);
        }

        private HttpResponseMessage Get(string relativeUri) =>
            _httpClient.Send(new HttpRequestMessage(HttpMethod.Get, relativeUri)).EnsureSuccessStatusCode();
    }
}
