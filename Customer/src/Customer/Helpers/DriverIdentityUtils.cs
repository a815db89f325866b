/*
 * Builds resource URLs by appending a driver picture name or a notification banner path to a base
 * URL on ServerSettings.ResourcesHost. Each public method picks one of two base URLs for its
 * resource folder from the useUnsecuredUrl flag. The host is read again on every call, so a change
 * to ServerSettings.ResourcesHost applies to the next URL built.
 */
using System;
using Customer.Interfaces;

namespace Customer.Helpers
{
    public class DriverIdentityUtils
    {
        private static string URL_SYSABEX_RESOURCES_DRIVERPICTURE_BASEURL_SECURED => "http://" + ServerSettings.ResourcesHost + "/resources/drivers/";
        private static string URL_SYSABEX_RESOURCES_DRIVERPICTURE_BASEURL_UNSECURED => "http://" + ServerSettings.ResourcesHost + "/resources/drivers/";
        private static string URL_SYSABEX_RESOURCES_NOTIFICATIONS_BASEURL_SECURED => "https://" + ServerSettings.ResourcesHost + "/resources/customernotifications/";
        private static string URL_SYSABEX_RESOURCES_NOTIFICATIONS_BASEURL_UNSECURED => "http://" + ServerSettings.ResourcesHost + "/resources/customernotifications/";

        /// <summary>
        /// The name is appended as given, with no escaping and no separator added, so "12.png"
        /// yields the drivers folder base followed by "12.png", and an empty name yields the base
        /// URL itself.
        /// </summary>
        public static string DriverPictureByDriverIdentifier(string driverPicture, bool useUnsecuredUrl)
        {
            string outputUrl = "";
            if (useUnsecuredUrl)
            {
                outputUrl = DriverIdentityUtils.URL_SYSABEX_RESOURCES_DRIVERPICTURE_BASEURL_UNSECURED;
            }
            else
            {
                outputUrl = DriverIdentityUtils.URL_SYSABEX_RESOURCES_DRIVERPICTURE_BASEURL_SECURED;
            }
            outputUrl = outputUrl + driverPicture;
            return outputUrl;
        }


        /// <summary>
        /// Works the same way as the driver picture method, but uses the customer notifications
        /// folder.
        /// </summary>
        public static string GenerateBannerPictureProvidingImgPath(String path, bool useUnsecuredUrl)
        {
            string outputUrl = "";
            if (useUnsecuredUrl)
            {
                outputUrl = DriverIdentityUtils.URL_SYSABEX_RESOURCES_NOTIFICATIONS_BASEURL_UNSECURED;
            }
            else
            {
                outputUrl = DriverIdentityUtils.URL_SYSABEX_RESOURCES_NOTIFICATIONS_BASEURL_SECURED;
            }
            outputUrl = outputUrl + path;
            return outputUrl;
        }
    }
}
