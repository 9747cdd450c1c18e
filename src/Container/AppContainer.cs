/*
 * Builds one Autofac container in RegisterDependencies and serves every Resolve from it.
 * RegisterDependencies must run before any Resolve, since container is null until then and
 * ViewModelBase's constructor resolves its services here.
 */
using System;
using Autofac;
using GarbeRo.Services.Dialog;
using GarbeRo.Services.Login;
using GarbeRo.Services.NavigationService;
using GarbeRo.Services.WebService;
using GarbeRo.ViewModels.Base;

namespace GarbeRo.Container
{
    /// <summary>
    /// The app's services, one instance each, and its view models, a new one for each page.
    /// </summary>
    public static class AppContainer
    {
        private static IContainer container;

        public static void RegisterDependencies()
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            builder.RegisterType<RequestProvider>().As<IRequestProvider>().SingleInstance();
            builder.RegisterType<LoginService>().As<ILoginService>().SingleInstance();
            // Registers each concrete ViewModelBase subclass as its own type with Autofac's
            // default lifetime, so every Resolve builds a new view model.
            builder.RegisterAssemblyTypes(typeof(AppContainer).Assembly)
                .Where(type => type.IsSubclassOf(typeof(ViewModelBase)) && !type.IsAbstract);
            container = builder.Build();
        }

        public static T Resolve<T>()
        {
            return container.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return container.Resolve(type);
        }
    }
}
