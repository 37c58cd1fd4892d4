namespace CALBETOR.Mobile.Common.Domain.Library.Contracts
{
    /// <summary>
    /// Interface defining the base object.
    /// </summary>
    public interface IBaseTable
    {
        /// <summary>
        /// The object ID.
        /// </summary>
        string ID { get; set; }
        /// <summary>
        /// Indication that the object is deleted.
        /// </summary>
        bool IsDeleted { get; set; }
    }
}
