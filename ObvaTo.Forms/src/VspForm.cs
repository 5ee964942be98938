/*
 * A base window that hands its lifecycle to a VspFormEngine. The constructor gives the engine a
 * callback for each overridable On* hook, and most properties and methods forward to the engine,
 * which holds the session and configuration state. WinForms events set the order of calls. OnLoad
 * applies the saved configuration and raises the load hook, OnShown raises OnFormLoaded,
 * OnFormClosing saves the configuration, and Dispose calls the engine's DisposeForm. Derived forms
 * override the On* methods rather than these events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Базовое окно программы: движок окна (VspFormEngine) ведёт параметры запуска, сессии,
	/// конфигурацию окна и подписки; наследники переопределяют On*-методы.
	/// </summary>
	public class VspForm : XtraForm, IVspForm
	{
		public VspForm()
		{
			// The hooks become delegates bound to this instance, so overrides in a derived form
			// are what the engine calls. OnFormLoaded is not passed here; only OnShown below
			// raises it.
			Engine = new VspFormEngine(this, OnLoadData, OnFormLoad, OnUserRightsChanged, OnUserObjectsChanged, OnUpdateSkin, OnSaveConfiguration, OnFormFound);
		}

		/// <summary>
		/// Like the other engine-backed properties, this is hidden from the property grid and from
		/// designer serialization, so the designer never reads or writes engine state.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VspFormEngine Engine { get; private set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VspFormConfigurationOptions ConfigurationOptions { get; private set; } = new VspFormConfigurationOptions();

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VspFormParams Params => Engine.Params;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DevExpress.Xpo.UnitOfWork Session { get => Engine.Session; set => Engine.Session = value; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SessionDontDispose { get => Engine.SessionDontDispose; set => Engine.SessionDontDispose = value; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VspDataSessionBase DataSession { get => Engine.DataSession; set => Engine.DataSession = value; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataSessionDontDispose { get => Engine.DataSessionDontDispose; set => Engine.DataSessionDontDispose = value; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataLoaded { get => Engine.IsDataLoaded; protected set => Engine.IsDataLoaded = value; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSaveFailed { get => Engine.IsSaveFailed; set => Engine.IsSaveFailed = value; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VspFormConfiguration FormConfiguration => Engine.FormConfiguration;

		protected List<ISupportLookAndFeel> LookAndFeelComponents => Engine.LookAndFeelComponents;

		internal List<DockManagerBag> DockManagerBags => Engine.DockManagerBags;

		public bool IsSuch(VspFormParams otherFormParams)
		{
			return OnIsSuch(otherFormParams);
		}

		/// <summary>
		/// По умолчанию окно подходит под запуск с теми же объектами.
		/// </summary>
		protected virtual bool OnIsSuch(VspFormParams otherFormParams)
		{
			// Objects are compared in order with Equals. {a, b} matches {a, b}, but not {b, a} or
			// {a}. Two empty arrays match.
			if (Params.Objects.Length != otherFormParams.Objects.Length)
				return false;
			for (int i = 0; i < Params.Objects.Length; i++)
			{
				if (!Equals(Params.Objects[i], otherFormParams.Objects[i]))
					return false;
			}
			return true;
		}

		public virtual void LoadData()
		{
			Engine.LoadData();
		}

		public object ShowWithParams()
		{
			return Engine.ShowWithParams();
		}

		protected virtual void OnLoadData()
		{
		}

		/// <summary>Форма загружается (событие Load), конфигурация окна уже применена.</summary>
		protected virtual void OnFormLoad()
		{
		}

		/// <summary>Форма отображена и готова к показу пользователю.</summary>
		protected virtual void OnFormLoaded()
		{
		}

		protected virtual void OnUserRightsChanged()
		{
		}

		protected virtual void OnUserObjectsChanged(StatusInfoEventArgs e)
		{
		}

		protected virtual void OnUpdateSkin()
		{
		}

		protected virtual void OnSaveConfiguration()
		{
		}

		protected virtual void OnFormFound()
		{
		}

		protected void SubscribeToUserRightsChanged()
		{
			Engine.SubscribeToUserRightsChanged();
		}

		protected void SubscribeToUserObjectsChanged()
		{
			Engine.SubscribeToUserObjectsChanged();
		}

		public VspPopupContainerControl CreateDataControlPopupContainer(VspDataControl dataControl)
		{
			return Engine.CreateDataControlPopupContainer(dataControl);
		}

		public void ShowMessages(ValidateDataResult validateDataResult)
		{
			Engine.ShowMessages(validateDataResult);
		}

		protected void SaveConfiguraton()
		{
			Engine.SaveConfiguraton();
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!DesignMode)
			{
				// The saved configuration is applied before the load hook runs, so OnFormLoad
				// overrides see it. Both run before base.OnLoad raises the Load event, and neither
				// runs in design mode.
				Engine.LoadConfiguraton();
				Engine.RaiseOnFormLoad();
			}
			base.OnLoad(e);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (!DesignMode)
				OnFormLoaded();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The base call goes first so Closing handlers can set e.Cancel. A cancelled close,
			// design mode or data that was never loaded saves nothing.
			base.OnFormClosing(e);
			if (!e.Cancel && !DesignMode && IsDataLoaded)
				Engine.SaveConfiguraton(false);
		}

		protected override void WndProc(ref Message m)
		{
			// Запоминаем состояние до сворачивания: его сохраняет конфигурация окна.
			if (m.Msg == VspFormEngine.WM_SYSCOMMAND && ((int)m.WParam & 0xFFF0) == VspFormEngine.SC_MINIMIZE)
			{
				Engine.BeforeMinimizeWindowState = WindowState;
				Engine.BeforeMinimizeBounds = Bounds;
			}
			base.WndProc(ref m);
		}

		protected override void Dispose(bool disposing)
		{
			// Engine cleanup runs only on an explicit Dispose, and it runs before the base form
			// disposes its controls.
			if (disposing)
				Engine.DisposeForm();
			base.Dispose(disposing);
		}
	}
}
