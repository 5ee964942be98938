/*
 * Persists one drawn object on a DbRasterMapLayer: its kind, border and fill colours with
 * alternate colours for blinking, border width and scaling, visibility, and a free-form Data
 * string. Data and RasterMapLayerId are listed in the NotNull custom entry. RowVersion is the
 * optimistic lock field, so XPO rejects a save when another session changed the row first.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("RasterMapObject"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RasterMapLayerId,Data")]
    public partial class DbRasterMapObject : XPLiteObject
    {
        public DbRasterMapObject(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbRasterMapObject
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbRasterMapLayer fRasterMapLayerId;
        [Association("DbRasterMapObjectReferencesDbRasterMapLayer")]
        public DbRasterMapLayer RasterMapLayerId
        {
            get { return fRasterMapLayerId; }
            set { SetPropertyValue<DbRasterMapLayer>(nameof(RasterMapLayerId), ref fRasterMapLayerId, value); }
        }

        /// <summary>
        /// RasterMapObjectType is stored as a raw int; no enum cast happens in this class, so any
        /// integer value is accepted.
        /// </summary>
        int fRasterMapObjectType;
        public int RasterMapObjectType
        {
            get { return fRasterMapObjectType; }
            set { SetPropertyValue<int>(nameof(RasterMapObjectType), ref fRasterMapObjectType, value); }
        }

        /// <summary>
        /// Colours are kept as plain int values with no conversion here; this class does not decide
        /// how their bits are read.
        /// </summary>
        int fBorderColor;
        public int BorderColor
        {
            get { return fBorderColor; }
            set { SetPropertyValue<int>(nameof(BorderColor), ref fBorderColor, value); }
        }

        /// <summary>
        /// BorderColorBlink and FillColorBlink are stored next to the normal colours and the Blink
        /// flag; this class does not switch between them, it only holds the values.
        /// </summary>
        int fBorderColorBlink;
        public int BorderColorBlink
        {
            get { return fBorderColorBlink; }
            set { SetPropertyValue<int>(nameof(BorderColorBlink), ref fBorderColorBlink, value); }
        }


        int fFillColor;
        public int FillColor
        {
            get { return fFillColor; }
            set { SetPropertyValue<int>(nameof(FillColor), ref fFillColor, value); }
        }

        int fFillColorBlink;
        public int FillColorBlink
        {
            get { return fFillColorBlink; }
            set { SetPropertyValue<int>(nameof(FillColorBlink), ref fFillColorBlink, value); }
        }

        float fBorderWidth;
        public float BorderWidth
        {
            get { return fBorderWidth; }
            set { SetPropertyValue<float>(nameof(BorderWidth), ref fBorderWidth, value); }
        }

        /// <summary>
        /// ScaleBorder is only a stored flag; nothing here applies it to BorderWidth.
        /// </summary>
        bool fScaleBorder;
        public bool ScaleBorder
        {
            get { return fScaleBorder; }
            set { SetPropertyValue<bool>(nameof(ScaleBorder), ref fScaleBorder, value); }
        }

        bool fBlink;
        public bool Blink
        {
            get { return fBlink; }
            set { SetPropertyValue<bool>(nameof(Blink), ref fBlink, value); }
        }

        bool fVisible;
        public bool Visible
        {
            get { return fVisible; }
            set { SetPropertyValue<bool>(nameof(Visible), ref fVisible, value); }
        }

        string fData;
        /// <summary>
        /// Size(SizeAttribute.Unlimited) asks XPO for a column without a length limit, so Data is
        /// not cut to a fixed length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Data
        {
            get { return fData; }
            set { SetPropertyValue<string>(nameof(Data), ref fData, value); }
        }
    }

}
