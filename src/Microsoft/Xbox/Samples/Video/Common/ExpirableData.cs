using Microsoft.Xbox.Samples.Video.Common.Helpers;
using System;

namespace Microsoft.Xbox.Samples.Video.Common
{
    /// <summary>
    /// Cache for one reference value that reads as null once expiresIn has passed since the last
    /// set.
    /// </summary>
    public class ExpirableData<T> where T : class
    {
        private readonly TimeSpan expiresIn;
        private DateTime? setDate;
        private T data;
        /// <summary>
        /// With no lifetime given the data is kept indefinitely.
        /// </summary>
        public ExpirableData()
            : this(TimeSpan.MaxValue)
        {

        }

        public ExpirableData(TimeSpan expiresIn)
        {
            this.expiresIn = expiresIn;

            // This timer runs once from construction, not from the last set, so it drops only data
            // that has expired by then. With no lifetime given there is nothing to drop.
            if (this.expiresIn != TimeSpan.MaxValue)
                DispatcherTimerHelper.On(this.expiresIn, () => { if (this.IsExpired) this.data = null; });
        }

        public T Data
        {
            get
            {
                if (this.IsExpired)
                {
                    // Expired data is dropped on read, so HasValue turns false at the same time.
                    this.data = null;
                }

                return this.data;
            }

            set
            {
                this.data = value;
                this.setDate = DateTime.Now;
            }
        }

        public bool HasValue
        {
            get { return (Data != null); }
        }

        public bool IsExpired
        {
            get
            {
                if (this.setDate != null)
                    return (DateTime.Now - this.setDate.Value > this.expiresIn);

                // Never set counts as expired, so Data reads as null.
                return true;
            }
        }
    }
}
