/*
 * Holds one protobuf request message and converts it to and from the protobuf wire format. Its
 * fields are a sender and a recipient, each an endpoint type plus a node id, then a byte
 * identifier, a codec enum, an optional byte payload and a callback flag. Serialization runs
 * WriteTo → WriteRawMessage → InternalWriteTo, and CalculateSize must predict the same byte count,
 * so both skip exactly the same default-valued fields. Parsing runs MergeFrom(CodedInputStream) →
 * ReadRawMessage → InternalMergeFrom, which assigns fields by tag and keeps unrecognised tags so
 * they are written back out. Data alone is nullable, so absent and empty payloads stay distinct
 * through parse, merge, equality and serialization.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ObvaTo.Services {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public sealed class VspGrpcRequest : pb::IMessage<VspGrpcRequest>
      , pb::IBufferMessage
      , IVspGrpcMessage
  {
    /// <summary>
    /// Shared parser; each parse starts from a new empty instance built by this lambda and then
    /// merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<VspGrpcRequest> _parser = new pb::MessageParser<VspGrpcRequest>(() => new VspGrpcRequest());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; every member that uses it checks
    /// for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<VspGrpcRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Ties this class to the first entry in the reflection descriptor's message list.
      get { return global::ObvaTo.Services.VspGrpcServiceV1Reflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VspGrpcRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VspGrpcRequest(VspGrpcRequest other) : this() {
      // ByteString instances are immutable, so the copy can share dataIdent_ and the payload with
      // the source without later changes on one side reaching the other.
      senderType_ = other.senderType_;
      senderSystemNodeId_ = other.senderSystemNodeId_;
      recipientType_ = other.recipientType_;
      recipientSystemNodeId_ = other.recipientSystemNodeId_;
      dataIdent_ = other.dataIdent_;
      dataCodec_ = other.dataCodec_;
      // Goes through the property, which accepts null, so an absent payload stays absent in the
      // copy.
      Data = other.Data;
      allowCallback_ = other.allowCallback_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VspGrpcRequest Clone() {
      return new VspGrpcRequest(this);
    }

    /// <summary>Field number for the "senderType" field.</summary>
    public const int SenderTypeFieldNumber = 1;
    private global::ObvaTo.Services.VspMessageEndPointTypeEnum senderType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ObvaTo.Services.VspMessageEndPointTypeEnum SenderType {
      get { return senderType_; }
      set {
        senderType_ = value;
      }
    }

    /// <summary>Field number for the "senderSystemNodeId" field.</summary>
    public const int SenderSystemNodeIdFieldNumber = 2;
    private int senderSystemNodeId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int SenderSystemNodeId {
      get { return senderSystemNodeId_; }
      set {
        senderSystemNodeId_ = value;
      }
    }

    /// <summary>Field number for the "recipientType" field.</summary>
    public const int RecipientTypeFieldNumber = 3;
    private global::ObvaTo.Services.VspMessageEndPointTypeEnum recipientType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ObvaTo.Services.VspMessageEndPointTypeEnum RecipientType {
      get { return recipientType_; }
      set {
        recipientType_ = value;
      }
    }

    /// <summary>Field number for the "recipientSystemNodeId" field.</summary>
    public const int RecipientSystemNodeIdFieldNumber = 4;
    private int recipientSystemNodeId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int RecipientSystemNodeId {
      get { return recipientSystemNodeId_; }
      set {
        recipientSystemNodeId_ = value;
      }
    }

    /// <summary>Field number for the "dataIdent" field.</summary>
    public const int DataIdentFieldNumber = 5;
    /// <summary>
    /// Starts empty rather than null, and the setter rejects null, so DataIdent is never null and
    /// code reads its Length without a check.
    /// </summary>
    private pb::ByteString dataIdent_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString DataIdent {
      get { return dataIdent_; }
      set {
        // A null assignment throws ArgumentNullException instead of being stored.
        dataIdent_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "dataCodec" field.</summary>
    public const int DataCodecFieldNumber = 6;
    private global::ObvaTo.Services.VspGrpcHeaderDataCodec dataCodec_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::ObvaTo.Services.VspGrpcHeaderDataCodec DataCodec {
      get { return dataCodec_; }
      set {
        dataCodec_ = value;
      }
    }

    /// <summary>Field number for the "data" field.</summary>
    public const int DataFieldNumber = 7;
    /// <summary>
    /// 58 is the full tag: field number 7 times eight plus wire type 2, giving 56 + 2. The wrapper
    /// codec writes the payload as a nested length-delimited value, so null means "not set" while
    /// an empty ByteString is still written.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _single_data_codec = pb::FieldCodec.ForClassWrapper<pb::ByteString>(58);
    /// <summary>
    /// Null means absent; unlike every other field here it has no non-null default.
    /// </summary>
    private pb::ByteString data_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Data {
      get { return data_; }
      set {
        data_ = value;
      }
    }

    /// <summary>Field number for the "allowCallback" field.</summary>
    public const int AllowCallbackFieldNumber = 8;
    private bool allowCallback_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AllowCallback {
      get { return allowCallback_; }
      set {
        allowCallback_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Any argument that is not a VspGrpcRequest becomes null through the as cast and so compares
      // unequal.
      return Equals(other as VspGrpcRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(VspGrpcRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // DataIdent and Data are compared with ByteString's == operator, which compares contents.
      // Two null payloads count as equal, but a null payload never equals an empty one.
      if (SenderType != other.SenderType) return false;
      if (SenderSystemNodeId != other.SenderSystemNodeId) return false;
      if (RecipientType != other.RecipientType) return false;
      if (RecipientSystemNodeId != other.RecipientSystemNodeId) return false;
      if (DataIdent != other.DataIdent) return false;
      if (DataCodec != other.DataCodec) return false;
      if (Data != other.Data) return false;
      if (AllowCallback != other.AllowCallback) return false;
      // Unknown fields count too, so two messages parsed from inputs carrying different extra tags
      // are unequal even when every known field matches.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Only non-default fields are XORed in, matching what Equals and serialization treat as set.
      // Equal values cancel: node ids 5 and 5 give 1 ^ 5 ^ 5 = 1, the same hash as an empty
      // message, and Equals still tells such messages apart.
      int hash = 1;
      if (SenderType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) hash ^= SenderType.GetHashCode();
      if (SenderSystemNodeId != 0) hash ^= SenderSystemNodeId.GetHashCode();
      if (RecipientType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) hash ^= RecipientType.GetHashCode();
      if (RecipientSystemNodeId != 0) hash ^= RecipientSystemNodeId.GetHashCode();
      if (DataIdent.Length != 0) hash ^= DataIdent.GetHashCode();
      if (DataCodec != default(global::ObvaTo.Services.VspGrpcHeaderDataCodec)) hash ^= DataCodec.GetHashCode();
      if (data_ != null) hash ^= Data.GetHashCode();
      if (AllowCallback != false) hash ^= AllowCallback.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes back into InternalWriteTo below through the IBufferMessage
      // interface.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // A field holding its default (zero enum, 0, empty bytes, false) is not written at all, so a
      // reader sees it as default. Each tag is the field number times eight plus the wire type: 8
      // is field 1 as a varint, and 42 is field 5 length-delimited.
      if (SenderType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) {
        output.WriteRawTag(8);
        output.WriteEnum((int) SenderType);
      }
      if (SenderSystemNodeId != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(SenderSystemNodeId);
      }
      if (RecipientType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) {
        output.WriteRawTag(24);
        output.WriteEnum((int) RecipientType);
      }
      if (RecipientSystemNodeId != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(RecipientSystemNodeId);
      }
      if (DataIdent.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(DataIdent);
      }
      if (DataCodec != default(global::ObvaTo.Services.VspGrpcHeaderDataCodec)) {
        output.WriteRawTag(48);
        output.WriteEnum((int) DataCodec);
      }
      if (data_ != null) {
        // Written whenever non-null, even when empty, which is how the payload's presence survives
        // a round trip.
        _single_data_codec.WriteTagAndValue(ref output, Data);
      }
      if (AllowCallback != false) {
        output.WriteRawTag(64);
        output.WriteBool(AllowCallback);
      }
      // Unknown fields are written last, after all known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Every known field number is below 16, so each tag fits in one varint byte, hence the 1 +
      // on each payload size. For example, SenderSystemNodeId 300 needs a two-byte varint and so
      // takes 3 bytes in total; a negative int32 takes 10 bytes plus the tag.
      int size = 0;
      if (SenderType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) SenderType);
      }
      if (SenderSystemNodeId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SenderSystemNodeId);
      }
      if (RecipientType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) RecipientType);
      }
      if (RecipientSystemNodeId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RecipientSystemNodeId);
      }
      if (DataIdent.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DataIdent);
      }
      if (DataCodec != default(global::ObvaTo.Services.VspGrpcHeaderDataCodec)) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DataCodec);
      }
      if (data_ != null) {
        // Covers the tag, the length prefix and the wrapper contents in one call, so no separate 1
        // + is added here.
        size += _single_data_codec.CalculateSizeWithTag(Data);
      }
      if (AllowCallback != false) {
        // One tag byte plus one byte for the encoded true.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(VspGrpcRequest other) {
      // A null source leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // Only non-default values from the source overwrite this instance, so a merge can never
      // reset a field back to zero, empty or false.
      if (other.SenderType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) {
        SenderType = other.SenderType;
      }
      if (other.SenderSystemNodeId != 0) {
        SenderSystemNodeId = other.SenderSystemNodeId;
      }
      if (other.RecipientType != default(global::ObvaTo.Services.VspMessageEndPointTypeEnum)) {
        RecipientType = other.RecipientType;
      }
      if (other.RecipientSystemNodeId != 0) {
        RecipientSystemNodeId = other.RecipientSystemNodeId;
      }
      if (other.DataIdent.Length != 0) {
        DataIdent = other.DataIdent;
      }
      if (other.DataCodec != default(global::ObvaTo.Services.VspGrpcHeaderDataCodec)) {
        DataCodec = other.DataCodec;
      }
      if (other.data_ != null) {
        // A set but empty payload from the source fills an absent payload here but does not
        // replace an existing one. Merging a Data of "ab" with an empty Data keeps "ab".
        if (data_ == null || other.Data != pb::ByteString.Empty) {
          Data = other.Data;
        }
      }
      if (other.AllowCallback != false) {
        AllowCallback = other.AllowCallback;
      }
      // Unknown fields from both sides are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0)
      {
        switch(tag)
        {
          // The switch matches the whole tag, so a known field number arriving with an unexpected
          // wire type also lands here and is kept as unknown.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The raw number is cast without a range check, so enum values this code does not
            // define are kept and written back out. If a field occurs more than once in the input,
            // the last value wins.
            senderType_ = (global::ObvaTo.Services.VspMessageEndPointTypeEnum) input.ReadEnum();
            break;
          }
          case 16: {
            senderSystemNodeId_ = input.ReadInt32();
            break;
          }
          case 24: {
            recipientType_ = (global::ObvaTo.Services.VspMessageEndPointTypeEnum) input.ReadEnum();
            break;
          }
          case 32: {
            recipientSystemNodeId_ = input.ReadInt32();
            break;
          }
          case 42: {
            DataIdent = input.ReadBytes();
            break;
          }
          case 48: {
            dataCodec_ = (global::ObvaTo.Services.VspGrpcHeaderDataCodec) input.ReadEnum();
            break;
          }
          case 58: {
            pb::ByteString value = _single_data_codec.Read(ref input);
            // Same presence rule as the message merge: a later empty payload in the same input
            // does not overwrite an earlier non-empty one.
            if (data_ == null || value != pb::ByteString.Empty) {
              Data = value;
            }
            break;
          }
          case 64: {
            AllowCallback = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  #endregion

}

#endregion Designer generated code
