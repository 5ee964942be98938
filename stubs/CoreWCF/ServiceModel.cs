// Stand-in for CoreWCF (not the vendor's code): service attributes, binding, operation context and message headers.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace CoreWCF
{
    public enum InstanceContextMode { PerSession, PerCall, Single }

    public enum ConcurrencyMode { Single, Reentrant, Multiple }

    /// <summary>How the host creates the service object: Single = one object for all calls.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceBehaviorAttribute : Attribute
    {
        public InstanceContextMode InstanceContextMode { get; set; } = InstanceContextMode.PerSession;
        public ConcurrencyMode ConcurrencyMode { get; set; } = ConcurrencyMode.Single;
    }

    /// <summary>SOAP 1.1 over plain HTTP (text/xml).</summary>
    public class BasicHttpBinding : Channels.Binding
    {
    }

    /// <summary>The call being served; holds the headers that go into the reply envelope.</summary>
    public sealed class OperationContext
    {
        private static readonly AsyncLocal<OperationContext> current = new AsyncLocal<OperationContext>();

        public static OperationContext Current
        {
            get => current.Value;
            set => current.Value = value;
        }

        public Channels.MessageHeaders OutgoingMessageHeaders { get; } = new Channels.MessageHeaders();
    }
}

namespace CoreWCF.Channels
{
    public abstract class Binding
    {
    }

    public abstract class MessageHeader
    {
        public abstract string Name { get; }
        public abstract string Namespace { get; }

        /// <summary>
        /// The value is written as its invariant-culture text, so an object gives its ToString
        /// output; CoreWCF instead serializes the value with a data contract serializer.
        /// </summary>
        public static MessageHeader CreateHeader(string name, string ns, object value) => new ValueHeader(name, ns, value);

        internal abstract void WriteTo(XmlWriter writer);

        private sealed class ValueHeader : MessageHeader
        {
            private readonly string name, ns;
            private readonly object value;

            public ValueHeader(string name, string ns, object value)
            {
                this.name = name;
                this.ns = ns;
                this.value = value;
            }

            public override string Name => name;
            public override string Namespace => ns;

            internal override void WriteTo(XmlWriter writer)
            {
                writer.WriteStartElement(name, ns);
                if (value != null)
                    writer.WriteString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
        }
    }

    public sealed class MessageHeaders
    {
        private readonly List<MessageHeader> headers = new List<MessageHeader>();

        public int Count => headers.Count;

        public void Add(MessageHeader header) => headers.Add(header ?? throw new ArgumentNullException(nameof(header)));

        internal IEnumerable<MessageHeader> Items => headers;
    }
}
