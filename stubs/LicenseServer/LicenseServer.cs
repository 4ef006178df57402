// Stand-in for the maker's licence server, which is outside code and can't be had here. It
// refuses every copy, so the programs run in their demo state.
namespace LicenseServer
{
    public static class LicenseServer
    {
        public static bool IsLicensed(string product, string machineName)
        {
            return false;
        }
    }
}
