using System;
using System.Collections.Generic;

namespace kuaishuo
{
    class MovingAverageDataPoint
    {
        public long value;
        public DateTime timestamp;
    }

    /// <summary>
    /// Average is the rate of change per second from the span-th newest point to the newest point.
    /// </summary>
    public class MovingAverage
    {
        private int span;
        private List<MovingAverageDataPoint> list = new List<MovingAverageDataPoint>();

        public MovingAverage(int span)
        {
            this.span = span;
        }

        /// <summary>
        /// Add a datapoint.
        /// </summary>
        /// <param name="value"></param>
        public void AddDataPoint (long value)
        {
            // Newest point goes first, and points are never dropped.
            list.Insert(0, new MovingAverageDataPoint { value = value, timestamp = DateTime.Now });
        }

        /// <summary>
        /// Calculate the moving average.
        /// </summary>
        /// <returns></returns>
        public float Average()
        {
            int count = list.Count;

            // no data
            if (count == 0)
            {
                return 0;
            }

            // first data point
            var first = list[0];

            // last data point in the timespan
            var last = (count < this.span) ? list[count - 1] : list[this.span - 1];

            // timespan in seconds
            var timespan = first.timestamp - last.timestamp;

            // check for division by zero
            if (timespan.TotalSeconds == 0)
            {
                // A single data point also gives a zero timespan.
                return 0;
            }

            // change
            var delta = first.value - last.value;

            // Span 3, values 100, 250 and 400 taken two seconds apart: (400 - 100) / 4 = 75 per
            // second.
            return (delta / (float)timespan.TotalSeconds);

        }
    }
}
