namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Social link provider.
    /// </summary>
    public interface ISocialLinkProvider
    {
        /// <summary>
        /// Gets the program Uri.
        /// </summary>
        /// <param name="model">The program model.</param>
        /// <returns>The media program Uri.</returns>
        Uri GetProgramUri(ProgramModel model);
    }
}
