/*
 * Registers service implementations with Autofac, each exposed only under the interface given in
 * As, so consumers resolve the interface rather than the concrete class.
 */
using ApiServices;
using Autofac;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Services;

namespace ClickSnap.Shared.Autofac.Modules
{
	public class ServicesModule : Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterType<COSSignerProvider>().As<ICOSSignerProvider>();
			builder.RegisterType<SessionService>().As<ISessionService>();
			// Shared within each lifetime scope; registrations without a lifetime call get a new
			// instance on every resolve.
			builder.RegisterType<ApiStaticContentService>().As<IApiStaticContentService>().InstancePerLifetimeScope();
			builder.RegisterType<AccountApiService>().As<IApiAccountService>();
			builder.RegisterType<ConsentsApiService>().As<IApiConsentsService>();
			builder.RegisterType<AWSv4Signer>().As<ICOSSigner>();
			// Also one instance per lifetime scope.
			builder.RegisterType<ReceiptApiService>().As<IApiDealsService>().InstancePerLifetimeScope();
			builder.RegisterType<DialogService>().As<IDialogService>();
			builder.RegisterType<UserApiService>().As<IApiUsersService>();
		}
	}
}
