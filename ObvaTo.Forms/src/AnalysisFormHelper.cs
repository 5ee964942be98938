/*
 * Routes a system message about a measure scheme or a piece of equipment to the matching analysis
 * form, and decides beforehand whether that form may be opened. Both the check and the opener act
 * only on two pairings of object type and message type, and ignore or reject any other pairing.
 * For a scheme, the message code is decoded into a scheme event. Its event group then selects
 * either the general analysis form, which gets the event raised to its parent, or the temperature
 * graph form. When the analysis right is denied, AllowOpenAnalysisForm returns false, while the
 * scheme opener throws.
 */
using System;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public static class AnalysisFormHelper
    {
        /// <summary>
        /// Returns silently when the scheme or equipment is not found by key, or when the code does
        /// not decode into a scheme event, so callers get no signal of failure.
        /// </summary>
        public static void OpenAnalysisForm(Session session, ISystemMessageObject messageObject, ISystemMessageCode code, DateTime? timeStart = null, DateTime? timeEnd = null, SystemMessageSourceTypeEnum source = SystemMessageSourceTypeEnum.None)
        {
            if (messageObject.ObjectType == SystemMessageObjectTypeEnum.MeasureScheme && code.Type == SystemMessageTypeEnum.AnalysisMeasureScheme)
            {
                DbMeasureScheme measureScheme = session.GetObjectByKey<DbMeasureScheme>(messageObject.ObjectId);
                if (measureScheme == null)
                {
                    return;
                }

                SchemeEventMeaning schemeEvent = SchemeEventMeaning.FromCode(code);
                if (schemeEvent == null)
                {
                    return;
                }

                // The message source is converted into a poll data type here, and only the general
                // analysis form receives it. The rights check happens inside this overload.
                OpenAnalysisForm(measureScheme, schemeEvent, timeStart, timeEnd, SystemMessageHelper.GetPollDataType(source, false));

                return;
            }

            if (messageObject.ObjectType == SystemMessageObjectTypeEnum.Equip && code.Type == SystemMessageTypeEnum.AnalysisEquip)
            {
                DbEquip equip = session.GetObjectByKey<DbEquip>(messageObject.ObjectId);
                if (equip != null)
                {
                    // The equipment form receives the equipment object and the time range, with no
                    // event and no poll data type.
                    VspFormManager.OpenForm<VspFormAnalysisEquipCustomizing>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equip, timeStart, timeEnd);
                }
            }
        }

        /// <summary>
        /// Replaces the event with its parent while keeping the same scope, and climbs only one
        /// level. The event and its CommonEvent must not be null.
        /// </summary>
        public static SchemeEventMeaning NormalizeSchemeEvent(SchemeEventMeaning schemeEvent)
        {
            if (schemeEvent.CommonEvent.Parent != null)
            {
                schemeEvent = new SchemeEventMeaning(schemeEvent.CommonEvent.Parent, schemeEvent.Scope);
            }

            return schemeEvent;
        }

        /// <summary>
        /// Applies the same type pairings as OpenAnalysisForm, but returns false where the opener
        /// would throw or return silently.
        /// </summary>
        public static bool AllowOpenAnalysisForm(Session session, ISystemMessageObject messageObject, ISystemMessageCode code)
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.AnalysisManage))
            {
                return false;
            }

            if (messageObject.ObjectType == SystemMessageObjectTypeEnum.MeasureScheme && code.Type == SystemMessageTypeEnum.AnalysisMeasureScheme)
            {
                DbMeasureScheme measureScheme = session.GetObjectByKey<DbMeasureScheme>(messageObject.ObjectId);
                if (measureScheme == null)
                {
                    return false;
                }

                if (!SchemeHelper.AllowAnalysis(measureScheme))
                {
                    return false;
                }

                // Scheme info is loaded from the file store using the scheme's SchemeId, and a
                // failed load rules out analysis.
                SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                if (schemeInfo == null)
                {
                    return false;
                }

                SchemeEventMeaning schemeEvent = SchemeEventMeaning.FromCode(code);
                if (schemeEvent == null)
                {
                    return false;
                }

                AnalysisSettings settings = AnalysisSettings.FromDb(schemeInfo, null);
                // The lookup uses the normalized event, so a child event counts as configured
                // whenever its parent has a setting.
                if (settings.GetSetting(NormalizeSchemeEvent(schemeEvent)) == null)
                {
                    return false;
                }

                return true;
            }

            // Equipment needs no further check once the right is granted.
            if (messageObject.ObjectType == SystemMessageObjectTypeEnum.Equip && code.Type == SystemMessageTypeEnum.AnalysisEquip)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws when the user lacks the analysis right. An event whose group is neither one of
        /// the general analysis groups nor TemperatureGraph opens nothing.
        /// </summary>
        public static void OpenAnalysisForm(DbMeasureScheme measureScheme, SchemeEventMeaning schemeEvent, DateTime? timeStart = null, DateTime? timeEnd = null, PollDataTypeEnum pollData = PollDataTypeEnum.None)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AnalysisManage);

            // The group test uses the raw event, but the form is given the event normalized to its
            // parent.
            if (IsSchemeEventForVspFormAnalysis(schemeEvent))
            {
                VspFormManager.OpenForm<VspFormAnalysis>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, measureScheme, NormalizeSchemeEvent(schemeEvent), timeStart, timeEnd, pollData);
                return;
            }

            // TemperatureGraph is a different value from TempGraph, which goes to the general
            // form. The temperature graph form receives only the scheme and the time range.
            if (schemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.TemperatureGraph)
            {
                VspFormManager.OpenForm<VspFormAnalysisTemperatureGraph>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, measureScheme, timeStart, timeEnd);
                return;
            }
        }

        /// <summary>
        /// True for the fourteen event groups listed below, which are all shown in VspFormAnalysis.
        /// </summary>
        public static bool IsSchemeEventForVspFormAnalysis(SchemeEventMeaning schemeEvent)
        {
            switch (schemeEvent.CommonEvent.EventGroupType)
            {
                case CommonEventGroupTypeEnum.AirBalance:
                case CommonEventGroupTypeEnum.Balance:
                case CommonEventGroupTypeEnum.Cooling:
                case CommonEventGroupTypeEnum.FlowGraph:
                case CommonEventGroupTypeEnum.LimitAirBalance:
                case CommonEventGroupTypeEnum.LimitBalance:
                case CommonEventGroupTypeEnum.LimitCooling:
                case CommonEventGroupTypeEnum.LimitFlowGraph:
                case CommonEventGroupTypeEnum.LimitPressGraph:
                case CommonEventGroupTypeEnum.LimitTempGraph:
                case CommonEventGroupTypeEnum.Overheat:
                case CommonEventGroupTypeEnum.PolyWater:
                case CommonEventGroupTypeEnum.PressGraph:
                case CommonEventGroupTypeEnum.TempGraph:
                    return true;

                default:
                    return false;
            }
        }
    }
}
