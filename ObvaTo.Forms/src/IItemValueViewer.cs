using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public interface IItemValueViewer
	{
		/// <summary>
		/// The schema item whose value the viewer shows.
		/// </summary>
		SchemaItem SchemaItem { get; set; }

		/// <summary>
		/// Отобразить форму модально
		/// </summary>    
		DialogResult ShowDialog(IWin32Window owner);

		/// <summary>
		/// Отобразить форму 
		/// </summary>    
		void Show(IWin32Window owner);

		/// <summary>
		/// Открыть окно редактора
		/// </summary>
		void Activate();

		/// <summary>
		/// Закрыть форму окна
		/// </summary>
		void Close();

		/// <summary>
		/// Lets the owner react when the viewer window closes.
		/// </summary>
		event FormClosingEventHandler FormClosing;

		/// <summary>
		/// Конвертировать ед. измерения
		/// </summary>
		bool ConvertMeasureUnits { get; set; }

		/// <summary>
		/// Tells the owner whether the window must be created again before it is shown.
		/// </summary>
		bool IsDisposed { get; }
	}
}
