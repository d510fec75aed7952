// Stand-in for the JsonFx plug-in: the namespace InputTest imports and uses nothing from.
// A namespace exists in a referenced assembly only if it holds a type, so it holds one empty class.
namespace JsonFx.Json
{
    /// <summary>Namespace holder.</summary>
    public static class JsonNamespace
    {
    }
}
