namespace Microsoft.Xbox.Samples.Video.Services.XboxAuthorization
{
    /// <summary>
    /// The console's authorization token for a signed-in user: the user id and the SAML token bytes.
    /// </summary>
    public class XboxAuthorizationToken
    {
        public long Xuid { get; set; }

        public byte[] SamlToken { get; set; }
    }
}
