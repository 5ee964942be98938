/*
 * Renders an error box for a HandleErrorInfoModel as a centred fieldset. The controller and action
 * names appear only when present, and the message follows in a large text area. The two optional
 * fields are guarded by a non-null model check, while the message label and text area are written
 * with no such check.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"fd99b33cc7ec78bd5eea741fbef675dc562c3104a412da4a0bfd42bb4207d213", @"/Views/Shared/ErrorPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"695f5a6780e8f3f05f7efa2750338489b25b52de68cfd45bdab443a5d423aa43", @"/Views/_ViewImports.cshtml")]
    internal sealed class Views_Shared_ErrorPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<ObvaTo.Services.WebService.Models.UI.HandleErrorInfoModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the markup straight to the page output in document order. Nothing is awaited,
        /// which is why warning 1998 is switched off around this method.
        /// </summary>
        public override async Task ExecuteAsync()
        {
WriteLiteral("\r\n<div style=\"width: 100%; height: 100%; display: flex; justify-content: center; align-i" +
"tems: center;\">\r\n\t<fieldset style=\"width: 600px\">\r\n\t\t<legend>Ошибка</legend>\r\n");
            // A name that is null, empty or only whitespace is skipped. For example, "  " trims to
            // an empty string, so both its label and its text box are hidden.
            if (Model != null && Model.ControllerName != null && Model.ControllerName.Trim() != string.Empty)
            {
                Write(Html.LabelFor(m => m.ControllerName));
                // The anonymous object's style property becomes the input's HTML style attribute,
                // stretching the box to the fieldset width.
                Write(Html.TextBoxFor(m => m.ControllerName, new { @style = "width:100%;" }));
            }
            if (Model != null && Model.ActionName != null && Model.ActionName.Trim() != string.Empty)
            {
                Write(Html.LabelFor(m => m.ActionName));
                Write(Html.TextBoxFor(m => m.ActionName, new { @style = "width:100%;" }));
            }
WriteLiteral("\t\t");
            Write(Html.LabelFor(m => m.Message));
WriteLiteral("\r\n\t\t");
            Write(Html.TextAreaFor(model => model.Message, new { @style = "width:100%;height:300px" }));
WriteLiteral("\r\n\t</fieldset>\r\n</div>\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed to the page model so the label and input helpers above can take lambda expressions
        /// over its properties. The page activator fills it through dependency injection.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<ObvaTo.Services.WebService.Models.UI.HandleErrorInfoModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
