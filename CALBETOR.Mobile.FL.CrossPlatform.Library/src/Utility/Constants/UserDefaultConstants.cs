/*
 * Maps form fields to the string tags under which their saved defaults are stored, grouped by
 * feature: notes, timecards, rejections, approvals, materials, equipment, geotagging, purchase
 * orders, expenses, change requests, quantity complete, weather and clock in out. When a tag is
 * passed to FindUserDefault, a saved default matches only if its FieldTag equals the whole value,
 * ignoring case, and the first match wins. For that reason every value in this class is distinct,
 * and any new tag must differ from all of them. The fields are static readonly rather than const,
 * so they are read at run time and cannot serve as switch case labels or attribute arguments.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Constants
{
    public static class UserDefaultConstants
    {
        /// <summary>
        /// These two tags carry no feature prefix in their names. Their values differ from the note
        /// and timecard job and date tags, so a default saved under one of those is not found under
        /// these.
        /// </summary>
        public static readonly string JOB_UIFIELDTAG = "FL_17_600";
        public static readonly string DATE_UIFIELDTAG = "FL_17_601";

        /// <summary>
        /// The six note tags run consecutively from 442 to 447. Changing a value orphans any
        /// default already saved under the old string.
        /// </summary>
        public static readonly string NOTE_JOB_UIFIELDTAG = "FL_11_442";

        public static readonly string NOTE_DATE_UIFIELDTAG = "FL_11_443";

        public static readonly string NOTE_SUBJECT_UIFIELDTAG = "FL_11_444";

        public static readonly string NOTE_CATEGORY_UIFIELDTAG = "FL_11_445";

        public static readonly string NOTE_PRIORITY_UIFIELDTAG = "FL_11_446";

        public static readonly string NOTE_NOTE_UIFIELDTAG = "FL_11_447";

        /// <summary>
        /// Timecard tags are declared by field, not in value order: amount is declared before hours
        /// and the time tags, whose trailing numbers are smaller. A lookup uses only the string
        /// value, so reordering the declarations changes nothing.
        /// </summary>
        public static readonly string TIMECARD_EMPLOYEE_UIFIELDTAG = "FL_1_1";

        public static readonly string TIMECARD_GROUP_UIFIELDTAG = "FL_1_2";

        public static readonly string TIMECARD_JOB_UIFIELDTAG = "FL_1_3";

        public static readonly string TIMECARD_PHASE_UIFIELDTAG = "FL_1_4";

        public static readonly string TIMECARD_COSTCODE_UIFIELDTAG = "FL_1_5";

        public static readonly string TIMECARD_EARNCODE_UIFIELDTAG = "FL_1_6";

        public static readonly string TIMECARD_TRADE_UIFIELDTAG = "FL_1_7";

        public static readonly string TIMECARD_SHIFT_UIFIELDTAG = "FL_1_8";

        public static readonly string TIMECARD_DATE_UIFIELDTAG = "FL_1_9";

        public static readonly string TIMECARD_DESCRIPTION_UIFIELDTAG = "FL_1_10";

        public static readonly string TIMECARD_AMOUNT_UIFIELDTAG = "FL_1_32";

        public static readonly string TIMECARD_HOURS_UIFIELDTAG = "FL_1_27";

        /// <summary>
        /// Equipment and quantity use larger trailing numbers than the other timecard tags. They
        /// are still compared only as whole strings.
        /// </summary>
        public static readonly string TIMECARD_EQUIPMENT_UIFIELDTAG = "FL_1_820";

        public static readonly string TIMECARD_QUANTITY_UIFIELDTAG = "FL_1_821";

        /// <summary>
        /// Combined time in out has its own tag, separate from the individual time in and time out
        /// tags below. A default saved for one does not fill the others.
        /// </summary>
        public static readonly string TIMECARD_TIMEINOUT_UIFIELDTAG = "FL_1_28";

        public static readonly string TIMECARD_TIMEIN_UIFIELDTAG = "FL_1_29";

        public static readonly string TIMECARD_TIMEOUT_UIFIELDTAG = "FL_1_30";

        /// <summary>
        /// Rejection tags mirror the timecard fields but have their own values, so a timecard
        /// default is not found under a rejection tag.
        /// </summary>
        public static readonly string TIMECARD_REJECTION_JOB_UIFIELDTAG = "FL_6_201";

        public static readonly string TIMECARD_REJECTION_PHASE_UIFIELDTAG = "FL_6_202";

        public static readonly string TIMECARD_REJECTION_COSTCODE_UIFIELDTAG = "FL_6_203";

        public static readonly string TIMECARD_REJECTION_EARNCODE_UIFIELDTAG = "FL_6_204";

        public static readonly string TIMECARD_REJECTION_TRADE_UIFIELDTAG = "FL_6_205";

        public static readonly string TIMECARD_REJECTION_SHIFT_UIFIELDTAG = "FL_6_206";

        /// <summary>
        /// When you reject a timecard and the recalled tc has an Equipment type we use FL_6_0 to save the equipment
        /// There is no real mapping and is only used here and for reading from the api so no need for other fields.
        /// </summary>
        public static readonly string TIMECARD_REJECTION_EQUIPMENT_UIFIELDTAG = "FL_6_0";

        /// <summary>
        /// Declared after the equipment tag, but its value continues the run that ends with the
        /// shift tag above.
        /// </summary>
        public static readonly string TIMECARD_REJECTION_DATE_UIFIELDTAG = "FL_6_207";

        public static readonly string TIMECARD_REJECTION_QUANTITY_UIFIELDTAG = "FL_6_208";

        /// <summary>
        /// Hours, time in out, amount and description each have their own rejection tag, kept apart
        /// from the matching timecard and approval tags.
        /// </summary>
        public static readonly string TIMECARD_REJECTION_HOURS_UIFIELDTAG = "FL_6_209";

        public static readonly string TIMECARD_REJECTION_TIMEINOUT_UIFIELDTAG = "FL_6_210";

        public static readonly string TIMECARD_REJECTION_AMOUNT_UIFIELDTAG = "FL_6_949";

        public static readonly string TIMECARD_REJECTION_DESCRIPTION_UIFIELDTAG = "FL_6_216";

        /// <summary>
        /// The timecard approval job uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_JOB_UIFIELDTAG = "FL_5_162";

        /// <summary>
        /// The timecard approval phase uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_PHASE_UIFIELDTAG = "FL_5_163";

        /// <summary>
        /// The timecard approval costcode uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_COSTCODE_UIFIELDTAG = "FL_5_164";

        /// <summary>
        /// The timecard approval earncode uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_EARNCODE_UIFIELDTAG = "FL_5_165";

        /// <summary>
        /// The timecard approval trade uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_TRADE_UIFIELDTAG = "FL_5_166";

        /// <summary>
        /// The timecard approval shift uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_SHIFT_UIFIELDTAG = "FL_5_167";

        /// <summary>
        /// The timecard approval equipment uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_EQUIPMENT_UIFIELDTAG = "FL_5_822";

        /// <summary>
        /// The timecard approval date uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_DATE_UIFIELDTAG = "FL_5_168";

        /// <summary>
        /// The timecard approval quantity uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_QUANTITY_UIFIELDTAG = "FL_5_169";

        /// <summary>
        /// The timecard approval hours uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_HOURS_UIFIELDTAG = "FL_5_170";

        /// <summary>
        /// The timecard approval timeinout uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_TIMEINOUT_UIFIELDTAG = "FL_5_171";

        /// <summary>
        /// The timecard approval amount uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_AMOUNT_UIFIELDTAG = "FL_5_824";

        /// <summary>
        /// The timecard approval description form field uifield tag.
        /// This field is still in use but has been replaced by <see cref="TIMECARD_APPROVAL_DESCRIPTIONENTRY_UIFIELDTAG"/>
        /// because if was being saved as the wrong data type.
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_DESCRIPTIONFORMFIELD_UIFIELDTAG = "FL_5_177";

        /// <summary>
        /// The timecard approval description entry uifield tag
        /// </summary>
        public static readonly string TIMECARD_APPROVAL_DESCRIPTIONENTRY_UIFIELDTAG = "FL_5_823";

        /// <summary>
        /// Material tags run from 389 to 394 in declaration order: date, from, job, phase, cost
        /// code, item.
        /// </summary>
        public static readonly string MATERIAL_DATE_UIFIELDTAG = "FL_10_389";

        public static readonly string MATERIAL_FROM_UIFIELDTAG = "FL_10_390";

        public static readonly string MATERIAL_JOB_UIFIELDTAG = "FL_10_391";

        public static readonly string MATERIAL_PHASE_UIFIELDTAG = "FL_10_392";

        public static readonly string MATERIAL_COSTCODE_UIFIELDTAG = "FL_10_393";

        public static readonly string MATERIAL_ITEM_UIFIELDTAG = "FL_10_394";

        /// <summary>
        /// Equipment tags from 358 to 364 are consecutive, while hours and units follow with larger
        /// trailing numbers.
        /// </summary>
        public static readonly string EQUIPMENT_EQUIPMENT_UIFIELDTAG = "FL_9_358";

        public static readonly string EQUIPMENT_GROUP_UIFIELDTAG = "FL_9_359";

        public static readonly string EQUIPMENT_JOB_UIFIELDTAG = "FL_9_360";

        public static readonly string EQUIPMENT_DATE_UIFIELDTAG = "FL_9_361";

        public static readonly string EQUIPMENT_PHASE_UIFIELDTAG = "FL_9_362";

        public static readonly string EQUIPMENT_COSTCODE_UIFIELDTAG = "FL_9_363";

        /// <summary>
        /// The unit type default is stored as text like every other value here. Any conversion
        /// happens outside this class.
        /// </summary>
        public static readonly string EQUIPMENT_UNITTYPE_UIFIELDTAG = "FL_9_364";

        public static readonly string EQUIPMENT_HOURS_UIFIELDTAG = "FL_9_886";

        public static readonly string EQUIPMENT_UNITS_UIFIELDTAG = "FL_9_818";

        /// <summary>
        /// The equipment time in and time out values are compared as whole strings. Sharing a
        /// prefix with the timecard tags links them to nothing; they only need to differ from every
        /// other tag.
        /// </summary>
        public static readonly string EQUIPMENT_TIMEIN_UIFIELDTAG = "FL_1_882";

        public static readonly string EQUIPMENT_TIMEOUT_UIFIELDTAG = "FL_1_883";

        /// <summary>
        /// The geotagging tags run consecutively from 1407 to 1412.
        /// </summary>
        public static readonly string GEOTAGGING_JOBS_UIFIELDTAG = "FL_55_1407";
        public static readonly string GEOTAGGING_EMPLOYEES_UIFIELDTAG = "FL_55_1408";
        /// <summary>
        /// FindUserDefault returns values as strings, so the start and end dates come back as text.
        /// </summary>
        public static readonly string GEOTAGGING_STARTDATE_UIFIELDTAG = "FL_55_1409";
        public static readonly string GEOTAGGING_ENDDATE_UIFIELDTAG = "FL_55_1410";
        /// <summary>
        /// The two show settings are stored and returned as text like every other default, not as
        /// booleans.
        /// </summary>
        public static readonly string GEOTAGGING_SHOWINSIDEJOB_UIFIELDTAG = "FL_55_1411";
        public static readonly string GEOTAGGING_SHOWNOLOCATION_UIFIELDTAG = "FL_55_1412";

        /// <summary>
        /// In the purchase order tags, the trailing numbers skip a value and items uses a much
        /// larger one. Lookups care only that each string is unique.
        /// </summary>
        public static readonly string PURCHASEORDER_JOB_UIFIELDTAG = "FL_58_1454";
        public static readonly string PURCHASEORDER_PONUMBER_UIFIELDTAG = "FL_58_1455";
        public static readonly string PURCHASEORDER_DATE_UIFIELDTAG = "FL_58_1457";
        public static readonly string PURCHASEORDER_VENDOR_UIFIELDTAG = "FL_58_1458";
        public static readonly string PURCHASEORDER_AMOUNT_UIFIELDTAG = "FL_58_1459";
        public static readonly string PURCHASEORDER_DESCRIPTION_UIFIELDTAG = "FL_58_1460";
        public static readonly string PURCHASEORDER_ITEMS_UIFIELDTAG = "FL_58_1487";
        /// <summary>
        /// The format default is found only by exact case-insensitive match on this value, like the
        /// others.
        /// </summary>
        public static readonly string PURCHASEORDER_FORMAT_UIFIELDTAG = "FL_58_1462";

        // Expense Tracking
        public static readonly string EXPENSETRACKING_DATE_UIFIELDTAG = "FL_108_2024";
        /// <summary>
        /// Each expense field has its own tag, including mileage and the beginning and ending
        /// odometer readings, so each keeps a separate saved default.
        /// </summary>
        public static readonly string EXPENSETRACKING_EMPLOYEE_UIFIELDTAG = "FL_108_2025";
        public static readonly string EXPENSETRACKING_EXPENSECATEGORY_UIFIELDTAG = "FL_108_2026";
        public static readonly string EXPENSETRACKING_FIXEDRATEAMOUNT_UIFIELDTAG = "FL_108_2027";
        public static readonly string EXPENSETRACKING_MILAGE_UIFIELDTAG = "FL_108_2029";
        public static readonly string EXPENSETRACKING_BEGINODOMETER_UIFIELDTAG = "FL_108_2032";
        public static readonly string EXPENSETRACKING_ENDODOMETER_UIFIELDTAG = "FL_108_2033";
        public static readonly string EXPENSETRACKING_JOB_UIFIELDTAG = "FL_108_2036";
        public static readonly string EXPENSETRACKING_PHASE_UIFIELDTAG = "FL_108_2037";
        public static readonly string EXPENSETRACKING_COSTCODE_UIFIELDTAG = "FL_108_2038";
        public static readonly string EXPENSETRACKING_EARNCODE_UIFIELDTAG = "FL_108_2039";
        /// <summary>
        /// The amount tag differs from the fixed rate amount tag, so defaults for the two amounts
        /// never overwrite or match each other.
        /// </summary>
        public static readonly string EXPENSETRACKING_AMOUNT_UIFIELDTAG = "FL_108_2040";
        public static readonly string EXPENSETRACKING_DESCRIPTION_UIFIELDTAG = "FL_108_2041";
        /// <summary>
        /// Payment type's value sits well past the rest of the expense group. It still only needs
        /// to be distinct.
        /// </summary>
        public static readonly string EXPENSETRACKING_PAYMENTTYPE_UIFIELDTAG = "FL_108_2080";

        // Request For Change
        public static readonly string RFC_JOB_UIFIELDTAG = "FL_14_524";
        /// <summary>
        /// The change request tags run from 524 to 531 in declaration order. The estimates and
        /// quantity come back as strings when read.
        /// </summary>
        public static readonly string RFC_DATE_UIFIELDTAG = "FL_14_525";
        public static readonly string RFC_RESPONDBYDATE_UIFIELDTAG = "FL_14_526";
        public static readonly string RFC_ESTIMATEDINCOME_UIFIELDTAG = "FL_14_527";
        public static readonly string RFC_ESTIMATEDCOST_UIFIELDTAG = "FL_14_528";
        public static readonly string RFC_QUANTITY_UIFIELDTAG = "FL_14_529";
        public static readonly string RFC_UNITS_UIFIELDTAG = "FL_14_530";
        public static readonly string RFC_DESCRIPTION_UIFIELDTAG = "FL_14_531";

        // Quantity Complete
        public static readonly string QUANTITYCOMPLETE_JOB_UIFIELDTAG = "FL_12_468";
        /// <summary>
        /// The quantity complete tags run from 468 to 474.
        /// </summary>
        public static readonly string QUANTITYCOMPLETE_DATE_UIFIELDTAG = "FL_12_469";
        public static readonly string QUANTITYCOMPLETE_PHASE_UIFIELDTAG = "FL_12_470";
        public static readonly string QUANTITYCOMPLETE_COSTCODE_UIFIELDTAG = "FL_12_471";
        public static readonly string QUANTITYCOMPLETE_QUANTITY_UIFIELDTAG = "FL_12_472";
        public static readonly string QUANTITYCOMPLETE_UNITOFMEASURE_UIFIELDTAG = "FL_12_473";
        /// <summary>
        /// The note tag here is separate from the notes feature's note tag, so the two features
        /// keep independent defaults.
        /// </summary>
        public static readonly string QUANTITYCOMPLETE_NOTE_UIFIELDTAG = "FL_12_474";

        // Weather
        public static readonly string WEATHER_JOB_UIFIELDTAG = "FL_13_497";
        public static readonly string WEATHER_DATE_UIFIELDTAG = "FL_13_498";
        /// <summary>
        /// Shares a middle segment with the quantity complete tags but has a different trailing
        /// number, so it never matches any of them.
        /// </summary>
        public static readonly string WEATHER_TIME_UIFIELDTAG = "FL_12_819";
        /// <summary>
        /// The condition, temperature, humidity, wind speed, wind direction and note tags run from
        /// 499 to 504.
        /// </summary>
        public static readonly string WEATHER_CONDITIONS_UIFIELDTAG = "FL_13_499";
        public static readonly string WEATHER_TEMPERATURE_UIFIELDTAG = "FL_13_500";
        public static readonly string WEATHER_HUMIDITY_UIFIELDTAG = "FL_13_501";
        public static readonly string WEATHER_WINDSPEED_UIFIELDTAG = "FL_13_502";
        public static readonly string WEATHER_WINDDIRECTION_UIFIELDTAG = "FL_13_503";
        public static readonly string WEATHER_NOTE_UIFIELDTAG = "FL_13_504";

        // Clock In Out
        public static readonly string CLOCKINOUT_EMPLOYEE_UIFIELDTAG = "FL_2_115";
        /// <summary>
        /// The clock in out tags run from 115 to 122, apart from the equipment tag.
        /// </summary>
        public static readonly string CLOCKINOUT_GROUP_UIFIELDTAG = "FL_2_116";
        public static readonly string CLOCKINOUT_JOB_UIFIELDTAG = "FL_2_117";
        public static readonly string CLOCKINOUT_PHASE_UIFIELDTAG = "FL_2_118";
        public static readonly string CLOCKINOUT_COSTCODE_UIFIELDTAG = "FL_2_119";
        public static readonly string CLOCKINOUT_EARNCODE_UIFIELDTAG = "FL_2_120";
        public static readonly string CLOCKINOUT_TRADE_UIFIELDTAG = "FL_2_121";
        public static readonly string CLOCKINOUT_SHIFT_UIFIELDTAG = "FL_2_122";
        /// <summary>
        /// The equipment tag uses a much larger trailing number than the rest of this group and is
        /// still distinct from the timecard and approval equipment tags.
        /// </summary>
        public static readonly string CLOCKINOUT_EQUIPMENT_UIFIELDTAG = "FL_2_838";
    }
}
