/*
 * Contract for the device position: native code pushes coordinates in through SetCoordsFromNative,
 * and readers check CurrentCoordinatesAreValid alongside CurrentCoordinates.
 */
using Customer.Model;

namespace Customer.Interfaces
{
    public interface ICurrentLocationProvider
    {
        bool CurrentCoordinatesAreValid { get; }
        GpsCoordinates CurrentCoordinates { get; }
        void SetCoordsFromNative(GpsCoordinates gpsCoordinates);
    }
}
