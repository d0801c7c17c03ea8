/*
 * Registers view model classes with Autofac under their own concrete types, so they are resolved
 * by class rather than by an interface; with no lifetime given, each resolve builds a fresh
 * instance.
 */
using Autofac;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Help.ViewModels;
using ClickSnap.Main.ViewModels;
using ClickSnap.SettingsSection.ViewModels;
using ClickSnap.SignInJoin.ViewModels;

namespace ClickSnap.Shared.Autofac.Modules
{
    public class ViewModelsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<MenuViewModel>();
            builder.RegisterType<SignInViewModel>();
            builder.RegisterType<BaseSignInJoinViewModel>();
            builder.RegisterType<ForgotPasswordViewModel>();
            builder.RegisterType<HelpPageViewModel>();
            builder.RegisterType<HelpTopicPageViewModel>();
            builder.RegisterType<SettingsPageViewModel>();
            builder.RegisterType<DealsPageViewModel>();
            builder.RegisterType<UploadProgressViewModel>();
            // A second registration of SignInViewModel; Autofac uses the last one, which is
            // identical.
            builder.RegisterType<SignInViewModel>();
            builder.RegisterType<JoinViewModel>();
        }
    }
}
