/*
 * Lists every DbSystemProperty row in a grid so the user can edit values in place, and commits all
 * edits at once when OK is pressed. The OK handler commits the same Session that OnLoadData
 * creates and binds to the grid.
 */
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Системные параметры: строки DbSystemProperty (имя, значение); значения правятся, "OK" сохраняет.
  /// </summary>
  public class VspFormSystemProperty : VspForm
  {
    private readonly GridControl gridProperties = new GridControl { Dock = DockStyle.Fill, Name = "gridProperties", MainView = new GridView() };

    public VspFormSystemProperty()
    {
      Text = "Системные параметры";
      var butOk = new SimpleButton { Text = "OK", Dock = DockStyle.Bottom };
      butOk.Click += (s, e) => { Session.CommitChanges(); Close(); };
      Controls.Add(gridProperties);
      Controls.Add(butOk);
    }

    protected override void OnLoadData()
    {
      // Each load opens a fresh unit of work, and the collection below reads through it, so edits
      // made in the grid are tracked by the session that OK commits.
      Session = VspClient.Default.CreateUnitOfWork(true);
      gridProperties.DataSource = new XPCollection<DbSystemProperty>(Session);
      IsDataLoaded = true;
    }
  }
}
