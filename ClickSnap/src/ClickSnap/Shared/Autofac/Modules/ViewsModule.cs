/*
 * Registers the app's page classes with an Autofac container so each page can be resolved with its
 * constructor dependencies supplied. Autofac calls Load when this module is added to a
 * ContainerBuilder.
 */
using Autofac;
using ClickSnap.AccountBalance.Views;
using ClickSnap.Deals.Views;
using ClickSnap.Help.Views;
using ClickSnap.Main.Views;
using ClickSnap.SettingsSection.Views;
using ClickSnap.SignInJoin.Views;
using ClickSnap.Upload.Views;

namespace ClickSnap.Shared.Autofac.Modules
{
    public class ViewsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // RegisterType with no lifetime gives instance-per-dependency, so each resolve builds
            // a new page.
            builder.RegisterType<MainPage>();
            // With no As call, each page is exposed only as its own concrete type, so callers must
            // resolve it by that type, not by a base page or interface.
            builder.RegisterType<DealsPage>();
            builder.RegisterType<TermsAndConditions>();
            builder.RegisterType<SelectOfferPage>();
            builder.RegisterType<UploadProgressPage>();
            builder.RegisterType<SignInJoinPage>();
            builder.RegisterType<SignInPage>();
            builder.RegisterType<JoinPage>();
            builder.RegisterType<ForgotPasswordPage>();
            builder.RegisterType<AccountBalancePage>();
            builder.RegisterType<SettingsPage>();
            builder.RegisterType<HelpPage>();
            builder.RegisterType<UploadStepPage>();
        }
    }
}
