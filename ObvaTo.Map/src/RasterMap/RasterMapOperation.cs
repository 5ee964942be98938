using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Xpo;
using System.Drawing;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Работа с операцией
    /// </summary>
    public abstract class RasterMapOperation : IDisposable
    {
        /// <summary>
        /// Сессия с базой данных 
        /// </summary>
        public UnitOfWork session;

        /// <summary>
        /// Конструктор для интерфейса
        /// </summary>
        public RasterMapOperation(RasterMapControl MapControl, RasterMapObject MapObject, UnitOfWork Session)
        {
            // The session is the one that UpdateBase commits for this operation's edits.
            this.MapControl = MapControl;
            this.MapObject = MapObject;

            this.session = Session;
        }

        /// <summary>
        /// Активный элемент интерфейса
        /// </summary>
        public RasterMapControl MapControl;

        /// <summary>
        /// Объект карты, с которым работает операция
        /// </summary>
        public RasterMapObject MapObject { get; private set; }

        /// <summary>
        /// Метод для переменной Данные по временному объекту
        /// </summary>
        protected List<RasterMapObject> ListTempMapObject = new List<RasterMapObject>();

        /// <summary>
        /// Временный выделенный объект
        /// </summary>
        protected RasterMapObject TempMapObject;

        /// <summary>
        /// Старт при выделении объекта
        /// </summary>
        protected Point StartMousePoint;

        /// <summary>
        /// Старт объекта для перемещении и измении значении
        /// </summary>
        protected Point StartMapObjectPoint;

        /// <summary>
        /// расстояние по оси Х до объекта из вне
        /// </summary>
        protected float dX;

        /// <summary>
        /// расстояние по оси Y до объекта из вне
        /// </summary>
        protected float dY;

        /// <summary>
        /// Меняемое событие - земеняеться после терминирования 
        /// </summary>
        public event EventHandler Complete;

        #region Пополнительный функции для управления карты


        /// <summary>
        /// Старт для заполнения
        /// </summary>
        public virtual void Start() { }

        /// <summary>
        /// Менение событии при начатии нажатии на мерку мушью 
        /// </summary>
        public virtual void OnMouseDown(MouseEventArgs e) { }

        /// <summary>
        /// При перемещении мушью
        /// </summary>
        public virtual void OnMouseMove(MouseEventArgs e) { }

        /// <summary>
        /// При отпускании кнопки мыши
        /// </summary>
        public virtual void OnMouseUp(MouseEventArgs e) { }

        /// <summary>
        /// При двойном нажатии мышью
        /// </summary>
        public virtual void OnMouseDoubleClick(MouseEventArgs e) { }

        /// <summary>
        /// На кнопку он нажал
        /// </summary>
        public virtual void OnPreviewKeyDown(PreviewKeyDownEventArgs e) { }

        /// <summary>
        /// При нажатии на клавиатуру
        /// </summary>
        public virtual void OnKeyDown(KeyEventArgs e) { }

        /// <summary>
        /// Что он отпустил кнопку на клаве
        /// </summary>
        public virtual void OnKeyUp(KeyEventArgs e) { }

        #endregion
        
        #region Линии перемещения вершин
        /// <summary>
        /// Рисование временных объектов 
        /// </summary>
        public virtual void PaintTempObject(Graphics g)
        {
            //Если временный объект есть то рисуем его.
            for (int i = 0; i < ListTempMapObject.Count; i++)
            {
                //Рисование листа временных объектов.
                ListTempMapObject[i].Paint(g);
            }

            // TempMapObject is the ghost copy shown during a drag; it is painted after the vertex
            // markers so it draws on top.
            if (TempMapObject != null)
            {
                //Рисование временного объекта.
                TempMapObject.Paint(g);
            }
        }

        /// <summary>
        /// Вставка временной вершины
        /// </summary>
        protected void InsertTempVertex(int Index, PointF P)
        {
            // Each vertex marker is a small square from -3 to 3 around the vertex, white border
            // and blue fill.
            RasterMapSymbol Symbol = MapControl.NewMapObject<RasterMapSymbol>(session);
            Symbol.Center = P;
            Symbol.Points.Add(new PointF(-3, -3));
            Symbol.Points.Add(new PointF(-3, 3));
            Symbol.Points.Add(new PointF(3, 3));
            Symbol.Points.Add(new PointF(3, -3));

            Symbol.Style.BorderColor = Color.White;
            Symbol.Style.FillColor = Color.Blue;

            // Markers are inserted at the vertex index, so ListTempMapObject[i] must always match
            // vertex i of MapObject.
            ListTempMapObject.Insert(Index, Symbol);
            MapControl.PaintObjectBuffer();
        }
        #endregion
        
        #region Другое
        /// <summary>
        /// При закрытии операции
        /// </summary>
        public virtual void Stop()
        {
            // Stopping and disposing are the same, so Complete fires on both.
            Dispose();
        }

        /// <summary>
        /// При освобождении памяти
        /// </summary>
        public virtual void Dispose()
        {
            // Clearing the temporary objects before repainting removes the markers and ghost from
            // the screen.
            ListTempMapObject.Clear();
            TempMapObject = null;

            MapControl.PaintObjectBuffer();
            MapControl.Cursor = Cursors.Default;

            // Complete fires on every Dispose, including a second call.
            if (Complete != null)
                Complete(this, new EventArgs());
        }

        /// <summary>
        /// Новый элемент
        /// </summary>
        public void OnItemAdded(Object sender, object item) { }

        /// <summary>
        /// Элемент поменялся
        /// </summary>
        public void OnItemUpdated(Object sender, object item) { }

        /// <summary>
        /// Если элемент удалиться
        /// </summary>
        public void OnItemRemoved(Object sender, object item)
        {
            // The operation ends itself when the database row of its own object is deleted.
            if (item is DbRasterMapObject && (item as DbRasterMapObject).Id == MapObject.ID)
            {
                this.Dispose();
            }
        }

        /// <summary>
        /// На событие коллекция меняется
        /// </summary>
        public void OnCollectionChanged(Object sender, CollectionChangedEventArgs e) { }
        #endregion
    }
}
