/// <summary>
/// Initialized and Normal share Started's value 0, so they compare equal.
/// </summary>
public enum CameraTrackingState
{
	Started,
	NotFound,
	Busy,
	UnknownFailure,
	Initialized = Started,
	Normal = Started
}
