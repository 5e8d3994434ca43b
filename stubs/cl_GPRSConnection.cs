// Stand-in for the Windows Mobile connection manager (a GPRS link on the device): this host has
// no such device, its network is already up, so there is nothing to set up.
namespace Dataset.CommonLib
{
    public static class cl_GPRSConnection
    {
        public static void Setup(string Url)
        {
        }
    }
}
