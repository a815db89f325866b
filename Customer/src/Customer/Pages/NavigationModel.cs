namespace Customer.Pages
{
    /// <summary>
    /// One row of the side menu: its icon and the name that picks the page it opens.
    /// </summary>
    public class NavigationModel
    {
        public string Icon { get; set; }
        public string Name { get; set; }
    }
}
