/*
 * Holds optional period start and end dates; a present end date may still be null.
 */
using System;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class CAARecordCommonValues {
		public VspOptional<System.DateTime> PeriodStart { get; set; }
		public VspOptional<System.DateTime?> PeriodEnd { get; set; }
	}
}
