/*
 * Maps archive-type codes to ItbArchiveType values and estimates how many measurement rows a
 * request can produce. GetMaxCountRows calls GetArchiveType for each metering point and skips
 * unknown codes. It adds one row for a top-row-only archive, two when totals are requested, and
 * otherwise the whole hours or days in the request span.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.ExtensionService.Itb
{
    public static partial class Helper
    {
        public static ItbArchiveType GetArchiveType(string ArchiveType)
        {
            // A null or unlisted code falls to default and yields null.
            switch (ArchiveType)
            {
                case "0":
                    // Codes "0" and "3600" both map to Min60, but only "0" sets the top-row flag.
                    return new ItbArchiveType(ArchiveTypeEnum.Min60, true);

                case "3600":
                    return new ItbArchiveType(ArchiveTypeEnum.Min60, false);

                case "86400":
                    return new ItbArchiveType(ArchiveTypeEnum.Hour24, false);

                default:
                    return null;
            }
        }

        #region GetMeasurements

        private static int GetMaxCountRows(MeasurementsRequest request)
        {
            int result = 0;

            TimeSpan subDate = request.EndDate - request.BeginDate;

            foreach (MeteringPointRequest mp in request.MeteringPoints)
            {

                ItbArchiveType Archive = GetArchiveType(mp.ArchiveType);

                if (Archive == null)
                {
                    continue;
                }

                if (Archive.OnlyTopRow == true)
                {
                    result++;
                }
                else
                {
                    switch (Archive.ArchiveType)
                    {
                        case ArchiveTypeEnum.Min60:
                            if (request.IsReturnTotalValues)
                            {
                                result += 2;
                            }
                            else if (subDate.TotalHours > 0)
                            {
                                // The cast truncates, so a 2.5-hour span adds 2 rows; a zero or
                                // negative span adds none.
                                result += (int)subDate.TotalHours;
                            }
                            break;

                        case ArchiveTypeEnum.Hour24:
                            if (request.IsReturnTotalValues)
                            {
                                result += 2;
                            }
                            else if (subDate.TotalDays > 0)
                            {
                                // A 36-hour span gives TotalDays 1.5, which truncates to 1 row.
                                result += (int)subDate.TotalDays;
                            }
                            break;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
