/*
 * Returns the constant 666 as the driver count for any coordinates, at once, after starting an
 * unawaited task that sleeps five seconds.
 */
using System.Threading.Tasks;

using Customer.Model;
using Customer.Interfaces;
using Customer.Helpers;

namespace Customer.Providers
{
    public class DriversStatisticProvider : IDriversStatisticProvider
    {
        public async Task<int> DriversCountInArea(GpsCoordinates coordinates)
        {
            var dummy = Task.Run(async () =>
            {
                System.Threading.Thread.Sleep(5000);
            });

            return 666;
        }
    }
}
