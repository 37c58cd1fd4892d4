/*
 * Internal interface, since it has no modifier, for models with a read-write selection flag.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    interface ISelectable
    {
         bool IsSelected { get; set; }

    }
}
