/*
 * Contract returning how many drivers are in the area around the given coordinates.
 */
using Customer.Model;
using System.Threading.Tasks;

namespace Customer.Interfaces
{
    public interface IDriversStatisticProvider
    {
        Task<int> DriversCountInArea(GpsCoordinates coordinates);
    }
}
