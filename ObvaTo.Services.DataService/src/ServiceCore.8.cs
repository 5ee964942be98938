using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections
    {
    }
}
