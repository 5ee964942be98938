using System;
using System.Linq;
using System.Data;
using ObvaTo.Data;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.External
{
	/// <summary>
	/// Базовый абстрактный класс для всех внешних соединений. Внешние соединения должны быть выполнины на его основе.
	/// </summary>
	public abstract class ExternalConnectionBase : IDisposable
	{
		#region Public properties

		/// <summary>
		/// Объект с настройками подключения.
		/// </summary>
		public ExternalConnectionSettings ConnectionSettings
		{
			get;
			protected set;
		}


		/// <summary>
		/// Свойство показывает, открыто или закрыто внешнее соединение.
		/// </summary>
		public bool IsOpened
		{
			get;
			private set;
		}
		#endregion


		#region IDisposable Members

		/// <summary>
		/// Закрытие соединения и освобождение занятых соединением ресурсов.
		/// </summary>
		public void Dispose()
		{
			// The flag is set before Dispose(true) runs, so a second Dispose call, even one made
			// from inside Close, does nothing.
			if (!this.isDisposed)
			{
				Dispose(this.isDisposed = true);
			}
		}
		#endregion


		#region Private Fields

		/// <summary>
		/// Признак, что соединение закрыто и освобождены все занятые ресурсы.
		/// </summary>
		private bool isDisposed = false;

		#endregion


		#region Construct / Destruct

		/// <summary>
		/// Конструктор объектов данного класса.
		/// </summary>
		/// <param name="connectionSettings">Настройки подключения</param>
		protected ExternalConnectionBase(ExternalConnectionSettings connectionSettings)
		{
			this.ConnectionSettings = connectionSettings;

		}


		/// <summary>
		/// Закрытие соединения и освобождение занятых соединением ресурсов.
		/// </summary>
		/// <param name="disposing">Значение true вызывает освобождение всех ресурсов занятых класом, из вызова непоосредственно пользователем; значение false вызывает освобождение 
		/// ресурсов также из финализатора (метода Finalize) и общий размер освобождаемых ресурсов будет меньше.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Only explicit disposal closes the connection; with false nothing is released here.
			if (disposing)
			{
				this.Close();
			}
		}
		#endregion


		#region Public Methods

		#region Open / Close

		/// <summary>
		/// Открытие внешнего соединения.
		/// </summary>
		/// <param name="throwOnError">Вызов с генерацией исключения в случае ошибки открытия соединения.</param>
		/// <exception cref="ExternalException" />
		public bool Open(bool throwOnError)
		{
			bool result;

			try
			{
				
				// Reopening an opened connection closes it first, so OnOpen always starts from a
				// closed state.
				if (this.IsOpened)
					this.Close();

				// A false result from OnOpen leaves the connection marked closed without calling
				// Close.
				this.IsOpened = result = OnOpen(throwOnError);
			}
			catch (Exception exc)
			{
				// Close resets IsOpened and lets the subclass release what was partly opened. It
				// swallows non-cancel errors, so the original exception is the one rethrown.
				Close();

				// Cancellation always propagates, even when throwOnError is false.
				if (VspCommonHelper.IsCancelException(exc))
					throw;

				if (throwOnError)
					throw;

				result = false;
			}

			return result;
		}


		/// <summary>
		/// Действия при открытии соединения.
		/// </summary>
		/// <param name="throwOnError">Вызов с генерацией исключения в случае ошибки открытия соединения.</param>
		/// <exception cref="ExternalException" />
		protected virtual bool OnOpen(bool throwOnError)
		{
			// Connectors that do not override this can never be opened: Open returns false.
			return false;
		}


		/// <summary>
		/// Закрытие внешнего соединения.
		/// </summary>
		/// <exception cref="ExternalException" />
		public void Close()
		{
			try
			{
				this.OnClose();
			}
			catch (Exception exc)
			{
				// Errors from OnClose are ignored so the connection still ends up closed. A
				// cancellation skips the reset below and leaves IsOpened true.
				if (VspCommonHelper.IsCancelException(exc))
					throw;
			}

			this.IsOpened = false;
		}


		/// <summary>
		/// Действия при закрытии соединения.
		/// </summary>
		/// <exception cref="ExternalException" />
		protected virtual void OnClose()
		{
		}
		#endregion


		/// <summary>
		/// Создание данных для внешнего соединения и заполнение объектов из внешних данных.
		/// </summary>
		/// <param name="work">Внешняя работа.</param>
		/// <exception cref="ExternalException" />
        public virtual ExternalData LoadDefines(ExternalWork work)
		{
            // Null means this connector provides no definitions; callers must expect it.
            return null;
        }


        /// <summary>
        /// Загрузка <see cref="DataTable"/> для внешнего объекта.
        /// </summary>
        /// <param name="work">Внешняя работа.</param>
        /// <param name="obj">Внешний объекта, который влияет только на тип создаваемого
        /// <see cref="DataTable"/>. У этого объекта отсуствуют атрибуты.</param>
        /// <returns><see cref="DataTable"/> сответствующая внешнему объекту.</returns>
        /// <exception cref="ExternalException" />
		public DataTable LoadDataTable(ExternalWork work, ExternalDataObject obj, int? rowsPart)
		{
			return OnLoadDataTable(work, obj, rowsPart);
		}


        /// <summary>
        /// Загрузка <see cref="DataTable"/> для внешнего объекта.
        /// </summary>
        /// <param name="work">Внешняя работа.</param>
        /// <param name="obj">Внешний объекта, который влияет только на тип создаваемого
        /// <see cref="DataTable"/>. У этого объекта отсуствуют атрибуты.</param>
        /// <returns><see cref="DataTable"/> сответствующая внешнему объекту.</returns>
        /// <exception cref="ExternalException" />
		protected virtual DataTable OnLoadDataTable(ExternalWork work, ExternalDataObject obj, int? rowsPart)
		{
			return null;
		}


		/// <summary>
		/// Загрузка объектов из <see cref="ExternalData"/>.
		/// </summary>
		/// <param name="work">Внешняя работа.</param>
		/// <exception cref="ExternalException" />
		public virtual void LoadTables(ExternalWork work)
		{
		}


		/// <summary>
		/// Сохранение объектов в <see cref="ExternalData"/>.
		/// </summary>
		/// <param name="work">Внешняя работа.</param>
		/// <exception cref="ExternalException" />
		public virtual void SaveDefines(ExternalWork work)
		{
        }


        /// <summary>
        /// Сохранение <see cref="DataTable"/> для внешнего объекта.
        /// </summary>
        /// <param name="work">Внешняя работа.</param>
        /// <param name="obj">Внешний объекта.</param>
        /// <param name="dataTable"><see cref="DataTable"/> сответствующая внешнему объекту.</param>
        /// <exception cref="ExternalException" />
		public void SaveDataTable(ExternalWork work, ExternalDataObject obj, DataTable dataTable, int? rowsPart, bool allowUpdateTableStatistic, ref DateTime? minTime)
		{
			// minTime is passed by reference, so a value set by the override reaches the caller.
			OnSaveDataTable(work, obj, dataTable, rowsPart, allowUpdateTableStatistic, ref minTime);
		}

        /// <summary>
        /// Сохранение <see cref="DataTable"/> для внешнего объекта.
        /// </summary>
        /// <param name="work">Внешняя работа.</param>
        /// <param name="obj">Внешний объекта.</param>
        /// <param name="dataTable"><see cref="DataTable"/> сответствующая внешнему объекту.</param>
        /// <exception cref="ExternalException" />
		public virtual void OnSaveDataTable(ExternalWork work, ExternalDataObject obj, DataTable dataTable, int? rowsPart, bool allowUpdateTableStatistic, ref DateTime? minTime)
		{
		}
		#endregion


		#region Protected Methods
		
		/// <summary>
		/// Создание пустой группы соединений для данных внешнего источника.
		/// </summary>
		/// <param name="externalData">Корневой объект исходящих данных внешнего источника.</param>
		/// <returns>Данные для соединения.</returns>
		protected ExternalGroupConnection CreateEmptyGroup(ExternalData externalData)
		{
            // First throws InvalidOperationException when externalData has no system nodes.
            return new ExternalGroupConnection
            {
                Data = externalData,
                Id = 0,
                SystemNode = externalData.SystemNodes.Values.First(),
                Type = ConnectionTypeEnum.IP,
                IsAlone = false,
                Name = string.Empty,
                RxDelay = SpDef.DbGroupConnection.Default_RxDelay,
            };
		}
		#endregion
	}
}
