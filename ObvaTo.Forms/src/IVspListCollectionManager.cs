using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Предоставляет методы работы с коллекцией
	/// </summary>
	public interface IVspListCollectionManager
	{
		/// <summary>
		/// Инициализирует коллекцию
		/// </summary>
		void Init(UnitOfWork session, VspListCollectionControlBase owner);

		/// <summary>
		/// Создать копию
		/// </summary>
		IVspListCollectionManager Clone();

		/// <summary>
		/// Загрузить объект
		/// </summary>
		VspListCollectionItem LoadObject(int id);

		/// <summary>
		/// Загрузить объекты из БД по указанным id
		/// </summary>
		VspListCollectionItem[] LoadObjects(IEnumerable<int> objectIds);

		/// <summary>
		/// Загрузить объекты из БД кроме указанных id
		/// </summary>
		VspListCollectionItem[] LoadObjectsExcept(IEnumerable<int> objectIds);
	}
}
