/*
 * Sets up the web host's services and request pipeline. These are gRPC with unlimited message
 * sizes and optional gzip responses, a root route that answers empty, and the VspGrpcService
 * endpoint for TService.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.IO.Compression;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    /// <summary>
    /// Класс стартовой конфигурации
    /// </summary>
    /// <typeparam name="TService"></typeparam>
    internal class VspServerHostStartup<TService>
        where TService : VspServerListenService, new()
    {
        /// <summary>
        /// Конфигурирование сервисов
        /// </summary>
        /// <param name="services">коллекция сервисов</param>
        [System.Reflection.Obfuscation]
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddGrpc(opt =>
            {
                // Null removes the size limit in both directions, so large payloads are not
                // rejected by size.
                opt.MaxSendMessageSize = null;
                opt.MaxReceiveMessageSize = null;

                // The global flag alone decides compression, and speed is chosen over ratio.
                if (VspGlobal.AllowGZip)
                {
                    opt.ResponseCompressionAlgorithm = "gzip";
                    opt.ResponseCompressionLevel = CompressionLevel.Fastest;
                }
            });
        }
        /// <summary>
        /// Конфигурирование запуска
        /// </summary>
        /// <param name="app">Построитель запуска</param>
        /// <param name="env">Объект окружения</param>
        [System.Reflection.Obfuscation]
        public void Configure(IApplicationBuilder app, IHostEnvironment env)
        {
            if (env.IsDevelopment())
                app.UseDeveloperExceptionPage();

            app.UseRouting();
            app.UseEndpoints(endpoints =>
            {
                // A plain GET to the root gets an empty, completed response and never reaches the
                // gRPC service.
                endpoints.MapGet("/", async context =>
                {
                    // Закрываем соединения для лишних запросов
                    await context.Response.CompleteAsync();
                });
                // Each call gets a VspGrpcService built from the singleton core that the host
                // registered.
                endpoints.MapGrpcService<VspGrpcService<TService>>();
            });
        }
    }
}
