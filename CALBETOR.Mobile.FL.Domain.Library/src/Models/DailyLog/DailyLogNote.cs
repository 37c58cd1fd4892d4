/*
 * Holds one note on a job for a date, with its subject, category, priority number and description,
 * and the note text.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogNote
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public string Subject { get; set; }
        public string Category { get; set; }
        public string PriorityNo { get; set; }
        public string PriorityFullDescription { get; set; }
        public string NoteText { get; set; }
    }
}
