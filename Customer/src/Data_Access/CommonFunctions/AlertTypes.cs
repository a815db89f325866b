namespace Data_Access.CommonFunctions
{
    /// <summary>
    /// The answers to a login, as numbers the login page understands.
    /// </summary>
    public enum AlertTypes
    {
        Success = 1,
        CustomerNotFound = 2,
        CustomerIsDeleted = 3,
        CustomerInActive = 4,
        CustomerPasswordIncorrect = 5,
        CustomerEnable2FA = 6
    }
}
