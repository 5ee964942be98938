/*
 * Handles the equipment grid's events and launches work on the selected equipment. Background task
 * completion and a periodic timer write results back into rows of the grid's DataTable. Grid and
 * tooltip handlers read each row's key column to pick styles, editors and tooltip content. Toolbar
 * handlers check a user right, gather the selected equipment, and then open a form or build
 * modem-control tasks for tsHelper, tracking per-item progress in the shared percents dictionary.
 * Whenever a task starts or finishes, the bar items, progress bar and status label are refreshed
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace ObvaTo.Forms
{
  public partial class VspFormEquipList : VspForm, ISubscriberToCollection
  {
    /// <summary>
    /// Runs when a background task ends and turns its result into an ErrorEnum. On an error it sets
    /// hasAnyError and, for a poll-data deletion, marks the rows of the equipment that did not
    /// reach 100 percent as failed.
    /// </summary>
    void threadWorker_Complete( object sender, VspThreadCompleteEventArgs e ) {
      ErrorEnum resError;
      var taskResult = e.Result as ErrorEnum?;

      // A boxed ErrorEnum result is used as is. With no usable result, a cancelled task maps to
      // Err201_CancelOperation and anything else maps to Err205_InternalOperationError. For
      // example, a null Result with IsCanceled true gives Err201.
      resError = taskResult.HasValue ?
        taskResult.Value :
        e.IsCanceled ?
          ErrorEnum.Err201_CancelOperation :
          ErrorEnum.Err205_InternalOperationError;
      if( resError != ErrorEnum.Ok ) {
        hasAnyError = true;
        string errorText = ServiceHelper.GetErrorText( resError );

        // The task's argument is expected to be an object array carrying the task kind and, for
        // deletions, the list of equipment. Any other shape skips the per-row marking.
        var args = e.Argument as object[];
        if(args != null) {
          var taskEnum = args.OfType<EquipListTaskEnum>().FirstOrDefault();
          if (taskEnum == EquipListTaskEnum.DeletePollData) {
            var equips = args.OfType<List<DbEquip>>().FirstOrDefault();

            if ( equips != null ) {
              var failedEquipIds = new List<int>();
              int percent;

              // Example: equipment ids 5 and 7 with percents holding only {5: 100} marks only 7 as
              // failed. Both ids are then set to 100.
              foreach ( int it in equips.Select( c => c.Id ) ) {
                if ( !percents.TryGetValue( it, out percent ) || percent != 100 ) {
                  failedEquipIds.Add( it );
                }
                // Every item in the list is set to 100 whether it failed or not, so the run counts
                // as finished for each of them.
                percents[it] = 100;
              }

              if ( failedEquipIds.Count > 0 ) {
                UpdateEquipStates( failedEquipIds, errorText, ErrorIcon,  errorText);
              }

            }
          }

        }
      }

      // This refresh runs on success and on error alike.
      UpdateEnabledBarItems();
      UpdateProgressBar();
      UpdateStatusLabel();
    }

    /// <summary>
    /// Skips the tick while the client connection is not open. Each statistics update call reports
    /// whether its data changed, and rows are refilled only when at least one of them did.
    /// </summary>
    void timerPollDataView_Tick( object sender, EventArgs e ) {
      if ( !VspClient.Default.IsOpened ) {
        return;
      }
      try {
        bool cStat = StatisticBag.UpdateStatisticViewRange( Session, VspClient.Default.UserId );
        bool cUtcSpan = StatisticBag.UpdateSystemTimeUtcSpan( Session );
        if ( cStat || cUtcSpan ) {
          // BeginUpdate is paired with EndUpdate in a finally block, so the grid leaves update
          // mode even if filling a row throws.
          BeginUpdate();
          try {
          foreach ( DataRow row in table.Rows ) {
            var item = row.Field<WrapEquipListItem>( gridControl.ColumnObject );
            // Only the parts that changed are refilled. A change in the UTC span alone leaves the
            // poll-data cells untouched.
            if ( cStat ) {
              FillPollDataView( row, item );
            }
            if ( cUtcSpan ) {
              FillEquipTimeSpan( row, item );
            }
          }
          } finally {
            EndUpdate();
          }
        }
      }
      catch {
      }
    }


    void gridView_RowCellStyle( object sender, RowCellStyleEventArgs e ) {
      GridView view = sender as GridView;
      // Non-negative row handles exclude group rows and the auto-filter row. Only the name cell of
      // an unconfirmed row gets the special text color.
      if (e.Column == colName && e.RowHandle >= 0) {
        var row = view.GetDataRow( e.RowHandle );
        if (row != null && row.Field<bool>(cNotConfirm)) {
          e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
        }
      }
    }

    /// <summary>
    /// One repository item is shared across rows, so its PollDataInfo is reassigned on every call.
    /// Archive intervals come from the row's key and the archive type mapped to the column's field
    /// name.
    /// </summary>
    void gridView_CustomRowCellEdit( object sender, CustomRowCellEditEventArgs e ) {
      var editItem = e.RepositoryItem as VspPollDataInfoEditRepositoryItem;
      if ( editItem != null ) {
        if ( e.RowHandle != GridControl.AutoFilterRowHandle && e.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle ) {
          var value = ( gridView.GetRow( e.RowHandle ) as DataRowView ).Row.Field<int>( cKey );
          var ft = LastArchiveRowTimeFields[e.Column.FieldName];
          editItem.PollDataInfo = StatisticBag.GetArchiveIntervals( value, ft );
        }
        else {
          // The filter row and invalid handles get null, so the editor does not show the intervals
          // of a previously drawn row.
          editItem.PollDataInfo = null;
        }
      }
    }

    /// <summary>
    /// Supplies tooltip info only when none is set yet, and only for the error icon, last current
    /// time, time span and archive columns.
    /// </summary>
    private void toolTipController1_GetActiveObjectInfo( object sender, ToolTipControllerGetActiveObjectInfoEventArgs e ) {

      if(e.Info == null) {
        GridHitInfo hitInfo =  gridView.CalcHitInfo(e.ControlMousePosition);
        if(hitInfo.InRow && hitInfo.RowHandle != GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
          if ( hitInfo.Column.FieldName == cErrorIcon.ColumnName ||
            hitInfo.Column.FieldName == cLastCurrentRowTime.ColumnName ||
            hitInfo.Column.FieldName == cEquipTimeSpan.ColumnName ||
            LastArchiveRowTimeFields.ContainsKey( hitInfo.Column.FieldName ) ) {
            object o = ( gridView.GetRow( hitInfo.RowHandle ) as DataRowView ).Row[hitInfo.Column.FieldName];
            if ( o != null ) {
              e.Info = new ToolTipControlInfo();
              // The object string identifies the cell, for example "3:FieldName" for row 3. Moving
              // to another cell therefore produces a different tooltip object. The raw cell text
              // set here may be replaced in BeforeShow.
              e.Info.Object = string.Format( "{0}:{1}", hitInfo.RowHandle, hitInfo.Column.FieldName );
              e.Info.Text = o.ToString();
            }
          }
        }
      }
    }

    /// <summary>
    /// Recomputes the hit cell from the current mouse position and sets the tooltip content per
    /// column. When a column has nothing to show, the tooltip is suppressed rather than left with
    /// the raw cell value.
    /// </summary>
    private void toolTipController1_BeforeShow( object sender, ToolTipControllerShowEventArgs e ) {
      System.Drawing.Point P = gridControl.PointToClient(System.Windows.Forms.Control.MousePosition);
      GridHitInfo hitInfo =  gridView.CalcHitInfo(P);
      if(hitInfo.InRow && hitInfo.RowHandle != GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
        if(hitInfo.Column.FieldName == cErrorIcon.ColumnName) {
          // The error icon cell shows the text stored in the row's error column. A null or blank
          // message hides the tooltip.
          string s = ( gridView.GetRow( hitInfo.RowHandle ) as DataRowView ).Row.Field<string>( cError );
          if ( s != null && !s.IsNullOrWhiteSpace() ) {
            e.ToolTip = s;
          }
          else {
            e.Show = false;
          }
        }
        else if ( LastArchiveRowTimeFields.ContainsKey( hitInfo.Column.FieldName ) ) {
          int value = ( gridView.GetRow( hitInfo.RowHandle ) as DataRowView ).Row.Field<int>( cKey );
          var ft = LastArchiveRowTimeFields[hitInfo.Column.FieldName];
          var sp = VspPollDataInfoEditPainter.GetToolTip( StatisticBag.GetArchiveIntervals( value, ft ) );
          if ( sp != null ) {
            e.Show = true;
            // HTML parsing is turned off so that the SuperTip text is shown literally.
            e.AllowHtmlText = DefaultBoolean.False;
            e.SuperTip = sp;
            e.ToolTipType = ToolTipType.SuperTip;
          }
          else {
            e.Show = false;
          }
        }
        else if ( hitInfo.Column.FieldName == cLastCurrentRowTime.ColumnName ) {
          int value = ( gridView.GetRow( hitInfo.RowHandle ) as DataRowView ).Row.Field<int>( cKey );
          var sp = StatisticBag.GetToolTipCurrent( value );
          if ( sp != null ) {
            e.Show = true;
            e.AllowHtmlText = DefaultBoolean.False;
            e.SuperTip = sp;
            e.ToolTipType = ToolTipType.SuperTip;
          }
          else {
            e.Show = false;
          }
        }
        else if ( hitInfo.Column.FieldName == cEquipTimeSpan.ColumnName ) {
          int value = ( gridView.GetRow( hitInfo.RowHandle ) as DataRowView ).Row.Field<int>( cKey );
          // A null time span for the row's key hides the tooltip.
          var ts = StatisticBag.GetEquipTimeSpan( value );

          if( ts.HasValue ) {
            var sp = ts.Value;
            // Custom TimeSpan format strings drop the sign, so a minus sign is prepended by hand.
            // For example, minus 1 day 2:03:04 is shown as "-1.02:03:04".
            e.ToolTip = "Разница времени: " + (sp < TimeSpan.Zero ? "-" : "") + sp.ToString( @"d\.hh\:mm\:ss", System.Globalization.CultureInfo.InvariantCulture ) + " (дни.часы:минуты:секунды)";
          }
          else {
            e.Show = false;
          }

        }
      }
    }

    /// <summary>
    /// The export file name gets the group name from barName appended when it is non-blank.
    /// Otherwise the base name is used alone.
    /// </summary>
    private void vspPrintHelper1_BeforeExport( object sender, System.ComponentModel.CancelEventArgs e ) {
      var gn = barName.EditValue as string;
      vspPrintHelper1.ExportFileName = ( gn != null && !gn.IsNullOrWhiteSpace() ? "Список приборов - " + gn : "Список приборов" );
    }

    /// <summary>
    /// Sends a command to change the server address by SMS through each selected equipment's group
    /// connection. The rights check throws before anything else runs. A running task, a cancelled
    /// dialog or missing SMS settings end the handler without changing the grid.
    /// </summary>
    private void barButtonItem2_ItemClick( object sender, ItemClickEventArgs e ) {
      VspClient.Default.UserRights.ThrowExceptionIfDeny( UserRightEnum.EquipGroupOperationConnectionChangeAdressAssvBySms );

      if ( IsRunning ) {
        return;
      }
      var chParam = VspFormManager.OpenForm<VspFormChangeAdressAssvBySMS>( ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New ) as ChangeAdressAssvParamResult;
      if ( chParam == null ) {
        return;
      }

      var selEquips = GetSelectedEquips();

      if ( selEquips.Count > 0 ) {
        var sms = SystemPropertiesSmsSending.FromDb( Session );
        if ( sms == null ) {
          return;
        }

        var modems = new List<DbGroupConnection>();
        var stateMachines = new List<DbGroupConnection>();
        // Equipment without a group connection is ignored. Distinct collapses repeated connection
        // entries, so equipment that shares a connection yields one entry.
        foreach ( var g in selEquips.Where( c => c.GroupConnectionId != null ).Select( it => it.GroupConnectionId ).Distinct() ) {
          var type = ConnectionTypeHelper.FindConnectionType( (ConnectionTypeEnum)g.Type );
          // A type the lookup cannot find falls back to None, which lands in the default branch
          // and is skipped.
          var ct = type != null ? type.Type : ConnectionTypeEnum.None;
          switch ( ct ) {
            case ConnectionTypeEnum.GsmModem:
            case ConnectionTypeEnum.GprsModem:
            case ConnectionTypeEnum.TcpClient:
            case ConnectionTypeEnum.UdpClient:
            case ConnectionTypeEnum.FtpClient:
              modems.Add( g );
              break;

            default:
              stateMachines.Add( g );
              break;
          }
        }

        if ( stateMachines.Count > 0 ) {
          // Connections of other types are not sent a command. Their equipment rows are marked as
          // skipped with a false flag.
          UpdateEquipStates( stateMachines.SelectMany( it => StatusInfo.Default.GetEquipsByGroupConnection( it.Id ) ).ToList(), "Пропущено", false );
        }

        if ( modems.Count > 0 ) {
          UpdateEquipStates( modems.SelectMany( it => StatusInfo.Default.GetEquipsByGroupConnection( it.Id ) ).ToList(), "Выполняется", true );

          // Resets the error flag, the cancel flag and the percentages before a new run.
          hasAnyError = false;
          userCancelTask = false;
          CleanPercent();

          var tasks = new List<TsHelperTask>();
          string param = string.Empty;

          // With a blank password and blank port this gives R:"addr". With only a port it gives
          // R:"addr" G:"5000". With a password it gives P, R and G together, and G is included
          // even when the port is blank, as in P:"pw" R:"addr" G:"".
          if ( chParam.Password.IsNullOrWhiteSpace() && chParam.ServerPort.IsNullOrWhiteSpace() ) {
            param = "R:\"" + chParam.ServerAddress + "\"";
          }
          else if (chParam.Password.IsNullOrWhiteSpace()) {
            param = "R:\"" + chParam.ServerAddress + "\" G:\"" + chParam.ServerPort + "\"";
          }
          else {
            param = "P:\"" + chParam.Password + "\" R:\"" + chParam.ServerAddress + "\" G:\"" + chParam.ServerPort + "\"";
          }

          foreach ( var it in modems ) {
            // Progress for this operation is keyed by the group connection id and starts at 0.
            percents[it.Id] = 0;

            var task = new TsHelperTaskControlModem() {
              SystemNodeId = it.SystemNodeId.Id,
              RequestType = RequestTypeEnum.FileUploadToLocalServer,
              RecipientPhone = it.PhoneNumber,
              Properties = sms.Sms,
              Type = TsHelperTaskTypeEnum.ControlModem,
              ParamEvents = ResponseEventTypeEnum.WaitingInEquip,
              ValueWrite = param,
            };
            // Copies the connection's data into the task before it is queued.
            TsContentHelper.UpsertGroupConnection( task, it );
            tasks.Add( task );
          }

          if ( tasks.Count > 0 ) {
            // lastTask records which operation the running tasks belong to.
            lastTask = EquipListTaskEnum.ChangeAdressAssv;
            tsHelper.Start( tasks );

            UpdateEnabledBarItems();
            UpdateProgressBar();
            UpdateStatusLabel();
          }
        }
      }
    }

    /// <summary>
    /// Opens the customizing form only when the selection resolves to a single DbEquip. A
    /// multi-item selection does nothing here.
    /// </summary>
    private void barAnalysisEquipCustomizing_ItemClick( object sender, ItemClickEventArgs e ) {
      VspClient.Default.UserRights.ThrowExceptionIfDeny( UserRightEnum.EquipAnalysisEquipCustomizingView );

      var selected = new VspSelectedData(GetSelectedEquips());

      if ( selected.HasAnyEquipForAnalysisEquipCustomizing ) {
        var item = selected.SingleObject as DbEquip;
        if ( item != null ) {
          VspFormManager.OpenForm<VspFormAnalysisEquipCustomizing>( ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, item );
        }
      }
    }

    /// <summary>
    /// Passes the whole selection, not a single item, to the multi-equipment customizing form.
    /// </summary>
    private void barAnalysisEquipCustomizings_ItemClick( object sender, ItemClickEventArgs e ) {
      VspClient.Default.UserRights.ThrowExceptionIfDeny( UserRightEnum.EquipAnalysisEquipCustomizingView );

      var selected = new VspSelectedData( GetSelectedEquips() );
      if ( selected.HasAnyEquipForAnalysisEquipCustomizing ) {
        VspFormManager.OpenForm<VspFormAnalysisEquipCustomizings>( ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selected );
      }
    }

    /// <summary>
    /// Hides rows whose visibility column is false, whatever the user's filter says. Rows marked
    /// visible leave Handled unset, so the grid's normal filter still decides. The index is
    /// bounds-checked against the table before it is read.
    /// </summary>
    void gridView_CustomRowFilter( object sender, RowFilterEventArgs e ) {
      if ( table != null ) {
        if ( e.ListSourceRow >= 0 && e.ListSourceRow < table.Rows.Count ) {
          if ( !table.Rows[e.ListSourceRow].Field<bool>( cVisible ) ) {
            e.Visible = false;
            e.Handled = true;
          }
        }
      }
    }

    /// <summary>
    /// Connection-group operations require the connection-change right, and the others require the
    /// equipment-change right. A null manager for the operation means no form is opened.
    /// </summary>
    void barCommonOperationItemClick( object sender, ItemClickEventArgs e, GroupOperationEnum operation ) {
      bool isConnect = GroupOperationBaseForm.IsConnectionGroupOperation( operation );
      VspClient.Default.UserRights.ThrowExceptionIfDeny( isConnect ? UserRightEnum.EquipGroupOperationConnectionChange : UserRightEnum.EquipGroupOperationChange );
      var selected = new VspSelectedData( GetSelectedEquips() );
      if ( selected.HasAnyEquip ) {
        var equipManager = GroupOperationBaseForm.CreateGroupOperationFormManager( operation );
        if(equipManager == null) {
          return;
        }
        var arg = new GroupOperationFormParameters(equipManager, selected, operation);
        VspFormManager.OpenForm<GroupOperationBaseForm>( ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, arg );
      }
    }

    /// <summary>
    /// This handler and each handler below only pass their GroupOperationEnum value to
    /// barCommonOperationItemClick.
    /// </summary>
    void barSetColdWaterItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipColdWater );
    }

    void barCustomPropertiesItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipCustomProperties );
    }

    void barReportCollectionItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipReportCollection );
    }

    void barReportTimeItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipReportTime );
    }

    void barReportParametersItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipReportParameters );
    }

    void barPollDataModeSwitcherItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipPollDataModeSwitcher );
    }

    void barPollDataParametersItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.EquipPollDataParameters );
    }

    void barGroupConnectTimeoutForLoRaItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupTimeoutForLoRa );
    }

    void barGroupConnectionDisconnectFlagItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupForcedDisconnect );
    }

    void barGroupConnectTimeoutItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupTimeout );
    }

    void barGroupConnectionCallModeModemItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupCallModeModem );
    }

    void barGroupConnectionCallModeNoCallItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupCallModeNoCall );
    }

    void barGroupConnectionCallModeVoIPItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupCallModeVoIP );
    }

    void barGroupConnectionCallModeSMSItem_ItemClick( object sender, ItemClickEventArgs e ) {
      barCommonOperationItemClick( sender, e, GroupOperationEnum.ConnectionGroupCallModeSMS );
    }

    /// <summary>
    /// The components container is disposed only on explicit disposal, not from a finalizer. The
    /// base class is disposed afterwards.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if ( disposing && components != null ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
  }
}
