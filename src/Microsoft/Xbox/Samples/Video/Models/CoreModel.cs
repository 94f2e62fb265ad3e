namespace Microsoft.Xbox.Samples.Video.Models
{
    /// <summary>
    /// Base of the models the services hand to the views.
    /// </summary>
    public abstract class CoreModel
    {
    }
}
