/*
 * Defines a WCF contract with one one-way operation that delivers a VspMessage, so the caller gets
 * no reply.
 */
using System.ServiceModel;

namespace ObvaTo.Services
{
    [ServiceContract]
    public interface IVspServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void Response(VspMessage message);
    }
}
