/*
 * Configures the inner web host: MVC controllers with endpoint routing turned off, and a default
 * route that sends requests with no path to LoRaUplinkController.Index.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;
using System;
using System.Reflection;

namespace ObvaTo.Services.DataService
{
	internal class LoRaUplinkServiceStartup
	{
		protected readonly VspServerCoreBase _serverCore;

		/// <summary>
		/// Receives the core that LoRaUplinkService registers.
		/// </summary>
		public LoRaUplinkServiceStartup(VspServerCoreBase serviceCore)
		{
			_serverCore = serviceCore;
		}

		// This method gets called by the runtime. Use this method to add services to the container.
		// For more information on how to configure your application, visit https://go.microsoft.com/fwlink/?LinkID=398940
		[Obfuscation]
		public void ConfigureServices(IServiceCollection services)
		{
			services.AddMvcCore(opt => { opt.EnableEndpointRouting = false; });
			services.AddControllers();
		}

		// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
		[Obfuscation]
		public void Configure(IApplicationBuilder app, IHostEnvironment env)
		{
			// Outside development, HSTS headers are added instead of the detailed error page.
			if(env.IsDevelopment()) app.UseDeveloperExceptionPage();
			else app.UseHsts();

			app.UseRouting();
			app.UseMvc();
			app.UseEndpoints(endpoints =>
			{
				// With the defaults in the pattern, "/" and "/LoRaUplink/Index" both reach Index;
				// the optional id segment is not used by that action.
				endpoints.MapControllerRoute(name: "default", pattern: "{controller=LoRaUplink}/{action=Index}/{id?}");
			});
		}
	}
}
