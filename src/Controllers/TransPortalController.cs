/*
 * Relays a user's transport invoices between MVC views and a remote web API. Index fetches the
 * session user's invoice list, optionally filtered by history, and renders it. saveDtInvoice PUTs
 * the repdt and unldt values for one invoice and returns the API's reply as text. Both actions
 * read "userid" from Session, so it must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TransPortal.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace TransPortal.Controllers
{
    public class TransPortalController : Controller
    {
        /// <summary>
        /// Paths are appended by plain concatenation, so this setting must end with "/".
        /// </summary>
        private readonly string Baseurl = System.Configuration.ConfigurationManager.AppSettings["Baseurl"];
        // GET: TransPortal
        public async Task<ActionResult> Index(string history = null)
        {
            // This throws a NullReferenceException if the session holds no userid.
            var userid = Session["userid"].ToString();
            using (var client = new HttpClient())
            {
                // A null history is sent as an empty hist value.
                string URL = Baseurl+ "api/Transport/Get/?userid="+ Uri.EscapeDataString(userid) +"&hist="+ Uri.EscapeDataString(history ?? "") + "&a=";

                //HTTP GET
                HttpResponseMessage Res =await client.GetAsync(URL);
                // When the status is not a success, the view gets no model and ViewBag.flag stays
                // unset.
                if (Res.IsSuccessStatusCode)
                {
                    //Storing the response details recieved from web api   
                    var json =  Res.Content.ReadAsStringAsync().Result;
                    List<TRANSINVOICE1> datainvoice = JsonConvert.DeserializeObject<List<TRANSINVOICE1>>(json);
                    ViewBag.flag = history;

                    // An empty list renders the view with a null model rather than an empty one.
                    if (datainvoice.Count > 0)
                    {
                        return View(datainvoice);
                    }
                    else { return View(); }
                }
                return View();
            }            
        }

        [HttpPost, ValidateAntiForgeryToken]
        public async Task<string> saveDtInvoice(string id = null, string repdt = null, string unldt = null)
        {
            string ret = "Fail";
            var userid = Session["userid"].ToString();
            // This parse runs before any request is sent, so text that cannot be parsed throws and
            // no PUT is sent.
            DateTime dtunl = Convert.ToDateTime(unldt);

            using (var client = new HttpClient())
            {
                List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("userid", userid.Trim()));
                // Trim throws on null, so id, repdt and unldt are all required despite their null
                // defaults.
                postData.Add(new KeyValuePair<string, string>("id", id.Trim()));
                postData.Add(new KeyValuePair<string, string>("repdt", repdt.Trim()));
                postData.Add(new KeyValuePair<string, string>("unldt", unldt.Trim()));
                HttpContent content = new FormUrlEncodedContent(postData);
                string URL = Baseurl + "api/Transport/Put/?userid=" + Uri.EscapeDataString(userid) + "&id=" + Uri.EscapeDataString(id) + "&repdt=" + Uri.EscapeDataString(repdt) + "&unldt=" + Uri.EscapeDataString(unldt);
                //HTTP PUT
                HttpResponseMessage Res = await client.PutAsync(URL, content);
                if (Res.IsSuccessStatusCode)
                {
                    //Storing the response details recieved from web api   
                    var json =  Res.Content.ReadAsStringAsync().Result;
                    // A JSON string reply such as "OK" becomes the plain text OK.
                    ret = JsonConvert.DeserializeObject(json).ToString();
                }
            }
            return ret;
        }

    }
}
