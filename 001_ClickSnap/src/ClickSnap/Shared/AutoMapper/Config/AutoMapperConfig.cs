using AutoMapper;
using ClickSnap.Shared.AutoMapper.Profiles;

namespace ClickSnap.Shared.AutoMapper.Config
{
    public class AutoMapperConfig
    {
        public static MapperConfiguration Register() =>
			new MapperConfiguration(cfg =>
			{
                // Null source values stay null in the app models instead of being replaced with
                // empty objects or collections.
                cfg.AllowNullDestinationValues = true;
                cfg.ClearPrefixes();
                cfg.AddProfile<ApiModelsProfile>();
			});
    }
}
