/*
 * Tracks the application's forms, stores per-form window configuration, and manages the global
 * DevExpress skin. Forms register once and unregister themselves when closed. CreateForm reuses an
 * open form of the same type whose IsSuch accepts the parameters, or builds and loads a new one;
 * OpenForm also shows new forms. The current skin, palette and form-title flag change only through
 * SetSkin. A skin menu built by MakeSkinMenuItems and InitSkinMenu shows that state, clicks save
 * it to the client configuration, and a FileSystemWatcher reapplies it when that file changes. The
 * flag lockMenuChangeSkin, shared by menu setup, popup sync and the click handler, keeps
 * programmatic check changes from being applied or saved.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObvaTo.External;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Менеджер форм.
    /// </summary>
    public static class VspFormManager
    {
        /// <summary>
        /// Set while the menu is filled or re-synced on popup; MenuChangeSkin_ItemClick returns at
        /// once while it is true, so nothing is applied or saved during those updates.
        /// </summary>
        private static bool lockMenuChangeSkin;
        /// <summary>
        /// Null until StartClientConfigDesignWatcher succeeds, and null again after
        /// StopClientConfigDesignWatcher, so at most one watcher exists at a time.
        /// </summary>
        private static FileSystemWatcher clientConfigDesignWatcher;

        /// <summary>Ключ параметров опроса настроек в словаре Objects.</summary>
        public const string PollDataSettings = "Common.PollData.Settings";

        /// <summary>
        /// Holds every per-form configuration; LoadConfiguration, SaveConfiguration and both
        /// GetFormConfiguration overloads delegate to this single instance.
        /// </summary>
        private static VspFormConfigurationFile formConfigurationFile = new VspFormConfigurationFile();


        private static List<Form> forms { get; set; }
        public static ReadOnlyCollection<Form> Forms { get; private set; }
        public static bool SkinFormTitles { get; private set; }
        public static string SkinPaletteName { get; private set; }
        public static SkinObject SkinObject { get; private set; }
        public static bool NeedNewSystemEnter { get; set; }
        public static string AppCaptionName { get; set; }
        public static Form MainForm { get; set; }
        /// <summary>
        /// Raised by the private CreateForm with a null sender for any exception thrown while
        /// finding, creating or loading a form.
        /// </summary>
        public static event VspFormErrorEventHandler CatchError;
        /// <summary>
        /// Static, process-wide bag keyed by strings such as PollDataSettings; entries stay until
        /// removed.
        /// </summary>
        public static Dictionary<string, object> Objects { get; private set; } = new Dictionary<string, object>();
        public static VspLog Log { get; set; }


        /// <summary>
        /// The same list instance backs both forms and Forms, so the read-only view shows
        /// registrations and removals immediately without copying.
        /// </summary>
        static VspFormManager()
        {
            NeedNewSystemEnter = false;
            var fors = new List<Form>();
            forms = fors;
            Forms = new ReadOnlyCollection<Form>(fors);
        }

        /// <summary>
        /// The Contains check keeps duplicates out of the list and stops FormClosed from being
        /// subscribed twice, which would run UnregForm twice for one close.
        /// </summary>
        internal static void RegForm(Form form)
        {
            if (forms.Contains(form) == false)
            {
                forms.Add(form);
                form.FormClosed += new FormClosedEventHandler(form_FormClosed);
            }
        }

        internal static void UnregForm(Form form)
        {
            // Removing a new delegate instance works because delegates compare by target and
            // method, and this handler is static. Calling UnregForm before the form closes
            // therefore leaves no handler behind.
            form.FormClosed -= new FormClosedEventHandler(form_FormClosed);
            forms.Remove(form);
            // Clears MainForm so the wait-cursor code and the config watcher never reach a form
            // that has already closed.
            if (MainForm == form)
            {
                MainForm = null;
            }
        }

        private static void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            UnregForm((Form)sender);
        }


        /// <summary>Загружает конфигурацию форм из файла.</summary>
        /// <returns>Результат операции.</returns>
        public static bool LoadConfiguration()
        {
            return formConfigurationFile.Load();
        }

        /// <summary>Сохраняет конфигурацию форм в файл.</summary>
        /// <returns>Результат операции.</returns>
        public static bool SaveConfiguration()
        {
            return formConfigurationFile.Save();
        }

        /// <summary>Получает конфигурацию формы.</summary>
        /// <param name="form">Форма.</param>
        /// <param name="createIfDontExist">Создать конфигурацию формы, если она не существует.</param>
        /// <returns>Конфигурация формы.</returns>
        public static VspFormConfiguration GetFormConfiguration(Form form, bool createIfDontExist)
        {
            // Checks run in order. A form that is neither special type is keyed by its own runtime
            // type, so each form class gets a separate configuration entry.
            if (form is GroupOperationBaseForm groupOperationBase)
            {
                // Если это папка с группой операций, то тип будет формы операции, потому что папки создаются динамически.
                return formConfigurationFile.GetFormConfiguration(groupOperationBase.FormManager.GetType(), createIfDontExist);
            }

            if (form is WebViewListCollectionItemChooserForm webViewListCollectionItemChooser)
            {
                // Если это форма выбора элемента, то тип будет формы операции, потому что формы выбора создаются динамически.
                return formConfigurationFile.GetFormConfiguration(webViewListCollectionItemChooser.FormManager.GetType(), createIfDontExist);
            }

            return formConfigurationFile.GetFormConfiguration(form.GetType(), createIfDontExist);
        }

        /// <summary>Получает конфигурацию формы.</summary>
        /// <param name="typeOfForm">Тип формы.</param>
        /// <param name="createIfDontExist">Создать конфигурацию формы, если она не существует.</param>
        /// <returns>Конфигурация формы.</returns>
        public static VspFormConfiguration GetFormConfiguration(Type typeOfForm, bool createIfDontExist)
        {
            return formConfigurationFile.GetFormConfiguration(typeOfForm, createIfDontExist);
        }

        /// <summary>Возвращает имя устройства дисплея.</summary>
        /// <param name="screen">Дисплей.</param>
        /// <returns>Имя устройства дисплея.</returns>
        public static string GetNormalScreenDeviceName(this Screen screen)
        {
            // The device name can carry a trailing null character and padding; everything from the
            // first '\0' is cut off. For example, "ABC\0xyz" becomes "ABC", and a name without
            // '\0' is returned unchanged.
            var zeroPos = screen.DeviceName.IndexOf('\0');
            return zeroPos == -1 ? screen.DeviceName : screen.DeviceName.Remove(zeroPos);
        }

        /// <summary>Копирует экран из окна в окно.</summary>
        /// <param name="typeOfFormFrom">Тип формы источника.</param>
        /// <param name="showTypeFrom">Тип представления формы источника.</param>
        /// <param name="typeOfFormTo">Тип формы приемника.</param>
        /// <param name="showTypeTo">Тип представления формы приемника.</param>
        /// <returns>Результат операции.</returns>
        public static bool CopyScreen(Type typeOfFormFrom, VspFormShowTypeEnum showTypeFrom, Type typeOfFormTo, VspFormShowTypeEnum showTypeTo)
        {
            // The source is only read and never created. If either its configuration or its
            // location for showTypeFrom is missing, the method returns false and nothing changes.
            VspFormConfiguration cfgFrom = GetFormConfiguration(typeOfFormFrom, false);

            if (cfgFrom != null)
            {
                VspFormConfigurationLocation locationFrom = cfgFrom.GetLocation(showTypeFrom, false);
                if (locationFrom != null)
                {
                    // The target configuration and location are created if absent, so the copy
                    // succeeds even for a form type that has never been shown.
                    VspFormConfigurationLocation locationTo = GetFormConfiguration(typeOfFormTo, true).GetLocation(showTypeTo, true);
                    // Only the screen is copied. When it differs, the stored position is cleared
                    // so coordinates that belonged to another display are not reused. The method
                    // still returns true when the screens already match.
                    if (locationTo.ScreenDeviceName != locationFrom.ScreenDeviceName)
                    {
                        locationTo.ScreenDeviceName = locationFrom.ScreenDeviceName;
                        locationTo.Position = null;
                    }
                    return true;
                }
            }

            return false;
        }

        public static void SetSkin(VspClientConfigurationDesign design)
        {
            // A blank or unknown skin name falls through to the fallback below. First throws if
            // "Office 2016 Colorful" is not in OrderedSkins. The saved palette is dropped in the
            // fallback, but SkinFormTitles from the design is kept in both paths.
            if (StringHelper.IsNullOrWhiteSpace(design.SkinName) == false)
            {
                SkinObject found = SkinCollectionHelper.OrderedSkins.FirstOrDefault(c => c.SkinName == design.SkinName);
                if (found != null)
                {
                    SetSkin(found, design.SkinPaletteName, design.SkinFormTitles);
                    return;
                }
            }

            // Установка скина по умолчанию
            SetSkin(SkinCollectionHelper.OrderedSkins.First(c => c.SkinName == "Office 2016 Colorful"), null, design.SkinFormTitles);
        }

        /// <summary>
        /// The three public properties are stored first, so they reflect the request even when no
        /// visual change is made.
        /// </summary>
        public static void SetSkin(SkinObject skinObject, string paletteName, bool allowFormSkins)
        {
            SkinObject = skinObject;
            SkinPaletteName = paletteName;
            SkinFormTitles = allowFormSkins;

            bool needUpdate = false;

            // Приведение varName к одному значению при одинаковом имени.
            string varName = StringHelper.IsNullOrWhiteSpace(UserLookAndFeel.Default.ActiveSvgPaletteName) == false ? UserLookAndFeel.Default.ActiveSvgPaletteName : null;
            string inName = StringHelper.IsNullOrWhiteSpace(paletteName) == false ? paletteName : null;

            // SetSkinStyle runs only when the skin or the normalized palette differs. For example,
            // if the active skin matches and the active palette is blank, calling with "" gives
            // null == null, which takes the else branch.
            if (skinObject != null && (UserLookAndFeel.Default.SkinName != skinObject.SkinName || varName != inName))
            {
                bool paletteApplied = false;
                // The palette is applied only if the collected palettes for this skin contain that
                // exact name; otherwise the skin is applied plainly and its palette is left to
                // DevExpress.
                if (StringHelper.IsNullOrWhiteSpace(paletteName) == false)
                {
                    Dictionary<string, Dictionary<string, SkinSvgPalette>> skinSvgPalettes = CollectSkinSvgPalettes();
                    if (skinSvgPalettes.TryGetValue(skinObject.SkinName, out Dictionary<string, SkinSvgPalette> palettes))
                    {
                        if (palettes.ContainsKey(paletteName) == true)
                        {
                            UserLookAndFeel.Default.SetSkinStyle(skinObject.SkinName, paletteName);
                            paletteApplied = true;
                        }
                    }
                }
                if (!paletteApplied)
                {
                    UserLookAndFeel.Default.SetSkinStyle(skinObject.SkinName);
                }
            }
            else
            {
                // With nothing to restyle, including a null skinObject, a change notification is
                // still forced, so listeners see a new SkinFormTitles value.
                needUpdate = true;
            }

            if (needUpdate)
            {
                LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
            }
        }

        /// <summary>
        /// Built by reflection on every call, with no caching. It uses public static fields of
        /// SkinSvgPalette whose type also implements IOwnerSkinSvgPalette, skips owners with an
        /// empty PaletteSet, and keys each set by the owner's SkinStyle string.
        /// </summary>
        private static Dictionary<string, Dictionary<string, SkinSvgPalette>> CollectSkinSvgPalettes()
        {
            var result = new Dictionary<string, Dictionary<string, SkinSvgPalette>>();

            FieldInfo[] fields = typeof(SkinSvgPalette).GetFields();
            foreach (FieldInfo field in fields)
            {
                if (field.IsPublic == true && field.IsStatic == true && field.FieldType.IsAssignableTo(typeof(SkinSvgPalette)) && field.FieldType.IsAssignableTo(typeof(IOwnerSkinSvgPalette)))
                {
                    if (field.GetValue(null) is IOwnerSkinSvgPalette skinSvgPalette)
                    {
                        if (skinSvgPalette.PaletteSet.Count > 0)
                        {
                            result.Add((string)((SkinSvgPalette)skinSvgPalette).SkinStyle, skinSvgPalette.PaletteSet);
                        }
                    }
                }
            }

            // Добавляем устаревшее новой палитре.
            if (result.ContainsKey(SkinStyle.Office2019DarkGray) == false && result.TryGetValue(SkinStyle.Office2019Colorful, out Dictionary<string, SkinSvgPalette> oldPalettes))
            {
                result[SkinStyle.Office2019DarkGray] = new Dictionary<string, SkinSvgPalette>(oldPalettes);
            }

            return result;
        }


        /// <summary>
        /// Only IVspForm instances whose exact runtime type is T are candidates, so subclasses of T
        /// and non-IVspForm forms are never reused. The first form whose IsSuch accepts formParams
        /// wins.
        /// </summary>
        private static CreateFormResult<T> CreateForm<T>(VspFormParams formParams, bool showErrors) where T : Form, new()
        {
            try
            {
                // Поиск открытой формы.
                var form = default(T);
                foreach (IVspForm openForm in Application.OpenForms.OfType<IVspForm>())
                {
                    if (openForm.GetType() == typeof(T))
                    {
                        if (openForm.IsSuch(formParams))
                        {
                            form = (T)openForm;
                            break;
                        }
                    }
                }

                // A reused form is restored if minimized, activated and told through
                // Engine.FormFound that it was found again. The result is marked as not new.
                if (form != null)
                {
                    // Форма найдена.
                    if (form.WindowState == FormWindowState.Minimized)
                    {
                        form.WindowState = FormWindowState.Normal;
                    }
                    form.Activate();

                    // Проверяем, не закончилась ли уже операция загрузки данных формы.
                    if (form is IVspForm vspForm)
                    {
                        vspForm.Engine.FormFound();
                    }
                    return new CreateFormResult<T>(form, false);
                }

                // Форма не найдена - создаём новую.
                var createdForm = default(T);
                try
                {
                    // Загружаем клиентскую конфиг.
                    VspGlobal.ClientConfiguration.Load();

                    // Создаем форму
                    createdForm = new T();
                    if (createdForm is IVspForm vspForm)
                    {
                        vspForm.Engine.Params = formParams;
                        vspForm.LoadData();
                    }
                }
                catch
                {
                    // createdForm is still null if the constructor itself threw. Otherwise the
                    // half-built form is disposed before the exception is rethrown to the outer
                    // handler.
                    if (createdForm != null)
                    {
                        createdForm.Dispose();
                    }
                    throw;
                }
                return new CreateFormResult<T>(createdForm, true);
            }
            catch (Exception ex)
            {
                // Регистрация ошибки.
                if (CatchError != null)
                {
                    CatchError(null, new VspFormErrorEventArgs(ex));
                }

                return null;
            }
        }

        private static object OpenForm<T>(VspFormParams Params) where T : Form, new()
        {
            return OpenForm<T>(Params, out _);
        }

        /// <summary>
        /// createResult is assigned inside the condition, so the out value holds the create result
        /// whenever CreateForm succeeded, even if showing then failed.
        /// </summary>
        private static object OpenForm<T>(VspFormParams Params, out CreateFormResult<T> createResult) where T : Form, new()
        {
            createResult = null;

            try
            {
                // The main form shows a wait cursor while the form is found or built. Both the
                // normal and the exception path restore it.
                if (MainForm != null)
                {
                    MainForm.Cursor = Cursors.WaitCursor;
                }
                object ret = null;

                if ((createResult = CreateForm<T>(Params, false)) != null)
                {
                    // Only new IVspForm forms are shown, and ShowWithParams' value is returned. A
                    // reused form was only activated, so null is returned, as it also is for a new
                    // form that is not an IVspForm.
                    if (createResult.IsNewForm)
                    {
                        if (createResult.Form is IVspForm vspForm)
                        {
                            ret = vspForm.ShowWithParams();
                        }
                    }
                }

                if (MainForm != null)
                {
                    MainForm.Cursor = Cursors.Default;
                }

                return ret;
            }
            catch
            {
                if (MainForm != null)
                {
                    MainForm.Cursor = Cursors.Default;
                }

                return null;
            }
        }






        /// <summary>
        /// These overloads fill defaults: a null previous form, VspFormShowTypeEnum.Alone and
        /// VspFormReasonTypeEnum.Default. Errors surface only through CatchError and a null result.
        /// </summary>
        public static CreateFormResult<T> CreateForm<T>() where T : Form, new()
        {
            return CreateForm<T>(new VspFormParams(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default), false);
        }

        public static CreateFormResult<T> CreateForm<T>(Form previousForm) where T : Form, new()
        {
            return CreateForm<T>(new VspFormParams(previousForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default), false);
        }

        public static CreateFormResult<T> CreateForm<T>(Form previousForm, VspFormShowTypeEnum showType) where T : Form, new()
        {
            return CreateForm<T>(new VspFormParams(previousForm, showType, VspFormReasonTypeEnum.Default), false);
        }

        public static CreateFormResult<T> CreateForm<T>(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType) where T : Form, new()
        {
            return CreateForm<T>(new VspFormParams(previousForm, showType, reasonType), false);
        }

        public static CreateFormResult<T> CreateForm<T>(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType, params object[] objects) where T : Form, new()
        {
            return CreateForm<T>(new VspFormParams(previousForm, showType, reasonType, objects), false);
        }

        /// <summary>
        /// These wrappers use the same defaults as the CreateForm overloads. They return the value
        /// from ShowWithParams, or null when the form was reused or could not be opened.
        /// </summary>
        public static object OpenForm<T>() where T : Form, new()
        {
            return OpenForm<T>(new VspFormParams(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default));
        }

        public static object OpenForm<T>(Form previousForm) where T : Form, new()
        {
            return OpenForm<T>(new VspFormParams(previousForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default));
        }

        public static object OpenForm<T>(Form previousForm, VspFormShowTypeEnum showType) where T : Form, new()
        {
            return OpenForm<T>(new VspFormParams(previousForm, showType, VspFormReasonTypeEnum.Default));
        }

        public static object OpenForm<T>(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType) where T : Form, new()
        {
            return OpenForm<T>(new VspFormParams(previousForm, showType, reasonType));
        }

        public static object OpenForm<T>(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType, params object[] objects) where T : Form, new()
        {
            return OpenForm<T>(new VspFormParams(previousForm, showType, reasonType, objects));
        }

        /// <summary>
        /// Exposes the create result, so a caller can reach a reused form and see IsNewForm, since
        /// the return value is null in that case.
        /// </summary>
        public static object OpenForm<T>(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType, out CreateFormResult<T> createResult, params object[] objects) where T : Form, new()
        {
            return OpenForm<T>(new VspFormParams(previousForm, showType, reasonType, objects), out createResult);
        }

        /// <summary>
        /// Builds a fresh set of menu items on each call, even though the overload below ignores
        /// them if the menu is already filled.
        /// </summary>
        public static void InitSkinMenu(BarSubItem designBarSubItem)
        {
            InitSkinMenu(designBarSubItem, MakeSkinMenuItems());
        }

        /// <summary>Заполняет меню выбора скина.</summary>
        /// <param name="designBarSubItem">Пункт меню выбора скина.</param>
        public static void InitSkinMenu(BarSubItem designBarSubItem, MakeSkinMenuItemsResult skinMenuItems)
        {
            // A menu that already has links is left untouched, so filling happens once per menu; a
            // null menu or null item set is ignored.
            if (designBarSubItem == null || designBarSubItem.ItemLinks.Count > 0 || skinMenuItems == null)
            {
                return;
            }

            // The lock, BeginUpdate and EndUpdate bracket the whole fill. Items are registered
            // with the bar manager before they are linked into the menu.
            lockMenuChangeSkin = true;

            designBarSubItem.Manager.BeginUpdate();

            designBarSubItem.Manager.Items.AddRange(skinMenuItems.ItemsToBarManager.ToArray());
            BarItemLink itemLink;
            foreach (var item in skinMenuItems.ItemsToMenu)
            {
                itemLink = designBarSubItem.ItemLinks.Add(item.Item1);
                // The tuple's second value marks a link that starts a new visual group in the
                // menu.
                if (item.Item2)
                {
                    itemLink.BeginGroup = true;
                }
            }

            designBarSubItem.Manager.EndUpdate();

            // From now on each popup re-syncs the check marks with the current skin state, which
            // may have been changed by code or by the config watcher.
            designBarSubItem.Popup += DesignBarSubItem_Popup;

            lockMenuChangeSkin = false;
        }

        /// <summary>Генерирует скины для меню.</summary>
        /// <returns>Результат создания скинов для меню.</returns>
        public static MakeSkinMenuItemsResult MakeSkinMenuItems()
        {
            BarItem itemToMenu;
            var result = new MakeSkinMenuItemsResult();

            // Подменю
            var bonusSkins = new BarSubItem();
            // The bonus and theme submenus are created first, so they lead the menu; the bonus
            // submenu starts a group.
            bonusSkins.Caption = "Бонусные обложки";
            result.ItemsToBarManager.Add(bonusSkins);
            result.ItemsToMenu.Add(new Tuple<BarItem, bool>(bonusSkins, true));

            var themeSkins = new BarSubItem();
            themeSkins.Caption = "Тематические обложки";
            result.ItemsToBarManager.Add(themeSkins);
            result.ItemsToMenu.Add(new Tuple<BarItem, bool>(themeSkins, false));

            // Регистрация бонусных скинов
            BonusSkins.Register();

            var skinSvgPalettes = CollectSkinSvgPalettes();

            // Добавление вариантов скинов в меню
            bool isFirstDefault = false;
            var skinsList = new List<SkinObject>();
            // Skins of the default category come first, then all others; each part is sorted by
            // its display caption.
            skinsList.AddRange(SkinCollectionHelper.OrderedSkins.Where(c => c.SkinCategory == SkinCategory.Default).OrderBy(c => SkinHelper.GetSkinCaptionBySkinName(c.SkinName)));
            skinsList.AddRange(SkinCollectionHelper.OrderedSkins.Where(c => c.SkinCategory != SkinCategory.Default).OrderBy(c => SkinHelper.GetSkinCaptionBySkinName(c.SkinName)));
            foreach (SkinObject skinObject in skinsList)
            {
                // A skin with SVG palettes becomes a submenu with one check item per palette,
                // excluding the default palette. A skin without palettes becomes a single check
                // item tagged with its SkinObject.
                if (skinSvgPalettes.TryGetValue(skinObject.SkinName, out Dictionary<string, SkinSvgPalette> palettes))
                {
                    var skinItem = new BarSubItem();
                    skinItem.Caption = SkinHelper.GetSkinCaptionBySkinName(skinObject.SkinName);
                    skinItem.ItemClick += MenuChangeSkin_ItemClick;
                    skinItem.Tag = skinObject;
                    skinItem.ImageOptions.SvgImage = SkinCollectionHelper.GetSvgSkinIcon(skinObject.SkinName);
                    if (skinItem.ImageOptions.SvgImage == null)
                    {
                        skinItem.ImageOptions.Image = SkinCollectionHelper.GetSkinIcon(skinObject.SkinName, SkinIconsSize.Small);
                    }
                    foreach (var palette in palettes.Where(c => c.Key != Skin.DefaultSkinPaletteName).OrderBy(c => c.Key))
                    {
                        var paletteItem = new BarCheckItem();
                        paletteItem.Caption = palette.Key;
                        // GroupIndex 1 puts all skin and palette check items into one radio group,
                        // so checking one unchecks the rest across all submenus.
                        paletteItem.GroupIndex = 1;
                        paletteItem.ItemClick += MenuChangeSkin_ItemClick;
                        paletteItem.Checked = SkinObject?.SkinName == skinObject.SkinName && SkinPaletteName == palette.Key;
                        // The tag pairs the skin with the palette; both the click handler and the
                        // popup sync read it back by type from the array.
                        paletteItem.Tag = new object[] { skinObject, palette.Value };

                        result.ItemsToBarManager.Add(paletteItem);
                        skinItem.ItemLinks.Add(paletteItem);
                    }

                    result.ItemsToBarManager.Add(skinItem);
                    itemToMenu = skinItem;
                }
                else
                {
                    var skinItem = new BarCheckItem();
                    skinItem.Caption = SkinHelper.GetSkinCaptionBySkinName(skinObject.SkinName);
                    skinItem.GroupIndex = 1;
                    skinItem.ItemClick += MenuChangeSkin_ItemClick;
                    skinItem.Checked = SkinObject?.SkinName == skinObject.SkinName;
                    skinItem.Tag = skinObject;
                    skinItem.ImageOptions.SvgImage = SkinCollectionHelper.GetSvgSkinIcon(skinObject.SkinName);
                    if (skinItem.ImageOptions.SvgImage == null)
                    {
                        skinItem.ImageOptions.Image = SkinCollectionHelper.GetSkinIcon(skinObject.SkinName, SkinIconsSize.Small);
                    }

                    result.ItemsToBarManager.Add(skinItem);

                    itemToMenu = skinItem;
                }

                // Bonus skins go into the bonus submenu and theme skins into the theme submenu.
                // Any other skin is linked at the top level, where the first one starts a group.
                if (SkinCollectionHelper.IsBonusSkin(skinObject.SkinName))
                {
                    bonusSkins.ItemLinks.Add(itemToMenu);
                }
                else if (SkinCollectionHelper.IsThemeSkin(skinObject.SkinName))
                {
                    themeSkins.ItemLinks.Add(itemToMenu);
                }
                else
                {
                    if (!isFirstDefault)
                    {
                        isFirstDefault = true;
                        result.ItemsToMenu.Add(new Tuple<BarItem, bool>(itemToMenu, true));
                    }
                    else
                    {
                        result.ItemsToMenu.Add(new Tuple<BarItem, bool>(itemToMenu, false));
                    }
                }
            }

            return result;
        }

        /// <summary>Синхронизирует иконку меню с выбором скина.</summary>
        /// <param name="designBarSubItem">Пункт меню.</param>
        public static void UpdateSkinMenuIcon(BarSubItem designBarSubItem)
        {
            if (designBarSubItem == null)
            {
                return;
            }

            if (SkinObject != null)
            {
                // The SVG icon is assigned inline; when it is null, the raster icon of the same
                // skin is used instead. With no skin set, both images are cleared.
                if ((designBarSubItem.ImageOptions.SvgImage = SkinCollectionHelper.GetSvgSkinIcon(SkinObject.SkinName)) == null)
                {
                    designBarSubItem.ImageOptions.Image = SkinCollectionHelper.GetSkinIcon(SkinObject.SkinName, SkinIconsSize.Small);
                }
            }
            else
            {
                designBarSubItem.ImageOptions.SvgImage = null;
                designBarSubItem.ImageOptions.Image = null;
            }
        }

        /// <summary>
        /// Runs on every popup. It walks all nested items and, under the lock, makes the checks
        /// match SkinFormTitles, SkinObject and SkinPaletteName.
        /// </summary>
        private static void DesignBarSubItem_Popup(object sender, EventArgs e)
        {
            if (SkinObject == null)
            {
                return;
            }

            if (sender is not BarSubItem menu)
            {
                return;
            }

            var childItems = VspFormCommonHelper.GetAllChildBarItems(menu);

            lockMenuChangeSkin = true;

            BarCheckItem allowFormSkinsMenu = childItems.OfType<BarCheckItem>().FirstOrDefault(c => c.Tag is string s && s == "AllowFormSkins");
            if (allowFormSkinsMenu != null)
            {
                if (allowFormSkinsMenu.Checked != SkinFormTitles)
                {
                    allowFormSkinsMenu.Checked = SkinFormTitles;
                }
            }

            Dictionary<string, Dictionary<string, SkinSvgPalette>> skinSvgPalettes = CollectSkinSvgPalettes();
            BarCheckItem needCheckedMenu;
            // For a skin with palettes, the matching item is the palette entry whose name equals
            // SkinPaletteName. If no palette is set, nothing matches and the checks are left as
            // they are.
            if (skinSvgPalettes.ContainsKey(SkinObject.SkinName))
            {
                needCheckedMenu = childItems.OfType<BarCheckItem>().FirstOrDefault(c =>
                {
                    if (c.Tag is object[] objs)
                    {
                        var objSkinObject = objs.OfType<SkinObject>().FirstOrDefault();
                        if (objSkinObject != null)
                        {
                            if (objSkinObject.SkinName == SkinObject.SkinName)
                            {
                                var objSkinSet = objs.OfType<SkinSvgPalette>().FirstOrDefault();
                                if (objSkinSet != null)
                                {
                                    return (string)objSkinSet == SkinPaletteName;
                                }
                            }
                        }
                    }
                    return false;
                });
            }
            else
            {
                needCheckedMenu = childItems.OfType<BarCheckItem>().FirstOrDefault(c => c.Tag is SkinObject skinObject && skinObject.SkinName == SkinObject.SkinName);
            }
            if (needCheckedMenu != null)
            {
                // Checked is set only when needed; the radio group clears the previously checked
                // item.
                if (!needCheckedMenu.Checked)
                {
                    needCheckedMenu.Checked = true;
                }
            }

            lockMenuChangeSkin = false;
        }

        /// <summary>
        /// Only exact BarCheckItem clicks are handled, so clicks on the palette submenus themselves
        /// do nothing. The tag picks the action: the "AllowFormSkins" string toggles form titles, a
        /// SkinObject picks a skin without a palette, and an object array picks a skin and palette.
        /// </summary>
        private static void MenuChangeSkin_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (lockMenuChangeSkin)
            {
                return;
            }

            if (e.Item.GetType() == typeof(BarCheckItem))
            {
                BarCheckItem barCheckItem = (BarCheckItem)e.Item;
                if (barCheckItem.Tag is string tStr)
                {
                    if (tStr == "AllowFormSkins")
                    {
                        SetSkin(SkinObject, SkinPaletteName, barCheckItem.Checked);
                    }
                }
                else if (barCheckItem.Tag is SkinObject tSkinObject)
                {
                    SetSkin(tSkinObject, null, SkinFormTitles);
                }
                else if (barCheckItem.Tag is object[] tObjs)
                {
                    var objSkinObject = tObjs.OfType<SkinObject>().FirstOrDefault();
                    if (objSkinObject != null)
                    {
                        var objSkinSet = tObjs.OfType<SkinSvgPalette>().FirstOrDefault();
                        if (objSkinSet != null)
                        {
                            SetSkin(objSkinObject, (string)objSkinSet, SkinFormTitles);
                        }
                    }
                }

                // The file is reloaded before the design fields are written, so other settings
                // changed on disk are not overwritten with stale values. The save also fires the
                // watcher, which then finds equal values and stops.
                ObvaTo.VspGlobal.ClientConfiguration.Load();
                ObvaTo.VspGlobal.ClientConfiguration.Design.SkinName = SkinObject?.SkinName;
                ObvaTo.VspGlobal.ClientConfiguration.Design.SkinPaletteName = SkinPaletteName;
                ObvaTo.VspGlobal.ClientConfiguration.Design.SkinFormTitles = SkinFormTitles;
                ObvaTo.VspGlobal.ClientConfiguration.Save();
            }
        }

        public static bool StartClientConfigDesignWatcher()
        {
            if (clientConfigDesignWatcher != null)
            {
                return false;
            }

            // Fails without creating a watcher when one is already running or the data directory
            // is missing.
            if (Directory.Exists(VspGlobal.GetPath(VspPathEnum.DataDir, VspPathStoreEnum.ProgramData)) == false)
            {
                return false;
            }

            try
            {
                clientConfigDesignWatcher = new FileSystemWatcher();
                clientConfigDesignWatcher.Path = VspGlobal.GetPath(VspPathEnum.DataDir, VspPathStoreEnum.ProgramData);
                // Only last-write changes to the client configuration file are watched, but
                // creation and deletion go to the same handler.
                clientConfigDesignWatcher.NotifyFilter = NotifyFilters.LastWrite;
                clientConfigDesignWatcher.Filter = "VspClientConfiguration.cfg";
                clientConfigDesignWatcher.Changed += ClientConfigDesignWatcher_Changed;
                clientConfigDesignWatcher.Created += ClientConfigDesignWatcher_Changed;
                clientConfigDesignWatcher.Deleted += ClientConfigDesignWatcher_Changed;
                clientConfigDesignWatcher.EnableRaisingEvents = true;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Watcher events arrive off the UI thread. Each event loads a fresh configuration object,
        /// retrying until it loads or GetTickCountDiff from the start reaches 1000. This copes with
        /// a file that is still being written or locked.
        /// </summary>
        private static void ClientConfigDesignWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            var clientConfiguration = new VspClientConfiguration();

            uint tick = VspCommonHelper.GetTickCount();
            do
            {
                if (clientConfiguration.Load() == true)
                {
                    // Values equal to the current state, which include the echo of our own save,
                    // end the loop without reapplying anything.
                    if (SkinObject != null && StringHelper.IsNullOrWhiteSpace(clientConfiguration.Design.SkinName) == false && SkinObject.SkinName == clientConfiguration.Design.SkinName && SkinPaletteName == clientConfiguration.Design.SkinPaletteName && SkinFormTitles == clientConfiguration.Design.SkinFormTitles)
                    {
                        // Файл применился уже или был изменен нами.
                        break;
                    }

                    try
                    {
                        // SetSkin is marshalled to the UI thread through MainForm, or the first
                        // registered form. If no form exists, the change is dropped, and
                        // exceptions from BeginInvoke are swallowed.
                        Form showForm = MainForm ?? Forms.FirstOrDefault();
                        if (showForm != null)
                        {
                            showForm.BeginInvoke(new Action(() =>
                            {
                                SetSkin(clientConfiguration.Design);
                            }));
                        }
                    }
                    catch
                    {
                    }

                    break;
                }
            } while (VspCommonHelper.GetTickCountDiff(tick) < 1000);
        }

        /// <summary>
        /// Disposing and clearing the field lets StartClientConfigDesignWatcher create a new
        /// watcher later.
        /// </summary>
        public static void StopClientConfigDesignWatcher()
        {
            if (clientConfigDesignWatcher != null)
            {
                clientConfigDesignWatcher.Dispose();
                clientConfigDesignWatcher = null;
            }
        }
    }
}
