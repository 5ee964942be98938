/*
 * Looks up and applies the group connection definition for a session opened by an incoming
 * adapter. UpdateDefinesFromDbForIncomingAdapter first asks the transport task for a definition
 * matching the session's current GroupConnection. Only if none comes back does it open its own
 * database session and search by the identity the adapter reported: an id, IMEI or serial, or the
 * port for plain GPRS. Any definition found goes to UpdateDefinesForIncomingAdapter, which stores
 * it, refreshes the active phone number, writes a changed active SIM to the database and takes
 * over a redirect endpoint if one is configured.
 */
#region Using directives

using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.Net.Sockets;
using LumiSoft.Net;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

#endregion // Using directives

namespace ObvaTo.Services.TransportService
{
    partial class TsSession : IDisposable
    {
        /// <summary>
        /// Resolves a definition for this session and applies it; when neither the lookup nor the
        /// database yields one, the session's current settings stay as they are.
        /// </summary>
        internal void UpdateDefinesFromDbForIncomingAdapter()
        {
            
            // Lookup through TransportServiceTask comes first, so the database is opened only when
            // it returns null.
            var gdef = TransportServiceTask.FindAdapterGroupConnection(GroupConnection);
            if (gdef == null)
            {
                // The database session is declared with a using statement, so it is disposed when
                // the enclosing if block ends, after the unit of work below.
                using var ssn = new VspDatabase(
                    VspDataHelper.GetConnectionProvider(
                        VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null),
                        AutoCreateOption.SchemaAlreadyExists, true),
                    default(DataLayerTypeEnum), CachedTableCollection.Default, true);
                // The unit of work is used only for reading; the FromDb conversion runs inside
                // this block, before the unit of work is disposed.
                using (var uow = ssn.CreateUnitOfWork(false))
                {
                    // Stays null when the session carries no adapter info of any listed kind or
                    // when no stored connection matches.
                    DbGroupConnection gc = null;

                    // The branches are tested in this fixed order and only the first non-null
                    // adapter info is used; if a session held both Assv and Teleofis info, only
                    // Assv would be searched. Every query is limited to this service's system node
                    // and excludes no group connection. The adapter identity goes in the fifth
                    // argument, except for plain GPRS, which passes null there and its Port as the
                    // sixth. FirstOrDefault keeps the first match only, so further matching
                    // connections are ignored.
                    if (this.AssvSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.Assv,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.AssvSysInfo.Id, null).FirstOrDefault();
                    else if (this.TeleofisSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.Teleofis,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.TeleofisSysInfo.imei, null).FirstOrDefault();
                    else if (this.EscoGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.EscoGPRS,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.EscoGPRSSysInfo.AdapterId, null).FirstOrDefault();
                    else if (this.EldisGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.EldisGPRS,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.EldisGPRSSysInfo.IMEI, null).FirstOrDefault();
                    else if (this.GPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.Gprs,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            null,
                            this.GPRSSysInfo.Port).FirstOrDefault();
                    else if (this.Bars02MultiportGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_BARS02_MULTIPORT,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.Bars02MultiportGPRSSysInfo.AdapterId, null).FirstOrDefault();
                    else if (this.UsrGprs730SysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_USR_730S5,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.UsrGprs730SysInfo.AdapterId, null).FirstOrDefault();

                    else if (this.iRZSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_IRZ,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.iRZSysInfo.imei, null).FirstOrDefault();
                    else if (this.BitCordSprutNetGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_BITCORD_SPRUTNET,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.BitCordSprutNetGPRSSysInfo.imei, null).FirstOrDefault();
                    else if (this.PulsarGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_PULSAR,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.PulsarGPRSSysInfo.AdapterId, null).FirstOrDefault();
                    else if (this.RobustelGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_ROBUSTEL,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.RobustelGPRSSysInfo.AdapterId, null).FirstOrDefault();
                    else if (this.EbyteGPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_EBYTE,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.EbyteGPRSSysInfo.AdapterId, null).FirstOrDefault();
                    else if (this.LersLiteSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.Lers_Lite,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.LersLiteSysInfo.serial, null).FirstOrDefault();
                    else if (this.LersPlusSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.Lers_Plus,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.LersPlusSysInfo.serial, null).FirstOrDefault();
                    else if (this.Karat902SysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.GPRS_KARAT_9_02,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.Karat902SysInfo.AdapterId, null).FirstOrDefault();
                    else if (this.Eldis1203GPRSSysInfo != null)
                        gc = ConnectionTypeHelper.FindAdapterConnections(uow,
                            ConnectionAdapterGroupEnum.ELDIS_1203,
                            Program.ServiceCore.SystemNode.Id,
                            skipGroupConnectionId: null,
                            this.Eldis1203GPRSSysInfo.IMEI, null).FirstOrDefault();

                    // Converts the database record into the definition type that the apply step
                    // expects.
                    if (gc != null)
                        gdef = GroupConnectionDef.FromDb(gc);
                }
            }

            // gdef comes either from the lookup or from the database search, and both paths end in
            // the same apply call.
            if (gdef != null)
                this.UpdateDefinesForIncomingAdapter(gdef);
        }

        /// <summary>
        /// Applies a resolved definition to the session and can be called directly when the
        /// definition is already known. The order matters: the connection is stored first, then the
        /// phone and SIM state is updated, and the redirect endpoint comes last.
        /// </summary>
        internal void UpdateDefinesForIncomingAdapter(GroupConnectionDef groupConnection)
        {
            // Set before the steps below, because the SIM check reads GroupConnection.Id.
            GroupConnection = groupConnection;

            // Runs before the SIM comparison below, which reads ActiveSim.
            UpdateActivePhoneNumber(true);

            // Writes only when all three conditions hold: the connection has a non-zero Id, a SIM
            // is active, and that SIM differs from the one recorded for the connection. For
            // example, ActiveSim Sim2 against a recorded Sim1 triggers the update, while a
            // recorded Sim2 or an active None does nothing.
            if (GroupConnection.Id != 0 && ActiveSim != SimNumberEnum.None && ActiveSim !=
                Program.ServiceCore.GetSimNumberByGroupConnection(GroupConnection.Id))
            {
                // A separate database session is opened only for this write and is disposed when
                // the if block ends.
                using var ssn = new VspDatabase(
                    VspDataHelper.GetConnectionProvider(
                        VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null),
                        AutoCreateOption.SchemaAlreadyExists, true),
                    default(DataLayerTypeEnum), CachedTableCollection.Default, false);
                // Stores the active SIM for this group connection so that the stored value matches
                // the session.
                Program.ServiceCore.UpdateGroupConnectionTsProperty(ssn, GroupConnection.Id, ActiveSim);
            }

            // The lookup uses the parameter, which at this point is the same object as
            // GroupConnection.
            RedirectEndpointDef redirectEndpoint = Program.ServiceCore.GetRedirectEndpointByGroupConnection(groupConnection);
            // A null result leaves any earlier RedirectEndpoint in place rather than clearing it.
            if (redirectEndpoint != null)
                RedirectEndpoint = redirectEndpoint;
        }
    }

}
