/*
 * Base view model for consent screens that exposes three toggle commands, each awaiting an
 * abstract toggle method that subclasses implement, plus a helper that validates a consents model
 * and shows an error alert on the first failed check.
 */
using System.Threading.Tasks;
using ClickSnap.SignInJoin.Models;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Services;

namespace ClickSnap.SignInJoin.ViewModels
{
    public abstract class BaseConsentsViewModel:BaseSignInJoinViewModel
    {
        /// <summary>
        /// Built on first read and cached in the protected field, so later reads return that
        /// instance unless a subclass replaces it; the lambda ignores its ct argument.
        /// </summary>
        public RelayCommand ToggleAccountHolderConsentCommand => toggleAccountHolderConsentCommand = toggleAccountHolderConsentCommand ?? new RelayCommand(async ct => {
            await ToggleAccountHolderConsent();
        });

        protected RelayCommand toggleAccountHolderConsentCommand;
        public RelayCommand ToggleGdprConsentCommand => toggleGdprConsentCommand = toggleGdprConsentCommand ?? new RelayCommand(async ct => {
            await ToggleGdprConsent();
        });

        protected RelayCommand toggleGdprConsentCommand;
        public RelayCommand ToggleMarketingConsentCommand => toggleMarketingConsentCommand = toggleMarketingConsentCommand ?? new RelayCommand(async ct => {
            await ToggleMarketingConsent();
        });

        protected RelayCommand toggleMarketingConsentCommand;
        public BaseConsentsViewModel(IApiUsersService users, ISessionService session, IDialogService dialogs, IApiStaticContentService staticApi) : base(users, session, dialogs, staticApi)
        {
        }

        /// <summary>
        /// Checks GDPR consent before account-holder consent and stops at the first failure, so at
        /// most one alert is shown; returns true only when both pass.
        /// </summary>
        protected bool ValidateGdprModelAndShowDialogs(IConsentsModel model)
        {
            if (model.ValidateGdprConsent() == false)
            {
                DialogService.ShowAlert(TextResources.RegistrationError, TextResources.PleaseAcceptEmailConsent, TextResources.OK);
                return false;
            }
            if (model.ValidateAccountHolderConsent() == false)
            {
                DialogService.ShowAlert(TextResources.RegistrationError, TextResources.PleaseAcceptHouseholdMemberConsent, TextResources.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subclasses flip the matching consent here; the commands above await these.
        /// </summary>
        protected abstract Task ToggleAccountHolderConsent();
        protected abstract Task ToggleGdprConsent();
        protected abstract Task ToggleMarketingConsent();
    }
}
