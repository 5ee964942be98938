// Stand-in for DevExpress reporting (not the vendor's code): bands, the report base with its data source, and detail reports.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
	public enum BandKind { TopMargin, ReportHeader, PageHeader, GroupHeader, Detail, DetailReport, GroupFooter, ReportFooter, PageFooter, BottomMargin }

	public enum GroupUnion { None, WholePage, WithFirstDetail }

	public abstract class Band : XRControl
	{
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract BandKind BandKind { get; }
	}

	public class TopMarginBand : Band { public override BandKind BandKind => BandKind.TopMargin; }
	public class BottomMarginBand : Band { public override BandKind BandKind => BandKind.BottomMargin; }
	public class ReportHeaderBand : Band { public override BandKind BandKind => BandKind.ReportHeader; }
	public class ReportFooterBand : Band { public override BandKind BandKind => BandKind.ReportFooter; }
	public class PageHeaderBand : Band { public override BandKind BandKind => BandKind.PageHeader; }
	public class PageFooterBand : Band { public override BandKind BandKind => BandKind.PageFooter; }
	public class DetailBand : Band { public override BandKind BandKind => BandKind.Detail; }

	public class GroupHeaderBand : Band
	{
		public override BandKind BandKind => BandKind.GroupHeader;
		public bool RepeatEveryPage { get; set; }
		public GroupUnion GroupUnion { get; set; }
	}

	public class GroupFooterBand : Band { public override BandKind BandKind => BandKind.GroupFooter; }

	public class BandCollection : XRTypedCollection<Band>
	{
		public BandCollection(XRControl owner) : base(owner) { }

		/// <summary>The first band of the kind, or null when the report has none.</summary>
		public Band this[BandKind kind] => this.FirstOrDefault(b => b.BandKind == kind);
	}

	/// <summary>A report or a detail report: bands over a data source, one detail per data row.</summary>
	public abstract class XtraReportBase : Band
	{
		protected XtraReportBase()
		{
			Bands = new BandCollection(this);
		}

		public BandCollection Bands { get; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataSource { get; set; }

		public string DataMember { get; set; } = "";

		public string FilterString { get; set; }
	}

	public class DetailReportBand : XtraReportBase
	{
		public override BandKind BandKind => BandKind.DetailReport;
	}
}
