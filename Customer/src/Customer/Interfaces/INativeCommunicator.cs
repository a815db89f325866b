/*
 * Contract for native-side checks; CheckPermissions reports the permission state as a bool.
 */
namespace Customer.Interfaces
{
    public interface INativeCommunicator
    {
        bool CheckPermissions();
    }
}
