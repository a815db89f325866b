namespace Customer.Model.DataBase
{
    /// <summary>
    /// Names of the settings the app keeps in DBPersistence.
    /// </summary>
    public static class DBNative
    {
        public const string NATIVE_DBVERSION_FIELD = "dbVersion";
        public const string NATIVE_DEVICEID_FIELD = "deviceId";
        public const string NATIVE_CUSTOMER_DETAILS_FIELD = "customerDetails";
    }
}
