/*
 * Serializes one measurement-scheme parameter link to and from XML attributes. On write, each
 * linked object is reduced to a key: its own Id, the scheme Id, the common parameter type as an
 * integer, optional archive and current parameter names, an optional node-equipment Id, and an
 * optional three-part channel key. On read, those keys are resolved back through the Data lookup
 * tables and the restored scheme. So MeasureScheme is set first, and the scheme parameter and both
 * measure parameters are then looked up through it. Id, scheme and parameter type are required;
 * the rest are optional.
 */
using System; 
using System.Xml.Linq;
 
using ObvaTo.Data; 
 
[VspContentIdent("MeasureSchemeParam")]
class MeasureSchemeParamEntry : ArchiveQuery
{ 
    #region Properties 
    
    int id;
    public int Id 
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return id; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { id = value; }
    } 

    MeasureScheme measureScheme;
    public MeasureScheme MeasureScheme 
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return measureScheme; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { measureScheme = value; }
    } 

    /// <summary>
    /// The scheme parameter is exposed through a Get/Set method pair rather than a property;
    /// OnToXml reads it several times and OnFromXml sets it once.
    /// </summary>
    ObvaTo.Data.SchemeParamInfo schemeParam;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ObvaTo.Data.SchemeParamInfo GetSchemeParam()
    {
        return schemeParam;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetSchemeParam(ObvaTo.Data.SchemeParamInfo value)
    {
        schemeParam = value;
    }

    ObvaTo.Data.MeasureParam paramArchive;
    public ObvaTo.Data.MeasureParam ParamArchive 
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return paramArchive; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { paramArchive = value; }
    }

    ObvaTo.Data.MeasureParam paramCurrent;
    public ObvaTo.Data.MeasureParam ParamCurrent
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return paramCurrent; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { paramCurrent = value; }
    } 

    EquipItem nodeEquip;
    public EquipItem NodeEquip
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return nodeEquip; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { nodeEquip = value; }
    }

    #endregion

    #region Constructors 

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MeasureSchemeParamEntry() {
	} 
 
    #endregion 

    #region Methods

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnToXml(XElement element)
    {
        element.Add(new XAttribute(StringTable.LkLDsFplfc(40), Id.ToString()));
        // MeasureScheme and GetSchemeParam() must both be set before writing, since they are
        // dereferenced without a null check and would throw NullReferenceException.
        element.Add(new XAttribute(StringTable.LkLDsFplfc(2902), MeasureScheme.Id.ToString()));

        // The enum is stored as its integer value, and OnFromXml casts that integer straight back
        // at the parameter-type read.
        element.Add(new XAttribute(StringTable.LkLDsFplfc(2936),
            (int)GetSchemeParam().CommonParam.Type));
        
        if (ParamArchive != null)
            element.Add(new XAttribute(StringTable.LkLDsFplfc(2962), ParamArchive.Name));

        if (ParamCurrent != null)
            element.Add(new XAttribute(StringTable.LkLDsFplfc(2990), ParamCurrent.Name));

        if (NodeEquip != null)
            element.Add(new XAttribute(StringTable.LkLDsFplfc(2718), NodeEquip.Id.ToString()));

        // The channel type, number and exclude flag are written together or not at all; OnFromXml
        // checks only the channel-type attribute and then expects the other two to exist.
        if (GetSchemeParam().ChannelKey != null)
        {
            element.Add(new XAttribute(StringTable.LkLDsFplfc(3018),
                (int)GetSchemeParam().ChannelKey.ChannelType));
            element.Add(new XAttribute(StringTable.LkLDsFplfc(3046),
                GetSchemeParam().ChannelKey.Number));
            element.Add(new XAttribute(StringTable.LkLDsFplfc(3078),
                GetSchemeParam().ChannelKey.IsExclude));
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnFromXml(XElement element)
    {
        // These two attributes are required: if either is missing, Attribute returns null and
        // reading .Value throws NullReferenceException.
        Id = int.Parse(element.Attribute(StringTable.LkLDsFplfc(40)).Value);
        MeasureScheme = Data.MeasureSchemes[
            int.Parse(element.Attribute(StringTable.LkLDsFplfc(2902)).Value)];

        XAttribute a;

        // Stays null when the element has no channel attributes, and that null is passed to
        // FindParam as the channel key.
        ObvaTo.Data.SchemeChannelKey chKey = null;
        if ((a = element.Attribute(StringTable.LkLDsFplfc(3018))) != null)
        {
            // For attributes holding channel type 1, number 3 and exclude "false", this builds
            // SchemeChannelKey((SchemeChannelTypeEnum)1, 3, false). bool.Parse accepts the
            // "true"/"false" text that XAttribute writes for a bool.
            chKey = new ObvaTo.Data.SchemeChannelKey(
                (ObvaTo.Data.SchemeChannelTypeEnum)int.Parse(a.Value),
                int.Parse(element.Attribute(StringTable.LkLDsFplfc(3046)).Value),
                bool.Parse(element.Attribute(StringTable.LkLDsFplfc(3078)).Value));
        }

        ObvaTo.Data.CommonParamEnum paramType = (ObvaTo.Data.CommonParamEnum)int.Parse(
            element.Attribute(StringTable.LkLDsFplfc(2936)).Value);
        // The scheme parameter is not stored directly but found again by type and channel key in
        // the restored scheme's info, so MeasureScheme must already be assigned.
        SetSchemeParam(MeasureScheme.Scheme.SchemeInfo.FindParam(paramType, chKey));

        // Archive and current parameters were saved by name, and both are resolved by name through
        // the MeasureParams collection reached from the scheme's equipment type.
        if ((a = element.Attribute(StringTable.LkLDsFplfc(2962))) != null)
            ParamArchive = MeasureScheme.Equip.EquipType.T8CgvEjhY5().MeasureParams[a.Value];

        if ((a = element.Attribute(StringTable.LkLDsFplfc(2990))) != null)
            ParamCurrent = MeasureScheme.Equip.EquipType.T8CgvEjhY5().MeasureParams[a.Value];

        // The node-equipment Id is parsed from a fresh lookup of the same attribute that a already
        // holds.
        if ((a = element.Attribute(StringTable.LkLDsFplfc(2718))) != null)
            NodeEquip = Data.NodeEquips[int.Parse(
                element.Attribute(StringTable.LkLDsFplfc(2718)).Value)];
    }
    #endregion
}
