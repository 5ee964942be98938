/*
 * Configures the ASP.NET Core app that the host builds. It registers gRPC with no message size
 * limits and with optional fast gzip response compression, and it maps the gRPC service plus a
 * root GET that finishes its response at once.
 */
using Grpc.AspNetCore.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace ObvaTo.Services
{
    using Data.Transport;

    internal class VspServerHostStartup<TService>
        where TService : VspServerListenService, new()
    {

        // This method gets called by the runtime. Use this method to add services to the container. 
        [System.Reflection.Obfuscation]
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddGrpc(opt =>
            {
                // Setting null removes the send and receive size limits, so large responses are
                // not rejected.
                opt.MaxSendMessageSize = null;
                opt.MaxReceiveMessageSize = null;

                // Compression of responses is used only when the global AllowGZip flag is set.
                if (VspGlobal.AllowGZip)
                {
                    opt.ResponseCompressionLevel = System.IO.Compression.CompressionLevel.Fastest;
                    opt.ResponseCompressionAlgorithm = "gzip";
                }
            });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        [System.Reflection.Obfuscation]
        public void Configure(IApplicationBuilder app, IHostEnvironment env)
        {
            if (env.IsDevelopment()) app.UseDeveloperExceptionPage();


            app.UseRouting();
            app.UseEndpoints(endpoints =>
            {
                // !!!! ВАЖНО: гвоздями забиваем на карман любое закрытие сессии стримовой
                // если закрыть при закрытии клиента стрим, то приводит к бесконечному ожиданию данных из стрима
                // то есть вместо закрытия context.Response.CompleteAsync() висим в ожидании
                endpoints.MapGet("/", async context => await context.Response.CompleteAsync());

                endpoints.MapGrpcService<VspGrpcService<TService>>();
            });
        }
    }
}
