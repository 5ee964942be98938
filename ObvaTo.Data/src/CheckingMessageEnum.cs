/*
 * Verification messages stored as a 16-bit value, each with a Russian Description text for
 * display.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
	public enum CheckingMessageEnum : Int16
	{
		[Description("Приближается срок поверки")]
		Deadline = 0,

		[Description("Истек срок поверки")]
		Expired,

		[Description("Требуется поверка")]
		Required
	}
}
