/*
 * Interactive editing of one map object's vertices. While active it shows a small marker for each
 * vertex and lets the user drag a vertex or an edge, insert a vertex on an edge with Ctrl+click,
 * or remove one with Ctrl+click on a vertex. Each finished change is saved through
 * RasterMapObject.UpdateBase. Start must run first: it hooks the object's Update event and builds
 * the marker list, and marker i is kept on vertex i by mirroring every insert and removal at the
 * same index. Drags reshape a clone in TempMapObject and change the real object only on mouse-up.
 * Enter, a left double-click or the end-edit menu item call Dispose.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Редактирование отображения карты
    /// </summary>
    public class RasterMapOperationEdit : RasterMapOperation
    {
       //Состояние редактирования
        private enum StatusEnum
        {
            None = 0,
            MovedVertex = 1,
            MovedLine = 2
        }

        //Текущее состояние и редактируемая вершина
        private StatusEnum Status = StatusEnum.None;
        /// <summary>
        /// Index of the dragged vertex, or of the start vertex of the dragged edge; it is reset to
        /// -1 each time Status returns to None.
        /// </summary>
        private int EditVertex = -1;

        #region Активная операция

        //Интерфейс еденица управления карты операторе
        public RasterMapOperationEdit(RasterMapControl MapControl, RasterMapObject MapObject, UnitOfWork Session) : base(MapControl, MapObject, Session)
        {
            //Нужен для оотвечающий за поведение кнопки
            MapControl.ConMenuEndEdit.Click += new System.EventHandler(this.ConMenuEndEdit_Click);
        }

        /// <summary>
        /// Активный оператор
        /// </summary>
        public override void Start()
        {
            //ивент
            MapObject.Update += new EventHandler(MapObject_Update);
            
            MapControl.BeginUpdate();
            // InsertTempVertex is given the current list length, so markers are appended in vertex
            // order and marker i sits on vertex i.
            for (int i = 0; i < MapObject.VertexCount; i++)
            {
                InsertTempVertex(ListTempMapObject.Count, MapObject.GetVertex(i));
            }
            MapControl.EndUpdate(false);
        }

        #endregion

        #region Нажатие мушью - при мерке мушью отучилось это
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The hit test works in map coordinates, so the mouse position is converted first.
                // Only the None state reacts, so a press during a drag does nothing.
                HitTestData HitData = MapObject.HitTest(MapControl.GetMapPoint(e.Location));
                switch (Status)
                {
                    case StatusEnum.None:
                        {
                            #region To Vertex
                            if (HitData.HitTest == HitTestEnum.Vertex)
                            {
                                // ModifierKeys must equal Control exactly, so Ctrl+Shift or other
                                // combinations fall through to the drag branch.
                                if (Control.ModifierKeys == Keys.Control) //удаление вершины
                                {
                                    //Обноаление элемента карты
                                    MapControl.BeginUpdate();
                                    //Удаление вершины
                                    if (MapObject.RemoveVertex(HitData.Vertex))
                                    {
                                        //Удаление объекта
                                        ListTempMapObject.RemoveAt(HitData.Vertex);

                                        //Обновление базы
                                        RasterMapObject.UpdateBase(MapObject, this.session);

                                        //Краска элемента карты
                                        MapControl.PaintObjectBuffer();
                                    }
                                    //Элемент карты обновлен
                                    MapControl.EndUpdate(false);
                                }
                                else //перемещение вершины
                                {
                                    // A plain press on a vertex starts a drag. The real object is
                                    // left alone; the clone is what OnMouseMove reshapes and
                                    // PaintTempObject draws.
                                    Status = StatusEnum.MovedVertex;
                                    EditVertex = HitData.Vertex;

                                    TempMapObject = MapObject.Clone();
                                }
                            }
                            #endregion
                                
                            #region To Line
                            else if (HitData.HitTest == HitTestEnum.Line)
                            {
                                // Ctrl+click on an edge inserts the hit point after the edge's
                                // start vertex, at index Vertex + 1, in both the object and the
                                // marker list so the two stay aligned. For a polygon's closing
                                // edge this appends the point between the last and first vertex.
                                if (Control.ModifierKeys == Keys.Control) //вставка вершины
                                {
                                    MapControl.BeginUpdate();
                                    MapObject.InsertVertex(HitData.Vertex + 1, HitData.P);
                                    InsertTempVertex(HitData.Vertex + 1, HitData.P);

                                    //Обновление базы
                                    RasterMapObject.UpdateBase(MapObject, this.session);
                                    MapControl.EndUpdate(false);
                                }
                                else //перемещение линии
                                {
                                    // dX/dY hold the click's offset from the edge's start vertex
                                    // in device pixels, so the edge keeps its grab offset.
                                    // Example: start vertex at device (100,50) and click at
                                    // (104,53) give dX=4, dY=3; the mouse at (120,60) then puts
                                    // that vertex at device (116,57).
                                    PointF P = MapControl.GetDevicePoint(MapObject.GetVertex(HitData.Vertex));
                                    dX = e.X - P.X;
                                    dY = e.Y - P.Y;

                                    Status = StatusEnum.MovedLine;
                                    EditVertex = HitData.Vertex;

                                    TempMapObject = MapObject.Clone();
                                }
                            }
                            #endregion
                        }
                        break;
                }
            }

            if (e.Button == MouseButtons.Right)
            {
                MapControl.ConMenu.Show(MapControl, e.Location);
            }
        }
        #endregion

        #region Перемещение мушью
        public override void OnMouseMove(MouseEventArgs e)
        {
            // In None the hit result only picks a cursor that previews what a press would do: move
            // a vertex or edge, or with Ctrl held delete a vertex or insert one. A hit on the fill
            // or on nothing gives the default cursor.
            HitTestData HitData = MapObject.HitTest(MapControl.GetMapPoint(e.Location));
            switch (Status)
            {
                default:
                    return;
                case StatusEnum.None:
                    {
                        #region  Курсоров
                        //Курсоры
                        if (HitData.HitTest == HitTestEnum.None || HitData.HitTest == HitTestEnum.Fill)
                        {
                            MapControl.Cursor = Cursors.Default;
                        }
                        else if (HitData.HitTest == HitTestEnum.Vertex && Control.ModifierKeys != Keys.Control)
                        {
                            MapControl.Cursor = RasterMapCursors.SE_SELECT_VERTEX;
                        }
                        else if (HitData.HitTest == HitTestEnum.Vertex && Control.ModifierKeys == Keys.Control)
                        {
                            MapControl.Cursor = RasterMapCursors.SE_DELETE_VERTEX;
                        }
                        else if (HitData.HitTest == HitTestEnum.Line && Control.ModifierKeys != Keys.Control)
                        {
                            MapControl.Cursor = RasterMapCursors.SE_SELECT_LINE_EDGE;
                        }
                        else if (HitData.HitTest == HitTestEnum.Line && Control.ModifierKeys == Keys.Control)
                        {
                            MapControl.Cursor = RasterMapCursors.SE_INSERT_VERTEX;
                        }
                        #endregion
                    }
                    break;
                case StatusEnum.MovedVertex:
                    {
                        // During a drag only the clone moves, so the real object and its markers
                        // stay put until mouse-up or Escape.
                        TempMapObject.MoveToVertex(EditVertex, MapControl.GetMapPoint(e.Location));
                    }
                    break;
                case StatusEnum.MovedLine:
                    {
                        // Subtracting the grab offset before converting makes P the new position
                        // of the edge's start vertex, not of the cursor.
                        PointF P = MapControl.GetMapPoint(new PointF(e.X - dX, e.Y - dY));
                        TempMapObject.MoveToLine(EditVertex, P);
                    }
                    break;
            }
        }
        #endregion
        
        #region Мера попускании мушью
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                switch (Status)
                {
                    // On release the move is applied to the real object, the markers are
                    // realigned, the drag state is cleared and the row is saved (FillRow, then
                    // CommitChanges).
                    case StatusEnum.MovedVertex: //Перемещение вершин
                        {
                            MapControl.BeginUpdate();
                            MapObject.MoveToVertex(EditVertex, MapControl.GetMapPoint(e.Location));
                            for (int i = 0; i < MapObject.VertexCount; i++)
                            {
                                // Every marker is realigned, not just EditVertex, because moving
                                // an edge also moves its second vertex.
                                ListTempMapObject[i].MoveTo(MapObject.GetVertex(i));
                            }

                            EditVertex = -1;
                            TempMapObject = null;
                            Status = StatusEnum.None;

                            RasterMapObject.UpdateBase(MapObject, this.session);
                            MapControl.EndUpdate(false);
                        }
                        break;
                    case StatusEnum.MovedLine: //Перемещение линий
                        {
                            // P uses the same offset formula as OnMouseMove, so the committed edge
                            // lands where the preview would be for this mouse position.
                            PointF P = MapControl.GetMapPoint(new PointF(e.X - dX, e.Y - dY));
                            MapControl.BeginUpdate();
                            MapObject.MoveToLine(EditVertex, P);
                            for (int i = 0; i < MapObject.VertexCount; i++)
                            {
                                ListTempMapObject[i].MoveTo(MapObject.GetVertex(i));
                            }

                            EditVertex = -1;
                            TempMapObject = null;
                            Status = StatusEnum.None;

                            RasterMapObject.UpdateBase(MapObject, this.session);
                            MapControl.EndUpdate(false);
                        }
                        break;
                }
            }
        }
        #endregion

        #region Нажатие на клаву
        public override void OnKeyDown(KeyEventArgs e)
        {
            // Replays a mouse move at the current cursor position so the cursor shape follows Ctrl
            // being pressed or released without the mouse moving.
            Point MP = MapControl.PointToClient(Control.MousePosition);
            OnMouseMove(new MouseEventArgs(Control.MouseButtons, 0, MP.X, MP.Y, 0));
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            Point MP = MapControl.PointToClient(Control.MousePosition);
            OnMouseMove(new MouseEventArgs(Control.MouseButtons, 0, MP.X, MP.Y, 0));
        }

        public override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter ends editing at once. Changes from earlier mouse-ups are already saved,
                // and an unfinished drag is dropped together with the clone.
                Dispose();//окончание редактирования при нажатии Enter
            }

            if (e.KeyCode == Keys.Escape) //отмена редактирования при нажатии Esc
            {
                // Escape matters only mid-drag. The real object was never changed, so dropping the
                // clone and realigning the markers cancels the drag, and nothing is written to the
                // database.
                if (Status != StatusEnum.None)
                {
                    MapControl.BeginUpdate();
                    for (int i = 0; i < MapObject.VertexCount; i++)
                    {
                        ListTempMapObject[i].MoveTo(MapObject.GetVertex(i));
                    }

                    EditVertex = -1;
                    TempMapObject = null;
                    Status = StatusEnum.None;

                    MapControl.EndUpdate(false);
                }
            }
        }
        #endregion

        #region Мер и контрол карти
        /// <summary>
        /// Raised by RasterMapObject.FromRow when the stored Data changes. The markers are rebuilt
        /// from scratch because the vertex count may differ, and any drag in progress is abandoned.
        /// </summary>
        private void MapObject_Update(object sender, EventArgs e)
        {
            MapControl.BeginUpdate();
            ListTempMapObject.Clear();
            for (int i = 0; i < MapObject.VertexCount; i++)
            {
                InsertTempVertex(ListTempMapObject.Count, MapObject.GetVertex(i));
            }

            EditVertex = -1;
            TempMapObject = null;
            Status = StatusEnum.None;

            MapControl.EndUpdate(false);
        }
        #endregion
        
        #region Пры две мерки подряд - редакитирование
        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Dispose();
            }
        }
        #endregion

        private void ConMenuEndEdit_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// The handlers are removed with new delegates for the same target and method, which .NET
        /// treats as equal, so the subscriptions from the constructor and Start are undone before
        /// the base clears markers, resets the cursor and raises Complete.
        /// </summary>
        public override void Dispose()
        {
            //Производим удаления
            MapControl.ConMenuEndEdit.Click -= new System.EventHandler(this.ConMenuEndEdit_Click);

            MapObject.Update -= new EventHandler(MapObject_Update);
            base.Dispose();
        }
    }
}
