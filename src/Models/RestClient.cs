using Newtonsoft.Json;
using System;
using System.Web;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;

namespace TransPortal.Models
{
    /// <summary>
    /// T must be a reference type, so a failed request yields null.
    /// </summary>
    public class RestClient<T> where T : class
    {
        private readonly string _baseAddress;
        private readonly string _sharedSecretName;
        private readonly bool _hmacSecret;

        /// <summary>
        /// Initializes a new instance of RestClient.
        /// </summary>
        /// <param name="baseAddress">base address in form of http://host/ or http://host/virtual-directory/</param>
        public RestClient(string baseAddress)
            : this(baseAddress, null, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of RestClient.
        /// </summary>
        /// <param name="baseAddress">base address in form of http://host/ or http://host/virtual-directory/</param>
        /// <param name="sharedSecretName">Name of a shared secret header value to be wired into every request to make sure that only redirected request are getting processed here.  </param>
        public RestClient(string baseAddress, string sharedSecretName)
            : this(baseAddress, sharedSecretName, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of RestClient.
        /// </summary>
        /// <param name="baseAddress">base address in form of http://host/ or http://host/virtual-directory/</param>
        /// <param name="sharedSecretName">Name of a shared secret header value to be wired into every request to make sure that only redirected request are getting processed here.  </param>
        /// <param name="hmacSecret">Defines if sharedSecretName is a HMAC secret for the content of the request.  It also adds the Request Date to the message to prefix replay attacks. </param>
        public RestClient(string baseAddress, string sharedSecretName, bool hmacSecret)
        {
            _baseAddress = baseAddress;
            _sharedSecretName = sharedSecretName;
            _hmacSecret = hmacSecret;
        }

        /// <summary>
        /// Each call creates its own HttpClient, so these default headers apply to that single
        /// request only.
        /// </summary>
        private void SetupClient(HttpClient client, string methodName, string apiUrl, HttpContent content = null)
        {
            client.BaseAddress = new Uri(_baseAddress);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (_hmacSecret)
            {

                client.DefaultRequestHeaders.Date = DateTime.UtcNow;
                // The invariant culture keeps the signed date text the same whatever the server
                // locale is.
                var date = client.DefaultRequestHeaders.Date.Value.UtcDateTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
                var uri = _baseAddress + apiUrl;

                var hashedContent = "";
                if (content != null)
                {
                    // The hash is taken over the JavaScriptSerializer text of the HttpContent
                    // object, so a verifier has to produce that same text.
                    string inputContent = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(content);
                    hashedContent = Hashing.GetHashMD5OfString(inputContent);
                }

                // Field order matters. A GET with no content signs "GET", an empty line, the date,
                // then the base address joined with apiUrl.
                var rawSignature = methodName + "\n" + hashedContent + "\n" + date + "\n" + uri;

                var signature = Hashing.GetHashHMACSHA256OfString(rawSignature, _sharedSecretName);

                // In HMAC mode the SecretToken header carries the signature, not the secret
                // itself.
                client.DefaultRequestHeaders.Add("SecretToken",signature);

            }
            else if (!string.IsNullOrWhiteSpace(_sharedSecretName))
            {
                client.DefaultRequestHeaders.Add("SecretToken", _sharedSecretName);
            }
        }

        public async Task<T> Get(string apiUrl)
        {
            T item = default(T);

            using (var client = new HttpClient())
            {               
                SetupClient(client, "GET", apiUrl);

                // This path is resolved against the BaseAddress set in SetupClient.
                //HTTP GET
                HttpResponseMessage response = await client.GetAsync(apiUrl);
                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync().Result;
                    item = JsonConvert.DeserializeObject<T>(json);
                }
                return item;
            }
        }
    }
}
