/*
 * Wraps an Autofac container builder. The constructor registers each service implementation
 * against its interface, Register adds more types, and Build creates the container that Resolve
 * uses. Registrations have to come before Build. Resolve needs Build to have run, because
 * _container is assigned only there.
 */
using Autofac;
using CompressPDF.Services.Alpha;
using CompressPDF.Services.Billing;
using CompressPDF.Services.Device;
using CompressPDF.Services.Dialog;
using CompressPDF.Services.Firebase;
using CompressPDF.Services.Permission;

namespace CompressPDF.ViewModels.Base
{
    public class Locator
    {
        /// <summary>
        /// One shared instance. AlphaViewModel resolves its services through it.
        /// </summary>
        public static readonly Locator Instance = new Locator();

        /// <summary>
        /// Null until Build is called.
        /// </summary>
        private IContainer _container;
        private readonly ContainerBuilder _containerBuilder;

        public Locator()
        {
            _containerBuilder = new ContainerBuilder();


            _containerBuilder.RegisterType<AlphaService>().As<IAlphaService>();
            _containerBuilder.RegisterType<DefaultDeviceService>().As<IDeviceService>();
            _containerBuilder.RegisterType<DialogService>().As<IDialogService>();
            _containerBuilder.RegisterType<PermissionService>().As<IPermissionService>();
            _containerBuilder.RegisterType<BillingService>().As<IBillingService>();
            _containerBuilder.RegisterType<FirebaseStorageService>().As<IFirebaseStorageService>();
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public object Resolve(System.Type type)
        {
            return _container.Resolve(type);
        }

        /// <summary>
        /// Register a single type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void Register<T>() where T : class
        {
            // Registered as itself, so it can be resolved only by its concrete type.
            _containerBuilder.RegisterType<T>();
        }

        /// <summary>
        /// Register a single type by interface
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            // The constraint makes sure the implementation can stand in for the interface it is
            // registered as.
            _containerBuilder.RegisterType<TImplementation>().As<TInterface>();
        }

        /// <summary>
        /// Building of all types to its container
        /// </summary>
        public void Build()
        {
            // The container holds only the registrations made before this call.
            _container = _containerBuilder.Build();
        }
    }
}
