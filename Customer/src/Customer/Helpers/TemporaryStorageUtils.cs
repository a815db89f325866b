/*
 * Holds one app-wide MyAddress in a static field, which stays null until assigned.
 */
using Customer.Model;

namespace Customer.Helpers
{
    public static class TemporaryStorageUtils
    {
        public static MyAddress CurrentAddress;
    }
}
