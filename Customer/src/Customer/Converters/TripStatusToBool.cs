/*
 * Converter that returns whether the bound trip status matches the name given as the converter
 * parameter. Each status compares against a string equal to its own enum name, except NoOrder,
 * which matches "SelectLocation". Input that is not an EnumTripStatus with a string parameter, and
 * any status without a case, falls through to true. ConvertBack returns null, so the binding works
 * one way only.
 */
using System;
using System.Globalization;
using Customer.Model;
using Xamarin.Forms;

namespace Customer.Converters
{
    public class TripStatusToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both type checks must pass; a null value or a non-string parameter skips the switch
            // and yields true, not false.
            if (value != null && (value is EnumTripStatus) && parameter != null && (parameter is string))
            {
                var tripStatus = (EnumTripStatus)value;
                // Matching uses string ==, which is ordinal and case-sensitive, so "carfound" does
                // not match CarFound.
                var stringTarget = (string)parameter;

                switch (tripStatus)
                {
                    // NoOrder is the only case whose expected parameter differs from the enum
                    // name: only "SelectLocation" gives true here.
                    case EnumTripStatus.NoOrder:
                        {
                            if (stringTarget == "SelectLocation")
                                return true;
                            else
                                return false;
                        }
                    // For example, status SearchingCar with parameter "SearchingCar" gives true,
                    // while the same status with "CarFound" gives false.
                    case EnumTripStatus.SearchingCar:
                        {
                            if (stringTarget == "SearchingCar")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.SearchingDestination:
                        {
                            if (stringTarget == "SearchingDestination")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.CarFound:
                        {
                            if (stringTarget == "CarFound")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.CarsFound:
                        {
                            if (stringTarget == "CarsFound")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.NoCarFound:
                        {
                            if (stringTarget == "NoCarFound")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.CarAssigned:
                        {
                            if (stringTarget == "CarAssigned")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.CarApproaching:
                        {
                            if (stringTarget == "CarApproaching")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.CarArrived:
                        {
                            if (stringTarget == "CarArrived")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.DriverCanceled:
                        {
                            if (stringTarget == "DriverCanceled")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.CustomerCanceled:
                        {
                            if (stringTarget == "CustomerCanceled")
                            {
                                return true;
                            }
                            return false;
                        }
                    case EnumTripStatus.ErrorAssigningCar:
                        {
                            if (stringTarget == "ErrorAssigningCar")
                            {
                                return true;
                            }
                            return false;
                        }
                }
            }

            // Reached for rejected input and for statuses without a case, such as CustomerBoarded,
            // so every parameter yields true for those.
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
