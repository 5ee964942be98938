using System.Windows.Forms;
using ObvaTo.Common;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
   /// <summary>
   /// Kind of diagram element. Simple kinds ignore incoming data; Param kinds react to readings.
   /// </summary>
   public enum SchemaItemType
  {
    /// <summary>
    /// Параметр - содержит в себе все компоненты для группы ParamItem
    /// </summary>
    Param=0,
    /// <summary>
    /// Рабочий параметр
    /// </summary>
    ParamItem=1,
    /// <summary>
    /// Простой компонент (ничего не делает при получении данных) 
    /// </summary>
    SimpleItem=2,
    /// <summary>
    /// Простой компонент - надпись (ничего не делает при получении данных)
    /// </summary>
    SimpleLabel=3,
    /// <summary>
    /// Простой компонент - картинка (ничего не делает при получении данных)
    /// </summary>
    SimplePict=4,
    /// <summary>
    /// Простой компонент - графический объект (линия, круг ...)
    /// </summary>
    SimpleGrphObj = 5,
    /// <summary>
    /// Рабочий компонент - вывод значения
    /// </summary>
    ParamValue=6,
    /// <summary>
    /// Рабочий компонент - вывод/ввод значения с кнопкой установки
    /// </summary>
    ParamLabel=7,
    /// <summary>
    /// Рабочий компонент - вывод/ввод значения с кнопкой установки и картинкой
    /// </summary>
    ParamPict =8,
    /// <summary>
    /// Рабочий компонент - кнопка 
    /// </summary>
    ParamBut =9,
    /// <summary>
    /// Обычный графический объект (линия, круг ...). Может работать в качестве параметра и выводить значение.
    /// </summary>
    ParamGrphObj = 10,
    /// <summary>
    /// График значений
    /// </summary>
    ParamGrph =11,
    /// <summary>
    /// Таблица значений
    /// </summary>
    ParamTbl =12,
    /// <summary>
    /// Группа внутри схемы, содержащая дочерний контексты (например, сумма выбранных параметров)
    /// </summary>
    ParamGroupBox = 13,
    /// <summary>
    /// Таблица Excel (для отрисовки "длинных"схем)
    /// </summary>
    ParamSpreadsheet=14,
  }

}
