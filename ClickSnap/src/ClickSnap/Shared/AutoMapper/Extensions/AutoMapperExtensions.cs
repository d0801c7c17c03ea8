using AutoMapper;
using ClickSnap.Shared.AutoMapper.Config;
using System;

namespace ClickSnap.Shared.AutoMapper.Extensions
{
    public static class AutoMapperExtensions
    {
        public static class Configuration
        {
            /// <summary>
            /// Returns null until the app assigns a real factory, so Map fails before that.
            /// </summary>
            public static Func<IMapper> Factory = () => null;
        }

        /// <summary>
        /// A new mapper from the app's configuration (AutoMapperConfig).
        /// </summary>
        public static IMapper CreateMapper() =>
            AutoMapperConfig.Register().CreateMapper();

        /// <summary>
        /// Lets a source marked with its target type map itself through the shared mapper.
        /// </summary>
        public static T Map<T>(this IMapTo<T> source) =>
            Configuration.Factory().Map<T>(source);
    }

    /// <summary>
    /// Marks an API model that maps itself to the app model T.
    /// </summary>
    public interface IMapTo<T>
    {
    }
}
