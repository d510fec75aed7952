using UnityEngine;

namespace Gameplay
{	
	/// <summary>
	/// This component enumerates the different colors used for the quickplay difficulty mode;
	/// the enumeration is only to identify the color
	/// </summary>
	public enum ZoneColor 
	{
		/// <summary>
		/// Declared in order from Above to Below, with Green in the middle at 2.
		/// </summary>
		Above,
		EarlyYellow,
		Green,
		LateYellow,
		Below,
	}
}
