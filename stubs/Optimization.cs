// Stand-in for Microsoft.AspNet.Web.Optimization, which no registry here serves, with only what the
// project calls: BundleModule serves each bundle at its path, its files joined in order and, when
// EnableOptimizations is true, minified with NUglify.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUglify;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> _files = new List<string>();
        private readonly Func<string, UglifyResult> _minify;
        private string _content;

        protected Bundle(string virtualPath, Func<string, UglifyResult> minify)
        {
            Path = virtualPath;
            _minify = minify;
        }

        public string Path { get; }

        /// <summary>
        /// Paths are stored literally, so wildcards or a {version} token are not expanded as
        /// System.Web.Optimization would do; such a path fails at MapPath or ReadAllText.
        /// </summary>
        public Bundle Include(params string[] virtualPaths)
        {
            _files.AddRange(virtualPaths);
            return this;
        }

        public string Content(HttpServerUtility server)
        {
            if (_content == null)
            {
                var joined = string.Join("\n", _files.Select(f => File.ReadAllText(server.MapPath(f))));
                // The joined text is cached for the bundle's lifetime, so edited files are not
                // picked up, unlike the real library.
                _content = BundleTable.EnableOptimizations ? _minify(joined).Code : joined;
            }
            return _content;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath, s => Uglify.Js(s)) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath, s => Uglify.Css(s)) { }
    }

    public class BundleCollection : List<Bundle> { }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
        /// <summary>
        /// Starts false here, whereas System.Web.Optimization defaults it to the opposite of the
        /// compilation debug setting.
        /// </summary>
        public static bool EnableOptimizations { get; set; }
    }

    public static class Scripts
    {
        /// <summary>
        /// Emits one tag per given path, with no version query string and no expansion into a
        /// bundle's files.
        /// </summary>
        public static IHtmlString Render(params string[] paths) => Tags("<script src=\"{0}\"></script>\n", paths);

        internal static IHtmlString Tags(string format, string[] paths) =>
            new HtmlString(string.Concat(paths.Select(p => string.Format(format, VirtualPathUtility.ToAbsolute(p)))));
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths) => Scripts.Tags("<link href=\"{0}\" rel=\"stylesheet\"/>\n", paths);
    }

    public class BundleModule : IHttpModule
    {
        public void Init(HttpApplication app)
        {
            app.BeginRequest += (sender, e) =>
            {
                var bundle = BundleTable.Bundles.FirstOrDefault(b => VirtualPathUtility.ToAbsolute(b.Path) == app.Request.Path);
                if (bundle == null) return;
                app.Response.ContentType = bundle is StyleBundle ? "text/css" : "text/javascript";
                app.Response.Write(bundle.Content(app.Server));
                app.CompleteRequest();
            };
        }

        public void Dispose() { }
    }
}
