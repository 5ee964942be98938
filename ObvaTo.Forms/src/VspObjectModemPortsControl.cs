/*
 * Shows, for one system node, a tree without create, open or delete commands, listing serial ports
 * from SerialPortContext plus the "AnyModem" entry, modem pools and modems from the database, each
 * kind switched by its Allow flag. Serial ports hang under the SerialPorts root and the rest under
 * the ModemAndPools root, except that a modem whose pool is shown is nested under that pool.
 * OnLoadData fills the tree through the Update helpers, which add missing nodes and, when
 * FilterData or SkipData is set, remove pool and modem nodes that fail them. Data events arrive
 * through OnUpdateObject and OnRemoveObject, and sibling order is fixed by
 * TreeListControl_CompareNodeValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.Properties;
using DevExpress.XtraVerticalGrid.Rows;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using DevExpress.XtraVerticalGrid;
using ObvaTo.Data;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms
{
	public class VspObjectModemPortsControl : VspDataControlTree
	{
		private System.ComponentModel.IContainer components;
		private DevExpress.Utils.ImageCollection imageeTree;

		/// <summary>
		/// Hides the create, open and delete commands and refreshes the bar links. The order
		/// dictionaries can be filled here because field initializers run before the constructor
		/// body.
		/// </summary>
		public VspObjectModemPortsControl() : base()
		{
			// This call is required by the designer.
			InitializeComponent();

			BarItemNew.Visibility = BarItemVisibility.Never;
			BarItemNewSub.Visibility = BarItemVisibility.Never;
			BarItemOpen.Visibility = BarItemVisibility.Never;
			BarItemDelete.Visibility = BarItemVisibility.Never;
			// Обновляем команды на панели
			BarManager.ForceLinkCreate();

			// Для сравнения групп
			this.nodeTypeOrders.Add(typeof(ObvaTo.Services.ObjectRoot), this.nodeTypeOrders.Count);
			// Each type gets its insertion index: ObjectRoot 0, string 1, DbModemPool 2, DbModem
			// 3. Any other type, such as SerialPortInfo, sorts after these.
			this.nodeTypeOrders.Add(typeof(string), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ObvaTo.Data.SpDef.DbModemPool), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ObvaTo.Data.SpDef.DbModem), this.nodeTypeOrders.Count);

			// Для сравнения корневых объектов
			this.nodeValueOrders.Add(this.rootObjectSerialPorts, this.nodeValueOrders.Count);
			// SerialPorts gets 0 and ModemAndPools gets 1, so the port root is listed first.
			this.nodeValueOrders.Add(this.rootObjectModemAndPools, this.nodeValueOrders.Count);

			// Добавление колонок
			ColumnName = TreeListControl.Columns.Add();
			ColumnName.Name = "ColumnName";
			ColumnName.Caption = "Наименование";
			ColumnName.Visible = true;
			// Custom ascending sort with user sorting turned off, so the order comes from
			// TreeListControl_CompareNodeValues.
			ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			ColumnName.SortOrder = SortOrder.Ascending;
			ColumnName.OptionsColumn.AllowSort = false;
			ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

			// Ширина колонок
			TreeListControl.OptionsView.AutoWidth = false;

			TreeListControl.OptionsMenu.EnableColumnMenu = false;
			TreeListControl.OptionsMenu.EnableFooterMenu = false;

			TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
		}

		private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();

		private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();
		private ObjectRoot rootObjectSerialPorts = ObjectRoot.SerialPorts;
		private ObjectRoot rootObjectModemAndPools = ObjectRoot.ModemAndPools;

		/// <summary>
		/// Nodes whose tags share a type are ordered by nodeValueOrders when both tags are in it,
		/// otherwise by SmartComparer on the displayed values. Nodes of different types are ordered
		/// by nodeTypeOrders, and an unlisted type gets the dictionary's Count. Example: "AnyModem"
		/// (1) against a pool (2) gives -1, so the any-modem entry comes before pools, and pools
		/// come before modems (3).
		/// </summary>
		private void TreeListControl_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
		{
			if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
			{
				int order1, order2;
				if (this.nodeValueOrders.TryGetValue(e.Node1.Tag, out order1)
					&& this.nodeValueOrders.TryGetValue(e.Node2.Tag, out order2))
				{
					e.Result = order1.CompareTo(order2);
				}
				else
				{
					e.Result = ObvaTo.SmartComparer.StaticCompare(e.NodeValue1, e.NodeValue2);
				}

				return;
			}

			// Подсчитываем порядки
			int typeOrder1;
			if (!this.nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out typeOrder1))
			{
				typeOrder1 = this.nodeTypeOrders.Count;
			}

			int typeOrder2;
			if (!this.nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out typeOrder2))
			{
				typeOrder2 = this.nodeTypeOrders.Count;
			}

			e.Result = typeOrder1.CompareTo(typeOrder2);
		}

		// ************************************************************************************************************
		// Свойства и поля

		// Идентификатор системного узла
		internal int SystemNodeId { get; set; }

		// Выбранные данные
		internal VspSelectedData SelectedData { get; set; }

		/// <summary>
		/// Ids listed here are hidden even when FilterData includes them.
		/// </summary>
		internal VspSelectedData SkipData { get; set; }

		// Подписка/фильтр/пропуск
		internal VspSelectedData FilterData { get; set; }

		/// <summary>
		/// All three Allow flags default to true; they are read when the session is created and on
		/// every load.
		/// </summary>
		internal bool AllowSerialPorts { get; set; } = true;

		internal bool AllowModems { get; set; } = true;

		internal bool AllowModemPools { get; set; } = true;

		/// <summary>
		/// Source of the serial port list; when it is null, no ports are added.
		/// </summary>
		internal ObvaTo.Data.SerialPortContext SerialPortContext { get; set; }

		// ************************************************************************************************************
		// Управление данными

		protected override void OnCreateSession()
		{
			// The session is created once; later calls keep the existing one.
			if (this.Session == null)
			{
				this.Session = VspClient.Default.CreateUnitOfWork(true);
				VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Session);

				// Subscription classes are registered only for modem pools and modems; serial
				// ports come from SerialPortContext, not from the session.
				if (this.AllowModems || this.AllowModemPools)
				{
					this.SubscriptionClasses.Add(ObvaTo.Data.VspDataHelper.XpoDictionary.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbModemPool)));
					this.SubscriptionClasses.Add(ObvaTo.Data.VspDataHelper.XpoDictionary.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbModem)));
				}
			}
		}

		protected override void OnLoadData()
		{
			if (!this.IsDataLoaded)
			{
				this.OnCreateSession();
			}

			// Заполнение списков и загрузка данных
			this.UpdateSerialPorts();
			this.UpdateAnyModem();
			this.UpdateModemPools();
			this.UpdateModems();

			// Only the first load expands the tree, sizes the columns and focuses the first
			// visible node; later loads leave expansion, widths and focus as they are.
			if (!this.IsDataLoaded)
			{
				// Разворачиваем список
				this.TreeListControl.ExpandAll();

				// Инициализация ширин колонок (перед установкой ширин)
				this.TreeListControl.ForceInitialize();

				// Ширины колонок
				this.TreeListControl.BestFitColumns(false);

				// Выбираем первую строку
				this.TreeListControl.FocusedNode = this.TreeListControl.GetNodeByVisibleIndex(0);
			}

			// The Update helpers call BeginUpdate only while IsLockUpdate is false; this ends that
			// batch once all lists are filled.
			if (this.IsLockUpdate)
			{
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Picks the tree icon and caption by the object's exact type. The icon indices match the
		/// images added in InitializeComponent (0 group, 1 serial port, 2 modem, 3 modem pool), and
		/// a subclass of these types gets no settings here.
		/// </summary>
		protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
		{
			Type objectType = obj.GetType();
			if (objectType == typeof(ObvaTo.Services.ObjectRoot))
			{
				settings.ImageIndex = 0;
				settings.Name = ((ObjectRoot)obj).Name;
			}
			else if (objectType == typeof(ObvaTo.Data.SerialPortInfo))
			{
				settings.ImageIndex = 1;
				settings.Name = ((SerialPortInfo)obj).ToString();
			}
			else if (objectType == typeof(ObvaTo.Data.SpDef.DbModem))
			{
				settings.ImageIndex = 2;
				settings.Name = ((DbModem)obj).Name;
			}
			else if (objectType == typeof(ObvaTo.Data.SpDef.DbModemPool))
			{
				settings.ImageIndex = 3;
				settings.Name = ((DbModemPool)obj).Name;
			}
			else if (objectType == typeof(string))
			{
				settings.ImageIndex = 2;

				// The "AnyModem" marker string gets its own caption, and any other string is shown
				// as is; both use the modem icon.
				if ((string)obj == "AnyModem")
				{
					settings.Name = "Любой модем";
				}
				else
				{
					settings.Name = (string)obj;
				}
			}
		}

		// ************************************************************************************************************
		// Ф-ции управления данными

		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			// Объект удален из хранилища
			// Удаляем его из контрола

			this.RemoveObjectNode(objectInfo.Object);
		}

		/// <summary>
		/// A pool or modem that passes its visibility check gets a node added or refreshed. An
		/// object that already has a node is refreshed even if it no longer passes; such nodes are
		/// removed by the filter pass in UpdateModemPools and UpdateModems or by OnRemoveObject.
		/// </summary>
		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			// Обрабатывает заказ регистрации/дерегистрации объекта

			if (((this.AllowModemPools) && (objectInfo.Object is DbModemPool) && (this.IsModemPoolShown((DbModemPool)objectInfo.Object)))
				|| ((this.AllowModems) && (objectInfo.Object is DbModem) && (this.IsModemShown((DbModem)objectInfo.Object)))
				|| ((this.TreeListControl.ObjectNodes[objectInfo.Object] != null)))
			{
				// Добавляем узел или обновляем узел, если он уже во вью
				this.UpdateObjectNode(objectInfo.Object);
			}
		}

		/// <summary>
		/// A pool is shown when it belongs to this SystemNodeId, is in FilterData if one is set,
		/// and is not in SkipData if one is set. Example: with FilterData {5} and SkipData {5},
		/// pool 5 is hidden, and a pool with no SystemNodeId is never shown.
		/// </summary>
		private bool IsModemPoolShown(DbModemPool modemPool)
		{
			return (modemPool.SystemNodeId != null) && (modemPool.SystemNodeId.Id == this.SystemNodeId)
				&& ((this.FilterData == null) || (this.FilterData.ModemPoolIds.Contains(modemPool.Id)))
				&& ((this.SkipData == null) || (!this.SkipData.ModemPoolIds.Contains(modemPool.Id)));
		}

		/// <summary>
		/// Same rule as IsModemPoolShown, applied to the modem id lists.
		/// </summary>
		private bool IsModemShown(DbModem modem)
		{
			return (modem.SystemNodeId != null) && (modem.SystemNodeId.Id == this.SystemNodeId)
				&& ((this.FilterData == null) || (this.FilterData.ModemIds.Contains(modem.Id)))
				&& ((this.SkipData == null) || (!this.SkipData.ModemIds.Contains(modem.Id)));
		}

		/// <summary>
		/// Ports go under the SerialPorts root, and strings and pools under ModemAndPools. A modem
		/// goes under its pool when pools are allowed and the pool passes IsModemPoolShown,
		/// otherwise under ModemAndPools. Roots and other types return null and get no parent here.
		/// </summary>
		private object GetParentObject(object obj)
		{
			// Возвращает родительский объект для объекта (может вернуть null)

			if (obj is SerialPortInfo)
			{
				return this.rootObjectSerialPorts;
			}

			if (obj is String)
			{
				return this.rootObjectModemAndPools;
			}

			if (obj is DbModemPool)
			{
				return this.rootObjectModemAndPools;
			}

			if (obj is DbModem)
			{
				// Вкладываем модем в пул если он использует пулы, т.к. это более удобно для навигации, иначе в общий узел
				if (this.AllowModemPools && (((DbModem)obj).ModemPoolId != null) && this.IsModemPoolShown(((DbModem)obj).ModemPoolId))
				{
					return ((DbModem)obj).ModemPoolId;
				}
				else
				{
					return this.rootObjectModemAndPools;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the parent node for the object and creates it through UpdateObjectNode when it is
		/// missing. This recurses, so a modem whose pool has no node yet first creates the pool
		/// node, which in turn creates the ModemAndPools root. The ref parameter hands the parent
		/// node back to the caller.
		/// </summary>
		protected override void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
		{
			// Если у объекта есть родитель, ищем его узел в дереве, а если его нет, создаем

			object parentOjb = this.GetParentObject(obj);

			if (parentOjb != null)
			{
				parentNode = this.TreeListControl.ObjectNodes[parentOjb];

				if (parentNode == null)
				{
					// Нет узла для рута, создаем
					parentNode = this.UpdateObjectNode(parentOjb);
				}
			}
		}

		// ************************************************************************************************************
		// Обработчики событий

		internal override object[] GetSelectedObjects()
		{
			// Обрезаем лишние выделения элементов ObjectRoot
			return base.GetSelectedObjects().Where(c => c is ObvaTo.Data.SerialPortInfo || c is ObvaTo.Data.SpDef.DbModem || c is ObvaTo.Data.SpDef.DbModemPool || c is string).ToArray();
		}

		/// <summary>
		/// In getting mode, the Get command is enabled only while at least one object is selected.
		/// </summary>
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			// Обработчик события: выбран другой элемент в списке

			// Вызов одноименного события предка
			base.OnSelectionChanged(e);

			if (e.IsGettingMode)
			{
				this.BarGet.Enabled = (e.SelectedObjects.Length > 0);
			}
		}

		// ************************************************************************************************************
		// Ф-ии заполнения элементов

		private void UpdateSerialPorts()
		{
			// Заполняем список последовательных портов из загруженного контекста

			if (!this.AllowSerialPorts)
			{
				// Ставить порты не надо
				return;
			}

			if (this.SerialPortContext == null)
			{
				return;
			}

			ReadOnlyDictionary<SerialPortInfo, DevExpress.XtraTreeList.Nodes.TreeListNode> nodes = this.TreeListControl.ObjectNodes.GetObjectsByType<SerialPortInfo>();

			// Добавляем новые
			foreach (SerialPortInfo serialPortInfo in this.SerialPortContext.SerialPorts)
			{
				// Ports are only added or refreshed here; no port node is removed when a port
				// leaves the context.
				if (!this.IsLockUpdate)
				{
					// Откладываем при пакетном режиме
					this.BeginUpdate();
				}

				this.UpdateObjectNode(serialPortInfo);
			}
		}

		/// <summary>
		/// Adds the "AnyModem" entry whenever modems or pools are shown; GetParentObject places it
		/// under the ModemAndPools root.
		/// </summary>
		private void UpdateAnyModem()
		{
			if ((!this.AllowModemPools) && (!this.AllowModems))
			{
				// Обоих не надо
				return;
			}

			if (!this.IsLockUpdate)
			{
				// Откладываем при пакетном режиме
				this.BeginUpdate();
			}

			// Добавляем модем "любой"
			this.UpdateObjectNode("AnyModem");
		}

		/// <summary>
		/// Adds pools of this system node that have no node yet and pass IsModemPoolShown. Then, if
		/// FilterData or SkipData is set, it removes existing pool nodes whose id fails them.
		/// </summary>
		private void UpdateModemPools()
		{
			// Заполняем список пулов модемов из базы для текущей системы
			if (!this.AllowModemPools)
			{
				// Пулы не надо отображать
				return;
			}

			// Есть ли в текущей системе пулы
			DbModemPool[] modemPools = this.Session.Query<DbModemPool>().Where(c => c.SystemNodeId.Id == this.SystemNodeId).ToArray();

			// Текущие узлы по типам
			ReadOnlyDictionary<DbModemPool, DevExpress.XtraTreeList.Nodes.TreeListNode> nodes = this.TreeListControl.ObjectNodes.GetObjectsByType<DbModemPool>();

			// Добавляем узлы
			foreach (DbModemPool modemPool in modemPools)
			{
				// nodes is taken before any additions, so the removal pass below checks only nodes
				// that existed when the method began. When it is null, every pool is treated as
				// new and nothing is removed.
				bool exist = ((nodes != null) && (nodes.ContainsKey(modemPool)));

				if (!exist)
				{
					// Этот узел еще не добавлен
					if (this.IsModemPoolShown(modemPool))
					{
						if (!this.IsLockUpdate)
						{
							// Откладываем при пакетном режиме
							this.BeginUpdate();
						}

						this.UpdateObjectNode(modemPool);
					}
				}
			}

			// Удаляем старые
			if (nodes != null)
			{
				// Новая фильтрация
				if ((this.FilterData != null) || (this.SkipData != null))
				{
					foreach (DbModemPool modemPool in nodes.Keys)
					{
						// Unlike IsModemPoolShown, this check does not look at SystemNodeId.
						// Example: with FilterData {1,2} and no SkipData, an existing node for
						// pool 3 is removed.
						if (((this.FilterData != null) && (!this.FilterData.ModemPoolIds.Contains(modemPool.Id)))
							|| ((this.SkipData != null) && (this.SkipData.ModemPoolIds.Contains(modemPool.Id))))
						{
							// Фильтрация не прошла, удаляем узел
							if (!this.IsLockUpdate)
							{
								// Откладываем при пакетном режиме
								this.BeginUpdate();
							}

							this.RemoveObjectNode(modemPool);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same two passes as UpdateModemPools, for modems against the ModemIds lists; a modem
		/// whose pool is shown is nested under it through GetParentObject.
		/// </summary>
		private void UpdateModems()
		{
			// Заполняем список модемов из базы для текущей системы
			if (!this.AllowModems)
			{
				// Модемы не надо отображать
				return;
			}

			// Есть ли в текущей системе модемы
			DbModem[] modems = this.Session.Query<DbModem>().Where(c => c.SystemNodeId.Id == this.SystemNodeId).ToArray();

			// Текущие узлы по типам
			ReadOnlyDictionary<DbModem, DevExpress.XtraTreeList.Nodes.TreeListNode> nodes = this.TreeListControl.ObjectNodes.GetObjectsByType<DbModem>();

			// Добавляем узлы
			foreach (DbModem modem in modems)
			{
				bool exist = ((nodes != null) && (nodes.ContainsKey(modem)));

				if (!exist)
				{
					// Этот узел еще не добавлен
					if (this.IsModemShown(modem))
					{
						if (!this.IsLockUpdate)
						{
							// Откладываем при пакетном режиме
							this.BeginUpdate();
						}

						this.UpdateObjectNode(modem);
					}
				}
			}

			// Удаляем старые
			if (nodes != null)
			{
				// Новая фильтрация
				if ((this.FilterData != null) || (this.SkipData != null))
				{
					foreach (DbModem modem in nodes.Keys)
					{
						// Example: with SkipData {7}, an existing node for modem 7 is removed even
						// if it was added before SkipData was set.
						if (((this.FilterData != null) && (!this.FilterData.ModemIds.Contains(modem.Id)))
							|| ((this.SkipData != null) && (this.SkipData.ModemIds.Contains(modem.Id))))
						{
							// Фильтрация не прошла, удаляем узел
							if (!this.IsLockUpdate)
							{
								// Откладываем при пакетном режиме
								this.BeginUpdate();
							}

							this.RemoveObjectNode(modem);
						}
					}
				}
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion Component Designer generated code



		/// <summary>
		/// Image slots 0 to 3 (group, serial port, modem, modem pool) are the indices used by
		/// OnFillObjectNodeSettings, and the collection becomes the tree's ImagesTree.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspObjectModemPortsControl));
			this.imageeTree = new DevExpress.Utils.ImageCollection(this.components);
			((System.ComponentModel.ISupportInitialize)(this.imageeTree)).BeginInit();
			this.SuspendLayout();
			// 
			// imageeTree
			// 
			this.imageeTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageeTree.ImageStream")));
			this.imageeTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imageeTree.Images.SetKeyName(0, "EquipType_Group_16x16");
			this.imageeTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SerialPort_16x16, "GroupConnection_SerialPort_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
			this.imageeTree.Images.SetKeyName(1, "GroupConnection_SerialPort_16x16");
			this.imageeTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_Modem_16x16, "GroupConnection_Modem_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
			this.imageeTree.Images.SetKeyName(2, "GroupConnection_Modem_16x16");
			this.imageeTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.ModemPool_16x16, "ModemPool_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
			this.imageeTree.Images.SetKeyName(3, "ModemPool_16x16");
			// 
			// VspObjectModemPortsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ImagesTree = this.imageeTree;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspObjectModemPortsControl";
			((System.ComponentModel.ISupportInitialize)(this.imageeTree)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
