// Stand-in for the suite's platform: the configuration sections of the application (Web.config).
namespace Welririx.Core
{
    using System.Web.Configuration;

    public class ConfigContext
    {
        /// <summary>The configuration section of that name; null when there is none.</summary>
        public object GetConfig(string p_sSectionName)
        {
            return WebConfigurationManager.GetSection(p_sSectionName);
        }
    }
}
