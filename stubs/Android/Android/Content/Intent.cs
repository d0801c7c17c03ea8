// Stand-in for Android.Content.Intent: an explicit intent, naming the component (an activity or
// service class of the app) that it starts.
using System;

namespace Android.Content
{
    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Component = type ?? throw new ArgumentNullException(nameof(type));
        }

        /// <summary>The class the intent starts.</summary>
        internal Type Component { get; }
    }
}
