/*
 * Carries data between forms: ListSetParamsEventArgs passes a list of set params to event
 * handlers, and VspDragEquipTypeParams pairs one equipment record with a list of its type params
 * that starts empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class ListSetParamsEventArgs : EventArgs
    {
        public List<WrapSetParam> SetParams { get; private set; }

        public ListSetParamsEventArgs(List<WrapSetParam> setParams)
        {
            SetParams = setParams;
        }
    }

    public class VspDragEquipTypeParams
    {
        public DbEquip Equip { get; private set; }
        public List<DbEquipTypeParam> EquipTypeParams { get; private set; }

        public VspDragEquipTypeParams(DbEquip equip)
        {
            this.Equip = equip;
            this.EquipTypeParams = new List<DbEquipTypeParam>();
        }
    }
}
