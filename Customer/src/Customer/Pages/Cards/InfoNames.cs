namespace Customer.Pages.Cards
{
    /// <summary>
    /// Which field's hint AddCardPage shows; the values are the XAML's converter parameters.
    /// </summary>
    public static class InfoNames
    {
        public const string Name = "name";
        public const string Number = "number";
        public const string Expiration = "expiration";
        public const string CVV = "cvv";
    }
}
