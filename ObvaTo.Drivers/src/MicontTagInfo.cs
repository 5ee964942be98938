/*
 * Holds per-tag state as plain mutable data: two lists of archive parameter entries, each with a
 * name, variable type and required and multiply flags, plus record lengths, counts, indexes and
 * timestamps. With no logic here, the code that fills and reads these members decides their
 * meaning.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
  public class MicontTagInfo
  {
    /// <summary>
    /// Both lists start empty rather than null, so entries can be added without creating the list
    /// first.
    /// </summary>
    internal List<(string paramName, MicontVarType varId, bool required, bool multiply)> FullArchiveConfiguration   { get; set; } = new List<(string, MicontVarType, bool, bool)>();
    internal List<(string paramName, MicontVarType varId, bool required, bool multiply)> NormalArchiveConfiguration { get; set; } = new List<(string, MicontVarType, bool, bool)>();

    public int          FullRecordLength;
    public byte[]       FullRequiredRecordArray;
    public int          RecordSegmentsCount;
    public int          RecordSegmentIndex                                                                          { get; set; }
    public ushort       ArchiveRecordLength;
    public ushort       ArchiveRecordsCount;
    public ushort       StartRecordIndex                                                                            { get; set; }
    public ushort       SearchRecordIndex                                                                           { get; set; }
    public System.DateTime StartRecordDateTime;
    public ArchiveTimeStamp ReceivedDateStamp;
  }
}
