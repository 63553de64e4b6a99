/*
 * Drives the running site over HTTP as separate signed-in users. It checks that the bundle URLs
 * serve joined and minified files, that the index shows only the signed-in user's current or past
 * invoices, and that saveDtInvoice stores dates only with an anti-forgery token and only for the
 * user's own invoice. Each Browser has its own cookie store, so its session persists across calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace TransPortal.Tests
{
    // Against the site that run.sh starts on 127.0.0.1:8080, with the TransApi stand-in behind it.
    public class SiteTests
    {
        private static HttpClient Browser(string userid)
        {
            var client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
            // The default HttpClient handler keeps cookies, so the session set by this sign-in is
            // carried on every later call from this client.
            client.GetAsync("SignIn?userid=" + userid).Result.EnsureSuccessStatusCode();
            return client;
        }

        /// <summary>
        /// Posts fixed dates for the given id and returns the reply body whatever its status; an
        /// empty token serves as the no-token case.
        /// </summary>
        private static string Save(HttpClient client, string id, string token = "") =>
            client.PostAsync("TransPortal/saveDtInvoice", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "id", id }, { "repdt", "2026-12-20" }, { "unldt", "2026-12-21" }, { "__RequestVerificationToken", token }
            })).Result.Content.ReadAsStringAsync().Result;

        [Fact]
        public async Task BundlesServeTheirFilesJoinedAndMinified()
        {
            var client = Browser("alice");
            var script = await client.GetStringAsync("bundles/script");
            var style = await client.GetStringAsync("bundles/style");
            Assert.Contains("jQuery requires a window with a document", script);
            Assert.Contains("Bootstrap's JavaScript requires jQuery", script);
            // A source comment from jQuery must be gone, which shows minification ran and not only
            // joining.
            Assert.DoesNotContain("// Define a local copy of jQuery", script);
            Assert.Contains(".btn-primary", style);
            Assert.DoesNotContain("sourceMappingURL", style);
            // Shorter even than the largest file of each.
            Assert.True(script.Length < (await client.GetStringAsync("Scripts/jquery-ui-1.12.1.js")).Length);
            Assert.True(style.Length < (await client.GetStringAsync("Content/bootstrap.css")).Length);
        }

        [Fact]
        public async Task IndexListsTheSignedInUsersCurrentOrPastInvoices()
        {
            var alice = Browser("alice");
            var current = await alice.GetStringAsync("");
            Assert.Contains("\"/bundles/script\"", current);
            Assert.Contains("\"/bundles/style\"", current);
            // Invoice 2001 is bob's, so it must not appear among alice's invoices.
            Assert.Contains("<td>1001</td>", current);
            Assert.DoesNotContain("<td>2001</td>", current);
            // The history query switches the list to past invoices, so 1003 appears and the
            // current 1001 disappears.
            var past = await alice.GetStringAsync("?history=1");
            Assert.Contains("<td>1003</td>", past);
            Assert.DoesNotContain("<td>1001</td>", past);
            Assert.Contains("There are no invoices.", await Browser("carol").GetStringAsync(""));
        }

        [Fact]
        public async Task SaveDtInvoiceStoresTheDatesOfTheUsersOwnInvoice()
        {
            var bob = Browser("bob");
            // Takes the value of the first input after "Token" on bob's index page; it is paired
            // with bob's session cookie.
            var token = System.Text.RegularExpressions.Regex.Match(await bob.GetStringAsync(""), "Token.+?value=\"(.+?)\"").Groups[1].Value;
            Assert.DoesNotContain("2026-12-20", Save(bob, "2001"));
            var reply = Save(bob, "2001", token);
            // The reply is the updated invoice as JSON, with each date at midnight.
            Assert.Contains("\"repdt\": \"2026-12-20T00:00:00\"", reply);
            Assert.Contains("\"unldt\": \"2026-12-21T00:00:00\"", reply);
            // With an unloading date now set, the invoice counts as past and shows up in history.
            Assert.Contains("<td>2001</td>", await bob.GetStringAsync("?history=1"));
            // Invoice 1001 belongs to alice, so bob's save is refused with the plain reply Fail
            // even though the token is valid.
            Assert.Equal("Fail", Save(bob, "1001", token));
        }
    }
}
