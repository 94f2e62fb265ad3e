namespace SharpBrake
{
    /// <summary>
    ///   Stores the configuration settings for the notifier.
    /// </summary>
    public class AirbrakeConfiguration
    {
        /// <summary>
        ///   Initializes a new instance of the AirbrakeConfiguration class.
        /// </summary>
        /// <param name="apiKey"> The API key for the AirBrake client. </param>
        /// <param name="environmentName"> Name of the environment. </param>
        /// <param name="airbrakeAppVersion"> The airbrake application version. </param>
        public AirbrakeConfiguration(string apiKey, string environmentName, string airbrakeAppVersion)
        {
            // Values are stored as given; no null or empty check is made here.
            ApiKey = apiKey;
            EnvironmentName = environmentName;
            AppVersion = airbrakeAppVersion;
        }

        /// <summary>
        /// Version string reported with each error; it is passed in through the constructor
        /// together with the key and environment.
        /// </summary>
        public string AppVersion
        {
            get; set;
        }

        /// <summary>
        ///   Gets the API key for the Airbrake client.
        /// </summary>
        public string ApiKey
        {
            get; set;
        }

        /// <summary>
        ///   Gets the system environment key for airbrake errors.
        /// </summary>
        public string EnvironmentName
        {
            get; set;
        }
    }
}
