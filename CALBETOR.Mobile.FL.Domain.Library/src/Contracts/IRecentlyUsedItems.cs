namespace CALBETOR.Mobile.FL.Domain.Library.Contracts {
    /// <summary>
    /// IRecentlyUsedItems
    /// </summary>
    public interface IRecentlyUsedItems {

        /// <summary>
        /// Gets or sets the recently used order.
        /// </summary>
        int? RecentlyUsedOrder { get; set; }
    }
}
