/*
 * Opens the equipment sets window for one equipment item. On load it checks the EquipData right,
 * opens its own unit of work, re-reads the item in that session, passes every parameter object to
 * the embedded control, then subscribes to data events and rights changes. Deleting the item or
 * losing the right closes the form; other changes to it refresh the title.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using System;
using System.Linq;

namespace ObvaTo.Forms
{
    public partial class VspFormEquipSets : VspForm, ISubscriberToObject
    {
        public VspFormEquipSets() => InitializeComponent();

        private DbEquip dbEquip;

        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipData);

            Session = VspClient.Default.CreateUnitOfWork(true);

            // Only the first DbEquip in the parameters is used, re-read by key so the form works
            // on its own session's copy.
            dbEquip = Params.Objects.OfType<DbEquip>().Select(it => Session.GetObjectByKey<DbEquip>(it.Id)).FirstOrDefault();
            // Parameters without any DbEquip abort loading with this exception.
            if (dbEquip is null) throw new NullReferenceException(nameof(dbEquip));

            UpdateFormText();

            vspControlEquipSets1.LoadData(Params.Objects);

            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Infrastructure, VspDataHelper.XpoClasses.DbEquip);

            // Rights are checked once now, then again on every change.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.EquipData))
                Close();
        }

        private void UpdateFormText() => Text = $"Наборы прибора - {dbEquip.FullName}";

        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            if (InvokeRequired)
            {
                // Events may arrive off the UI thread, so the call is re-posted to it
                // asynchronously.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
            }
            else
            {
                if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip && args.Id == dbEquip.Id)
                {
                    if (args.EventType == DataEventTypeEnum.Deleted)
                    {
                        Close();
                        return;
                    }

                    // Сначала перечитывается объект
                    dbEquip = Session.GetObjectByKey<DbEquip>(args.Id, true);

                    // Только после этого можно обновлять заголовок формы
                    UpdateFormText();
                }
            }
        }

        bool ISubscriber.IsDisposed => IsDisposed;
    }
}
