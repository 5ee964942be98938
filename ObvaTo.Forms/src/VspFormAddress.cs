/*
 * Edits an existing DbAddress or creates a new one in a dialog that works in its own unit of work.
 * OnLoadData checks rights and clones the passed address, or builds a new one from
 * CreatAddressParams, into that session. It then picks either a single free-text name or the split
 * house fields, and arranges the field groups to match. butOk_Click validates the composed name,
 * checks that it is unique among addresses with the same parent, then commits and returns the Id
 * through Params.Result. Data events that remove the address or its parent disable saving.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.Address;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
  public partial class VspFormAddress : VspForm, ISubscriberToObject
  {
    private DbAddress Address { get; set; }

    /// <summary>
    /// Set once in OnLoadData: true when the address is a house whose name is empty or parses as
    /// AddressHouse. GetAddressName, the save checks and the Shown focus all branch on it.
    /// </summary>
    private bool formatHouse { get; set; }

    public VspFormAddress()
    {
      InitializeComponent ();

      // Limits typing in textName to the column size of DbAddress.Name. A composed house name has
      // no such limit, so butOk_Click checks the length again.
      textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbAddress.FindMember ( nameof ( DbAddress.Name ) ).MappingFieldSize;
    }

    protected override void OnLoadData ()
    {
      VspClient.Default.UserRights.ThrowExceptionIfDeny ( UserRightEnum.AdressRead );

      if ( Params.ReasonType == VspFormReasonTypeEnum.New )
        VspClient.Default.UserRights.ThrowExceptionIfDeny ( UserRightEnum.AdressCreate );

      // Nothing is written until CommitChanges in butOk_Click. Passed objects are cloned into this
      // session so the form edits its own copies.
      Session = VspClient.Default.CreateUnitOfWork ( true );

      CreatAddressParams creatAddressParams = null;

      foreach ( var obj in from obj in Params.Objects where obj != null select obj )
      {
        if ( obj is DbAddress )
          Address = VspDataHelper.CloneObject ( Session, (DbAddress)obj );

        else if ( obj is CreatAddressParams )
        {
          creatAddressParams = (CreatAddressParams)obj;

          if ( creatAddressParams.ParentAddress != null )
            creatAddressParams.ParentAddress = VspDataHelper.CloneObject ( Session, creatAddressParams.ParentAddress );
        }
      }

      if ( Params.ReasonType == VspFormReasonTypeEnum.New )
      {
        // New mode needs CreatAddressParams, which supplies the parent and type of the new
        // address.
        if ( creatAddressParams == null )
          throw new NullReferenceException ( nameof ( creatAddressParams ) );
        else
        {
          Address = new DbAddress ( Session );

          Address.AddressId = creatAddressParams.ParentAddress;
          Address.Type = (int)creatAddressParams.Type;
        }
      }

      AddressHouse houseData = null;

      // A house name that fails to parse falls back to plain-name editing. An empty house name
      // opens the empty split editor instead.
      if ( Address.Type == (int)AddressTypeEnum.House )
      {
        if ( Address.Name.IsNullOrWhiteSpace () )
          formatHouse = true;
        else
        {
          if ( ( houseData = AddressHouse.Parse ( Address.Name ) ) != null )
            formatHouse = true;
        }
      }

      if ( formatHouse )
      {
        if ( houseData != null )
        {
          textNumber.Text = houseData.Number;
          textBuilding.Text = houseData.Building;
          textConstruction.Text = houseData.Construction;
          textLetter.Text = houseData.Letter;
          textNote.Text = houseData.Note;
        }
      }
      else
        textName.Text = Address.Name;

      checkHidden.Checked = Address.Hidden;

      SetText ();

      VspClient.Default.SubscribeToDataEvents ( Session, this, SubscriberTarget.Address, VspDataHelper.XpoClasses.DbAddress );


			var levelMap = new ControlLevelMap ();

			levelMap.StepOfHeight = 0;

			// The flags select which of the name and house groups apply; the last argument gives
			// each group's vertical order.
			levelMap.Set ( groupName, !formatHouse, 0 );
			levelMap.Set ( groupHouse, formatHouse, 1 );
			levelMap.Set ( groupCommon, true, 2 );


			var clientSizeDef = levelMap.Relocate ();

			// Height is the bottom of the relocated groups plus the button panel, the step and a
			// 12 px margin. The width stays as designed.
			ClientSize = new
				Size ( ClientSize.Width,
					   clientSizeDef.Bottom + panelControl2.Height + levelMap.StepOfHeight + 12 );

			// Applies the current rights now, then subscribes so later changes rerun the same
			// checks.
			OnUserRightsChanged ();

      SubscribeToUserRightsChanged ();

      IsDataLoaded = true;
    }

    protected override void OnUserRightsChanged ()
    {
      // Losing read rights, or create rights while making a new address, closes the form. Write
      // rights only switch the form to read-only, and Cancel is re-enabled afterwards.
      if ( VspClient.Default.UserRights.Deny ( UserRightEnum.AdressRead ) )
        Close ();

      if ( Params.ReasonType == VspFormReasonTypeEnum.New && VspClient.Default.UserRights.Deny ( UserRightEnum.AdressCreate ) )
        Close ();

      VspClient.Default.UserRights.SetReadOnly ( UserRightEnum.AdressWrite, this );

      butCancel.Enabled = true;
    }

    private void butOk_Click ( object sender, EventArgs e )
    {
      // Rights are checked again here because they can change while the dialog is open.
      VspClient.Default.UserRights.ThrowExceptionIfDeny ( UserRightEnum.AdressWrite );

      if ( Params.ReasonType == VspFormReasonTypeEnum.New )
        VspClient.Default.UserRights.ThrowExceptionIfDeny ( UserRightEnum.AdressCreate );


      if ( formatHouse && textNumber.Text.IsNullOrWhiteSpace () )
      {
        DevExpress.XtraEditors.XtraMessageBox.Show ( this, "Номер дома не может быть пустым.",
          VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
        return;
      }

      string addressName = GetAddressName ();

      if ( addressName.IsNullOrWhiteSpace () )
      {
        DevExpress.XtraEditors.XtraMessageBox.Show ( this, "Наименование не может быть пустым.",
          VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
        return;
      }
      else if ( addressName.Length > VspDataHelper.XpoClasses.DbAddress.FindMember ( nameof ( DbAddress.Name ) ).MappingFieldSize )
      {
        DevExpress.XtraEditors.XtraMessageBox.Show ( this, "Наименование слишком длинное.",
          VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
        return;
      }
      else if ( Session.Query<DbAddress> ().Where ( it => it.AddressId == Address.AddressId ).ToArray ()
        .Any ( it => it.Name.EqualCompareICTrimEnd ( addressName ) && it != Address ) )
      {
        textName.Focus ();

        DevExpress.XtraEditors.XtraMessageBox.Show ( this, $"Наименование должно быть уникальным.",
          VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
        return;
      }

      Address.Name = addressName;
      Address.Hidden = checkHidden.Checked;

      Session.CommitChanges ();

      Params.Result = Address.Id;

      Close ();
    }

    private void butCancel_Click ( object sender, EventArgs e )
    {
      Close ();
    }


    /// <summary>
    /// ФОРМАТ ДОМА
    /// </summary>
    private String GetAddressName ()
    {
      if ( formatHouse )
        return new AddressHouse ( textNumber.Text, textBuilding.Text, textConstruction.Text, textLetter.Text, textNote.Text ).ToString ();
      else
        return textName.Text;
    }

    private void SetText ()
    {
      // Title is the type description, followed by " - " and the composed name when that name is
      // not blank.
      string txt = ( (AddressTypeEnum)Address.Type ).GetDescription ();

      string name = GetAddressName ();
      if ( !name.IsNullOrWhiteSpace () )
        txt = txt + " - " + name;

      this.Text = txt;
    }

    private void text_EditValueChanged ( object sender, EventArgs e )
    {
      // Skipped while OnLoadData fills the fields; it calls SetText once itself at the end.
      if ( !IsDataLoaded )
        return;

      SetText ();
    }

    public void DataEventToObject ( object sender, DataEventToObjectEventArgs args )
    {
      if ( args.ClassInfo == VspDataHelper.XpoClasses.DbAddress )
      {
        // Matches the edited address or its parent. Removing either disables only Save.
        if ( Address.Id == args.Id || Address.AddressId?.Id == args.Id )
        {
          if ( args.EventType == DataEventTypeEnum.Remove )
            butOk.Enabled = false;
        }
      }
    }

    private void VspFormAddress_Shown ( object sender, EventArgs e )
    {
      // Focuses the first field of the active layout and puts the caret after its text.
      TextEdit te = formatHouse ? textNumber : textName;

      te.Focus ();
      te.Select ( te.Text.Length, 0 );
    }

    bool ISubscriber.IsDisposed => IsDisposed;
  }
}
