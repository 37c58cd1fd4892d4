/*
 * Checks that service wiring and field injection work together: after InitializeContainer,
 * InjectServiceDependencies fills only the fields marked [ServiceDependency] with the instance the
 * container resolves. A registration already placed on TinyIoCContainer.Current before setup must
 * survive it. Both tests change the one shared current container, so the class joins the "TinyIoC"
 * collection, which xUnit runs one test at a time.
 */
using CALBETOR.Mobile.FL.Android;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.Network;
using TinyIoC;
using Xunit;

namespace CALBETOR.Tests.Part004
{
    /// <summary>
    /// The app wires its services once (InitializeContainer) and screens receive them through
    /// their [ServiceDependency] fields (InjectServiceDependencies).
    /// </summary>
    [Collection("TinyIoC")]
    public class IoCContainerTests
    {
        private class Screen
        {
            [ServiceDependency]
            private INetworkService _networkService;

            /// <summary>
            /// This field has the same type but no attribute, so a null value afterwards shows that
            /// the attribute, not the field type, selects what is injected.
            /// </summary>
            private INetworkService _withoutAttribute;

            public INetworkService NetworkService => _networkService;
            public INetworkService WithoutAttribute => _withoutAttribute;
        }

        [Fact]
        public void InitializeContainer_then_inject_fills_ServiceDependency_fields_with_the_registered_services()
        {
            IoCContainerUtils.InitializeContainer();
            var screen = new Screen();

            screen.InjectServiceDependencies();

            Assert.IsType<NetworkService>(screen.NetworkService);
            Assert.Null(screen.WithoutAttribute);
            // Same instance as Resolve returns, so the test requires one shared NetworkService,
            // not a new one per injection.
            Assert.Same(IoCContainerUtils.Resolve<INetworkService>(), screen.NetworkService);
        }

        [Fact]
        public void A_registration_made_before_InitializeContainer_is_kept()
        {
            var registeredFirst = new NetworkService();
            // Registered straight on the current container before setup; InitializeContainer must
            // then leave this instance in place rather than replace it.
            TinyIoCContainer.Current.Register<INetworkService>(registeredFirst);

            IoCContainerUtils.InitializeContainer();
            var screen = new Screen();
            screen.InjectServiceDependencies();

            Assert.Same(registeredFirst, screen.NetworkService);
        }
    }
}
