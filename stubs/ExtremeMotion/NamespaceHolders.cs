// Stand-in for the tracking camera SDK: namespaces the game imports but uses nothing from.
// A namespace exists in a referenced assembly only if it holds a type, so each holds one empty
// class.
namespace DalteTor.Net.BaseTypes
{
    /// <summary>Namespace holder.</summary>
    public static class BaseTypesNamespace
    {
    }
}

namespace DalteTor.Net.Interop.Native.Types
{
    /// <summary>Namespace holder.</summary>
    public static class NativeTypesNamespace
    {
    }
}
