// Stand-in for the engine's image-effect scripts on the camera (glow and screen overlay): they keep
// their settings, with nothing drawn.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public Color glowTint = new Color(0.4f, 0.4f, 0.4f, 0f);
}

public class ScreenOverlay : MonoBehaviour
{
	public float intensity = 1f;
}
