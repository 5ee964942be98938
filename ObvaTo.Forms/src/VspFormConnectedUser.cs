/*
 * Immutable pair of a system node id and a user id, set once through the constructor and exposed
 * through read-only properties.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    internal struct VspFormConnectedUser
    {
        private int systemNodeId;
        private int userId;
        
        internal int SystemNodeId => systemNodeId;
        internal int UserId => userId;
        
        internal VspFormConnectedUser(int systemNodeId, int userId)
        {
            this.systemNodeId = systemNodeId;
            this.userId = userId;
        }
    }
}
