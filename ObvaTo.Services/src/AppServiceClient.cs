/*
 * Turns XPO data-store, command-channel, schema-explorer and shrink calls into request messages
 * sent to an app service over the inherited gRPC channel. Each call builds a typed request, wraps
 * it in a VspGrpcRequest addressed from Client to AppService with SystemNodeId as both node ids,
 * sends it with Request, and unpacks one field of the typed response. Every call refreshes
 * LastActiveTime and raises ActiveTimeChanged first. The base Open must have succeeded, because
 * Request uses the channel that Open creates and that Close clears.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using ObvaTo.Data;

namespace ObvaTo.Services;

public class AppServiceClient : VspServiceClientCallback, IDataStore, ICommandChannel, IDataStoreSchemaExplorer, IShrinkDBSupport
{
    /// <summary>
    /// Used as both the sender and the recipient node id of every request, so it must be set before
    /// the first data call; changing it sends later calls to another node.
    /// </summary>
    public int SystemNodeId;
    /// <summary>
    /// Set at construction and on every outgoing request, so it holds the tick count of the last
    /// call made through this client.
    /// </summary>
    public uint LastActiveTime { get; private set; }

    public event EventHandler<EventArgs> ActiveTimeChanged;

    public AppServiceClient() : base()
    {
        this.LastActiveTime = VspCommonHelper.GetTickCount();
    }

    /// <summary>
    /// The event is raised on the calling thread before the request is sent, so handlers run inside
    /// every data call and delay it.
    /// </summary>
    private void UpdateActiveTime()
    {
        this.LastActiveTime = VspCommonHelper.GetTickCount();
        this.ActiveTimeChanged?.Invoke(this, EventArgs.Empty);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override VspGrpcResponse Request(ObvaTo.Services.VspGrpcRequest message, CancellationToken cancellationToken)
    {
        // The data methods below already call UpdateActiveTime, and this override runs it again,
        // so each of them raises ActiveTimeChanged twice.
        this.UpdateActiveTime();
        return base.Request(message, cancellationToken);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public T ProcessMessage<T>(bool allowCallback, VspContentRequest contentRequest, VspMessageEndPoint sender, VspMessageEndPoint recipient, CancellationToken cancellationToken)
        where T : VspContentResponse
    {
        // The sender and recipient of the envelope come from the two endpoints; the typed content
        // is attached afterwards with SetData.
        VspGrpcRequest request = new VspGrpcRequest()
        {
            SenderType = sender.Type,
            SenderSystemNodeId = sender.SystemNodeId,
            RecipientType = recipient.Type,
            RecipientSystemNodeId = recipient.SystemNodeId,
        };
        request.SetData(contentRequest);
        // Every caller in this class passes false, and passes CancellationToken.None, so these
        // calls wait until the base Request returns.
        request.AllowCallback = allowCallback;

        // GetData<T> reads the response content as the typed response that the caller asked for.
        return Request(request, cancellationToken).GetData<T>();
    }


    /// <summary>
    /// Gets the type of the <see cref="AutoCreateOption"/> enumeration which specifies how the tables required by the current <see cref="IDataStore"/> are automatically created.
    /// </summary>
    /// <value>Enums of types <see cref="AutoCreateOption"/>.</value>
    public AutoCreateOption AutoCreateOption
    {
        get
        {
            // Each property read makes a round trip to the service; the value is not cached.
            this.UpdateActiveTime();
            return this.ProcessMessage<AsDbAutoCreateOptionResponse>(false, new AsDbAutoCreateOptionRequest(), new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).AutoCreateOption;
        }
    }

    /// <summary>
    /// Performs creating, deleting, modifying data in a database.
    /// </summary>
    /// <param name="dmlStatements">A list of database commands (UPDATE, INSERT, or DELETE).</param>
    /// <returns>Returns the <see cref="ModificationResult"/> class instance containing information about the data modification execution.</returns>
    ModificationResult IDataStore.ModifyData(params ModificationStatement[] dmlStatements)
    {
        // This and the members below are explicit interface implementations, so they can be
        // reached only through a reference of the interface type.
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbModifyDataResponse>(false, new AsDbModifyDataRequest() { DmlStatements = dmlStatements }, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).ModificationResult;
    }

    /// <summary>
    /// Returns the result of one or more queries.
    /// </summary>
    /// <param name="selects">A list of select statement data.</param>
    /// <returns>Returns an array (due to batching of several statements) of the <see cref="SelectStatementResult"/> Class.</returns>
    SelectedData IDataStore.SelectData(params SelectStatement[] selects)
    {
        this.UpdateActiveTime();
        // The service returns its result packed into an array; XpoDataSerializer.Unwarp unpacks it
        // before it is wrapped in a SelectedData.
        return new SelectedData(XpoDataSerializer.Unwarp(this.ProcessMessage<AsDbWarpSelectDataResponse>(false, new AsDbWarpSelectDataRequest() { Selects = selects }, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result.Array));
    }

    /// <summary>
    /// Checks the database schema against the list of persistent classes and creates missing tables.
    /// </summary>
    /// <param name="dontCreateIfFirstTableNotExist">If its value is <b>True</b>, the corresponding table is not automatically created when an application attempts to persist an object, and the first table is missing. This parameter is useful when Xpo adopts the schema of an existing database that does not contain some empty tables or tables of objects that are not required to be used in the application.</param>
    /// <param name="tables">The list of the persistent classes tables.</param>
    /// <returns>The structure of the updated database.</returns>
    UpdateSchemaResult IDataStore.UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables)
    {
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbUpdateSchemaResponse>(false, new AsDbUpdateSchemaRequest() { DontCreateIfFirstTableNotExist = dontCreateIfFirstTableNotExist, Tables = tables }, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result;
    }

    /// <summary>
    /// Executes the specified command.
    /// </summary>
    /// <param name="command">A command string.</param>
    /// <param name="args">Command arguments.</param>
    /// <returns>Command execution result.</returns>
    object ICommandChannel.Do(string command, object args)
    {
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbDoResponse>(false, new AsDbDoRequest() { Command = command, Args = args }, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result;
    }

    /// <summary>
    /// Returns the list of persistent classes tables.
    /// </summary>
    /// <param name="tables">A list of table names. If the array contains tables the data of which you need to get, pass their names. Otherwise, pass no arguments so that all tables' data were received.</param>
    /// <returns>A read-only <see cref="DBTable"/> collection.</returns>
    DBTable[] IDataStoreSchemaExplorer.GetStorageTables(params string[] tables)
    {
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbGetStorageTablesResponse>(false, new AsDbGetStorageTablesRequest() { Tables = tables }, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result;
    }

    /// <summary>
    /// Returns the list of table names.
    /// </summary>
    /// <param name="includeViews"><b>True</b> to query view information under .NET CF, <b>false</b> to omit view information.</param>
    /// <returns>A string array containing table names.</returns>
    string[] IDataStoreSchemaExplorer.GetStorageTablesList(bool includeViews)
    {
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbGetStorageTablesListResponse>(false, new AsDbGetStorageTablesListRequest() { IncludeViews = includeViews }, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result;
    }

    /// <summary>
    /// The service answers whether shrinking is allowed; ShrinkDatabase below then asks the service
    /// to run the shrink and returns its bool result.
    /// </summary>
    bool IShrinkDBSupport.AllowShrinkDatabase()
    {
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbAllowShrinkDatabaseResponse>(false, new AsDbAllowShrinkDatabaseRequest(), new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result;
    }

    bool IShrinkDBSupport.ShrinkDatabase()
    {
        this.UpdateActiveTime();
        return this.ProcessMessage<AsDbShrinkDatabaseResponse>(false, new AsDbShrinkDatabaseRequest(), new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, this.SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, this.SystemNodeId), CancellationToken.None).Result;
    }
}
