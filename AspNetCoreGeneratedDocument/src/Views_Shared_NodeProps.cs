/*
 * Emits a script block that defines a global props object for a single node page: the node's id,
 * the fill and text colours from the server settings, and the application base URL. The model is
 * dynamic, so Node and ServerSettings are bound when the page runs. A model without them therefore
 * fails at render time rather than at compile time.
 */
namespace AspNetCoreGeneratedDocument
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"7c8f3aeec31e40abafa647f9fd72c2584ed2bd83e374443096ed87cf9b60203e", @"/Views/Shared/NodeProps.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"695f5a6780e8f3f05f7efa2750338489b25b52de68cfd45bdab443a5d423aa43", @"/Views/_ViewImports.cshtml")]
    internal sealed class Views_Shared_NodeProps : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
WriteLiteral("\r\n<script type=\"text/javascript\">\r\n    var props = {\r\n        id: ");
            // The id is written without quotes, so it reaches the script as a bare literal rather
            // than a string.
            Write(Model.Node.Id);
WriteLiteral(",\r\n        colors: {\r\n            fill: \'");
            Write(Model.ServerSettings.FillColor);
WriteLiteral("\',\r\n            text: \'");
            Write(Model.ServerSettings.Color);
WriteLiteral("\'\r\n        },\r\n        baseUrl: \'");
            // Resolves the application root including any path base, for example "/" at the site
            // root or "/app/" when hosted under /app.
            Write(Url.Content("~/"));
WriteLiteral("\'\r\n    }\r\n</script>\r\n");
        }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
