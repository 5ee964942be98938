// The compiled views of this folder as MVC finds them (the Razor compiler writes these attributes beside each view).
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Views_Shared_ErrorPartial), @"mvc.1.0.view", @"/Views/Shared/ErrorPartial.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Views_Shared_MainProps), @"mvc.1.0.view", @"/Views/Shared/MainProps.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Views_Shared_NodeProps), @"mvc.1.0.view", @"/Views/Shared/NodeProps.cshtml")]
