// Stand-in for Java.Util.UUID: a random (version 4) UUID, written as Java writes it: 36
// lower-case characters with hyphens.
using System;

namespace Java.Util
{
    public sealed class UUID
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => _value.ToString("D");
    }
}
