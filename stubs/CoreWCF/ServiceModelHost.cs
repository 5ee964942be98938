// Stand-in for CoreWCF (not the vendor's code): hosting of a SOAP 1.1 service contract in the ASP.NET Core pipeline.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace CoreWCF.Configuration
{
    public interface IServiceBuilder
    {
        IServiceBuilder AddService<TService>() where TService : class;
        IServiceBuilder AddServiceEndpoint<TService, TContract>(Channels.Binding binding, string address) where TService : class;
    }

    public static class ServiceModelServiceCollectionExtensions
    {
        /// <summary>
        /// Registers nothing and returns the collection as given, where CoreWCF adds the services
        /// its hosting depends on.
        /// </summary>
        public static IServiceCollection AddServiceModelServices(this IServiceCollection services) => services;
    }

    public static class ServiceModelApplicationBuilderExtensions
    {
        /// <summary>Answers POSTed SOAP envelopes on each endpoint address by calling the contract's method on the service object.</summary>
        public static IApplicationBuilder UseServiceModel(this IApplicationBuilder app, Action<IServiceBuilder> configure)
        {
            var builder = new ServiceBuilder(app.ApplicationServices);
            configure(builder);
            app.Use(async (context, next) =>
            {
                if (HttpMethods.IsPost(context.Request.Method) && builder.Endpoints.TryGetValue(context.Request.Path.Value?.TrimEnd('/') ?? "", out var endpoint))
                    await endpoint.Dispatch(context);
                else
                    await next();
            });
            return app;
        }
    }

    internal sealed class ServiceBuilder : IServiceBuilder
    {
        private readonly IServiceProvider provider;
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        internal readonly Dictionary<string, Endpoint> Endpoints = new Dictionary<string, Endpoint>(StringComparer.OrdinalIgnoreCase);

        internal ServiceBuilder(IServiceProvider provider) => this.provider = provider;

        public IServiceBuilder AddService<TService>() where TService : class
        {
            singletons[typeof(TService)] = null;
            return this;
        }

        public IServiceBuilder AddServiceEndpoint<TService, TContract>(Channels.Binding binding, string address) where TService : class
        {
            if (!singletons.ContainsKey(typeof(TService)))
                throw new InvalidOperationException("Service " + typeof(TService).Name + " is not added.");
            var path = "/" + (address ?? "").Trim('/');
            Endpoints[path == "/" ? "" : path] = new Endpoint(typeof(TContract), () => GetInstance<TService>());
            return this;
        }

        private object GetInstance<TService>()
        {
            var behavior = typeof(TService).GetCustomAttribute<ServiceBehaviorAttribute>();
            if (behavior?.InstanceContextMode != InstanceContextMode.Single)
                return ActivatorUtilities.CreateInstance(provider, typeof(TService));
            lock (singletons)
                return singletons[typeof(TService)] ??= provider.GetService(typeof(TService)) ?? ActivatorUtilities.CreateInstance(provider, typeof(TService));
        }
    }

    internal sealed class Endpoint
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly Func<object> instance;
        private readonly string contractNs;
        private readonly Dictionary<string, MethodInfo> operations = new Dictionary<string, MethodInfo>();

        internal Endpoint(Type contract, Func<object> instance)
        {
            this.instance = instance;
            contractNs = AttributeValue(contract.GetCustomAttributes(true), "ServiceContractAttribute", "Namespace") ?? "http://tempuri.org/";
            foreach (var method in contract.GetMethods())
            {
                var attrs = method.GetCustomAttributes(true);
                if (attrs.Any(a => a.GetType().Name == "OperationContractAttribute"))
                    operations[AttributeValue(attrs, "OperationContractAttribute", "Name") ?? method.Name] = method;
            }
        }

        private static string AttributeValue(object[] attrs, string attrName, string property)
        {
            var attr = attrs.FirstOrDefault(a => a.GetType().Name == attrName);
            return attr?.GetType().GetProperty(property)?.GetValue(attr) as string;
        }

        internal async Task Dispatch(HttpContext context)
        {
            XElement body;
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                body = XDocument.Parse(await reader.ReadToEndAsync()).Root?.Element(XName.Get("Body", SoapNs))?.Elements().FirstOrDefault();

            // The operation is picked by the local name of the body's first element, whatever its
            // namespace, and the SOAPAction header is ignored; CoreWCF dispatches on the message's
            // action instead.
            if (body == null || !operations.TryGetValue(body.Name.LocalName, out var method))
            {
                await WriteFault(context, "The message has no operation of this contract.");
                return;
            }

            var operationContext = new OperationContext();
            OperationContext.Current = operationContext;
            object result;
            try
            {
                // Each parameter is read from the child element of the same local name by
                // Convert.ChangeType, so only simple types work; CoreWCF deserializes parameters
                // and results with a data contract serializer.
                var args = method.GetParameters().Select(p => ToValue(body.Elements().FirstOrDefault(e => e.Name.LocalName == p.Name), p.ParameterType)).ToArray();
                result = method.Invoke(instance(), args);
            }
            catch (TargetInvocationException ex)
            {
                // The fault carries the exception's own message with code s:Client; by default
                // CoreWCF hides it behind a generic internal-error fault unless exception detail
                // in faults is turned on.
                await WriteFault(context, ex.InnerException?.Message ?? ex.Message);
                return;
            }
            finally
            {
                OperationContext.Current = null;
            }

            var name = body.Name.LocalName;
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("s", "Envelope", SoapNs);
                if (operationContext.OutgoingMessageHeaders.Count > 0)
                {
                    writer.WriteStartElement("Header", SoapNs);
                    foreach (var header in operationContext.OutgoingMessageHeaders.Items)
                        header.WriteTo(writer);
                    writer.WriteEndElement();
                }
                writer.WriteStartElement("Body", SoapNs);
                writer.WriteStartElement(name + "Response", contractNs);
                if (method.ReturnType != typeof(void))
                {
                    writer.WriteStartElement(name + "Result", contractNs);
                    if (result != null)
                        writer.WriteString(Convert.ToString(result, CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(text.ToString(), Encoding.UTF8);
        }

        private static object ToValue(XElement element, Type type)
        {
            if (element == null || element.Attributes().Any(a => a.Name.LocalName == "nil" && a.Value == "true"))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            return type == typeof(string) ? element.Value : Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
        }

        private static async Task WriteFault(HttpContext context, string message)
        {
            var fault = new XElement(XName.Get("Envelope", SoapNs), new XAttribute(XNamespace.Xmlns + "s", SoapNs),
                new XElement(XName.Get("Body", SoapNs),
                    new XElement(XName.Get("Fault", SoapNs), new XElement("faultcode", "s:Client"), new XElement("faultstring", message))));
            context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(fault.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
        }
    }
}
