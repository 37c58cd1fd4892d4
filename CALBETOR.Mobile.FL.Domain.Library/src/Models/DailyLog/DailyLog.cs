/*
 * Gathers one job's daily log for a date: the job number and description plus eight sequences of
 * entries. Each entry type also repeats Date and JobNo.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLog
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public string JobFullDescription { get; set; }
        /// <summary>
        /// None of the sequences is initialized here, so any of them may be null as well as empty.
        /// </summary>
        public IEnumerable<DailyLogLabor> Labor { get; set; }
        public IEnumerable<DailyLogEquipment> Equipment { get; set; }
        public IEnumerable<DailyLogMaterial> Material { get; set; }
        public IEnumerable<DailyLogWeather> Weather { get; set; }
        public IEnumerable<DailyLogNote> Notes { get; set; }
        public IEnumerable<DailyLogQuantityComplete> QuantityComplete { get; set; }
        public IEnumerable<DailyLogRfc> Rfc { get; set; }
        public IEnumerable<DailyLogPurchaseOrder> PurchaseOrder { get; set; }
    }
}
