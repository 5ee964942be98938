/*
 * A pair of comparable bounds stored in the order given. Min and Max sort them, so the tests below
 * work whichever end comes first.
 */
namespace ObvaTo;

using System;

public class Range<T> where T : IComparable<T>
{
    public T Start { get; private set; }

    public T End { get; private set; }

    /// <summary>
    /// For Range(5, 2), Min is 2 and Max is 5, while Start stays 5.
    /// </summary>
    public T Min
    {
        get
        {
            if (Start.CompareTo(End) > 0)
            {
                return End;
            }

            return Start;
        }
    }

    public T Max
    {
        get
        {
            if (Start.CompareTo(End) < 0)
            {
                return End;
            }

            return Start;
        }
    }

    public Range(T start, T end)
    {
        Start = start;
        End = end;
    }

    public bool Contains(Range<T> other)
    {
        // Inclusive on both ends: [1,5] contains [1,5] and [2,3].
        return Min.CompareTo(other.Min) <= 0 && other.Max.CompareTo(Max) <= 0;
    }

    public bool IsIntersect(Range<T> other)
    {
        // True when one range holds the other or when either end of other lies in this range, so
        // [1,3] and [3,6] intersect at 3.
        return other.Contains(this) || Min.CompareTo(other.Min) <= 0 && other.Min.CompareTo(Max) <= 0 ||
               Min.CompareTo(other.Max) <= 0 && other.Max.CompareTo(Max) <= 0;
    }
}
