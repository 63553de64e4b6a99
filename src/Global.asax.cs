/*
 * At startup, registers a global filter that restores HttpContext.Current just before each action
 * result runs, maps the default route so a bare URL goes to TransPortal/Index with an optional id,
 * and registers the bundles.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;

namespace TransPortal
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Added globally so it covers every action of every controller, with no attribute
            // needed on any of them.
            GlobalFilters.Filters.Add(new RestoreHttpContextFilter());
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "TransPortal", action = "Index", id = UrlParameter.Optional });
            BundleConfig.RegisterBundles(BundleTable.Bundles);
        }
    }

    // Mono's ASP.NET loses HttpContext.Current after an await in an action; the view engine needs it.
    public class RestoreHttpContextFilter : ActionFilterAttribute
    {
        public override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            HttpContext.Current = filterContext.HttpContext.ApplicationInstance.Context;
        }
    }
}
