/*
 * Adds no members and reuses the shared domain UnitType under this namespace.
 */
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    public class UnitType : CALBETOR.Mobile.FL.Domain.Library.Models.UnitType
    {
    }
}
