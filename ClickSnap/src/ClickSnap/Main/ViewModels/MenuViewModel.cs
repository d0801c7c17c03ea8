/*
 * Backs the navigation menu by showing the app version and turning a selected MenuItemType into
 * navigation through the assigned NavigationParent. OpenCommand forwards its parameter to
 * SelectItem, so NavigationParent must be set before the command runs.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using ClickSnap.Main.Models;
using ClickSnap.Main.Views;
using ClickSnap.Shared.Providers;
using CommonServiceLocator;
using Xamarin.Forms;
using ClickSnap.Shared.ViewModels;

namespace ClickSnap.Main.ViewModels
{
    public class MenuViewModel: BasePageViewModel
    {
        public string VersionApplication
        {
            // Rebuilt on each read: an AppVersion of 1.2 gives "V: 1.2".
            get => "V: " + DeviceInfoProvider.AppVersion;
        }

        protected readonly IDeviceInfoProvider DeviceInfoProvider;

        public MenuViewModel(IDeviceInfoProvider deviceInfoProvider) { DeviceInfoProvider = deviceInfoProvider; }

        private Command<MenuItemType> _openCommand;

        private ICanNavigate _navigationParent;

        public ICanNavigate NavigationParent
        {
            get { return _navigationParent; }
            set { _navigationParent = value; }
        }

        public Command<MenuItemType> OpenCommand
        {
            get {
                if (_openCommand == null)
                {
                    // Created once on first access and then cached, so every binding shares one
                    // command instance.
                    _openCommand = new Command<MenuItemType>(async (menuItem) => await SelectItem(menuItem));
                }

                return _openCommand; }
        }

        public async Task SelectItem(MenuItemType type)
        {
            await NavigationParent.Navigate(type);
            
        }
    }
}
