/*
 * Pairs an end-point type with a system node id in a mutable struct.
 */
using System;
using System.Net.Sockets;

namespace ObvaTo.Services
{
    public struct VspMessageEndPoint
    {
        public int SystemNodeId { get; set; }
        public VspMessageEndPointTypeEnum Type { get; set; }

        public VspMessageEndPoint(VspMessageEndPointTypeEnum endPointType, int systemNodeId)
        {
            this.Type = endPointType;
            this.SystemNodeId = systemNodeId;
        }

        /// <summary>
        /// Because this is a struct, calling Set through a property getter changes only the
        /// returned copy.
        /// </summary>
        public void Set(VspMessageEndPointTypeEnum endPointType, int systemNodeId)
        {
            this.Type = endPointType;
            this.SystemNodeId = systemNodeId;
        }
    }
}
