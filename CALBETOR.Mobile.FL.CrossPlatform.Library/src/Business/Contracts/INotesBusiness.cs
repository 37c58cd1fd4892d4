/*
 * Declares reading, saving, deleting and submitting notes, including lookups by job number and by
 * id.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface INotesBusiness
    {
        Task<List<Note>> GetNotesAsync();
        Task<int> GetNotesCount();
        Task<List<Note>> GetNotesListAsync();
        Task<List<Note>> GetNotesByJobNoAsync(string jobNo);
        Task<Note> GetNoteByIdAsync(string id);
        /// <summary>
        /// Saves a whole list of notes in one call and returns a MultiTransactionResult of Note,
        /// while delete and submit report only a bool.
        /// </summary>
        Task<MultiTransactionResult<Note>> SaveNotes(List<Note> notesList, bool saveRecentlyUsedMaintenanceItems);
        /// <summary>
        /// Takes string ids plus a submitted flag, the same shape as the other delete methods in
        /// these contracts.
        /// </summary>
        Task<bool> DeleteNotes(List<string> recordIds, bool submitted);
        Task<bool> SubmitNotes(List<string> ids);
        Task<bool> SubmitAllNotes();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}
