/*
 * Read-only views over a single row of values held in an object array, one struct per table. Each
 * struct's static Fields array names the columns in the order its properties read them, so the
 * array must be filled in exactly that order: Id reads element 0, the next property element 1, and
 * so on. Properties unbox on every read. An int property throws if its element is null or not a
 * boxed int, while an int? property returns null for a null element. Each constructor keeps the
 * given array by reference and never checks its length.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// A default value of this struct has no array, so reading any property throws; only the
    /// constructor makes it usable.
    /// </summary>
    public readonly struct DbSlimAddress
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        /// <summary>
        /// Element 1 may be null, which gives a null AddressId; a boxed value of another numeric
        /// type fails the cast.
        /// </summary>
        public int? AddressId => (int?)_vals[1];

        public DbSlimAddress(object[] vals)
        {
            _vals = vals;
        }

        /// <summary>
        /// Column order for this row is Id at element 0 and AddressId at element 1.
        /// </summary>
        public static readonly string[] Fields = { "Id", "AddressId" };
    }

    /// <summary>
    /// Single-column view that reads only Id.
    /// </summary>
    public readonly struct DbSlimBalanceGroup
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimBalanceGroup(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    public readonly struct DbSlimBalanceGroupItem
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        /// <summary>
        /// Elements 1, 2 and 7 are required and must hold non-null values of the exact types read.
        /// </summary>
        public int ParentBalanceGroupId => (int)_vals[1];
        /// <summary>
        /// Element 2 must be a boxed bool, and null throws on read.
        /// </summary>
        public bool IsSource => (bool)_vals[2];
        /// <summary>
        /// Elements 3 to 6 are optional links and read as null when empty.
        /// </summary>
        public int? MeasureSchemeId => (int?)_vals[3];
        public int? MeasureSchemeListId => (int?)_vals[4];
        public int? BalanceGroupId => (int?)_vals[5];
        public int? NodeId => (int?)_vals[6];
        public int SubGroup => (int)_vals[7];

        public DbSlimBalanceGroupItem(object[] vals)
        {
            _vals = vals;
        }

        /// <summary>
        /// Eight columns; each name's position must match the index its property reads.
        /// </summary>
        public static readonly string[] Fields = {
            "Id",
            "ParentBalanceGroupId",
            "IsSource",
            "MeasureSchemeId",
            "MeasureSchemeListId",
            "BalanceGroupId",
            "NodeId",
            "SubGroup"
        };
    }

    /// <summary>
    /// Id plus an optional GroupConnectionId at element 1.
    /// </summary>
    public readonly struct DbSlimEquip
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int? GroupConnectionId => (int?)_vals[1];

        public DbSlimEquip(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "GroupConnectionId" };
    }

    public readonly struct DbSlimEquipList
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimEquipList(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    /// <summary>
    /// Three required int columns, Id, EquipListId and EquipId, at elements 0 to 2.
    /// </summary>
    public readonly struct DbSlimEquipListItem
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int EquipListId => (int)_vals[1];
        public int EquipId => (int)_vals[2];

        public DbSlimEquipListItem(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "EquipListId", "EquipId" };
    }

    public readonly struct DbSlimEquipType
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimEquipType(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    /// <summary>
    /// Id plus a required SystemNodeId at element 1; DbSlimLoRaServer, DbSlimModemPool and
    /// DbSlimSipAccount use the same two-column layout.
    /// </summary>
    public readonly struct DbSlimGroupConnection
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public int SystemNodeId => (int)_vals[1];

        public DbSlimGroupConnection(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "SystemNodeId" };
    }

    public readonly struct DbSlimLoRaServer
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public int SystemNodeId => (int)_vals[1];

        public DbSlimLoRaServer(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "SystemNodeId" };
    }

    /// <summary>
    /// NodeId at element 1 is required, while NodeEquipId at element 2 may be null.
    /// </summary>
    public readonly struct DbSlimMeasureScheme
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int NodeId => (int)_vals[1];
        public int? NodeEquipId => (int?)_vals[2];

        public DbSlimMeasureScheme(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "NodeId", "NodeEquipId" };
    }

    public readonly struct DbSlimMeasureSchemeGroup
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimMeasureSchemeGroup(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    /// <summary>
    /// Both link columns, at elements 1 and 2, are required ints.
    /// </summary>
    public readonly struct DbSlimMeasureSchemeGroupItem
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int MeasureSchemeGroupId => (int)_vals[1];
        public int MeasureSchemeId => (int)_vals[2];

        public DbSlimMeasureSchemeGroupItem(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "MeasureSchemeGroupId", "MeasureSchemeId" };
    }

    public readonly struct DbSlimMeasureSchemeList
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimMeasureSchemeList(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    /// <summary>
    /// Same three-column layout as DbSlimMeasureSchemeGroupItem, with the list id at element 1.
    /// </summary>
    public readonly struct DbSlimMeasureSchemeListItem
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int MeasureSchemeListId => (int)_vals[1];
        public int MeasureSchemeId => (int)_vals[2];

        public DbSlimMeasureSchemeListItem(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "MeasureSchemeListId", "MeasureSchemeId" };
    }

    /// <summary>
    /// MeasureSchemeId at element 1 is required, while NodeEquipId at element 2 may be null.
    /// </summary>
    public readonly struct DbSlimMeasureSchemeParam
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int MeasureSchemeId => (int)_vals[1];
        public int? NodeEquipId => (int?)_vals[2];

        public DbSlimMeasureSchemeParam(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "MeasureSchemeId", "NodeEquipId" };
    }

    /// <summary>
    /// Id plus an optional ModemPoolId at element 1.
    /// </summary>
    public readonly struct DbSlimModem
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int? ModemPoolId => (int?)_vals[1];

        public DbSlimModem(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "ModemPoolId" };
    }

    public readonly struct DbSlimModemPool
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int SystemNodeId => (int)_vals[1];

        public DbSlimModemPool(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "SystemNodeId" };
    }

    /// <summary>
    /// Same layout as DbSlimAddress: Id and an optional AddressId.
    /// </summary>
    public readonly struct DbSlimNode
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int? AddressId => (int?)_vals[1];

        public DbSlimNode(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "AddressId" };
    }

    /// <summary>
    /// Three required int columns, Id, NodeId and EquipId.
    /// </summary>
    public readonly struct DbSlimNodeEquip
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int NodeId => (int)_vals[1];
        public int EquipId => (int)_vals[2];

        public DbSlimNodeEquip(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "NodeId", "EquipId" };
    }

    /// <summary>
    /// Single Id column, like DbSlimSet, DbSlimSymbolScheme and DbSlimSystemNode.
    /// </summary>
    public readonly struct DbSlimReport
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimReport(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    public readonly struct DbSlimSet
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimSet(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    public readonly struct DbSlimSipAccount
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];
        public int SystemNodeId => (int)_vals[1];

        public DbSlimSipAccount(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id", "SystemNodeId" };
    }

    public readonly struct DbSlimSymbolScheme
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimSymbolScheme(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }

    public readonly struct DbSlimSystemNode
    {
        private readonly object[] _vals;

        public int Id => (int)_vals[0];

        public DbSlimSystemNode(object[] vals)
        {
            _vals = vals;
        }

        public static readonly string[] Fields = { "Id" };
    }
}
