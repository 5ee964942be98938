/*
 * Two column-visibility flags; by default display text shows and values are hidden.
 */
namespace ObvaTo.Forms {
    public class AnalysisEquipCustomizingSettings {
        public bool HideDisplayTextColumns = false;
        public bool HideValueColumns = true;
    }
}
