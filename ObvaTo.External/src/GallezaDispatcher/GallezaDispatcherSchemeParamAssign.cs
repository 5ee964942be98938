/*
 * Pairs an archive-field assignment with a current-parameter assignment; ToString joins their
 * names with " - ", leaving a null side blank.
 */
namespace ObvaTo.External.GallezaDispatcher {
	internal class GallezaDispatcherSchemeParamAssign  {

		internal DbVdEquipAssignField ArchiveField { get; set; }
		internal DbVdEquipAssignParameter CurrentParametr { get; set; }

		public override string ToString() {
			return ArchiveField?.ArchiveFieldId.Name + " - " + CurrentParametr?.CurrentParameterId.Name;
		}
	}
}
