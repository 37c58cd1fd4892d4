/*
 * Wraps the process-wide TinyIoC container for registering and looking up services.
 * InitializeContainer maps each service interface to one implementation and skips any interface
 * the container can already resolve, so an earlier registration wins. It should therefore run
 * before other code resolves services. The Resolve overloads go straight to the shared container.
 * InjectServiceDependencies uses the non-generic Resolve to fill an object's non-public instance
 * fields marked with ServiceDependencyAttribute. Every method works on TinyIoCContainer.Current,
 * so a registration made anywhere is visible to all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using CALBETOR.Mobile.FL.Android.Services.AppPlatform;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.Configuration;
using CALBETOR.Mobile.FL.Android.Services.Dashboard;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.Android.Services.EquipmentGroups;
using CALBETOR.Mobile.FL.Android.Services.CloudEquipment;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Geotagging;
using CALBETOR.Mobile.FL.Android.Services.JobFiles;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Materials;
using CALBETOR.Mobile.FL.Android.Services.Navigation;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Notes;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Purchase_Orders;
using CALBETOR.Mobile.FL.Android.Services.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Services.RFCService;
using CALBETOR.Mobile.FL.Android.Services.Scheduler;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Services.SubmitMenu;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Services.Weather;

using TinyIoC;

namespace CALBETOR.Mobile.FL.Android.IoC
{
    /// <summary>
    /// Static utilities for IoC dependency injections.
    /// </summary>
    public static class IoCContainerUtils
    {
        /// <summary>
        /// Resolves an instance of a type.
        /// </summary>
        public static object Resolve(Type resolveType)
        {
            // The type to build is chosen at run time, which lets the field injection below
            // resolve types that are known only through reflection.
            return TinyIoCContainer.Current.Resolve(resolveType);
        }

        /// <summary>
        /// Resolves an instance of a type.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            return TinyIoCContainer.Current.Resolve<T>();
        }

        /// <summary>
        /// Resolves an instance of a type using named parameter overloads.
        /// </summary>
        public static T Resolve<T>(Dictionary<string, object> valuePairs) where T : class
        {
            // Each dictionary key names a constructor parameter of the resolved implementation,
            // and its value is passed in place of a resolved dependency.
            return TinyIoCContainer.Current.Resolve<T>(new NamedParameterOverloads(valuePairs));
        }

        /// <summary>
        /// Registers interfaces with their implementing classes to the DI container.
        /// </summary>
        public static void InitializeContainer()
        {
            // Each call is skipped when the interface already resolves, so running this method
            // twice, or after a substitute was registered, leaves existing mappings in place.
            TryRegister<IAppPlatformService, AppPlatformService>();
            TryRegister<IApprovalsService, ApprovalsService>();
            TryRegister<IAuthenticationService, AuthenticationService>();
            TryRegister<IConfigurationService, ConfigurationService>();
            TryRegister<IDashboardService, DashboardService>();
            TryRegister<IEmployeeGroupsService, EmployeeGroupsService>();
            TryRegister<IEquipmentGroupsService, EquipmentGroupsService>();
            TryRegister<IEquipmentService, EquipmentService>();
            TryRegister<IExpenseService, ExpenseService>();
            TryRegister<IGeotaggingService, GeotaggingService>();
            TryRegister<IJobFilesService, JobFilesService>();
            TryRegister<ILocationService, LocationService>();
            TryRegister<ILogService, LogService>();
            TryRegister<IMaintenanceService, MaintenanceService>();
            TryRegister<IMaterialService, MaterialService>();
            TryRegister<INavigationService, NavigationService>();
            TryRegister<INetworkService, NetworkService>();
            TryRegister<INoteService, NoteService>();
            TryRegister<IPermissionService, PermissionService>();
            TryRegister<IPreferenceService, PreferenceService>();
            TryRegister<IPurchaseOrderService, PurchaseOrderService>();
            TryRegister<IQuantityCompleteService, QuantityCompleteService>();
            TryRegister<IRFCService, RFCService>();
            TryRegister<ISchedulerService, SyncAdapterSchedulerService>();
            TryRegister<ISyncService, SyncService>();
            TryRegister<ISettingsService, SettingsService>();
            TryRegister<ISubmitMenuService, SubmitMenuService>();
            TryRegister<ITimeCardService, TimeCardService>();
            TryRegister<ITimecardSignatureService, TimecardSignatureService>();
            TryRegister<IUserDefaultsService, UserDefaultsService>();
            TryRegister<IWeatherService, WeatherService>();
        }

        /// <summary>
        /// Injects the service dependencies for fields that have a [ServiceDependencyAttribute].
        /// </summary>
        public static void InjectServiceDependencies(this object obj)
        {
            // Only non-public instance fields are scanned, so public and static fields are skipped
            // even when marked. Private fields declared in a base class aren't returned for a
            // derived runtime type.
            foreach (var field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => Attribute.IsDefined(x, typeof(ServiceDependencyAttribute))))
            {
                // A failed resolution for one field is swallowed so the remaining fields still get
                // injected. The failed field keeps whatever value it already had.
                try
                {
                    var service = Resolve(field.FieldType);

                    // A null result leaves the field's existing value untouched.
                    if (service != null)
                    {
                        field.SetValue(obj, service);
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Registers the mapping only when the container cannot already resolve the interface,
        /// which makes repeated initialization harmless.
        /// </summary>
        private static void TryRegister<RegisterType, RegisterImplementation>()
        {
            if (!TinyIoCContainer.Current.CanResolve(typeof(RegisterType)))
            {
                // The registration is by type, so the container builds the implementation and
                // resolves its constructor arguments when it is asked for the interface.
                TinyIoCContainer.Current.Register(typeof(RegisterType), typeof(RegisterImplementation));
            }
        }
    }
}
