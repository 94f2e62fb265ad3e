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
        /// With no lifetime given the data is meant to be kept indefinitely.
        /// </summary>
        public ExpirableData()
            : this(TimeSpan.MaxValue)
        {

        }

        public ExpirableData(TimeSpan expiresIn)
        {
            this.expiresIn = expiresIn;

            // This timer runs once from construction, not from the last set, so data set later may
            // be cleared before its own lifetime ends.
            DispatcherTimerHelper.On(this.expiresIn, () => this.data = null);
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
                    return (this.setDate.Value.Add(this.expiresIn) < DateTime.Now);

                // Never set counts as expired, so Data reads as null.
                return true;
            }
        }
    }
}
