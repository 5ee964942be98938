// Stand-in for DevExpress reporting (not the vendor's code): report controls (labels, tables, rows, cells, page info), their collections and bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
	/// <summary>Base of every report element: it keeps its place, look, text and bindings; the engine reads them when it makes the document.</summary>
	public class XRControl : Component
	{
		public XRControl()
		{
			Controls = new XRControlCollection(this);
		}

		public string Name { get; set; }
		public string Text { get; set; } = "";
		public bool Visible { get; set; } = true;
		public float LeftF { get; set; }
		public float TopF { get; set; }
		public float WidthF { get; set; } = 100f;
		public float HeightF { get; set; } = 25f;
		public Font Font { get; set; }
		public BorderSide Borders { get; set; }
		public PaddingInfo Padding { get; set; }
		public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
		public string TextFormatString { get; set; }
		public string NullValueText { get; set; }
		public bool WordWrap { get; set; } = true;
		public bool KeepTogether { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PointF LocationF
		{
			get => new PointF(LeftF, TopF);
			set { LeftF = value.X; TopF = value.Y; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRControl Parent { get; internal set; }

		public XRControlCollection Controls { get; }

		public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();

		public XRBindingCollection DataBindings { get; } = new XRBindingCollection();

		/// <summary>The nearest report (the main report or a detail report band) this control is in.</summary>
		public XtraReportBase Report
		{
			get
			{
				for (var p = Parent; p != null; p = p.Parent)
					if (p is XtraReportBase r)
						return r;
				return null;
			}
		}

		public XtraReport RootReport
		{
			get
			{
				XRControl c = this;
				while (c.Parent != null)
					c = c.Parent;
				return c as XtraReport;
			}
		}

		/// <summary>Every control below this one, at any depth, of the given type.</summary>
		public IEnumerable<T> AllControls<T>() where T : XRControl
		{
			foreach (var c in Controls.ToArray())
			{
				if (c is T t)
					yield return t;
				foreach (var d in c.AllControls<T>())
					yield return d;
			}
		}
	}

	public class XRControlCollection : Collection<XRControl>
	{
		readonly XRControl owner;

		public XRControlCollection(XRControl owner) { this.owner = owner; }

		public XRControl this[string name] => this.FirstOrDefault(c => c.Name == name);

		protected override void InsertItem(int index, XRControl item)
		{
			if (item.Parent != null && item.Parent != owner)
				item.Parent.Controls.Remove(item);
			item.Parent = owner;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, XRControl item)
		{
			this[index].Parent = null;
			item.Parent = owner;
			base.SetItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (var c in this)
				c.Parent = null;
			base.ClearItems();
		}
	}

	/// <summary>A typed view of the controls of one owner (rows of a table, cells of a row, bands of a report).</summary>
	public class XRTypedCollection<T> : IEnumerable<T> where T : XRControl
	{
		protected readonly XRControl Owner;

		public XRTypedCollection(XRControl owner) { Owner = owner; }

		IEnumerable<T> Items => Owner.Controls.OfType<T>();

		public int Count => Items.Count();

		public T this[int index] => Items.ElementAt(index);

		public void Add(T item) => Owner.Controls.Add(item);

		public void RemoveAt(int index) => Owner.Controls.Remove(this[index]);

		public IEnumerator<T> GetEnumerator() => Items.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public enum SummaryRunning { None, Group, Report, Page }

	/// <summary>How a total in a footer runs; the engine totals the rows of the band it is printed after.</summary>
	public class XRSummary
	{
		public SummaryRunning Running { get; set; }
		public bool IgnoreNullValues { get; set; }
	}

	/// <summary>A control whose text may hold embedded fields like "[Settings.Name]".</summary>
	public class XRFieldEmbeddableControl : XRControl { }

	public class XRLabel : XRFieldEmbeddableControl
	{
		public XRSummary Summary { get; } = new XRSummary();
	}

	public class XRPageInfo : XRLabel
	{
		public PageInfo PageInfo { get; set; } = PageInfo.NumberOfTotal;
		public string Format { get; set; }
	}

	public class XRTableCell : XRLabel
	{
		public int RowSpan { get; set; } = 1;
	}

	public class XRTableCellCollection : XRTypedCollection<XRTableCell>
	{
		public XRTableCellCollection(XRControl owner) : base(owner) { }
	}

	public class XRTableRowCollection : XRTypedCollection<XRTableRow>
	{
		public XRTableRowCollection(XRControl owner) : base(owner) { }
	}

	public class XRTableRow : XRControl
	{
		public XRTableRow()
		{
			Cells = new XRTableCellCollection(this);
		}

		public XRTableCellCollection Cells { get; }
	}

	public class XRTable : XRControl
	{
		public XRTable()
		{
			Rows = new XRTableRowCollection(this);
		}

		public XRTableRowCollection Rows { get; }

		public void BeginInit() { }

		public void EndInit() { }
	}

	#region Bindings
	/// <summary>Binds a property of a control to an expression over the report's data, e.g. ("Text", "[Archive].[Heat]").</summary>
	public class ExpressionBinding
	{
		public ExpressionBinding(string propertyName, string expression) : this("BeforePrint", propertyName, expression) { }

		public ExpressionBinding(string eventName, string propertyName, string expression)
		{
			EventName = eventName;
			PropertyName = propertyName;
			Expression = expression;
		}

		public string EventName { get; set; }
		public string PropertyName { get; set; }
		public string Expression { get; set; }
	}

	public class ExpressionBindingCollection : Collection<ExpressionBinding> { }

	/// <summary>An older data binding: a property bound to a data member path of a data source.</summary>
	public class XRBinding
	{
		public XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
		{
			PropertyName = propertyName;
			DataSource = dataSource;
			DataMember = dataMember ?? "";
			FormatString = formatString;
		}

		public string PropertyName { get; set; }
		public object DataSource { get; private set; }
		public string DataMember { get; private set; } = "";
		public string FormatString { get; set; }

		public void Assign(object dataSource, string dataMember)
		{
			DataSource = dataSource;
			DataMember = dataMember ?? "";
		}
	}

	public class XRBindingCollection : Collection<XRBinding>
	{
		public XRBinding this[string propertyName] => this.FirstOrDefault(b => b.PropertyName == propertyName);
	}
	#endregion
}
