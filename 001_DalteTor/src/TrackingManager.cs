using UnityEngine;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Api;
using DalteTor.Net.ExtremeMotion.Data;

/// <summary>
/// Starts the tracking camera when it wakes, before any joint provider's Start, and reports how the
/// start went and the player's current tracking state.
/// </summary>
public class TrackingManager : GameObjectSingleton<TrackingManager>
{
	/// <summary>
	/// Seconds without a tracked frame before NotBeenTrackingForTooLong turns true.
	/// </summary>
	public float notTrackingTimeout = 2.0f;

	private CameraTrackingState cameraTrackingState = CameraTrackingState.UnknownFailure;
	private TrackingState currentTrackingState = TrackingState.NotTracked;
	private float timeNotTracking = 0f;
	private bool autoShow = true;
	private long lastFrameID = -1;

	public CameraTrackingState CameraTrackingState
	{
		get { return cameraTrackingState; }
	}

	public TrackingState CurrentTrackingState
	{
		get { return currentTrackingState; }
	}

	public bool NotBeenTrackingForTooLong
	{
		get { return timeNotTracking > notTrackingTimeout; }
	}

	/// <summary>
	/// Whether the tracking prompts may show by themselves; motion-controlled menus turn it on.
	/// </summary>
	public bool AutoShow
	{
		get { return autoShow; }
		set { autoShow = value; }
	}

	public override void Init()
	{
		GeneratorResult result = Generator.Instance.Initialize();
		switch (result)
		{
			case GeneratorResult.Ok:
				cameraTrackingState = CameraTrackingState.Initialized;
				Generator.Instance.DataFrameReady += MyDataFrameReady;
				Generator.Instance.Start();
				break;
			case GeneratorResult.Busy:
				cameraTrackingState = CameraTrackingState.Busy;
				break;
			case GeneratorResult.NotFound:
				cameraTrackingState = CameraTrackingState.NotFound;
				break;
			default:
				cameraTrackingState = CameraTrackingState.UnknownFailure;
				break;
		}
	}

	void MyDataFrameReady(object sender, DataFrameReadyEventArgs e)
	{
		using (DataFrame frame = e.OpenFrame() as DataFrame)
		{
			if (frame != null && frame.FrameKey.FrameNumberKey > lastFrameID)
			{
				lastFrameID = frame.FrameKey.FrameNumberKey;
				currentTrackingState = frame.Skeletons[0].TrackingState;
			}
		}
	}

	void Update()
	{
		if (currentTrackingState == TrackingState.Tracked)
		{
			timeNotTracking = 0f;
		}
		else
		{
			timeNotTracking += Time.deltaTime;
		}
	}

	/// <summary>
	/// Restarts the camera so the player is found afresh.
	/// </summary>
	public void ResetTrackingGenerator()
	{
		if (cameraTrackingState == CameraTrackingState.Initialized)
		{
			Generator.Instance.Stop();
			currentTrackingState = TrackingState.NotTracked;
			Generator.Instance.Start();
		}
	}

	public override void OnShutdown()
	{
		Generator.Instance.DataFrameReady -= MyDataFrameReady;
		Generator.Instance.Shutdown();
	}
}
