/*
 * Callback contract that receives each car location update as GPS coordinates.
 */
using Customer.Model;

namespace Customer.Interfaces
{
    public interface IDataCommunicationCarLocationProtocol
    {
        void CarLocationUpdateReceived(GpsCoordinates carCoords);
    }
}
