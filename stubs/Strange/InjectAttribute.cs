// Stand-in for StrangeIoC's [Inject] attribute (global namespace, as the game's files use it):
// marks a property that the injection binder fills.
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InjectAttribute : Attribute
{
}
