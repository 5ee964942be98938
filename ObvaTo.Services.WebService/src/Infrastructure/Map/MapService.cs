/*
 * Fetches a WMS map image for the current user by passing the incoming query string on to the map
 * server set as that user's default GIS map. The database lookup and the HTTP call run inside
 * Task.Run under one unit of work. Any failure, from the database or from the remote server,
 * reaches the caller as a ResponseException that carries only the original message.
 */
using DevExpress.Xpo;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.Map
{
    class MapService : BaseService
    {
        public MapService(VspClient misarenClient, StatusInfo statusInfo) : base(misarenClient, statusInfo)
        {
        }

        public async Task<byte[]> WmsImage(QueryString queryString)
        {
            try
            {
                var r = await Task.Run(async () =>
                {
                    using (var session = VspClient.CreateUnitOfWork())
                    {
                        var user = session.Query<DbUser>().FirstOrDefault(r => r.Id == VspClient.UserId);
                        var defaultGis = UserPropertiesDefaultGis.FromDb(session, user);

                        // The default map id must also belong to a WMS-type map; otherwise the
                        // caller gets an empty byte array rather than an error.
                        var map = session.Query<DbMap>().FirstOrDefault(r => r.Id == defaultGis.MapId && r.GISType == (int)TypeMapEnum.WmsMap);

                        if (map != null)
                        {
                            // Only the first parsed connection parameter set is used; if there is
                            // none, First throws and the caller sees a ResponseException.
                            var connectParams = MapConnectParams.Parse(map.ConnectParams).Params.Select(r => WmsConnectParams.Parse(r.Data)).First();

                            var client = new HttpClient();
                            
                            client.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes( connectParams.User + ":" + connectParams.Password)));


                            // QueryString.Value keeps its leading question mark, so ServerUri must
                            // end at the path for this concatenation to form a valid request.
                            var uri = connectParams.ServerUri + queryString.Value;

                            var response = await client.GetAsync(uri);

                            // The body is returned whatever the response status.
                            var bytes = await response.Content.ReadAsByteArrayAsync();
                            
                            return bytes;
                        }

                        return Array.Empty<byte>();
                    }
                });
                
                return r;
            }
            catch (Exception e)
            {
                throw new ResponseException(e.Message);
            }
        }
    }
}
