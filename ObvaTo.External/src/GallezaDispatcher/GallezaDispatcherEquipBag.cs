/*
 * Holds an ExternalEquip together with its DbVdSpServer and DbVdEquip records as one settable
 * group.
 */
namespace ObvaTo.External.GallezaDispatcher {

	internal class GallezaDispatcherEquipBag {

		internal ExternalEquip Equip { get; set; }
		internal DbVdSpServer VdSpServer { get; set; }
		internal DbVdEquip VdEquip { get; set; }

		internal GallezaDispatcherEquipBag() {
		}
	}
}
