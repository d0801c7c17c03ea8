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
                // Generic methods are not matched to members: the models need none, and newer
                // runtimes refuse to close some of System.Linq's constrained ones over a model.
                cfg.ShouldMapMethod = method => !method.IsGenericMethodDefinition;
                cfg.AddProfile<ApiModelsProfile>();
			});
    }
}
