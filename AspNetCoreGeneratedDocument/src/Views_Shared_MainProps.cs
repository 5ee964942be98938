/*
 * Emits a script block that defines a global props object for client code, filled from the layout
 * model's server settings and the web root. The object holds the header logo and link, the fill
 * and text colours, one slide per file in the carousel image folder, the application base URL and,
 * when set, a timeout. Server values are spliced into quoted JavaScript strings in the order the
 * object literal needs.
 */
namespace AspNetCoreGeneratedDocument
{
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"f9e8676762f47daf51a4c3414a85ff4350f3c8b668968a9b740e94f7bf18012d", @"/Views/Shared/MainProps.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"695f5a6780e8f3f05f7efa2750338489b25b52de68cfd45bdab443a5d423aa43", @"/Views/_ViewImports.cshtml")]
    internal sealed class Views_Shared_MainProps : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<ObvaTo.Services.WebService.Models.LayoutModel>
    {
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
WriteLiteral("\r\n<script type=\"text/javascript\">\r\n    var props = {\r\n    header: {\r\n        i" +
"mage: \'");
            // Url.Content turns an app-relative "~/" path into one that includes the request's
            // path base, whereas the logo link below is written as stored.
            Write(Url.Content(Model.ServerSettings.LogoPath));
WriteLiteral("\',\r\n            link: \'");
            Write(Model.ServerSettings.LogoLink);
WriteLiteral("\'\r\n        },\r\n        colors: {\r\n        fill: \'");
            Write(Model.ServerSettings.FillColor);
WriteLiteral("\',\r\n            text: \'");
            Write(Model.ServerSettings.Color);
WriteLiteral("\'\r\n        },\r\n        slides: [\r\n");
            // The folder is read on every render, so adding or removing images changes the slides
            // without a rebuild. Only files directly in the folder are listed, in whatever order
            // the file system returns them.
            foreach (var file in new DirectoryInfo(Host.WebRootPath + "/images/carusel").GetFiles())
            {
                WriteLiteral("            ");
WriteLiteral("{ image: \'");
                Write(Url.Content(string.Format("~/images/carusel/{0}", file.Name)));
// Every entry, including the last, ends with a comma, which JavaScript array literals accept.
WriteLiteral("\' },\r\n");
            }

WriteLiteral("        ],\r\n        baseUrl: \'");
            Write(Url.Content("~/"));
WriteLiteral("\',\r\n");
            // When no timeout is set the property is left out entirely, so baseUrl becomes the
            // last member with a trailing comma, which object literals also accept.
            if (Model.ServerSettings.Timeout.HasValue)
            {
                WriteLiteral("        ");
WriteLiteral("timeout: ");
                Write(Model.ServerSettings.Timeout);
WriteLiteral("\r\n");
            }
WriteLiteral("    }\r\n</script>\r\n");
        }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Hosting.IWebHostEnvironment Host { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<ObvaTo.Services.WebService.Models.LayoutModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
