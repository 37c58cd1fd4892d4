/*
 * Declares asynchronous operations on Note records, including lookup by id and filtering by job
 * number. Unlike materials, saving takes a whole list, and every save, submit or delete returns a
 * bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Notes
{
    public interface INoteService : IBusinessService
    {
        Task<List<Note>> GetNotesAsync();
        Task<Note> GetNoteByIdAsync(string noteId);
        Task<List<Note>> GetNotesByJobNoAsync(string jobNo);
        Task<bool> SaveNotesAsync(List<Note> notes, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> SubmitNotesAsync(List<Note> notes);
        Task<bool> SubmitAllNotesAsync();
        Task<bool> DeleteNoteAsync(Note note);
    }
}
