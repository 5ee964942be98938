/*
 * Decides whether a stored measure scheme passes a set of optional criteria: system type, open
 * state, allowed channels, equipment type and archive type. The properties are filled through the
 * constructor or setters and then read by AllowMeasureScheme for each candidate scheme. Each
 * criterion can only reject a scheme, so a filter with nothing set accepts every scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class FilterMeasureSchemes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterMeasureSchemes()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterMeasureSchemes(SchemeSystemTypeEnum? schemeSystemTypeEnum, bool? isOpenScheme, List<SchemeChannelKey> channels, EquipTypeCodeEnum? equipType, ArchiveTypeEnum? archiveType)
        {
            SchemeSystemType = schemeSystemTypeEnum;
            IsOpenScheme = isOpenScheme;
            Channels = channels;
            EquipType = equipType;
            ArchiveType = archiveType;
        }

        public SchemeSystemTypeEnum? SchemeSystemType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool? IsOpenScheme
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public List<SchemeChannelKey> Channels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public EquipTypeCodeEnum? EquipType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public ArchiveTypeEnum? ArchiveType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AllowMeasureScheme(DbMeasureScheme dbMeasureScheme)
        {
            // System type, open state and channels are checked together, and only when Channels is
            // non-null; with Channels null the system type filter is ignored.
            if (!SchemeSystemType.IsNullOrDefaultValue() && Channels != null)
            {
                var dbScheme = dbMeasureScheme.SchemeId;
                // HasFlag requires every bit of the filter's system type to also be set in the
                // scheme's system type, so a scheme may carry extra flags and still pass.
                if (!((SchemeSystemTypeEnum)dbScheme.SystemType).HasFlag(SchemeSystemType.Value))
                {
                    return false;
                }
                // Open state matters only when the filter's system type includes the System flag.
                if (IsOpenScheme.HasValue && SchemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.System) &&
                    IsOpenScheme != dbScheme.IsOpen)
                {
                    return false;
                }

                // Only channels whose type belongs to the filter's system type are checked, and
                // each one must be listed in Channels. An empty Channels list therefore rejects
                // any scheme that has such a channel, while a scheme with none of them passes.
                var channelsHash = Channels.ToHashSet();
                var schemeChannelTypeSet = SchemeHelper.GetSchemeChannelTypes(SchemeSystemType.Value).ToHashSet();
                // Reads every channel row for this scheme from the session and turns each row into
                // a key, dropping duplicate keys.
                foreach (var it in dbScheme.Session.Query<DbSchemeChannel>().Where(it => it.SchemeId == dbScheme).ToList().Select(it => SchemeChannelKey.FormOther(it)).ToHashSet())
                {
                    if (schemeChannelTypeSet.Contains(it.ChannelType) && !channelsHash.Contains(it))
                    {
                        return false;
                    }
                }
            }
            // Schemes without node equipment fail this filter, as otherwise the type code cannot
            // be read.
            if (!EquipType.IsNullOrDefaultValue())
            {
                if (dbMeasureScheme.NodeEquipId == null)
                {
                    return false;
                }
                if (dbMeasureScheme.NodeEquipId.EquipId.EquipTypeId.Code != (int)EquipType.Value)
                {
                    return false;
                }
            }
            if (!ArchiveType.IsNullOrDefaultValue())
            {
                if (dbMeasureScheme.NodeEquipId == null)
                {
                    return false;
                }
                // The archive check needs equipment type details found by the stored type code; an
                // unknown code rejects the scheme.
                var equip = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbMeasureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                if (equip == null)
                {
                    return false;
                }
                if (!equip.AllowPollDataArchive(ArchiveType.Value))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
