/*
 * Describes how measure scheme values are presented. A field ties a presentation member to its
 * scheme parameter, measure units, source member and current value. Delta and total fields are
 * combined into pairs that expose their values through IPresentFieldValuePair.
 * MsPresentFieldValuePair carries bare delta and total values without field metadata. An event
 * group links an equipment event group to a source member and a set of filter numbers.
 */
using System;
using System.Text;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MsPresentEventGroup
    {
        public EquipEventGroup EquipEventGroup { get; private set; }

        public XPMemberInfo SourceMember { get; private set; }

        public BitNumberArray FilterNumbers { get; private set; }

        public MsPresentEventGroup(EquipEventGroup equipEventGroup, XPMemberInfo sourceMember, BitNumberArray allowedNumbers)
        {
            EquipEventGroup = equipEventGroup;
            SourceMember = sourceMember;
            // The allowed numbers passed in become the filter, so FilterNumbers holds the numbers
            // that are let through.
            FilterNumbers = allowedNumbers;
        }
    }

    public class MsPresentField
    {
        public XPMemberInfo PresentMember { get; private set; }

        public SchemeParamInfo SchemeParam { get; private set; }

        public bool IsTotal { get; private set; }

        public bool IsEvents { get; private set; }

        public MeasureUnitInfo MeasureUnit { get; set; }

        public MeasureUnitInfo MeasureUnitForView { get; set; }

        public XPMemberInfo SourceMember { get; set; }

        public object Value { get; set; }

        public MsPresentField(XPMemberInfo presentMember, SchemeParamInfo schemeParam, bool isTotal)
        {
            PresentMember = presentMember;
            SchemeParam = schemeParam;
            IsTotal = isTotal;
        }

        /// <summary>
        /// Only this overload sets IsEvents; the three-argument constructor leaves it false.
        /// </summary>
        public MsPresentField(XPMemberInfo presentMember, SchemeParamInfo schemeParam, bool isTotal, bool isEvents)
        {
            PresentMember = presentMember;
            SchemeParam = schemeParam;
            IsTotal = isTotal;
            IsEvents = isEvents;
        }

        public override string ToString()
        {
            // Returns an empty string rather than null when there is no presentation member.
            return PresentMember?.ToString() ?? string.Empty;
        }

        public double? GetValueForView(DbArchiveMeasureScheme rowScheme)
        {
            // The value read is kept only if it is a double; any other type becomes null and is
            // returned as null.
            var result = VspDataHelper.GetValue(rowScheme, PresentMember) as double?;
            // Conversion runs only when there is a value and both units are set; for example, with
            // MeasureUnitForView null the stored value is returned unconverted.
            if (result.HasValue && MeasureUnit != null && MeasureUnitForView != null)
            {
                result = MeasureUnitHelper.Convert(result, MeasureUnit, MeasureUnitForView);
            }
            return result;
        }
    }

    public class MsPresentFieldPair : IPresentFieldValuePair
    {
        public MsPresentField Delta { get; private set; }

        public MsPresentField Total { get; private set; }

        public object DeltaValue => Delta?.Value;

        public object TotalValue => Total?.Value;

        public MsPresentFieldPair(MsPresentField delta, MsPresentField total)
        {
            Delta = delta;
            Total = total;
        }

        public MsPresentField[] GetFields()
        {
            // Yields zero, one or two fields, with Delta first when both exist, so the array never
            // holds a null entry.
            if (Delta == null && Total == null)
            {
                return new MsPresentField[0];
            }
            else if (Delta != null && Total != null)
            {
                return new[] { Delta, Total };
            }
            else
            {
                return new[] { Delta != null ? Delta : Total };
            }
        }

        /// <summary>
        /// True when either field exists and has a Value set; a missing field counts as no value.
        /// </summary>
        public bool HasAnyValue => Delta?.Value != null || Total?.Value != null;
    }

    public class MsPresentFieldValuePair : IPresentFieldValuePair
    {
        public object DeltaValue { get; set; }

        public object TotalValue { get; set; }

        public MsPresentFieldValuePair()
        {
        }

        public MsPresentFieldValuePair(object delta, object total)
        {
            DeltaValue = delta;
            TotalValue = total;
        }

        public bool HasAnyValue => DeltaValue != null || TotalValue != null;
    }
}
