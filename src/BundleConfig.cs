/*
 * Registers one script bundle and one style bundle under virtual paths that views can reference,
 * then turns on bundle optimization.
 */
using System.Web;
using System.Web.Optimization;

namespace TransPortal
{
    public class BundleConfig
    {
        // For more information on bundling, visit https://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
            // Files are emitted in the order they are included, so jQuery comes first and the
            // plugins that extend it follow.
            bundles.Add(new ScriptBundle("~/bundles/script").Include(
                       "~/Scripts/jquery-3.1.1.js",
                       "~/Scripts/jquery.unobtrusive-ajax.js",
                       "~/Scripts/jquery.validate.js",
                       "~/Scripts/bootstrap.js",
                       "~/Scripts/jquery-ui-1.12.1.js"
                       ));

            bundles.Add(new StyleBundle("~/bundles/style").Include(
                      "~/Content/bootstrap.css",
                      "~/Content/common.css",
                      "~/Content/bootstrap-datepicker.css"
                      ));

            // This forces bundles to be combined and minified even when compilation debug mode is
            // on.
            BundleTable.EnableOptimizations = true;
        }
    }
}
