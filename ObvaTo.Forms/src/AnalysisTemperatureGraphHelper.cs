/*
 * Ranks analysis rows by four nullable temperature values (current and previous T1 and T2), then
 * records how far each fully valued row's T1 and T2 ranks moved. Each ranking is a separate pass,
 * so a row missing one value keeps its old rank for that field only. The delta step runs last
 * because it reads those ranks. The input is enumerated several times, so it must yield the same
 * row objects on each enumeration.
 */
using System.Linq;
using System.Collections.Generic;

using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public static class AnalysisTemperatureGraphHelper
    {
        public static void CalculateRatingsForAlritro(IEnumerable<TemperatureGraphAnalysisRowByDate> analysisRows)
        {
            var ordered_T1 = analysisRows.Where(o => o.ratingT1_temp != null)
                .OrderByDescending(c => c.ratingT1_temp.Value);

            // Ranks start at 1 for the highest value and rise by one per row. Because the sort is
            // stable, ties get distinct ranks in input order: values 30, 25, 30 rank 1, 3, 2.
            var rating = 1;

            foreach (var i in ordered_T1)
            {
                if (i != null)
                {
                    i.ratingT1 = rating;
                    rating++;
                }
            }

            var ordered_T2 = analysisRows.Where(o => o.ratingT2_temp != null)
                .OrderByDescending(c => c.ratingT2_temp.Value);

            rating = 1;

            foreach (var i in ordered_T2)
            {
                if (i != null)
                {
                    i.ratingT2 = rating;
                    rating++;
                }
            }

            var ordered_T1Prev = analysisRows.Where(o => o.ratingT1Prev_temp != null)
                .OrderByDescending(c => c.ratingT1Prev_temp.Value);

            rating = 1;

            foreach (var i in ordered_T1Prev)
            {
                if (i != null)
                {
                    i.ratingT1Prev = rating;
                    rating++;
                }
            }

            var ordered_T2Prev = analysisRows.Where(o => o.ratingT2Prev_temp != null)
                .OrderByDescending(c => c.ratingT2Prev_temp.Value);

            rating = 1;

            foreach (var i in ordered_T2Prev)
            {
                if (i != null)
                {
                    i.ratingT2Prev = rating;
                    rating++;
                }
            }

            var withValues = analysisRows.Where(o => 
                o.ratingT1_temp != null && 
                o.ratingT2_temp != null &&
                o.ratingT1Prev_temp != null &&
                o.ratingT2Prev_temp != null);

            var ordered = withValues.OrderByDescending(c => c.ratingT1_temp.Value);

            foreach (var i in ordered)
            {
                // Previous rank minus current rank, so a row that goes from rank 5 to rank 2 gets
                // +3.
                i.deltaRatingT1 = i.ratingT1Prev - i.ratingT1;
                i.deltaRatingT2 = i.ratingT2Prev - i.ratingT2;
            }
        }
    }
}
