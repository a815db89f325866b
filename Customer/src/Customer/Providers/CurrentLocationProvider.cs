/*
 * Keeps the last position passed to SetCoordsFromNative, rounded, plus a flag that is set once any
 * position arrives.
 */
using System;

using Customer.Interfaces;
using Customer.Model;

namespace Customer.Providers
{
    public class CurrentLocationProvider : ICurrentLocationProvider
    {
        /// <summary>
        /// False until the first SetCoordsFromNative call, and never reset afterwards.
        /// </summary>
        private bool _currentCoordinatesAreValid = false;
        public bool CurrentCoordinatesAreValid => _currentCoordinatesAreValid;

        public GpsCoordinates CurrentCoordinates => _currentCoordinates;

        private GpsCoordinates _currentCoordinates = new GpsCoordinates();

        public CurrentLocationProvider()
        {
        }

        public void SetCoordsFromNative(GpsCoordinates gpsCoordinates)
        {
            // Rounds to six decimals, midpoint to even, so 12.34567891 becomes 12.345679; the
            // shared object is changed in place.
            _currentCoordinates.GpsLat  = Math.Round(gpsCoordinates.GpsLat, 6);
            _currentCoordinates.GpsLong = Math.Round(gpsCoordinates.GpsLong, 6);

            _currentCoordinatesAreValid = true;
        }
    }
}
