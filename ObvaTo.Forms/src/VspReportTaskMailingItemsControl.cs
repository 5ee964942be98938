using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObvaTo.Forms.Properties;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraGrid;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Элемент управления для изменения списка пользователей рассылки задачи отчета
    /// </summary>
    public partial class VspReportTaskMailingItemsControl : VspDataControlTree
    {
        DbReportTask reportTask;
        internal List<WrapReportTaskMailingItem> MailingItems
        {
            get;
            set;
        }
        Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
        Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();
        ObjectRoot rootObject = ObjectRoot.MailingUsers;

        /// <summary>
        /// Создает экземпляр типа контрола <see cref="VspReportTaskMailingItemsControl"/>
        /// </summary>
        public VspReportTaskMailingItemsControl()
        {
            //Начинаем инициализацию компонентов
            InitializeComponent();

            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Never;
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemDelete.Visibility = BarItemVisibility.Never;

            //Необходимо вызвать этот метод для предварительного создания контекстного меню.
            BarManager.ForceLinkCreate();

            //Устанавливаем порядки сортировки разных типов объектов
            nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbUser), nodeTypeOrders.Count);
            //Порядки объектов одного типа для ObjectRoot
            nodeValueOrders.Add(rootObject, nodeValueOrders.Count);

            RemoveEmptyNodes = true;
            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "Наименование";
            ColumnName.Visible = true;
            ColumnName.SortMode = ColumnSortMode.Custom;
            ColumnName.SortOrder = SortOrder.Ascending;
            ColumnName.OptionsColumn.AllowSort = false;
            ColumnName.UnboundType = UnboundColumnType.String;

            TreeListControl.OptionsSelection.MultiSelect = true;
            TreeListControl.OptionsView.ShowCheckBoxes = true;
            TreeListControl.OptionsView.AutoWidth = false;
            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;
            TreeListControl.OptionsSelection.MultiSelect = true;
            TreeListControl.MultiCheck = true;
            TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
            TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;
        }

        private void TreeListControl_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
        {
            //Если узел недоступен для выбора - запрещаем установку соответствующих ему галочек
            if (!TreeListControl.GetEnableNode(e.Node))
            {
                e.CanCheck = false;
                return;
            }
            TreeListControl.BeginUpdate();
            TreeListControl.SetCheckStateWithRecursion(e);
            TreeListControl.EndUpdate();
        }

        protected override void OnLoadData()
        {
            if (IsDataLoaded)
                return;

            //Получаем новый объект сессии на сервере
            Session = VspClient.Default.CreateUnitOfWork(true);

            //Получаем объекты из входных параметров
            foreach (var obj in Params.Objects)
            {
                // Every object in Params.Objects is checked, so when several DbReportTask objects
                // are passed the last one wins; it is cloned into this control's own session.
                var reportTask = obj as DbReportTask;
                if (reportTask != null)
                    this.reportTask = VspDataHelper.CloneObject(Session, reportTask);
            }

            //Если задача отчета не задана - генерируем ошибку
            if (reportTask == null)
                throw new ArgumentNullException("ReportTask");

            // Every user is added under the single root node; the root node itself is created on
            // demand by OnUpdateObjectNode for the first user.
            BeginUpdate();
            var users = Session.Query<DbUser>();
            foreach (var i in users)
                UpdateObjectNode(i, null);
            TreeListControl.ExpandAll();
            //Обновляем состояние чекбоксов
            UpdateCheckState();
            EndUpdate();
            TreeListControl.ForceInitialize();
            TreeListControl.BestFitColumns(false);
            // With no users the tree may be empty, so the visible index 0 may yield no node and
            // nothing gets focus.
            TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
            // Subscribing after the tree is built means server change events for DbUser update
            // existing nodes through OnUpdateObject and OnRemoveObject.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object);
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUser)));

            // Setting this flag last means a load that throws (no report task) is retried on the
            // next call instead of leaving a half-built tree marked as loaded.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Устанавливает состояние чекбоксов в соответствии с <see cref="MailingItems"/>
        /// </summary>
        public void UpdateCheckState()
        {
            // Any of these may still be unset before OnLoadData runs, so the call is a no-op
            // rather than a failure.
            if (Session == null)
                return;
            if (MailingItems == null)
                return;
            if (TreeListControl == null)
                return;

            //Пробегаем по объектам из основной коллекции
            foreach (var item in MailingItems)
            {
                //Не стоит обновлять чекбоксы на узлах пометки которых были удалены
                if (item.IsRemoved)
                    continue;

                // A mailing item whose user no longer exists gets a null lookup and is skipped,
                // leaving it unchecked.
                var user = Session.GetObjectByKey<DbUser>(item.UserId, true);
                if (user == null)
                    continue;

                //Пытаемся получить связанный с данным объектом узел
                var node = TreeListControl.ObjectNodes[user];

                if (node == null)
                    continue;

                //Устанавливаем чекбокс
                TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked);
            }
        }

        /// <summary>
        /// Отвечает за заполнения узла объекта и создания соответствующих дочерых узлов.
        /// </summary>
        /// <param name="obj">Объект для которого заполняется узел</param>
        /// <param name="node">Создаваемый/обновляемый узел. Если null то узел создается и присваевается обновляемому объекту</param>
        /// <param name="parentNode">Узел родительского объекта. Если null то родительский объект получается самостоятельно.</param>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
        {
            Type type = obj.GetType();

            //Корневой объект
            if (type == typeof(ObjectRoot))
            {
                // Image indexes match the designer's image collection, where 0 is the group image
                // and 1 is the users image.
                settings.ImageIndex = 0;
                settings.Name = (obj as ObjectRoot).Name;
                return;
            }
            //Пользователь
            if (type == typeof(DbUser))
            {
                settings.ImageIndex = 1;
                settings.Name = (obj as DbUser).FullName;
                return;
            }
        }

        //Событие удаления объекта
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            RemoveObjectNode(objectInfo.Object);
        }

        //Событие обновления объекта
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            //Если обновился непосредственно объект пользователя либо его узел - обновляем
            if ((objectInfo.Object is DbUser) ||
                (TreeListControl.ObjectNodes[objectInfo.Object] != null))
            {
                // A user not yet in the tree is added here, so users created on the server appear
                // without reloading.
                UpdateObjectNode(objectInfo.Object);
            }
        }

        /// <summary>
        /// Получает родительский объект для заданного
        /// </summary>
        /// <param name="obj">Объект</param>
        object GetParentObject(object obj)
        {
            if (obj is DbUser)
            {
                return rootObject;
            }
            return null;
        }

        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
        {
            //Родительский объект
            var parent = GetParentObject(obj);

            //Дочерний элемент
            if (parent != null)
            {
                // Only users have a parent; the root returns null and stays at the top level.
                parentNode = TreeListControl.ObjectNodes[parent];
                //Если родительского объекта еще нет в дереве - добавляем его
                if (parentNode == null)
                {
                    parentNode = UpdateObjectNode(parent);
                }
            }
        }

        private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            //Одинаковые типы объектов
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
            {
                //Для объектов находящихся в словаре  выполняем пользовательскую сортировку,
                if (nodeValueOrders.TryGetValue(e.Node1.Tag, out int order1) &&
                    nodeValueOrders.TryGetValue(e.Node2.Tag, out int order2))
                {
                    // Objects listed in nodeValueOrders (only the root here) sort by their
                    // registration order, not by caption.
                    e.Result = order1.CompareTo(order2);
                }
                else //В противном случае выполняем сортировку по умолчанию
                {
                    // Users are not in nodeValueOrders, so they fall back to a case-insensitive
                    // comparison of their names.
                    e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
                }
            }
            //Разные типы объектов
            else
            {
                int order1, order2;

                if (!nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out order1))
                    order1 = nodeTypeOrders.Count;
                if (!nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out order2))
                    order2 = nodeTypeOrders.Count;

                e.Result = order1.CompareTo(order2);
            }
        }

        /// <summary>
        /// Сохраняет изменения в <see cref="MailingItems"/>
        /// </summary>
        internal void SaveData()
        {
            //Все отмеченные узлы
            var checkedNodes = TreeListControl.GetAllNodes().Where(c => c.CheckState != CheckState.Unchecked).ToList();

            //Отмеченные пользователи
            List<DbUser> users = new List<DbUser>();

            //Пробегаем по узлам и добавляем пользователей к коллекции
            foreach (TreeListNode node in checkedNodes)
            {
                //Добавляем пользователя из некорневого узла
                var user = node.Tag as DbUser;
                if (user != null)
                {
                    users.Add(user);
                }
            }

            //Сначала удаляем все элементы
            MailingItems.ForEach(c => c.IsRemoved = true);

            //Цикл по отмеченным пользователям
            foreach (var user in users)
            {
                //Элемент уже был - отменяем удаление
                var mailingItem = MailingItems.FirstOrDefault(c => c.UserId == user.Id);
                if (mailingItem != null)
                {
                    mailingItem.IsRemoved = false;
                    continue;
                }

                //Его не было - создаем новый
                mailingItem = new WrapReportTaskMailingItem(null);
                mailingItem.UserId = user.Id;
                MailingItems.Add(mailingItem);
            }
        }

        /// <summary>
        /// Определяет, является ли zero level узел пустым
        /// </summary>
        /// <param name="node">Узел для проверки</param>
        protected override bool OnRemoveEmptyNode(TreeListNode node)
        {
            //Все узлы тэгами которых не являются объекты системы можно безболезненно удалить
            if ((node.Tag != null) && (node.Tag is ObjectRoot))
                return true;

            return false;
        }
    }
}
