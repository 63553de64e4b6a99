/*
 * Tests RestClient against a local HttpListener. The Get helper starts the listener, issues the
 * client's Get, answers the single captured request with a chosen status and a JSON body of two
 * invoices, and returns both the parsed result and the raw request so tests can check its URL and
 * headers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using TransPortal.Models;
using Xunit;

namespace TransPortal.Tests
{
    public class RestClientTests
    {
        private const string Address = "http://127.0.0.1:5099/";

        // Calls Get("TransApi/") against a listener that answers with the status and two invoices.
        private (List<TRANSINVOICE1> items, HttpListenerRequest request) Get(RestClient<List<TRANSINVOICE1>> client, int status = 200)
        {
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(Address);
                // The listener has to be running before the client's Get is issued, or the request
                // finds nothing listening on the port.
                listener.Start();
                var result = client.Get("TransApi/");
                var context = listener.GetContext();
                context.Response.StatusCode = status;
                var body = Encoding.UTF8.GetBytes("[{\"id\":1},{\"id\":2,\"repdt\":\"2026-12-01\"}]");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                // Result is read only after Close, because the client's task cannot finish until
                // the response has been sent.
                return (result.Result, context.Request);
            }
        }

        [Fact]
        public void PlainGetAsksForJsonAndReadsTheListOrNull()
        {
            var (items, request) = Get(new RestClient<List<TRANSINVOICE1>>(Address));
            Assert.Equal("/TransApi/", request.RawUrl);
            Assert.Equal("application/json", request.Headers["Accept"]);
            // Without a secret, the client sends no SecretToken header at all.
            Assert.Null(request.Headers["SecretToken"]);
            Assert.Equal(2, items.Count);
            // The same body sent with status 404 gives null instead of a list.
            Assert.Null(Get(new RestClient<List<TRANSINVOICE1>>(Address), 404).items);
        }

        [Fact]
        public void SecretTokenIsTheSharedSecretOrTheHmacOfTheRawSignature()
        {
            // With a secret but no third argument, the header carries the secret unchanged.
            Assert.Equal("s3cret", Get(new RestClient<List<TRANSINVOICE1>>(Address, "s3cret")).request.Headers["SecretToken"]);
            var request = Get(new RestClient<List<TRANSINVOICE1>>(Address, "s3cret", true)).request;
            var date = DateTimeOffset.Parse(request.Headers["Date"], CultureInfo.InvariantCulture).UtcDateTime;
            // Rebuilds the string the client is expected to sign: GET, an empty line, the Date
            // header as UTC in the invariant culture's MM/dd/yyyy HH:mm:ss form, and then the full
            // request URL, each joined by newlines.
            var raw = "GET\n\n" + date.ToString(CultureInfo.InvariantCulture) + "\n" + request.Url;
            var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("s3cret")).ComputeHash(Encoding.UTF8.GetBytes(raw));
            Assert.Equal(Convert.ToBase64String(hmac), request.Headers["SecretToken"]);
        }
    }
}
