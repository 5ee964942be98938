using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Text element of a symbol scheme and the base of the other visible elements: shows its text
	/// (ElemTextBox) in the active style, may link to another scheme of a device, and in edit mode
	/// shows eight handles to resize it.
	/// </summary>
	public class SchemaItemLabel : SchemaItem, ISchemaItemWithStyle, ISchemaItemWithText
	{
		/// <summary>
		/// Text of the last error the element met while taking a value.
		/// </summary>
		public class ItemError
		{
			public StringBuilder FErrorText = new StringBuilder();
		}

		private const int BorderSize = 5;

		private SchemaItemStyle FStyleNormal;
		private SchemaItemStyle FActiveItemStyle;
		private string FDefaultText = string.Empty;
		private ContentAlignment FTextAlign = ContentAlignment.MiddleCenter;
		private bool FAllowBorder;
		private bool FEnableFormat = true;
		private int FLinkSchemaType = -1;
		private int FLinkSchema = -1;
		private int FLinkEquip = -1;
		private Point? FBorderStart;

		internal ItemError FError = new ItemError();

		/// <summary>
		/// The element's text.
		/// </summary>
		public Label ElemTextBox;

		/// <summary>
		/// Resize handles: top-left, top, top-right, right, bottom-right, bottom, bottom-left, left.
		/// </summary>
		internal Control[] FBorders;

		public event ValuesChangedEventHandler ValuesChanged;

		/// <summary>
		/// Name of the bound parameter in the system (shown instead of the element's text when the
		/// scheme shows system names).
		/// </summary>
		public string AsoiText { get; set; } = string.Empty;

		/// <summary>
		/// Full name of the device the element shows (for the tooltip).
		/// </summary>
		public string FullEquipName { get; set; } = string.Empty;

		/// <summary>
		/// Name of the bound parameter (an archive field).
		/// </summary>
		public string ParamName
		{
			get { return NameParam; }
			set { NameParam = value; }
		}

		public SchemaItemLabel()
		{
			ElemTextBox = new Label
			{
				AutoSize = false,
				BackColor = Color.Transparent,
				Location = new Point(0, 0),
				Name = "ElemTextBox",
				Size = new Size(150, 15),
				TextAlign = FTextAlign,
			};
			ElemTextBox.Click += ChildElement_Click;
			ElemTextBox.DoubleClick += ChildElement_DoubleClick;
			ElemTextBox.MouseClick += ChildElement_MouseClick;
			ElemTextBox.MouseDown += ChildElement_MouseDown;
			ElemTextBox.MouseMove += ChildElement_MouseMove;
			ElemTextBox.MouseUp += ChildElement_MouseUp;
			ElemTextBox.MouseLeave += (s, e) => OnMouseLeave(e);
			Controls.Add(ElemTextBox);

			Cursor[] cursors = { Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE, Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE };
			FBorders = new Control[8];
			for (int i = 0; i < FBorders.Length; i++)
			{
				var border = new Panel { Size = new Size(BorderSize, BorderSize), BackColor = Color.Black, Visible = false, Tag = i, Cursor = cursors[i] };
				border.MouseDown += Border_MouseDown;
				border.MouseMove += Border_MouseMove;
				border.MouseUp += Border_MouseUp;
				FBorders[i] = border;
				Controls.Add(border);
			}

			AutoSize = false;
			Size = new Size(150, 15);
			ItemType = SchemaItemType.SimpleLabel;
			FStyleNormal = new SchemaItemStyle("StyleNormal", this, Color.FromArgb(255, 128, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));
			ActiveItemStyle = FStyleNormal;
		}

		#region Properties

		/// <summary>
		/// Style of the element in its normal state (and in edit mode).
		/// </summary>
		public SchemaItemStyle StyleNormal
		{
			get { return FStyleNormal; }
			set
			{
				bool active = FActiveItemStyle == null || FActiveItemStyle == FStyleNormal;
				FStyleNormal = value;
				if (active)
					ActiveItemStyle = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Style the element is shown in now (chosen by its state).
		/// </summary>
		public SchemaItemStyle ActiveItemStyle
		{
			get { return FActiveItemStyle; }
			set
			{
				FActiveItemStyle = value;
				ApplyStyle(value);
			}
		}

		public string DefaultText
		{
			get { return FDefaultText; }
			set
			{
				if (FDefaultText != value)
				{
					FDefaultText = value ?? string.Empty;
					ElemTextBox.Text = GetText();
					OnChanged();
				}
			}
		}

		public ContentAlignment TextAlign
		{
			get { return FTextAlign; }
			set
			{
				if (FTextAlign != value)
				{
					FTextAlign = value;
					SetTextAlign(value);
					OnChanged();
				}
			}
		}

		/// <summary>
		/// A frame is drawn around the element in its text colour.
		/// </summary>
		public bool AllowBorder
		{
			get { return FAllowBorder; }
			set
			{
				if (FAllowBorder != value)
				{
					FAllowBorder = value;
					Invalidate();
					OnChanged();
				}
			}
		}

		/// <summary>
		/// The display format of the element may be changed (false when the bound parameter fixes
		/// it).
		/// </summary>
		public bool EnableFormat
		{
			get { return FEnableFormat; }
			set { FEnableFormat = value; }
		}

		/// <summary>
		/// Kind of the linked scheme (1: a scheme of the linked device); -1 - no link.
		/// </summary>
		public int LinkSchemaType
		{
			get { return FLinkSchemaType; }
			set { FLinkSchemaType = value; }
		}

		/// <summary>
		/// Id of the linked scheme; -1 - no link.
		/// </summary>
		public int LinkSchema
		{
			get { return FLinkSchema; }
			set
			{
				if (FLinkSchema != value)
				{
					FLinkSchema = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Id of the device the linked scheme is opened for; -1 - no link.
		/// </summary>
		public int LinkEquip
		{
			get { return FLinkEquip; }
			set
			{
				if (FLinkEquip != value)
				{
					FLinkEquip = value;
					OnChanged();
				}
			}
		}

		#endregion

		#region Text and style

		/// <summary>
		/// Text the element shows: the system name of its parameter when the scheme shows system
		/// names, else its own text.
		/// </summary>
		public virtual string GetText()
		{
			if (FUzelSchema is { UseTxtSystemSchema: true } && !StringHelper.IsNullOrWhiteSpace(AsoiText))
				return AsoiText;
			return DefaultText;
		}

		/// <summary>
		/// Shows the given text (the element's text is kept).
		/// </summary>
		public void SetText(string text)
		{
			ElemTextBox.Text = text;
		}

		public void OnItemStyleChanged(SchemaItemStyle style)
		{
			if (style == FActiveItemStyle)
				ApplyStyle(style);
		}

		/// <summary>
		/// Shows the element in the style.
		/// </summary>
		protected virtual void ApplyStyle(SchemaItemStyle style)
		{
			if (style == null || ElemTextBox == null)
				return;
			BackColor = style.BackColor;
			ElemTextBox.ForeColor = style.ForeColor;
			ElemTextBox.BackColor = style.BackColor;
			if (style.Font != null)
				ElemTextBox.Font = style.Font;
			Invalidate();
		}

		/// <summary>
		/// Shows the link mark when the element opens another scheme.
		/// </summary>
		public virtual void OnItemLinkSchemaChanged()
		{
			if (LinkSchema >= 0 && LinkEquip >= 0)
			{
				ElemTextBox.BackgroundImage = Properties.Resources.AllowLink;
				ElemTextBox.BackgroundImageLayout = ImageLayout.None;
				if (!EditMode)
					Cursor = Cursors.Hand;
			}
			else if (ElemTextBox.BackgroundImage != null && !(this is SchemaItemLabelValue labelValue && labelValue.AllowWrite))
			{
				ElemTextBox.BackgroundImage = null;
			}
		}

		protected virtual void SetTextAlign(ContentAlignment textAlign)
		{
			ElemTextBox.TextAlign = textAlign;
			switch (textAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					ElemTextBox.Top = 0;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					ElemTextBox.Top = (ClientSize.Height - ElemTextBox.Height) / 2;
					break;
				default:
					ElemTextBox.Top = ClientSize.Height - ElemTextBox.Height;
					break;
			}
		}

		/// <summary>
		/// Lays the text out over the whole element.
		/// </summary>
		public virtual void DoAutoSizeChilds()
		{
			if (ElemTextBox == null)
				return;
			ElemTextBox.Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
			SetTextAlign(FTextAlign);
			ElemTextBox.Text = GetText();
		}

		protected override void OnItemStatusChanged()
		{
			ActiveItemStyle = StyleNormal;
		}

		protected override void OnItemEditModeChanged()
		{
			ActiveItemStyle = StyleNormal;
			ElemTextBox.Text = GetText();
			BorderCursor();
		}

		protected override void OnChanged()
		{
			BorderCursor();
			base.OnChanged();
		}

		/// <summary>
		/// Raises ValuesChanged for the element's value viewers.
		/// </summary>
		protected void RaiseValuesChanged()
		{
			ValuesChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (FAllowBorder && FActiveItemStyle != null)
			{
				using (var pen = new Pen(FActiveItemStyle.ForeColor))
					e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			PlaceBorders();
			DoAutoSizeChilds();
		}

		/// <summary>
		/// An element loaded at its designed size gets no resize: its text is laid out when it
		/// is shown.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			DoAutoSizeChilds();
		}

		#endregion

		#region Resize handles

		/// <summary>
		/// Shows the resize handles of a selected element in edit mode (not for elements placed in
		/// a table or a chart, whose size these set).
		/// </summary>
		public void BorderCursor()
		{
			if (FBorders == null)
				return;
			bool show = EditMode && Selected && !(Parent is SchemaItemTbl || Parent is SchemaItemGrph || Parent is SchemaItemDispatcherGraphTbl || Parent is SchemaItemSpreadsheet);
			PlaceBorders();
			foreach (var border in FBorders)
			{
				border.Visible = show;
				if (show)
					border.BringToFront();
			}
		}

		private void PlaceBorders()
		{
			if (FBorders == null)
				return;
			int w = ClientSize.Width - BorderSize, h = ClientSize.Height - BorderSize;
			Point[] places = { new Point(0, 0), new Point(w / 2, 0), new Point(w, 0), new Point(w, h / 2), new Point(w, h), new Point(w / 2, h), new Point(0, h), new Point(0, h / 2) };
			for (int i = 0; i < FBorders.Length; i++)
				FBorders[i].Location = places[i];
		}

		/// <summary>
		/// Moves the given edge or corner (index of the handle) of the element by the offset.
		/// </summary>
		public void Border_Moved(int border, Point offset)
		{
			int left = Left, top = Top, width = Width, height = Height;
			if (border == 0 || border == 6 || border == 7)
			{
				left += offset.X;
				width -= offset.X;
			}
			if (border == 2 || border == 3 || border == 4)
				width += offset.X;
			if (border == 0 || border == 1 || border == 2)
			{
				top += offset.Y;
				height -= offset.Y;
			}
			if (border == 4 || border == 5 || border == 6)
				height += offset.Y;
			if (width < MinimumSize.Width || height < MinimumSize.Height || width < BorderSize * 2 || height < BorderSize * 2)
				return;
			SetBounds(left, top, width, height);
		}

		private void Border_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			FBorderStart = e.Location;
			FUzelSchema?.ItemMouseDown(this);
		}

		private void Border_MouseMove(object sender, MouseEventArgs e)
		{
			if (FBorderStart == null || FUzelSchema == null)
				return;
			var offset = new Point(e.X - FBorderStart.Value.X, e.Y - FBorderStart.Value.Y);
			if (offset.X != 0 || offset.Y != 0)
				FUzelSchema.ItemBorderMove((int)((Control)sender).Tag, offset);
		}

		private void Border_MouseUp(object sender, MouseEventArgs e)
		{
			if (FBorderStart == null)
				return;
			FBorderStart = null;
			FUzelSchema?.ItemMouseUp(this);
		}

		#endregion

		#region Mouse of the child controls

		/// <summary>
		/// Mouse events of the child controls are raised as the element's own, in its coordinates.
		/// </summary>
		private MouseEventArgs ToItem(object sender, MouseEventArgs e)
		{
			if (sender is Control control && control != this)
				return new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta);
			return e;
		}

		private void ChildElement_Click(object sender, EventArgs e)
		{
			OnClick(e);
		}

		private void ChildElement_DoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick(e);
		}

		private void ChildElement_MouseClick(object sender, MouseEventArgs e)
		{
			OnMouseClick(ToItem(sender, e));
		}

		private void ChildElement_MouseDown(object sender, MouseEventArgs e)
		{
			OnMouseDown(ToItem(sender, e));
		}

		private void ChildElement_MouseMove(object sender, MouseEventArgs e)
		{
			OnMouseMove(ToItem(sender, e));
		}

		private void ChildElement_MouseUp(object sender, MouseEventArgs e)
		{
			OnMouseUp(ToItem(sender, e));
		}

		#endregion
	}
}
