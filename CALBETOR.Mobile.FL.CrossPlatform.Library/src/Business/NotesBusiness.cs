/*
 * Keeps the signed-in user's job notes in the local database: it reads them with job, category and
 * priority descriptions joined in, saves validated notes, and marks notes as deleted or submitted.
 * Every public method first calls HasAccess and throws ForbiddenOperationException when the role
 * settings do not enable job notes. Reads are limited to the user's company, client and user name
 * and leave out deleted rows. Deleting and submitting never remove rows; they set flags and clear
 * IsSynced, and SubmitNotes relies on DeleteNotes to do that flagging.
 */
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class NotesBusiness : CommonBusiness, INotesBusiness
    {
        /// <summary>
        /// Set only by Factory; the public constructor leaves it unassigned.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// The company row, client ID and user name in this object decide which notes every query
        /// sees, and the whole object is passed along when notes are stamped and recently used
        /// items are pushed.
        /// </summary>
        private CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User UserInfo { get; set; }

        /// <summary>
        /// Used only by Factory, which then assigns each dependency itself.
        /// </summary>
        private NotesBusiness()
        {
        }

        /// <summary>
        /// Takes the user from userInformation once, here, instead of fetching it as Factory does.
        /// </summary>
        public NotesBusiness(IDBOperations dbObj, IUserInformation userInformation, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// The steps run in a fixed order: ServicesBusiness must exist to fetch the user, and that
        /// user must be loaded before SettingsBusiness.Factory, which takes it as an argument.
        /// </summary>
        public static async Task<NotesBusiness> Factory(IDBOperations dbObj)
        {
            NotesBusiness toReturn = new NotesBusiness();

            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);

            return toReturn;
        }

        public async Task<int> GetNotesCount()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            // Passes the filter to GetAsync as a predicate and counts the non-deleted notes of
            // this company, client and user.
            return (await _dbOperations.GetAsync<Note>(o => o.CompanyRowID == UserInfo.CompanyRowID
                                                  && o.ClientNo == UserInfo.ClientID
                                                  && o.UserNo == UserInfo.UserName
                                                  && o.IsDeleted == false)).Count();
        }

        private string BuildNotesQuery(string jobNo, string id)
        {
            string note = typeof(Note).Name;
            string jobs = typeof(Jobs).Name;
            string categories = typeof(NoteCategories).Name;
            string priorities = typeof(NotePriorities).Name;
            // The user name is put straight into the SQL text, so each single quote is doubled to
            // keep the string literal closed; for example a'b becomes a''b.
            string user = UserInfo.UserName;
            if (user.Contains("'"))
            {
                user = user.Replace("'", "''");
            }

            // Table names come from the entity type names. LEFT JOINs keep notes that have no
            // matching job, category or priority, and IfNull turns their missing descriptions into
            // empty strings. CategoryNo and PriorityNo are read from the joined tables, so they
            // come back NULL when no matching row exists.
            string query = $@"
                SELECT {note}.{nameof(Note.ClientNo)},
                       {note}.{nameof(Note.UserNo)},
	                   {note}.{nameof(Note.CompanyRowID)},
	                   {note}.{nameof(Note.CreateDate)},
	                   {note}.{nameof(Note.NoteText)},
	                   {note}.{nameof(Note.NoteDate)},
	                   {note}.{nameof(Note.Subject)},
	                   {note}.{nameof(Note.UpdateDate)},
	                   {note}.{nameof(Note.IsSelected)},
	                   {note}.{nameof(Note.IsSynced)},
	                   {note}.{nameof(Note.IsSubmitted)},
	                   {note}.{nameof(Note.IsValid)},
	                   {note}.{nameof(Note.ID)},
	                   {note}.{nameof(Note.IsDeleted)},
                       {note}.{nameof(Note.JobNo)},
	                   IfNull({jobs}.{nameof(Jobs.description)}, '') as job_description,
	                   IfNull({jobs}.{nameof(Jobs.job_full_description)}, '') as job_full_description,
                       {categories}.{nameof(NoteCategories.note_category_no)} as {nameof(Note.CategoryNo)},
	                   IfNull({categories}.{nameof(NoteCategories.description)}, '') as note_category_description,
	                   IfNull({categories}.{nameof(NoteCategories.note_category_full_description)}, '') as note_category_full_description,
                       {priorities}.{nameof(NotePriorities.note_priority_no)} as {nameof(Note.PriorityNo)},
	                   IfNull({priorities}.{nameof(NotePriorities.description)}, '') as note_priority_description,
	                   IfNull({priorities}.{nameof(NotePriorities.note_priority_full_description)}, '') as note_priority_full_description              
                FROM {note}  
                LEFT JOIN {jobs} ON {jobs}.{nameof(Jobs.job_no)} = {note}.{nameof(Note.JobNo)}
                LEFT JOIN {categories} ON {categories}.{nameof(NoteCategories.note_category_no)} = {note}. {nameof(Note.CategoryNo)}
                LEFT JOIN {priorities} ON {priorities}.{nameof(NotePriorities.note_priority_no)} = {note}.{nameof(Note.PriorityNo)}
                WHERE {note}.{nameof(Note.CompanyRowID)} = {UserInfo.CompanyRowID} AND {note}.{nameof(Note.IsDeleted)} = 0
                AND {note}.{nameof(Note.ClientNo)} = '{UserInfo.ClientID}' AND {note}.{nameof(Note.UserNo)} = '{user}'";

            // Each optional filter is added only when it is non-null, with its quotes doubled the
            // same way as the user name, so passing both narrows the result to one job's note with
            // that ID.
            if (id != null)
            {
                query += " AND " + note + ".ID = '" + id.Replace("'", "''") + "'";
            }

            if (jobNo != null)
            {
                query += " AND " + note + ".JobNo = '" + jobNo.Replace("'", "''") + "'";
            }

            return query;
        }

        private async Task<List<Note>> GetNotesAsync(bool listOnly, string jobNo = null, string id = null)
        {
            var query = BuildNotesQuery(jobNo, id);

            return await _dbOperations.QueryAsync<Note>(query);
        }

        public async Task<List<Note>> GetNotesAsync()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            return await GetNotesAsync(false, null, null);
        }

        public async Task<List<Note>> GetNotesListAsync()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            return await GetNotesAsync(true, null, null);
        }

        public async Task<List<Note>> GetNotesByJobNoAsync(string jobNo)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            return await GetNotesAsync(false, jobNo, null);
        }

        public async Task<Note> GetNoteByIdAsync(string id)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            // Returns null when no visible note has this ID, for example when it is deleted or
            // belongs to another user.
            return (await GetNotesAsync(false, null, id)).FirstOrDefault();
        }


        /// <summary>
        /// Returns the saved notes in SuccessResult and the rejected ones in
        /// ErrorResult.InvalidObjects. Invalid notes do not stop the valid ones from being saved.
        /// </summary>
        public async Task<MultiTransactionResult<Note>> SaveNotes(List<Note> notesList, bool saveRecentlyUsedMaintenanceItems)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            MultiTransactionResult<Note> result = new MultiTransactionResult<Note>();

            // Runs on the whole incoming list before validation, so notes that are rejected are
            // stamped as well.
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(notesList, UserInfo);

            CollectionValidationResult<Note> validationResult = FLValidator.ValidateNotes(notesList);

            if (validationResult.InvalidRecords.Any())
            {
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }

            var validNotes = validationResult.ValidRecords;

            // With an empty or fully invalid list, nothing is saved and the result holds only
            // errors, if any.
            if (validNotes.Count > 0)
            {
                List<Note> resultFromSaveing = await _dbOperations.SaveAsync(validNotes);

                result.SuccessResult.AddRange(resultFromSaveing);
                // Each saved note pushes three entries, keyed by the type names of Jobs,
                // NoteCategories and NotePriorities, so one note adds its job, category and
                // priority to the recently used items.
                if (saveRecentlyUsedMaintenanceItems)
                {
                    foreach (var record in validNotes)
                    {
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(Jobs).Name, record.JobNo, UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(NoteCategories).Name, record.CategoryNo, UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(NotePriorities).Name, record.PriorityNo, UserInfo);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Soft delete: matching notes are flagged rather than removed and are written back in one
        /// batch. Blank IDs and IDs with no stored note are skipped without error, so the method
        /// returns true even if nothing changed.
        /// </summary>
        public async Task<bool> DeleteNotes(List<string> recordIds, bool submitted)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            List<Note> notesToSave = new List<Note>();
            foreach (string recordId in recordIds)
            {
                if (string.IsNullOrWhiteSpace(recordId))
                    continue;
                var item = await _dbOperations.GetAsync<Note>(recordId);
                if (item != null)
                {
                    item.IsDeleted = true;
                    if (submitted)
                    {
                        // Submission is recorded through this path; SubmitNotes calls it with
                        // submitted set to true.
                        item.IsSubmitted = true;
                    }
                    // The time is stored in UTC, and IsSynced is cleared so the change is marked
                    // as not yet synced.
                    item.UpdateDate = DateTime.Now.ToUniversalTime();
                    item.IsSynced = false;
                    notesToSave.Add(item);
                }
            }

            if (notesToSave.Count > 0)
                await _dbOperations.SaveAsync(notesToSave);
            return true;
        }


        /// <summary>
        /// Always returns true. Notes that are missing or already deleted are left out of the
        /// query, so they are neither submitted nor counted as errors.
        /// </summary>
        public async Task<bool> SubmitNotes(List<string> ids)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            if (ids.Count > 0)
            {
                MaintenanceBusiness maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);

                List<string> recordIdsToDelete = new List<string>();
                // The lambda below captures ids after this step, so blank IDs never reach the
                // query.
                ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);
                var notesToSubmit = (await _dbOperations.GetAsync<Note>(i => ids.Contains(i.ID) && i.IsDeleted == false)).ToList();


                var jobNos = notesToSubmit?.Select(i => i.JobNo)?.ToList();

                // The job numbers of the notes being submitted go to MaintenanceBusiness before
                // the notes are flagged; the returned value is not used here.
                await maintenanceBusiness.GetJobsKeyValueForNotesRowNoAsync(jobNos);

                foreach (var item in notesToSubmit)
                {
                    if (item != null)
                    {
                        recordIdsToDelete.Add(item.ID);
                    }
                }

                // DeleteNotes checks HasAccess again and marks these notes as both deleted and
                // submitted.
                await DeleteNotes(recordIdsToDelete, true);
            }

            return true;
        }

        public async Task<bool> SubmitAllNotes()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            // Loads every Note and filters in memory, keeping only this user's notes that are
            // neither deleted nor submitted yet.
            var allNotesToSubmit = (await _dbOperations.GetAsync<Note>())
                .Where(o => o.CompanyRowID == UserInfo.CompanyRowID
                            && o.UserNo == UserInfo.UserName
                            && o.ClientNo == UserInfo.ClientID
                            && o.IsDeleted == false
                            && o.IsSubmitted == false);
            // Returns true without calling SubmitNotes when there is nothing pending.
            if (allNotesToSubmit.Any())
            {
                return await SubmitNotes(new List<string>(allNotesToSubmit.Select(i => i.ID)));
            }

            return true;
        }


        private async Task<bool> HasAccess()
        {
            var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            // A null settings object or a false flag both deny access.
            return roleSettings?.IsJobNoteEnabled == true;
        }
    }
}
