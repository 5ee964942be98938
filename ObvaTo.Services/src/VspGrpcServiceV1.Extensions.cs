/*
 * Extension methods that address messages, build error responses, and move a VspContent payload in
 * and out of a message's Data field, plus a mapping from response error fields to ErrorEnum values
 * or exceptions. SetData picks one of three encodings from the kind of content and records the
 * choice in DataCodec and the content ident in DataIdent. TryGetData reads those two fields back
 * to pick the matching decoder, then copies the response's error and request id onto the decoded
 * content. GetErrorInternal is shared by HandleError, which throws on critical errors, and
 * HasError, which only reports. The MakeErrorResponse overloads produce the error kinds that
 * GetErrorInternal later reads.
 */
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using Google.Protobuf;
using ProtoBuf;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public static class VspGrpcServiceV1Extensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspGrpcResponse MakeErrorResponse(this IVspGrpcMessage message, ErrorEnum error, VspMessageEndPointTypeEnum senderType, int senderSystemNodeId)
        {
            // The reply reverses direction: the given local endpoint becomes the sender and the
            // original message's sender becomes the recipient; the ErrorEnum value is stored as
            // its integer code with no message text.
            return new VspGrpcResponse(senderType, senderSystemNodeId, message.SenderType, message.SenderSystemNodeId, VspGrpcErrorType.SpError, (int) error, null);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspGrpcResponse MakeErrorResponse(this IVspGrpcMessage message, OperationResult operationResult, VspMessageEndPointTypeEnum senderType, int senderSystemNodeId)
        {
            // Stores the OperationResult's ErrorType as the code, which GetErrorInternal later
            // reads back as a ServiceException, and keeps its Error text for rebuilding the
            // exception.
            return new VspGrpcResponse(senderType, senderSystemNodeId, message.SenderType, message.SenderSystemNodeId, VspGrpcErrorType.XpoError, (int) operationResult.ErrorType, operationResult.Error);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspGrpcResponse MakeErrorResponse(this IVspGrpcMessage message, string errorMessage, VspMessageEndPointTypeEnum senderType, int senderSystemNodeId)
        {
            // Has no code and uses the Unknown error type, so GetErrorInternal falls through to
            // its final branch and HandleError throws a plain Exception carrying this text.
            return new VspGrpcResponse(senderType, senderSystemNodeId, message.SenderType, message.SenderSystemNodeId, VspGrpcErrorType.Unknown, null, errorMessage);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspMessageEndPoint GetSender(this IVspGrpcMessage message)
        {
            return new VspMessageEndPoint(message.SenderType, message.SenderSystemNodeId);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspMessageEndPoint GetRecipient(this IVspGrpcMessage message)
        {
            return new VspMessageEndPoint(message.RecipientType, message.RecipientSystemNodeId);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetSender(this IVspGrpcMessage message, VspMessageEndPoint endPoint)
        {
            message.SenderSystemNodeId = endPoint.SystemNodeId;
            message.SenderType = endPoint.Type;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetSender(this IVspGrpcMessage message, VspMessageEndPointTypeEnum endPointType, int systemNodeId)
        {
            message.SenderSystemNodeId = systemNodeId;
            message.SenderType = endPointType;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetRecipient(this IVspGrpcMessage message, VspMessageEndPoint endPoint)
        {
            message.RecipientSystemNodeId = endPoint.SystemNodeId;
            message.RecipientType = endPoint.Type;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetRecipient(this IVspGrpcMessage message, VspMessageEndPointTypeEnum endPointType, int systemNodeId)
        {
            message.RecipientSystemNodeId = systemNodeId;
            message.RecipientType = endPointType;
        }

        public static void SetData(this IVspGrpcMessage message, VspContent content)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            if (message is VspGrpcResponse responseMessage && content is VspContentResponse contentResponse)
            {
                // For responses, the request id and the content's error result are copied into the
                // message header as well as into the payload.
                responseMessage.RequestId = contentResponse.RequestId;
                responseMessage.SetResult(contentResponse.Error);
            }
            
            // The ident is written for every codec because TryGetData rejects a message whose
            // ident is empty.
            message.DataIdent = ByteString.CopyFromUtf8(content.Ident.Id);
            if (content is IBytesContent bytesContent)
            {
                // UnsafeWrap shares the returned array rather than copying it, so that array must
                // not be changed after this call.
                message.Data = UnsafeByteOperations.UnsafeWrap(bytesContent.ToBytes());
                message.DataCodec = VspGrpcHeaderDataCodec.Bytes;
            }
            else if (content.GetType().GetCustomAttributes(typeof(ProtoContractAttribute), false).Any())
            {
                using (var memoryStream = new MemoryStream())
                {
                    // Protobuf-net encoding is chosen only when the runtime type itself carries
                    // ProtoContract, because inherit is false.
                    Serializer.Serialize(memoryStream, content);
                    // An empty serialization leaves Data as it was; the reader then builds an
                    // empty object from the ident alone.
                    if (memoryStream.Length > 0)
                    {
                        memoryStream.Position = 0;
                        // GetBuffer can be longer than the written data, so the view is cut to
                        // Length; for example, 37 written bytes in a 256-byte buffer wrap only
                        // bytes 0 to 36.
                        message.Data = UnsafeByteOperations.UnsafeWrap(new ReadOnlyMemory<byte>(memoryStream.GetBuffer(), 0, (int) memoryStream.Length));
                    }
                }
                message.DataCodec = VspGrpcHeaderDataCodec.Proto;
            }
            else
            {
                // The XML is written without indentation to keep the payload small. Characters XML 1.0 does
                // not allow (the '\f' that ends each value of a response) are written as character references.
                var xml = new System.Text.StringBuilder();
                using (var writer = System.Xml.XmlWriter.Create(xml, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true, CheckCharacters = false }))
                    content.ToXml().Save(writer);
                // The XML text is stored as UTF-8 and read back with ToStringUtf8 and a reader
                // that also skips character checks.
                message.Data = ByteString.CopyFromUtf8(xml.ToString());
                message.DataCodec = VspGrpcHeaderDataCodec.Xml;
            }
        }

        public static VspContent GetData(this IVspGrpcMessage message)
        {
            // With throwIfError set, every failing path inside TryGetData throws instead of
            // returning false.
            if (!message.TryGetData(true, out var result))
            {
                throw new InvalidCastException();
            }

            return result;
        }

        public static T GetData<T>(this IVspGrpcMessage message) where T:VspContent
        {
            // The bool result is ignored; a decoded content that is not a T throws
            // InvalidCastException from the cast.
            message.TryGetData<T>(true, out var result);
            return result;
        }

        public static bool TryGetData<T>(this IVspGrpcMessage message, bool throwIfError, out T result) where T:VspContent
        {
            if (message.TryGetData(throwIfError, out var vspContent))
            {
                // The cast is not guarded by throwIfError, so content of another type throws even
                // when throwIfError is false.
                result = (T)vspContent;
                return true;
            }

            if (throwIfError)
            {
                throw new InvalidCastException();
            }

            result = default;
            return false;
        }

        public static bool TryGetData(this IVspGrpcMessage message, bool throwIfError, out VspContent result)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // Messages that are not responses keep Unknown here, and that value is later copied
            // onto any VspContentResponse they decode to.
            var error = ErrorEnum.Unknown;
            int? requestId = null;

            if (message is VspGrpcResponse responseMessage)
            {
                // HandleError throws on critical errors regardless of throwIfError, so an SpError
                // or failing XpoError response never reaches decoding.
                error = responseMessage.HandleError();
                requestId = responseMessage.RequestId;
            }

            string customContentIdent;
            // The assignment inside the condition runs only when DataIdent has bytes, and a UTF-8
            // text that is null or empty is also rejected.
            if (message.DataIdent.IsEmpty || StringHelper.IsNullOrEmpty(customContentIdent = message.DataIdent.ToStringUtf8()))
            {
                if (throwIfError)
                {
                    throw new InvalidCastException("No content ident id.");
                }

                result = null;
                return false;
            }
            

            if (message.DataCodec == VspGrpcHeaderDataCodec.Bytes)
            {
                Type contentType;
                if ((contentType = VspContent.GetContentObjectType(customContentIdent)) == null)
                {
                    if (throwIfError)
                    {
                        throw new InvalidCastException("Unknown content ident id.");
                    }

                    result = null;
                    return false;
                }

                // The created object is cast to IBytesContent below, so a type registered for this
                // ident that lacks that interface throws InvalidCastException.
                result = VspContent.CreateEmptyObject(contentType);
                // When the ByteString is backed by an array, its segment is passed without
                // copying; otherwise the bytes are copied into a new array first.
                if (MemoryMarshal.TryGetArray(message.Data.Memory, out var dataSegment))
                {
                    ((IBytesContent) result).FromBytes(in dataSegment);
                }
                else
                {
                    var bytesContent = (IBytesContent) result;
                    var copiedSegment = new ArraySegment<byte>(message.Data.ToByteArray());
                    bytesContent.FromBytes(in copiedSegment);
                }
            }
            else if (message.DataCodec == VspGrpcHeaderDataCodec.Proto)
            {
                Type contentType;
                if ((contentType = VspContent.GetContentObjectType(customContentIdent)) == null)
                {
                    if (throwIfError)
                    {
                        throw new InvalidCastException("Unknown content ident id.");
                    }

                    result = null;
                    return false;
                }

                // Matches SetData, which leaves Data unset when protobuf-net writes nothing, so an
                // empty payload becomes an empty instance of the ident's type.
                if (message.Data == null || message.Data.IsEmpty)
                {
                    result = VspContent.CreateEmptyObject(contentType);
                }
                else
                {
                    result = (VspContent) Serializer.NonGeneric.Deserialize(contentType, message.Data.Memory);
                }
            }
            else
            {
                // Any codec other than Bytes and Proto is decoded as XML, and no type lookup by
                // ident happens here; the loaded element goes to VspContent.FromXml.
                using (var reader = System.Xml.XmlReader.Create(new StringReader(message.Data.ToStringUtf8()), new System.Xml.XmlReaderSettings { CheckCharacters = false }))
                    result = VspContent.FromXml(XElement.Load(reader));
            }

            // The header's error always overwrites the decoded one, while the request id is set
            // only for response messages.
            if (result is VspContentResponse contentResult)
            {
                contentResult.Error = error;
                if (requestId.HasValue)
                {
                    contentResult.RequestId = requestId.Value;
                }
            }

            return true;
        }

        public static ErrorEnum HandleError(this VspGrpcResponse response)
        {
            return response.GetErrorInternal(true);
        }

        public static bool HasError(this VspGrpcResponse response)
        {
            // Compares by numeric order, so only values above Ok count as errors; the false
            // argument keeps every error kind from throwing.
            return response.GetErrorInternal(false) > ErrorEnum.Ok;
        }
        
        private static ErrorEnum GetErrorInternal(this VspGrpcResponse response, bool throwIfCritical)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            switch (response.ErrorType)
            {
                case VspGrpcErrorType.SpResult:
                    // SpResult codes are returned as they are, without throwing, and a missing
                    // code becomes Unknown.
                    return response.ErrorCode == null ? ErrorEnum.Unknown : (ErrorEnum) response.ErrorCode.Value;
                case VspGrpcErrorType.SpError:
                    if (throwIfCritical)
                    {
                        // The exception text is the description of the ErrorEnum code, because
                        // SpError responses carry no message text.
                        throw new Exception(response.ErrorCode == null ? ErrorEnum.Unknown.GetDescription() : ((ErrorEnum) response.ErrorCode.Value).GetDescription());
                    }
                    return response.ErrorCode == null ? ErrorEnum.Unknown : (ErrorEnum)response.ErrorCode.Value;
                case VspGrpcErrorType.XpoError:
                    // A missing code cannot be mapped to a ServiceException, so it is treated as a
                    // general failure.
                    if (response.ErrorCode == null)
                    {
                        if (throwIfCritical)
                        {
                            throw response.ErrorMessage != null ? new Exception(response.ErrorMessage.ToStringUtf8()) : new Exception();
                        }

                        return ErrorEnum.Unknown;
                    }

                    switch ((ServiceException) response.ErrorCode.Value)
                    {
                        // None is the only XpoError code that counts as success; for example, a
                        // response built from an OperationResult whose ErrorType is None makes
                        // HasError return false.
                        case ServiceException.None:
                            return ErrorEnum.Ok;
                            
                        // Catches every ServiceException value not listed below, whatever its
                        // position in the switch.
                        default:
                            if (throwIfCritical)
                            {
                                throw response.ErrorMessage != null ? new Exception(response.ErrorMessage.ToStringUtf8()) : new Exception();
                            }

                            return ErrorEnum.XpoDataMessage;
                        
                        case ServiceException.Schema:
                            if (throwIfCritical)
                            {
                                throw response.ErrorMessage != null ? new SchemaCorrectionNeededException(response.ErrorMessage.ToStringUtf8()) : new SchemaCorrectionNeededException(string.Empty);
                            }

                            return ErrorEnum.XpoSchemaCorrectionNeeded;
                        case ServiceException.NotSupported:
                            if (throwIfCritical)
                            {
                                throw response.ErrorMessage != null ? new NotSupportedException(response.ErrorMessage.ToStringUtf8()) : new NotSupportedException();
                            }
                            return ErrorEnum.XpoNotSupported;
                        case ServiceException.Locking:
                            if (throwIfCritical)
                            {
                                // The stored message text is not used for locking errors.
                                throw new LockingException();
                            }

                            return ErrorEnum.XpoLocking;
                        case ServiceException.ObjectLayerSecurity:
                            if (throwIfCritical)
                            {
                                // First tries to rebuild the original security exception from the
                                // message text, and falls back to a new empty one if that yields
                                // null.
                                throw OperationResult.DeserializeSecurityException(response.ErrorMessage != null ? response.ErrorMessage.ToStringUtf8() : null) ?? new DevExpress.Xpo.Exceptions.ObjectLayerSecurityException();
                            }

                            return ErrorEnum.XpoSecurity;
                    }
            }

            // Reached for the Unknown error type and any other error type not handled above, such
            // as responses from the string overload of MakeErrorResponse.
            if (throwIfCritical)
            {
                throw response.ErrorMessage != null ? new Exception(response.ErrorMessage.ToStringUtf8()) : new Exception();
            }

            return ErrorEnum.Unknown;
        }
    }
}
