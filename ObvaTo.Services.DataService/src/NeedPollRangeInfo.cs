using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
	/// <summary>Информация о диапазонах срезов - какиеь опрашивать, а какие нет.  </summary>
	internal class NeedPollRangeInfo
	{
		/// <summary>Диапазон для вычисления.  </summary>
		internal ArchiveTimeStampInterval LookingRange { get; private set; }

		/// <summary>Диапазоны которые нужно оправить на опрос.  </summary>
		internal List<ArchiveTimeStampInterval> NeedRanges { get; private set; }

		/// <summary>
		/// Keeps the looked-at range together with the sub-ranges inside it that must still be
		/// polled.
		/// </summary>
		internal NeedPollRangeInfo(ArchiveTimeStampInterval lookingRange, List<ArchiveTimeStampInterval> needRanges)
		{
			this.LookingRange = lookingRange;
			this.NeedRanges = needRanges;
		}

	}
}
