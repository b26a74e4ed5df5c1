// Stand-in for Unity.Collections: [ReadOnly] marks a field only read by a job; nothing checks it here.
using System;

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }
}
