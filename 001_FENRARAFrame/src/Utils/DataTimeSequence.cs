/*
 * Builds ids from the current local time to the millisecond, followed by a counter suffix. One
 * process-wide instance holds the counter. Setting Number rebuilds the suffix format that GetId
 * appends.
 */
using System;
using System.Timers;
using System.Threading;

namespace FENRARA.Frame.Utils
{
    public class DataTimeSequence
    {
        private const string sequenceFormat = "{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}{6:000}";
        private long _count;

        /// <summary>
        /// Created when the type is first used, and the private constructor allows no other object,
        /// so every caller shares one counter.
        /// </summary>
        private static DataTimeSequence instance = new DataTimeSequence();

        public static DataTimeSequence Instance
        {
            get
            {
                return instance;
            }
        }

        private int _number = 2;
        private string _numberFormat = "{7:0000}";
        private DataTimeSequence()
        {

        }

        public int Number 
        {
            set
            {
                if (value >= 1)
                {
                    _number = value;
                }

                string nbF = "";
                for (int i = 0; i < _number; i++)
                {
                    nbF += "0";
                }
                // Placeholder 7 is the counter argument in GetId, so Number = 3 yields "{7:000}".
                // A value below 1 keeps the old width, but the format is still rebuilt from it.
                _numberFormat = "{7:" + nbF + "}";

            }
            get
            {
                return _number;
            }
        }

        public string GetId()
        {
            DateTime now = DateTime.Now;
            var id = Interlocked.Increment(ref this._count);
            // Interlocked gives each concurrent call its own count. The suffix is count modulo
            // 10^Number, so it fills the suffix width. With Number = 2, count 110 gives suffix "10".
            long modulus = (long)Math.Pow(10, _number);
            // The result is 17 time digits (four-digit year, then month, day, hour, minute,
            // second, millisecond) followed by the padded suffix.
            return string.Format(sequenceFormat+_numberFormat,now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond, id % modulus);
        }
    }
}
