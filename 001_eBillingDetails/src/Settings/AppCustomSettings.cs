/*
 * Bound from the AppCustomSettings section; holds the database connection string.
 */
namespace eBilling_Details.Settings
{
    public class AppCustomSettings
    {
        public string DBConnectionStrings { get; set; }
    }
}
