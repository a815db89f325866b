namespace Data_Access.Models.Admin
{
    /// <summary>
    /// A media file offered to the customers of one membership, in one category.
    /// </summary>
    public class MediaManager
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int MediaId { get; set; }
        public int MembershipId { get; set; }
        public int CategoryId { get; set; }
        public string MediaTitle { get; set; } = "";
        public string MediaFile { get; set; } = "";
    }
}
