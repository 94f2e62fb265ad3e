/*
 * Reads the version from the executing assembly's full name on first use and caches it for every
 * later read.
 */
using System;
using System.Reflection;
using Microsoft.Xbox.Samples.Video.Common.Logging;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public static class VersionHelper
    {
        private static string _versionNumber;

        public static string VersionNumber
        {
            // An empty result from a failed parse is not null, so it is cached too and the lookup
            // is not retried.
            get { return _versionNumber ?? (_versionNumber = GetApplicationVersion()); }
        }

        // Application Version information
        private static string GetApplicationVersion()
        {
            string version;

            try
            {
                //Get executing assembly current version
                Assembly assemb = Assembly.GetExecutingAssembly();
                
                // A full name reads like "Name, Version=x.y.z.w, Culture=…", so the second comma
                // part split on '=' yields x.y.z.w.
                string[] parts = assemb.FullName.Split(',');

                // extract only version
                version = parts[1].Split('=')[1];
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Unable to acquire the current assemblies version number");
                version = "";
            }
            return version;
        }
    }
}
