/*
 * Tests of the gRPC message codec. Content objects go into VspGrpcRequest or VspGrpcResponse
 * through SetData, are serialized to protobuf bytes, parsed back and read with GetData. Each codec
 * test first reads the lazy Registered field, so the content classes are registered once and
 * VspContent.TypedContents is filled before any content is looked up. One test instead builds a
 * fresh database and checks the status snapshot made for a user id that has no user row.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo.DB;
using Google.Protobuf;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using Xunit;

namespace ObvaTo.Tests.Services
{
    public class VspGrpcCodecTests
    {
        /// <summary>
        /// Lazy with its default thread-safety runs the registration at most once, however many
        /// tests read Value; the returned true exists only so tests can assert it.
        /// </summary>
        private static readonly Lazy<bool> Registered = new Lazy<bool>(() =>
        {
            ObvaTo.Tests.AppService.ServiceTestEnvironment.RegisterContentClasses();
            return true;
        });

        /// <summary>
        /// The members that OnToXml of these classes writes without a null check (required by their readers).
        /// </summary>
        private static VspContent CreateContent(Type type)
        {
            // Builds an instance with no members set; types not listed in the switch go out empty.
            var content = VspContent.CreateEmptyObject(type);
            switch (content)
            {
                case AsDbModifyDataRequest c: c.DmlStatements = new ModificationStatement[0]; break;
                case AsDbModifyDataResponse c: c.ModificationResult = new ModificationResult(); break;
                case AsDbSelectDataRequest c: c.Selects = new SelectStatement[0]; break;
                case AsDbSelectDataResponse c: c.Result = new SelectedData(); break;
                case AsDbWarpSelectDataRequest c: c.Selects = new SelectStatement[0]; break;
                case AsDbWarpSelectDataResponse c: c.Result = new ArraySegment<byte>(new byte[] { 1, 2 }); break;
                case AsDbUpdateSchemaRequest c: c.Tables = new DBTable[0]; break;
                case AsDbGetStorageTablesResponse c: c.Result = new DBTable[0]; break;
                case AsDbDoRequest c: c.Command = "Command"; break;
                case VspContentAuthorizationResponse c: c.ProductVersion = new Version(5, 1); break;
                case DsSendEmailRequestContent c: c.RecipientEmail = "user@127.0.0.1"; c.SmtpProperties = new SmtpProperties(); break;
                case DsSaveDataRequestContent c: c.Equip = new EquipDef(); break;
                case DsSaveDataMsRequestContent c: c.MeasureScheme = new MeasureSchemeDef(); break;
            }
            return content;
        }

        /// <summary>
        /// Every registered content goes through the codec of the gRPC messages (SetData, protobuf bytes, GetData)
        /// as client and services exchange it, and comes back as the same type with the same XML.
        /// </summary>
        [Fact]
        public void EveryRegisteredContentSurvivesTheGrpcMessageCodec()
        {
            // Reading Value triggers the registration if no earlier test has done it.
            Assert.True(Registered.Value);
            Assert.NotEmpty(VspContent.TypedContents);

            // Abstract types are skipped because no instance of them can be made.
            foreach (var pair in VspContent.TypedContents.Where(c => !c.Value.IsAbstract))
            {
                var content = CreateContent(pair.Value);
                IVspGrpcMessage message;
                // Responses go through VspGrpcResponse and all other contents through
                // VspGrpcRequest. Each message is parsed again from its bytes, so only what
                // protobuf carried reaches GetData.
                if (content is VspContentResponse response)
                {
                    // NotFound and 7 differ from the defaults, so the checks below prove the
                    // values crossed the wire rather than defaulted.
                    response.Error = ErrorEnum.NotFound;
                    response.RequestId = 7;
                    var grpcResponse = new VspGrpcResponse();
                    grpcResponse.SetData(content);
                    message = VspGrpcResponse.Parser.ParseFrom(grpcResponse.ToByteArray());
                }
                else
                {
                    var grpcRequest = new VspGrpcRequest();
                    grpcRequest.SetData(content);
                    message = VspGrpcRequest.Parser.ParseFrom(grpcRequest.ToByteArray());
                }

                var back = message.GetData();

                // The message's content identifier equals the key under which the type is
                // registered.
                Assert.Equal(pair.Key, message.DataIdent.ToStringUtf8());
                Assert.IsType(pair.Value, back);
                // Equality is judged by the XML text, so members that OnToXml does not write are
                // not compared.
                Assert.Equal(content.ToXml().ToString(), back.ToXml().ToString());
                if (back is VspContentResponse backResponse)
                {
                    // Result code and request id travel in the message header, not in the content's XML.
                    Assert.Equal(ErrorEnum.NotFound, backResponse.Error);
                    Assert.Equal(7, backResponse.RequestId);
                }
            }
        }

        [Fact]
        public void AnSpErrorResponseThrowsWhenItsContentIsRead()
        {
            Assert.True(Registered.Value);
            var request = new VspGrpcRequest();
            // The request's sender is a client on system node 3.
            request.SetSender(VspMessageEndPointTypeEnum.Client, 3);

            // The app service on node 1 answers the request with an error code.
            var error = request.MakeErrorResponse(ErrorEnum.NotFound, VspMessageEndPointTypeEnum.AppService, 1);
            var received = VspGrpcResponse.Parser.ParseFrom(error.ToByteArray());

            // The error goes back to the sender of the request.
            Assert.Equal(VspMessageEndPointTypeEnum.Client, received.RecipientType);
            // Node 3 is the request's sender node.
            Assert.Equal(3, received.RecipientSystemNodeId);
            Assert.True(received.HasError());
            // Throws<Exception> matches only the exact type Exception, and its message must be the
            // description of the error code.
            var ex = Assert.Throws<Exception>(() => received.GetData<VspContentResponse>());
            Assert.Equal(ErrorEnum.NotFound.GetDescription(), ex.Message);
        }

        /// <summary>
        /// A response read from a message and sent on in a new one (as a relay does) keeps the data it carried.
        /// </summary>
        [Fact]
        public void AReceivedResponseKeepsItsDataWhenSentOn()
        {
            Assert.True(Registered.Value);
            var first = new VspGrpcResponse();
            // The string goes in as object data, which GetData<string> reads back at the end.
            first.SetData(new VspContentResponse(ErrorEnum.Ok, (object)"payload"));
            var received = VspGrpcResponse.Parser.ParseFrom(first.ToByteArray()).GetData<VspContentResponse>();

            var second = new VspGrpcResponse();
            // The parsed content is put into a second message as it is; its data must survive both
            // serializations.
            second.SetData(received);
            var back = VspGrpcResponse.Parser.ParseFrom(second.ToByteArray()).GetData<VspContentResponse>();

            Assert.Equal("payload", back.GetData<string>());
        }

        /// <summary>
        /// The status snapshot asked for a user id that has no user row (a user deleted while signed in) holds no objects.
        /// </summary>
        [Fact]
        public void AStatusSnapshotForAUserWithoutARowHoldsNoObjects()
        {
            using var database = new ObvaTo.Tests.Data.PgTestDatabase();
            using (var provider = database.CreateProvider())
                VspDataHelper.CreateSchema(provider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var uow = db.CreateUnitOfWork();
            // A system node exists, so an empty result below comes from the missing user and not
            // from an empty table.
            new ObvaTo.Data.SpDef.DbSystemNode(uow) { Name = "Узел", InternalAddress = "127.0.0.1" };
            uow.CommitChanges();

            // User id 12345 has no row in this database.
            using var data = new StatusInfoCommonData(uow, 12345, true, System.Threading.CancellationToken.None);

            Assert.Empty(data.SystemNodes);
        }

        [Fact]
        public void AMessageWithoutContentIdentIsRefusedOnlyWhenAsked()
        {
            Assert.True(Registered.Value);
            // Data holds XML but DataIdent is left unset, so the message names no content type.
            var request = new VspGrpcRequest { Data = ByteString.CopyFromUtf8("<Request />") };

            // TryGetData returns false and gives null for this message, while GetData throws
            // InvalidCastException.
            Assert.False(request.TryGetData(false, out VspContent content));
            Assert.Null(content);
            Assert.Throws<InvalidCastException>(() => request.GetData());
        }
    }
}
