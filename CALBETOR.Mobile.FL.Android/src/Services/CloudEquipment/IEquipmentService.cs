/*
 * Asynchronous equipment contract extending IBusinessService. It reads all equipment or one item
 * by id, saves or submits lists, submits everything and deletes one item. Save can also record
 * recently used maintenance items, and the boolean results carry each operation's outcome.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.CloudEquipment
{
    public interface IEquipmentService : IBusinessService
    {
        Task<List<Equipment>> GetEquipmentAsync();
        Task<Equipment> GetEquipmentByIdAsync(string equipmentId);
        Task<bool> SaveEquipmentAsync(List<Equipment> equipment, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> SubmitEquipmentAsync(List<Equipment> equipment);
        Task<bool> SubmitAllEquipmentAsync();
        Task<bool> DeleteEquipment(Equipment equipment);
    }
}
