/*
 * Contract for moving between app pages keyed by MenuItemType, with pop and pop-to-root
 * operations.
 */
using System.Threading.Tasks;
using ClickSnap.Main.Models;
using Xamarin.Forms;

namespace ClickSnap.Main.Views
{
    public interface ICanNavigate
    {
        Task Navigate(MenuItemType id);
        Task<Page> DetailPopAsync();
        Task PopToRootAsync();
        MenuItemType CurrentPage { get; }
    }
}
