/*
 * Names the data copy modes, from No through AllByCustomField.
 */
namespace ObvaTo.Update
{
  public enum DataCopyModeEnum
  {
    No,
    All,
    Selected,
    IfExistParent,
    SelectedByCustomField,
    AllByUID,
    AllByCustomField,
  }
}
