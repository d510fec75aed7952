// Stand-in for the tracking camera SDK: the result of starting the camera.
namespace DalteTor.Net.ExtremeMotion.Api
{
    /// <summary>
    /// What Generator.Initialize reports: Ok, or why the camera could not be opened.
    /// </summary>
    public enum GeneratorResult
    {
        Ok = 0,
        Busy,
        NotFound,
    }
}
