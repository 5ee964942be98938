/*
 * Configures the ASP.NET Core services and request pipeline. ConfigureServices registers cookie
 * authentication, MVC controllers and views, the reporting viewer controls, SignalR, a
 * localhost-only CORS policy, JSON settings, a named report serializer, a response error filter
 * and the report services. Configure orders the middleware so that routing runs before CORS,
 * authentication and authorization. It then maps the default controller route and ServiceHub.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using DevExpress.AspNetCore;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer;
using DevExpress.XtraReports.Native;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Report;
using ObvaTo.Services.WebService.Infrastructure.Report.Serializers;
using ObvaTo.Services.WebService.Filters.Error;
using ObvaTo.Services.WebService.Filters.Report;
using DevExpress.Printing.CrossPlatform;
using DevExpress.CrossPlatform.Printing.DrawingEngine;

namespace ObvaTo.Services.WebService
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddAuthentication("Cookies")
                .AddCookie();

            services.AddControllersWithViews();

            services.AddDevExpressControls();

            services.AddSignalR();

            services.AddCors(options =>
            {
                options.AddPolicy("AllowCorsPolicy",
                    builder => builder.SetIsOriginAllowed(origin => new Uri(origin).Host == "localhost").WithHeaders("Content-Type"));
            });

            services.AddMvcCore().AddJsonOptions(options =>
            {
                // Enums are written and read by name rather than number in the System.Text.Json
                // options.
                options.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter());
            });

            services.AddWebEncoders(o => {
                // Allowing every Unicode range keeps non-Latin text, such as Cyrillic, unescaped
                // in encoded output.
                o.TextEncoderSettings = new TextEncoderSettings(UnicodeRanges.All);
            });

            // A global registration of the report serializer under the name
            // ReportDataSetSerializer, made at startup.
            SerializationService.RegisterSerializer("ReportDataSetSerializer", new ReportDataSetSerializer());

            // Every controller gets ResponseErrorFilter, and Newtonsoft.Json becomes the MVC JSON
            // formatter.
            services.AddControllers(r => r.Filters.Add(new ResponseErrorFilter())).AddNewtonsoftJson();

            // MapConnections, the report resolver and the report exception handler are single
            // shared instances. The two ReportBrarerel services are created once per request.
            services.AddSingleton<MapConnections>()
                .AddSingleton<IWebDocumentViewerReportResolver, ReportResolver>()
                .AddSingleton<IWebDocumentViewerExceptionHandler, ReportExceptionHandler>()
                .AddScoped<ReportBrarerelParam>()
                .AddScoped<ReportBrarerelValidation>();

            services.Configure<IISServerOptions>(options =>
            {
                // Under IIS, the request body limit becomes int.MaxValue, 2,147,483,647 bytes.
                options.MaxRequestBodySize = int.MaxValue;
            });

            // Outside Windows, reports are drawn with the Pango-based cross-platform engine.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                CustomEngineHelper.RegisterCustomDrawingEngine(typeof(PangoCrossPlatformEngine));
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Development shows the detailed exception page; otherwise errors are handled at
            // /Home/Error and HSTS headers are sent.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Home/Error");
                app.UseHsts();
            }

            app.UseHttpsRedirection();
            app.UseStaticFiles();
            app.UseDevExpressControls();

            // UseCors, UseAuthentication and UseAuthorization sit between UseRouting and
            // UseEndpoints so they see the selected endpoint. Authentication must stay before
            // authorization.
            app.UseRouting();

            app.UseCors("AllowCorsPolicy");

            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // A bare / maps to Home/Info, and the SignalR ServiceHub is served at /serviceHub.
                endpoints.MapControllerRoute(
                    name: "default",
                    pattern: "{controller=Home}/{action=Info}/{id?}");

                endpoints.MapHub<ServiceHub>("/serviceHub");
            });

        }
    }
}
