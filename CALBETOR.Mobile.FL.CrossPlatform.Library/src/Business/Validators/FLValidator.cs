/*
 * Validates lists of cloud-storage records in bulk and splits each list into valid and invalid
 * records. Every public method walks its list in order and builds a new FluentValidation validator
 * for each record. Where the rules need it, a CompanySetting, RoleSetting, the whole list, or
 * timecard flags go to the validator's constructor. Each outcome goes to one shared helper. That
 * helper sets IsValid on the record object itself and puts the record into one of the result's two
 * lists, attaching the failure messages to invalid ones.
 */
using FluentValidation.Results;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    /// <summary>
    /// The class keeps no state of its own, and each call creates its own result and validators, so
    /// separate calls do not share anything here.
    /// </summary>
    public static class FLValidator
    {
        /// <summary>
        /// Material, quantity-complete, equipment and timecard validation all receive a
        /// CompanySetting, which is handed to every validator's constructor unchanged.
        /// </summary>
        public static CollectionValidationResult<MaterialHeader> ValidateMaterials(List<MaterialHeader> materials, CompanySetting companySetting)
        {
            var result = new CollectionValidationResult<MaterialHeader>();
            // A null list makes the foreach throw before anything is validated, while an empty
            // list returns a result whose two lists are both empty.
            foreach (var m in materials)
            {
                ValidationResult validatedRecord = FluentValidateMaterial(m, companySetting);
                // Records are appended as the loop reaches them, so ValidRecords and
                // InvalidRecords each keep the relative order of the input list.
                AddValidatedObjectToMultiTransaction(result, m, validatedRecord);
            }
            return result;
        }

        public static CollectionValidationResult<QuantityComplete> ValidateQuantityCompletes(List<QuantityComplete> quantityCompleteList, CompanySetting companySetting)
        {
            var result = new CollectionValidationResult<QuantityComplete>();
            foreach (var q in quantityCompleteList)
            {
                ValidationResult validatedRecord = FluentValidateQuantityComplete(q, companySetting);
                AddValidatedObjectToMultiTransaction(result, q, validatedRecord);
            }
            return result;
        }

        /// <summary>
        /// Weather, RFC, note, job location, timecard location and timecard image validators take
        /// no context, so their rules can only look at the record being checked.
        /// </summary>
        public static CollectionValidationResult<Weather> ValidateWeather(List<Weather> weatherList)
        {
            var result = new CollectionValidationResult<Weather>();
            foreach (var w in weatherList)
            {
                ValidationResult validatedRecord = FluentValidateWeather(w);
                AddValidatedObjectToMultiTransaction(result, w, validatedRecord);
            }
            return result;
        }

        public static CollectionValidationResult<Equipment> ValidateEquipment(List<Equipment> equipmentList, CompanySetting companySetting)
        {
            var result = new CollectionValidationResult<Equipment>();
            foreach (var e in equipmentList)
            {
                ValidationResult validatedRecord = FluentValidateEquipment(e, companySetting);
                AddValidatedObjectToMultiTransaction(result, e, validatedRecord);
            }
            return result;
        }

        public static CollectionValidationResult<Rfc> ValidateRFCs(List<Rfc> rfcList)
        {
            var result = new CollectionValidationResult<Rfc>();
            foreach (var r in rfcList)
            {
                ValidationResult validatedRecord = FluentValidateRFC(r);
                AddValidatedObjectToMultiTransaction(result, r, validatedRecord);
            }
            return result;
        }

        public static CollectionValidationResult<Note> ValidateNotes(List<Note> noteList)
        {
            CollectionValidationResult<Note> result = new CollectionValidationResult<Note>();
            foreach (var r in noteList)
            {
                ValidationResult validatedRecord = FluentValidateNote(r);
                AddValidatedObjectToMultiTransaction(result, r, validatedRecord);
            }
            return result;
        }

        public static CollectionValidationResult<JobLocation> ValidateJobLocation(List<JobLocation> jobLocationList)
        {
            CollectionValidationResult<JobLocation> result = new CollectionValidationResult<JobLocation>();
            foreach (var r in jobLocationList)
            {
                ValidationResult validatedRecord = FluentValidateJobLocation(r);
                AddValidatedObjectToMultiTransaction(result, r, validatedRecord);
            }
            return result;
        }

        /// <summary>
        /// Each tuple pairs a timecard with its own earn type flag, whereas companySettings and
        /// isClockIn are the same for every timecard in one call.
        /// </summary>
        public static CollectionValidationResult<Timecard> ValidateTimecards(List<(Timecard timecard, string earnTypeFlag)> timecards, CompanySetting companySettings, bool isClockIn)
        {
            CollectionValidationResult<Timecard> result = new CollectionValidationResult<Timecard>();
            foreach (var tc in timecards)
            {
                // The tuple's string is passed as the fourth argument, which
                // FluentValidateTimecard receives as earnTypeFlag and hands to the validator
                // together with isClockIn.
                ValidationResult validatedTimecard = FluentValidateTimecard(tc.timecard, companySettings, isClockIn, tc.earnTypeFlag);
                // Only the timecard goes into the result, so the flag it was validated with is not
                // kept alongside it.
                AddValidatedObjectToMultiTransaction(result, tc.timecard, validatedTimecard);
            }
            return result;
        }

        public static CollectionValidationResult<TimecardLocation> ValidateTimecardLocation(List<TimecardLocation> timecardLocation)
        {
            CollectionValidationResult<TimecardLocation> result = new CollectionValidationResult<TimecardLocation>();
            foreach (var location in timecardLocation)
            {
                ValidationResult validatedRecord = FluentValidateTimecardLocation(location);
                AddValidatedObjectToMultiTransaction(result, location, validatedRecord);
            }
            return result;
        }

        /// <summary>
        /// Each setting is validated against the full list it came from, itself included, so the
        /// rules can compare one setting with the others in the same batch.
        /// </summary>
        public static CollectionValidationResult<DashboardSetting> ValidateDashboardSettings(List<DashboardSetting> dashboardSettings)
        {
            CollectionValidationResult<DashboardSetting> result = new CollectionValidationResult<DashboardSetting>();
            foreach (var ds in dashboardSettings)
            {
                ValidationResult validatedRecord = FluentValidateDashboardSetting(ds, dashboardSettings);
                AddValidatedObjectToMultiTransaction(result, ds, validatedRecord);
            }
            return result;
        }

        /// <summary>
        /// Purchase orders are the only records here checked against a RoleSetting instead of a
        /// CompanySetting.
        /// </summary>
        public static CollectionValidationResult<PurchaseOrderHeader> ValidatePurchaseOrders(List<PurchaseOrderHeader> purchaseOrderHeaders, RoleSetting roleSetting)
        {
            CollectionValidationResult<PurchaseOrderHeader> result = new CollectionValidationResult<PurchaseOrderHeader>();
            foreach (var po in purchaseOrderHeaders)
            {
                ValidationResult validatedRecord = FluentValidatePurchaseOrder(po, roleSetting);
                AddValidatedObjectToMultiTransaction(result, po, validatedRecord);
            }
            return result;
        }

        public static CollectionValidationResult<TimecardImage> ValidateTimecardImages(List<TimecardImage> tcImageList)
        {
            var result = new CollectionValidationResult<TimecardImage>();
            foreach (var tcImage in tcImageList)
            {
                ValidationResult validatedRecord = FluentValidateTimecardImage(tcImage);
                AddValidatedObjectToMultiTransaction(result, tcImage, validatedRecord);
            }
            return result;
        }

        /// <summary>
        /// This helper and the ones below create a new validator for every record and return
        /// FluentValidation's ValidationResult, whose Errors collection is empty whenever IsValid
        /// is true.
        /// </summary>
        private static ValidationResult FluentValidateTimecardImage(TimecardImage i)
        {
            TimecardImageValidator validator = new TimecardImageValidator();
            return validator.Validate(i);
        }

        private static ValidationResult FluentValidateDashboardSetting(DashboardSetting ds, List<DashboardSetting> dashboardSettings)
        {
            DashboardSettingValidator validator = new DashboardSettingValidator(dashboardSettings);
            return validator.Validate(ds);
        }

        private static ValidationResult FluentValidateMaterial(MaterialHeader m, CompanySetting companySetting)
        {
            MaterialValidator validator = new MaterialValidator(companySetting);
            return validator.Validate(m);
        }

        private static ValidationResult FluentValidateQuantityComplete(QuantityComplete qc, CompanySetting companySetting)
        {
            QuantityCompleteValidator validator = new QuantityCompleteValidator(companySetting);
            return validator.Validate(qc);
        }

        private static ValidationResult FluentValidateWeather(Weather w)
        {
            WeatherValidator validator = new WeatherValidator();
            return validator.Validate(w);
        }

        private static ValidationResult FluentValidateEquipment(Equipment e, CompanySetting companySetting)
        {
            EquipmentValidator validator = new EquipmentValidator(companySetting);
            return validator.Validate(e);
        }

        private static ValidationResult FluentValidateRFC(Rfc r)
        {
            RFCValidator validator = new RFCValidator();
            return validator.Validate(r);
        }

        private static ValidationResult FluentValidateNote(Note n)
        {
            NoteValidator validator = new NoteValidator();
            return validator.Validate(n);
        }

        private static ValidationResult FluentValidateJobLocation(JobLocation jobLocation)
        {
            JobLocationValidator validator = new JobLocationValidator();
            return validator.Validate(jobLocation);
        }

        private static ValidationResult FluentValidateTimecard(Timecard t, CompanySetting companySettings, bool isClockIn, string earnTypeFlag)
        {
            // Because earnTypeFlag is a constructor argument and can differ from one tuple to the
            // next, a validator built for one timecard would carry the wrong flag for another.
            TimecardValidator validator = new TimecardValidator(companySettings, isClockIn, earnTypeFlag);
            return validator.Validate(t);
        }

        private static ValidationResult FluentValidateTimecardLocation(TimecardLocation t)
        {
            TimecardLocationValidator validator = new TimecardLocationValidator();
            return validator.Validate(t);
        }

        private static ValidationResult FluentValidatePurchaseOrder(PurchaseOrderHeader p, RoleSetting roleSetting)
        {
            PurchaseOrderValidator validator = new PurchaseOrderValidator(roleSetting);
            return validator.Validate(p);
        }

        /// <summary>
        /// The CloudSyncTable constraint is what gives access to IsValid and UpdateDate on every
        /// record type that passes through here.
        /// </summary>
        private static void AddValidatedObjectToMultiTransaction<T>(CollectionValidationResult<T> result, T m, ValidationResult validatedRecord) where T : CALBETOR.Mobile.Common.Domain.Library.Sync.CloudSyncTable
        {
            // Each record lands in exactly one of the two lists, and its IsValid flag always
            // matches the list it was put in.
            if (!validatedRecord.IsValid)
            {
                // The messages are collected before the record is touched, so a record with two
                // failing rules ends up wrapped with two messages.
                List<string> errorMessages = GetErrorMessagesFromValidationResult(validatedRecord);
                m.IsValid = false;
                // Only invalid records get a new UpdateDate. Now converted with ToUniversalTime
                // gives the current moment in UTC, while valid records keep whatever UpdateDate
                // they already had.
                m.UpdateDate = System.DateTime.Now.ToUniversalTime();
                result.InvalidRecords.Add(new InvalidRecord<T>(m, errorMessages));
            }
            else
            {
                // Valid records are stored as they are, without messages or a timestamp change.
                m.IsValid = true;
                result.ValidRecords.Add(m);
            }
        }

        /// <summary>
        /// Copies each failure's ErrorMessage in the order FluentValidation reports it. Repeated
        /// messages are kept, and property names and error codes are dropped. A result with no
        /// errors yields an empty list.
        /// </summary>
        private static List<string> GetErrorMessagesFromValidationResult(ValidationResult validatedRecord)
        {
            List<string> errorMessages = new List<string>();
            foreach (var failure in validatedRecord.Errors)
            {
                errorMessages.Add(failure.ErrorMessage);
            }
            return errorMessages;
        }
    }
}
