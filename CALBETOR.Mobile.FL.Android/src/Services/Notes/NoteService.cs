/*
 * Wraps a lazily created notes business object so that job notes can be listed, fetched, saved,
 * submitted and deleted without exceptions reaching the caller. InitializeAsync must come first:
 * SetAuthModel is ignored before it, and Terminate clears the instance so that a later
 * InitializeAsync creates a fresh one. Each INoteService method catches every exception and logs
 * it with a localized message and a "NoteService.Method" location. It then returns a fallback:
 * false, an empty list or a blank Note. A call made before initialization hits the null field, and
 * that failure is caught and logged the same way.
 */
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Notes
{
	public class NoteService : INoteService, IBusinessService
	{
		#region Private Properties

		/// <summary>
		/// Null before InitializeAsync and after Terminate; every note operation depends on it.
		/// </summary>
		private INotesBusiness _notesBusiness;
		private ILogService _logService;

		#endregion

		#region Constructor

		public NoteService(ILogService logService)
		{
			_logService = logService;
		}

		#endregion

		#region Business Service Interface

		public async Task InitializeAsync(DBOperations dBOperations)
		{
			// Only the first InitializeAsync creates the object; later calls ignore their
			// DBOperations argument.
			if (_notesBusiness == null)
			{
				_notesBusiness = await NotesBusiness.Factory(dBOperations);
			}
		}

		public void SetAuthModel(AuthModel authModel)
		{
			// Silently skipped when the service is not initialized, so the auth model is lost
			// rather than kept.
			if (_notesBusiness != null)
			{
				_notesBusiness.SetAuthModel(authModel);
			}
		}

		public void Terminate()
		{
			_notesBusiness = null;
		}

		#endregion

		#region INoteService

		public async Task<List<Note>> GetNotesAsync()
		{
			// Empty only on exception; a null result from the business layer is returned as is.
			List<Note> notes = new List<Note>();
			try
			{
				notes = await _notesBusiness.GetNotesListAsync();
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_notesList_error), nameof(NoteService) + "." + nameof(GetNotesAsync), ex);
			}
			return notes;
		}

		public async Task<Note> GetNoteByIdAsync(string noteId)
		{
			// A failed lookup yields a blank Note, not null.
			Note note = new Note();
			try
			{
				note = await _notesBusiness.GetNoteByIdAsync(noteId);
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_note_error), nameof(NoteService) + "." + nameof(GetNoteByIdAsync), ex, noteId);
			}
			return note;
		}

		public async Task<List<Note>> GetNotesByJobNoAsync(string jobNo)
		{
			List<Note> notes = new List<Note>();
			try
			{
				// The job-number query shares the list error message with GetNotesAsync, but it
				// logs the job number as well.
				notes = await _notesBusiness.GetNotesByJobNoAsync(jobNo);
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_notesList_error), nameof(NoteService) + "." + nameof(GetNotesByJobNoAsync), ex, jobNo);
			}
			return notes;
		}

		public async Task<bool> SaveNotesAsync(List<Note> notes, bool saveRecentlyUsedMaintenanceItems)
		{
			bool isSuccessful = false;
			try
			{
				var response = await _notesBusiness.SaveNotes(notes, saveRecentlyUsedMaintenanceItems);
				// Only a Success status counts as success; any other status is logged as a warning
				// together with the response and reported as false.
				if (response.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_save_note_error), nameof(NoteService) + "." + nameof(SaveNotesAsync), null, response);
				}
			}
			catch (Exception ex)
			{
				// The error log records the input notes and flag, while the warning path logs the
				// business response.
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_save_note_error), nameof(NoteService) + "." + nameof(SaveNotesAsync), ex, notes, saveRecentlyUsedMaintenanceItems);
			}
			return isSuccessful;
		}

		public async Task<bool> SubmitNotesAsync(List<Note> notes)
		{
			bool isSuccessful = false;
			try
			{
				// Only the note IDs are passed on, and success requires the response to equal
				// true. A null list throws here and is logged as an error.
				var response = await _notesBusiness.SubmitNotes(notes.Select(x => x.ID).ToList());
				if (response.Equals(true))
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submit_notes_error), nameof(NoteService) + "." + nameof(SubmitNotesAsync), null, notes);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submit_notes_error), nameof(NoteService) + "." + nameof(SubmitNotesAsync), ex, notes);
			}
			return isSuccessful;
		}

		public async Task<bool> SubmitAllNotesAsync()
		{
			bool isSuccessful = false;
			try
			{
				// Submits every pending note, so there is no input to attach to a failure log.
				var response = await _notesBusiness.SubmitAllNotes();
				if (response.Equals(true))
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submitallnotes_error), nameof(NoteService) + "." + nameof(SubmitAllNotesAsync), null);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submitallnotes_error), nameof(NoteService) + "." + nameof(SubmitAllNotesAsync), ex);
			}
			return isSuccessful;
		}

		public async Task<bool> DeleteNoteAsync(Note note)
		{
			bool isSuccessful = false;
			try
			{
				// Deletes through the list-based API with the single note's ID, and the note's
				// IsSubmitted flag is forwarded with it.
				var result = await _notesBusiness.DeleteNotes(new List<string>() { note.ID }, note.IsSubmitted);

				if (result)
				{
					isSuccessful = true;
				}
				else
				{
					// A false result is a soft failure, logged with the note so that the record
					// can be found.
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_deletenote_error), nameof(NoteService) + "." + nameof(DeleteNoteAsync), null, note);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_deletenote_error), nameof(NoteService) + "." + nameof(DeleteNoteAsync), ex, note);
			}
			return isSuccessful;
		}

		#endregion
	}
}
