/*
 * Trip stages numbered from 1, so default(EnumTripStatus), which is 0, matches no named member.
 */
namespace Customer.Model
{
    public enum EnumTripStatus
    {
        NoOrder = 1,
        SearchingDestination = 2,
        SearchingCar = 3,
        CarFound = 4,
        CarsFound = 5,
        NoCarFound = 6,
        CarAssigned = 7,
        CarApproaching = 8,
        CarArrived = 9,
        CustomerBoarded = 10,
        DriverCanceled = 11,
        CustomerCanceled = 12,
        ErrorAssigningCar = 13
    }
}
