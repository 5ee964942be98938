using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>The equipment card (VspFormEquip) as the devices list opens it to add a device to a server.</summary>
    [Collection("Client")]
    public class EquipCardTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// A device of a catalogue type is added on the COM port a new device starts with. No transport service
        /// answers here, so the card's warning that the server's device list is not known is answered as a user would.
        /// </summary>
        [Fact]
        public void NewDeviceOfCatalogueTypeIsAdded()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                        box.DialogResult = DialogResult.OK;
                };
                timer.Start();
                try
                {
                    DbSystemNode systemNode;
                    using (var uow = VspClient.Default.CreateUnitOfWork(true))
                        systemNode = uow.Query<DbSystemNode>().First();
                    VspFormManager.OpenForm<VspFormEquip>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, out CreateFormResult<VspFormEquip> card, systemNode);
                    Application.DoEvents();
                    Assert.Null(error);
                    var form = card.Form;
                    var types = Field<VspPopupContainerEdit>(form, "comboEquipTypes");
                    types.EditValue = types.Properties.ToEditValue(form.Session.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.APS79));
                    Field<TextEdit>(form, "textEquipName").Text = "card";
                    Field<TextEdit>(form, "textEquipId").Text = "1";
                    Field<SimpleButton>(form, "butOk").PerformClick();
                    Application.DoEvents();
                    Assert.Null(error);
                }
                finally
                {
                    VspFormManager.CatchError -= handler;
                }
            }

            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var equip = uow.Query<DbEquip>().Single(e => e.Name == "card");
                Assert.Equal((int)EquipTypeCodeEnum.APS79, equip.EquipTypeId.Code);
                Assert.Equal((int)ConnectionTypeEnum.ComPort_RS232, equip.GroupConnectionId.Type);
            }
        }

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}
