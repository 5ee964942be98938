// Stand-in for the OPC UA SDK (not the vendor's code): in-memory nodes of an address space (objects, variables, properties).
using System;
using System.Collections.Generic;

namespace Opc.Ua
{
    public interface ISystemContext
    {
    }

    public interface IReference
    {
        NodeId ReferenceTypeId { get; }
        bool IsInverse { get; }
        NodeId TargetId { get; }
    }

    public delegate ServiceResult NodeValueSimpleEventHandler(ISystemContext context, NodeState node, ref object value);

    public delegate ServiceResult NodeValueEventHandler(ISystemContext context, NodeState node, NumericRange indexRange, QualifiedName dataEncoding,
        ref object value, ref StatusCode statusCode, ref DateTime timestamp);

    public abstract class NodeState
    {
        private readonly List<BaseInstanceState> children = new List<BaseInstanceState>();
        private readonly List<IReference> references = new List<IReference>();

        public NodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }

        public IEnumerable<IReference> References => references;

        public void AddReference(NodeId referenceTypeId, bool isInverse, NodeId targetId) => references.Add(new Reference(referenceTypeId, isInverse, targetId));

        public void AddChild(BaseInstanceState child)
        {
            if (!children.Contains(child))
                children.Add(child);
            child.Parent = this;
        }

        public void RemoveChild(BaseInstanceState child)
        {
            if (children.Remove(child) && child.Parent == this)
                child.Parent = null;
        }

        public void GetChildren(ISystemContext context, IList<BaseInstanceState> result)
        {
            foreach (var child in children)
                result.Add(child);
        }

        /// <summary>Publishes the node's changes to its monitored items; this stand-in has no network stack, hence no monitored items.</summary>
        public void ClearChangeMasks(ISystemContext context, bool includeChildren)
        {
        }

        public override string ToString() => NodeId + " " + DisplayName;

        private sealed class Reference : IReference
        {
            public Reference(NodeId referenceTypeId, bool isInverse, NodeId targetId)
            {
                ReferenceTypeId = referenceTypeId;
                IsInverse = isInverse;
                TargetId = targetId;
            }

            public NodeId ReferenceTypeId { get; }
            public bool IsInverse { get; }
            public NodeId TargetId { get; }
        }
    }

    public class BaseInstanceState : NodeState
    {
        public BaseInstanceState(NodeState parent) => Parent = parent;

        public NodeState Parent { get; internal set; }
        public NodeId TypeDefinitionId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
    }

    public class BaseObjectState : BaseInstanceState
    {
        public BaseObjectState(NodeState parent) : base(parent)
        {
        }
    }

    public class BaseVariableState : BaseInstanceState
    {
        public BaseVariableState(NodeState parent) : base(parent)
        {
        }

        public object Value { get; set; }
        public StatusCode StatusCode { get; set; }
        public DateTime Timestamp { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        /// <summary>
        /// Nothing in this stub ever calls OnSimpleReadValue or OnWriteValue, because no client
        /// reads or writes reach it. Reading or setting Value here goes straight to the property.
        /// In the SDK, the server calls OnSimpleReadValue when a client reads the Value attribute
        /// and OnWriteValue when a client writes it.
        /// </summary>
        public NodeValueSimpleEventHandler OnSimpleReadValue { get; set; }
        public NodeValueEventHandler OnWriteValue { get; set; }
    }

    public class BaseDataVariableState : BaseVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent)
        {
        }
    }

    public class PropertyState<T> : BaseVariableState
    {
        public PropertyState(NodeState parent) : base(parent)
        {
        }

        public new T Value
        {
            get => (T)base.Value;
            set => base.Value = value;
        }
    }
}
