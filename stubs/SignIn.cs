// Stand-in for the portal's sign-in, which is not among these files: GET /SignIn?userid=alice puts
// alice into Session["userid"] and goes to the invoice list. No password, no account store.
using System.Web.Mvc;

namespace TransPortal.Controllers
{
    public class SignInController : Controller
    {
        public ActionResult Index(string userid)
        {
            Session["userid"] = userid;
            return RedirectToAction("Index", "TransPortal");
        }
    }
}
