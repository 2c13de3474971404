// Stand-in for the licence server's client (ZENRITIX.LicenseServer.Data.LicensingClient): the
// licence server can't be had here, so it refuses every module and names no licensed product.
namespace ZENRITIX.LicenseServer.Data
{
    public static class LicensingClient
    {
        /// <summary>No module is licensed.</summary>
        public static bool ModuleAvailable(string moduleName)
        {
            return false;
        }

        /// <summary>No licence, so no product name.</summary>
        public static string LicenseProductName
        {
            get { return ""; }
        }
    }
}
