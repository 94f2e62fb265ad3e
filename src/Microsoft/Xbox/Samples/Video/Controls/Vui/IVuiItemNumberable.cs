namespace Microsoft.Xbox.Samples.Video.Controls.Vui
{
    /// <summary>
    /// An object that wishes to be given a number in a VUI Numbering system needs to implement this interface.
    /// The number range is 1-9.
    /// </summary>
    public interface IVuiItemNumberable
    {
        /// <summary>
        /// When VUI Numbers are being applied to a VUI control, consumers of that control need 
        /// to implement this interface if they want to control the number in the right hand corner
        /// of the item.
        /// </summary>
        string VUIValue { set; }
    }
}
