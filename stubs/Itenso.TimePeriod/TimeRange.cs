// Stand-in for the Itenso.TimePeriod library: a time range from Start to End with its
// Duration, OverlapsWith and GetIntersection, the only members ValneMex calls.
using System;

namespace Itenso.TimePeriod
{
    public class TimeRange
    {
        public TimeRange(DateTime start, DateTime end) : this(start, end, false)
        {
        }

        public TimeRange(DateTime start, DateTime end, bool isReadOnly)
        {
            Start = start <= end ? start : end;
            End = start <= end ? end : start;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
        public TimeSpan Duration => End - Start;

        // Ranges that only touch at one moment do not overlap.
        public bool OverlapsWith(TimeRange test) => Start < test.End && test.Start < End;

        // The common part of both ranges, or null where they do not overlap.
        public TimeRange GetIntersection(TimeRange period)
        {
            if (!OverlapsWith(period))
            {
                return null;
            }
            return new TimeRange(Start > period.Start ? Start : period.Start, End < period.End ? End : period.End);
        }
    }
}
