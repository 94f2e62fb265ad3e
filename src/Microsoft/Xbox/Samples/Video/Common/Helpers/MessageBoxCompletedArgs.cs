namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    /// <summary>
    /// The arguments used when a message box is closed.
    /// </summary>
    public class MessageBoxCompletedArgs
    {
        /// <summary>
        /// Result is null when the box closed with no choice; Cancelled tells a cancel apart from
        /// that case.
        /// </summary>
        public MessageBoxCompletedArgs(int? result, bool cancelled)
        {
            this.Result = result;
            this.Cancelled = cancelled;
        }

        /// <summary>
        /// The result of the message box. Can be null to represent no result.
        /// </summary>
        public int? Result { get; private set; }

        /// <summary>
        /// Whether or not the dialog was cancelled.
        /// </summary>
        public bool Cancelled { get; private set; }
    }
}
