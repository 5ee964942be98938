/*
 * Holds the settings for one loader run: work type, clear mode, COM port name and speed, timeout,
 * file path, result path, node id and licence. The two lists have private setters, so callers fill
 * the lists made in the constructor instead of replacing them.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Drivers;

namespace ObvaTo.Forms
{
  internal class VspFormAsdvLoaderWork
  {
    internal VspFormAsdvLoaderWorkTypeEnum Type { get; set; }
    internal AsdvReaderClearTypeEnum AsdvClearType { get; set; }
    internal string ComPortName { get; set; }
    internal int ComSpeed { get; set; }
    internal int TimeOut { get; set; }
    internal string FilePath { get; set; }
    internal List<ArchiveEquipTable> EquipTables { get; private set; }
    internal VspPathInfo ResultPath { get; set; }
    internal int SystemNodeId { get; set; }
    internal List<AsdvLoaderEquip> Equips { get; private set; }
    internal Guardant.VspLicense License { get; set; }
    
    internal VspFormAsdvLoaderWork()
    {
      EquipTables = new List<ArchiveEquipTable>();
      // The default result location is the root of the IecArchive store.
      ResultPath = VspPathInfo.Create(VspPathStoreEnum.IecArchive, VspPathEnum.Root);
      Equips = new List<AsdvLoaderEquip>();
    }
  }
}
