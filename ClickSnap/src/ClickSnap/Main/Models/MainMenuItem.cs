/*
 * Holds one menu entry's display title, icon and the MenuItemType it opens. The properties are
 * plain backing-field accessors with no extra logic.
 */
using ClickSnap.Shared.Models;

namespace ClickSnap.Main.Models
{
    public class MainMenuItem : BaseModel
    {
        private string _title;

        private string _icon;

        private MenuItemType _type;

        public MainMenuItem()
        {
            // Every new item starts as Test until its MenuItemType is set.
            MenuItemType = MenuItemType.Test;
        }
        
        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string Icon
        {
            get => _icon;
            set => _icon = value;
        }

        public MenuItemType MenuItemType
        {
            get => _type;
            set => _type = value;
        }
    }
}
