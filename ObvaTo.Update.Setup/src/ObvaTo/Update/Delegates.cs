using System.Windows.Forms;

namespace ObvaTo.Update;

/// <summary>
/// Реализует callback по запросу на перезапись файла.
/// </summary>
/// <param name="filename">Полный путь к запрашиваемому файлу.</param>
public delegate DialogResult QueryDialogResult(string filename);
