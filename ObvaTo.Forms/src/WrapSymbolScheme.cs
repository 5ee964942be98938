/*
 * Holds an editable copy of a DbSymbolScheme in plain properties, plus the equipment links that
 * belong to the scheme. The constructor copies the database fields, LoadData reads the links once,
 * and SaveData writes everything back through a given session. Setting saveAs makes SaveData write
 * the scheme and all its links as new objects, and it never deletes anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class WrapSymbolScheme : WrapObjectEx, IWrapCommon
    {
        #region Properties

        public new DbSymbolScheme Object
        {
            get => (DbSymbolScheme)base.Object;
            protected set => base.Object = value;
        }
        public string Name { get; set; }
        public EquipTypeDef EquipType { get; set; }
        public int? MeasureSchemeId { get; set; }
        public int? SchemeId { get; set; }
        public TypeParameterViewSymbolSchemeEnum SymbolSchemeType { get; set; }
        public SetTypeEnum Type { get; set; }
        public byte[] Template { get; set; }
        public Dictionary<int, WrapObjectEquip> ObjectEquips { get; private set; }
        #endregion


        #region Constructors

        /// <summary>
        /// A null obj means a new scheme. DataSource and PurposeGroup are stored as ints and are
        /// cast to the enums here; SaveData casts them back.
        /// </summary>
        public WrapSymbolScheme(DbSymbolScheme obj = null) : base(obj)
        {
            ObjectEquips = new Dictionary<int, WrapObjectEquip>();
            if(obj != null)
            {
                Name = obj.Name;
                SchemeId = obj.SchemeId?.Id;
                Template = obj.Template;
                SymbolSchemeType = (TypeParameterViewSymbolSchemeEnum)obj.DataSource;
                Type = (SetTypeEnum)obj.PurposeGroup;
                if(obj.EquipTypeId != null)
                    EquipType = EquipTypeDef.FromDb(obj.EquipTypeId);
                if(obj.MeasureSchemeId != null)
                    MeasureSchemeId = obj.MeasureSchemeId.Id;
            }
        }
        #endregion

        #region Methods

        public override void LoadData(Session session)
        {
            // IsDataLoaded stops a reload from replacing edits already held in ObjectEquips. An
            // unsaved scheme has no links to load.
            if(!IsDataLoaded && Object != null)
            {
                foreach(var objectEquip in session.Query<DbSymbolSchemeEquip>().Where(it => it.SymbolSchemeId == Object))
                {
                    // Keyed by link Id.
                    ObjectEquips[objectEquip.Id] = new WrapObjectEquip(objectEquip);
                }

                IsDataLoaded = true;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed scheme is deleted only on a normal save; in a save-as nothing is written.
            if(IsRemoved)
            {
                if(!saveAs)
                    Delete();

                return;
            }

            // In a save-as a new DbSymbolScheme is created, so the original record is left
            // unchanged.
            if(saveAs || Object == null)
                Object = new DbSymbolScheme(session);
            Object.Name = Name;
            if(SchemeId.HasValue)
                Object.SchemeId = session.GetObjectByKey<DbScheme>(SchemeId);
            else
                Object.SchemeId = null;
            Object.DataSource = (int)SymbolSchemeType;
            Object.Template = Template;
            Object.PurposeGroup = (int)Type;
            if(EquipType != null)
                Object.EquipTypeId = session.GetObjectByKey<DbEquipType>(EquipType.Id);
            else
                Object.EquipTypeId = null;
            if(MeasureSchemeId != null)
            {
                Object.MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(MeasureSchemeId.Value);
            }
            else
            {
                Object.MeasureSchemeId = null;
            }

            // An object with an empty Guid, such as a new one, is given one here; an existing Guid
            // is kept.
            if(Object.Guid.IsNullOrWhiteSpace())
            {
                Object.Guid = System.Guid.NewGuid().ToString("D");
            }

            // ToArray takes a snapshot first, because removing entries while enumerating the
            // dictionary would throw.
            foreach(var wrapObjectEquip in ObjectEquips.Values.ToArray())
            {
                if(wrapObjectEquip.IsRemoved)
                {
                    if(!saveAs)
                        wrapObjectEquip.Delete();

                    // The key is found by matching the value, so the dictionary no longer holds
                    // the removed link.
                    ObjectEquips.Remove(ObjectEquips.First(it => it.Value == wrapObjectEquip).Key);
                    continue;
                }

                // Each link is pointed at the current Object. In a save-as, new link objects are
                // created so the copies attach to the new scheme.
                if(saveAs || wrapObjectEquip.Object == null)
                    wrapObjectEquip.Object = new DbSymbolSchemeEquip(session);
                ((DbSymbolSchemeEquip)wrapObjectEquip.Object).SymbolSchemeId = Object;
                ((DbSymbolSchemeEquip)wrapObjectEquip.Object).EquipId = session.GetObjectByKey<DbEquip>(wrapObjectEquip.EquipId);
            }

            session.Save(Object);
        }

        public DbEquipType GetDbEquipType(Session session)
        {
            // Returns null when no equipment type is set; otherwise it loads the type from the
            // given session.
            if(EquipType == null)
                return null;
            return session.GetObjectByKey<DbEquipType>(EquipType.Id);
        }
        #endregion
    }
}
