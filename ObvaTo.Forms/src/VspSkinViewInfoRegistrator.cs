/*
 * Extends the DevExpress skinned tab header with one extra Custom1 header button. The button
 * appears when the tab control is a VspTabbedMdiManager with ShowButtonWithDocumentList set, and
 * clicking it raises an event. The registrator's factory methods supply the custom control and
 * header view infos. The header view info creates the custom buttons panel and reserves room for
 * it even when the base finds no buttons. The panel builds the button list, and the control view
 * info raises ActiveFilesButtonClick after the base click handling.
 */
using DevExpress.XtraTab;
using DevExpress.XtraTab.Registrator;
using DevExpress.XtraTab.ViewInfo;
using System;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Carries the clicked header button to ActiveFilesButtonClick handlers.
    /// </summary>
    public class ActiveFilesButtonClickEventArgs : EventArgs
    {
        public ActiveFilesButtonClickEventArgs(DevExpress.XtraTab.Buttons.TabButtonInfo button)
        {
            ButtonInfo = button;
        }
        public DevExpress.XtraTab.Buttons.TabButtonInfo ButtonInfo { get; }
    }
    public class VspSkinTabControlViewInfo : DevExpress.XtraTab.ViewInfo.SkinTabControlViewInfo
    {
        public VspSkinTabControlViewInfo(DevExpress.XtraTab.IXtraTab tabControl) : base(tabControl) { }
        public event EventHandler<ActiveFilesButtonClickEventArgs> ActiveFilesButtonClick;
        /// <summary>
        /// The base handling runs first for every button, and the event fires only for Custom1;
        /// Prev, Next and Close get just the base behaviour.
        /// </summary>
        protected override void OnHeaderButtonClick(DevExpress.XtraTab.Buttons.TabButtonInfo button)
        {
            base.OnHeaderButtonClick(button);
            if (button.ButtonType == DevExpress.XtraTab.Buttons.TabButtonType.Custom1)
                ActiveFilesButtonClick?.Invoke(this, new ActiveFilesButtonClickEventArgs(button));
        }
    }
    public class VspSkinTabHeaderViewInfo : DevExpress.XtraTab.ViewInfo.SkinTabHeaderViewInfo
    {
        /// <summary>
        /// Because of the "as" cast, this is null unless the control view info came from
        /// VspSkinViewInfoRegistrator.
        /// </summary>
        public VspSkinTabControlViewInfo ViewInfo => base.ViewInfo as VspSkinTabControlViewInfo;
        public VspSkinTabHeaderViewInfo(BaseTabControlViewInfo viewInfo) : base(viewInfo) { }
        protected override DevExpress.XtraTab.Buttons.TabButtonsPanel CreateHeaderButtons()
        {
            return new VspTabButtonsPanel(ViewInfo);
        }
        /// <summary>
        /// When the base reports Size.Empty, the size is recalculated from the panel if the MDI
        /// manager wants the document-list button. This keeps header space for the single custom
        /// button.
        /// </summary>
        protected override System.Drawing.Size CalcButtonsSize(DevExpress.XtraTab.TabButtons btns)
        {
            var size = base.CalcButtonsSize(btns);
            if (size == System.Drawing.Size.Empty)
            {
                if (VspCommonHelper.IsAssignableTo(ViewInfo.TabControl, typeof(VspTabbedMdiManager)))
                {
                    if (((VspTabbedMdiManager)ViewInfo.TabControl).ShowButtonWithDocumentList)
                        size = Buttons.CalcSize(GraphicsInfo.Graphics);
                }
            }
            return size;
        }
    }
    public class VspTabButtonsPanel : DevExpress.XtraTab.Buttons.TabButtonsPanel
    {
        /// <summary>
        /// Null when the panel's view info is not a VspSkinTabControlViewInfo.
        /// </summary>
        public VspSkinTabControlViewInfo TabViewInfo => base.TabViewInfo as VspSkinTabControlViewInfo;
        public VspTabButtonsPanel(BaseTabControlViewInfo tabViewInfo) : base(tabViewInfo) { }
        /// <summary>
        /// While keepButtons is positive, the current list is kept as it is. Otherwise the list is
        /// rebuilt, with the custom button first and added only when pages exist, followed by Prev,
        /// Next and Close as set in the flags.
        /// </summary>
        protected override void CreateButtonsCore(DevExpress.XtraTab.TabButtons buttons, DevExpress.XtraTab.Buttons.CustomHeaderButtonCollection userButtons)
        {
            if (keepButtons > 0) return;
            this.Buttons.Clear();
            if (TabViewInfo.TabControl.PageCount > 0)
            {
                if (VspCommonHelper.IsAssignableTo(TabViewInfo.TabControl, typeof(VspTabbedMdiManager)))
                {
                    if (((VspTabbedMdiManager)TabViewInfo.TabControl).ShowButtonWithDocumentList)
                        this.Buttons.Add(CreateButton(DevExpress.XtraTab.Buttons.TabButtonType.Custom1));
                }
            }
            if ((buttons & DevExpress.XtraTab.TabButtons.Prev) != TabButtons.None)
                this.Buttons.Add(CreateButton(DevExpress.XtraTab.Buttons.TabButtonType.Prev));
            if ((buttons & DevExpress.XtraTab.TabButtons.Next) != TabButtons.None)
                this.Buttons.Add(CreateButton(DevExpress.XtraTab.Buttons.TabButtonType.Next));
            if ((buttons & DevExpress.XtraTab.TabButtons.Close) != TabButtons.None)
                this.Buttons.Add(CreateButton(DevExpress.XtraTab.Buttons.TabButtonType.Close));
        }
        /// <summary>
        /// Custom1 gets a DropDown glyph in horizontal orientation and the FormSystemMinumumButton
        /// glyph otherwise; every other type comes from the base.
        /// </summary>
        protected override DevExpress.XtraTab.Buttons.TabButtonInfo CreateButton(DevExpress.XtraTab.Buttons.TabButtonType buttonType)
        {
            if (buttonType == DevExpress.XtraTab.Buttons.TabButtonType.Custom1)
                return new DevExpress.XtraTab.Buttons.TabButtonInfo(new DevExpress.XtraEditors.Controls.EditorButton(Orientation == DevExpress.XtraTab.TabOrientation.Horizontal ? DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown : DevExpress.XtraEditors.Controls.ButtonPredefines.FormSystemMinumumButton), buttonType);
            return base.CreateButton(buttonType);
        }
    }
    /// <summary>
    /// Both overrides return the Vsp view infos, which is what makes the custom panel and click
    /// event take effect.
    /// </summary>
    public class VspSkinViewInfoRegistrator : SkinViewInfoRegistrator
    {
        #region XtraTabSkin
        public override BaseTabHeaderViewInfo CreateHeaderViewInfo(BaseTabControlViewInfo viewInfo) { return new VspSkinTabHeaderViewInfo(viewInfo); }

        public override BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl) { return new VspSkinTabControlViewInfo(tabControl); }
        #endregion XtraTabSkin
    }
    /// <summary>
    /// Holds only a VspFormAboutWorkTypeEnum value.
    /// </summary>
    internal class VspFormAboutWork
    {
        internal VspFormAboutWorkTypeEnum Type { get; set; }
    }
}
