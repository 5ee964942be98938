using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Map;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Client
{
    /// <summary>
    /// Main window of the client, built like the data reader's: a ribbon whose buttons open the screens that nothing
    /// else opens, as windows inside it, and the object trees docked on its left (devices: servers, connection groups,
    /// devices, device lists; measure points: nodes, points, balance groups), from which the screens of a selected
    /// object open. While it is open it keeps the client's
    /// data events in step with the server, so the tree and the screens follow changes.
    /// "Сменить пользователя" closes it with NeedNewSystemEnter set, so Program returns to the sign-in form.
    /// </summary>
    public partial class FormMain : VspForm
    {
        DataEventInfo dataEvent;
        DsPollDataRequestTask pollDataSettings;

        public FormMain()
        {
            InitializeComponent();
            Text = VspFormManager.AppCaptionName;
        }

        protected override void OnLoadData()
        {
            // The signed-in user's objects and statuses, which the tree and the screens ask for; Program disposes it after this window.
            StatusInfo.Default.Init(CancellationToken.None, false);
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Read before the worker starts: it compares the server's events against this one.
            using (var dataEventLock = VspClient.Default.DataEvent.Read())
                dataEvent = dataEventLock.Object;
            syncDataEventsWorker.Run();
            timerDataEvent.Enabled = true;

            treeEquips.LoadData();
            treeMeasureSchemes.LoadData();
            IsDataLoaded = true;
        }

        private void FormMain_Shown(object sender, EventArgs e)
        {
            StatusInfo.Default.Start();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // No reconnect dialog while the window closes.
            timerDataEvent.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                syncDataEventsWorker.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Fetches the server's data events whenever their age or time changes; every 1.5 s while the window lives.</summary>
        private void syncDataEventsWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            while (!IsDisposed && !e.Cancel)
            {
                DataEventInfo dataEventNew;
                using (var dataEventLock = VspClient.Default.DataEvent.Read(e.CancellationToken))
                    dataEventNew = dataEventLock.Object;

                if (dataEvent.Age != dataEventNew.Age || !dataEvent.LastTime.Equals(dataEventNew.LastTime))
                {
                    dataEvent = dataEventNew;
                    VspClient.Default.SyncDataEvents(dataEventNew);
                }

                if (!e.Cancel)
                    e.Thread.Sleep(1500);
            }
        }

        /// <summary>Offers to reconnect when the connection to the application service is lost, and pings it when idle.</summary>
        private void timerDataEvent_Tick(object sender, EventArgs e)
        {
            if (!VspClient.Default.IsOpened)
                VspFormCommonHelper.TryShowReconnectForm(this);

            if (VspCommonHelper.GetTickCountDiff(VspClient.Default.LastActiveTime) >= 7000)
                VspClient.Default.Ping(CancellationToken.None);
        }

        private void Open<T>() where T : Form, new()
        {
            VspFormManager.OpenForm<T>(this, VspFormShowTypeEnum.Mdi);
        }

        /// <summary>The message screens show the messages of all devices, as in the data reader.</summary>
        private void OpenMessages<T>() where T : Form, new()
        {
            VspFormManager.OpenForm<T>(this, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, SystemMessageShowObject.AllEquips);
        }

        /// <summary>Searching for a device needs a server description in the database.</summary>
        private bool HasSystemNode()
        {
            if (Session.Query<DbSystemNode>().FirstOrDefault() != null)
                return true;
            XtraMessageBox.Show(this, "Невозможно выполнить операцию, т.к. отсутствует описание серверов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>Shows the found or read device in the object tree.</summary>
        private void MakeVisibleEquip(int? equipId)
        {
            var equip = equipId.HasValue ? Session.GetObjectByKey<DbEquip>(equipId.Value) : null;
            if (equip != null)
                treeEquips.MakeVisibleObject(equip);
        }

        private void barFindEquip_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (HasSystemNode())
                MakeVisibleEquip(VspFormCommonHelper.FindEquip(this, tsHelper));
        }

        private void barFindEquipAndPoll_ItemClick(object sender, ItemClickEventArgs e)
        {
            MakeVisibleEquip(VspFormCommonHelper.FindAndPoll(Session, tsHelper, ref pollDataSettings));
        }

        private void barReadAsdv_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (HasSystemNode())
                MakeVisibleEquip(VspFormCommonHelper.ReadAsdv(this));
        }

        private void barChangeUser_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The flag must be set before Close.
            VspFormManager.NeedNewSystemEnter = true;
            Close();
        }

        private void barExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void barAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspFormManager.OpenForm<VspFormAbout>(this, VspFormShowTypeEnum.Dialog);
        }
    }
}
