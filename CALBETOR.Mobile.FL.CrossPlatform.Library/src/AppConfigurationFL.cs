using CALBETOR.Mobile.CrossPlatform.Common.Library;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library
{
	/// <summary>
	/// FieldLink configuration.
	/// </summary>
	public static class AppConfigurationFL
	{
		/// <summary>
		/// This route is used to prefix all Sync operations.
		/// </summary>
		public const string CasSyncApiPostRoute = "Sync/Maintenance";


		/// <summary>
		/// This route is used to prefix all cloud services operations.
		/// </summary>
		public const string ServicesSyncApiPostRoute = "Sync/Services";

		/// <summary>
		/// This route is used to prefix all cloud sync operations.
		/// </summary>
		public const string CloudSyncApiPostRoute = "Sync/Cloud";

		/// <summary>
		/// This route is used to prefix all timecard approval operations.
		/// </summary>
		public const string TCsApprovalSyncApiPostRoute = "Sync/TCApprovals";

		/// <summary>
		/// This route is used to prefix all Sync operations for Maintenance db migration.
		/// </summary>
		public const string CasSyncMigrationApiPostRoute = "Sync/MaintenanceMigration";

		/// <summary>
		/// This route is used to prefix all Sync operations for Cloud db migration.
		/// </summary>
		public const string CloudSyncMigrationApiPostRoute = "Sync/CloudMigration";

		/// <summary>
		/// This route is used to prefix all Sync operations for Cloud timecard db migration.
		/// </summary>
		public const string CloudTimecardsSyncApiPostRoute = "Sync/Timecards";

		/// <summary>
		/// This route is used to create locally precached SQLLite DB file that can be sent Mobile Devices and to the Local SQLLite File on the client device
		/// </summary>
		public const string SyncApiPreGeneratedSQLLiteDBPostRoute = "Sync/CreatePreProcessedSQLLiteDB";

		/// <summary>
		/// This route is used to download a pre-generated SQLLite DB and replace the local one
		/// </summary>
		public const string PreGeneratedSQLLiteDBRoute = "Sync/GetPreGeneratedSQLLiteDB";

		/// <summary>
		/// This route is used send a comprise local SQLLiteDB file to Web Foundation to be merged with SQL Server Database and local data.
		/// </summary>
		public const string SendLocalDBToFoundationRoute = "SQLiteSync/PostLocalSQLiteDBToFoundation";
		/// <summary>
		/// This route is used get the current weather.
		/// </summary>
		public const string CloudWeatherApiGetCurrentRoute = "Weather/WeatherCurrent";

		/// <summary>
		/// This route is used get the weather forecast.
		/// </summary>
		public const string CloudWeatherApiGetForecastRoute = "Weather/WeatherForecast";

		/// <summary>
		/// This route is used to post mobile devices signatures to the api service.
		/// </summary>
		public const string SignaturesApiPostRoute = "Signatures/SubmitSignatures";

		/// <summary>
		/// This route is used for the Places Autocomplete page search.
		/// </summary>
		public const string PlacesAutocompleteRoute = "GeoTagging/PlacesAutocomplete";

		/// <summary>
		/// This route is used for the Places Autocomplete page address from latitude and longitude.
		/// </summary>
		public const string AddressFromLatLngRoute = "GeoTagging/Address";

		/// <summary>
		/// This route is used for the Places Autocomplete page latitude and longitude from an address.
		/// </summary>
		public const string LatLngFromAddressRoute = "GeoTagging/LatLng";

		/// <summary>
		/// Azure sas token route
		/// </summary>
		public const string AzureSasConnectionRoute = "Expenses/GetSharedAccesSignature";

        /// <summary>
        /// Azure image service bus message serivce route for images
        /// </summary>
        public const string AzureImageServiceBusRoute = "Expenses/ResizeImageMessage";

        /// <summary>
        /// This is the unsigned timecards route.
        /// </summary>
        public const string UnsignedTimecardsRoute = "Signatures/UnsignedTimecards";

		/// <summary>
		/// This is the geotagging report route for field link on the api service.
		/// </summary>
		public const string GeotaggingReportGetRoute = "GeoTagging/Report";

		/// <summary>
		/// This is the delegate credentials route for field link on the api service.
		/// </summary>
		public const string DelegateCredentialsForPreProcessRoute = "FLUserStatisticsLog/GetDelegateCredentialsForPreProcess";

		/// <summary>
		/// This is the purchase order number route for field link on the api service.
		/// </summary>
		public const string GetPurchaseOrderNumberRoute = "PurchaseOrder/PONumber";

		/// <summary>
		/// This route will mark the next image to be printed and returns the image number on the api service.
		/// </summary>
		public const string ImageApiPostRoute = "Image/SaveImages";

		/// <summary>
		/// This route will return the requested images from the UniqueIdn and record type on the api service.
		/// </summary>
		public const string ImageApiGetByUniqueIdnRoute = "Image/GetImagesByUniqueIdn";

		/// <summary>
		/// This route will return the thumbnail requested images from the UniqueIdn and record type on the api service.
		/// </summary>
		public const string ImageApiGetThumbnailsByUniqueIdnRoute = "Image/GetImageThumbnailsByUniqueIdn";

		/// <summary>
		/// This route will return the requested image on the api service
		/// </summary>
		public const string ImageApiGetImageByIdRoute = "Image/GetImageById";

		/// <summary>
		/// This is the record type field tag for Image record type field log on the api service.
		/// </summary>
		public static readonly string IMAGE_RECORD_TYPE_FIELD_LOG = "job";

		/// <summary>
		/// FieldLink API version control.
		/// </summary>
		public static readonly double FL_API_VERSION = 3;

		/// <summary>
		/// FieldLink SQLITE_MAJOR_VERSION version control.
		/// </summary>
		public static readonly int SQLITE_MAJOR_VERSION = 0;

		/// <summary>
		/// The pre-process sync occurred.
		/// </summary>
		public static bool PreProcessSyncOccurred = false;

		/// <summary>
		/// This is the filter method enum used by FL.
		/// </summary>
		public enum FilterMethod
		{
			/// <summary>
			/// The use default.
			/// </summary>
			UseDefault = -1,

			/// <summary>
			/// The include all.
			/// </summary>
			IncludeAll = 0,

			/// <summary>
			/// The include all except.
			/// </summary>
			IncludeAllExcept = 1,

			/// <summary>
			/// The include only.
			/// </summary>
			IncludeOnly = 2
		}

		/// <summary>
		/// This is the employee filter method enum used by FL. It is the same as FilterMethod but allows a self entry only option
		/// for when the user can only enter for themselves.
		/// </summary>
		public enum EmployeeFilterMethod
		{
			/// <summary>
			/// Self entry only.
			/// </summary>
			SelfEntryOnly = -1,

			/// <summary>
			/// The include all.
			/// </summary>
			IncludeAll = 0,

			/// <summary>
			/// The include all except.
			/// </summary>
			IncludeAllExcept = 1,

			/// <summary>
			/// The include only.
			/// </summary>
			IncludeOnly = 2
		}

		/// <summary>
		/// The document type.
		/// </summary>
		public enum DocumentType
		{
			/// <summary>
			/// The invalid.
			/// </summary>
			Invalid = 0,

			/// <summary>
			/// The image.
			/// </summary>
			Image = 1,

			/// <summary>
			/// The document.
			/// </summary>
			Document = 2
		}

		/// <summary>
		/// The transaction source when resolving between a lookup table record or a warehouse record. This is used
		/// for transactions that can be generated from either a master file or warehouses.
		/// </summary>
		public enum TransactionSource
		{
			/// <summary>
			/// The N/A.
			/// </summary>
			NotApplicable,

			/// <summary>
			/// The Vendors table.
			/// </summary>
			Vendor,

			/// <summary>
			/// The warehouse.
			/// </summary>
			Warehouse
		}
	}

	
}
