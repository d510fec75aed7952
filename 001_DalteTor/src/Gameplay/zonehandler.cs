/*
 * Classifies a vertical position into bands around midPointY: a green band centred on it, a yellow
 * band above and below it, and Above or Below outside them. GetZone tests the bands from top to
 * bottom, InGameZone accepts any of the three bands, and getNormalisedDistanceThroughZone gives
 * the position within whichever band it falls in. Setting allPerfect makes both yellow bands
 * report Green.
 */
using UnityEngine;

namespace Gameplay {
	public static class ZoneHandler {

		public static float greenZoneSize = 0.125f;
		public static float yellowUpOffset = 0.25f;
		public static float yellowDownOffset = 0.15f;
		public static float midPointY = -0.55f;
		/// <summary>
		/// Static initializers run in declaration order, so these bounds are computed once from the
		/// four values above, and assigning those values later does not move them. With the
		/// defaults the bands are yellow top [-0.425, -0.175), green [-0.675, -0.425) and yellow
		/// bottom [-0.825, -0.675).
		/// </summary>
		public static float yellowZoneTopUpperBounds = midPointY + greenZoneSize + yellowUpOffset;
		public static float yellowZoneTopLowerBounds = midPointY + greenZoneSize;
		public static float greenZoneUpperBounds = yellowZoneTopLowerBounds;
		public static float greenZoneLowerBounds = midPointY - greenZoneSize;
		public static float yellowZoneBottomUpperBounds = greenZoneLowerBounds;
		public static float yellowZoneBottomLowerBounds = midPointY - (greenZoneSize + yellowDownOffset);

		public static bool allPerfect = false;

		/// <summary>
		/// Each band includes its lower edge and excludes its upper edge, so a value on a shared
		/// edge goes to the higher band; NaN fails every comparison and reaches the final else.
		/// </summary>
		public static ZoneColor GetZone(float yPos) {
			if (!allPerfect) {
				if (aboveAllZones (yPos)) {
					return ZoneColor.Above;
				} else if (inYellowTopZone (yPos)) {
					return ZoneColor.EarlyYellow;
				} else if (inGreenZone (yPos)) {
					return ZoneColor.Green;
				} else if (inYellowBottomZone (yPos)) {
					return ZoneColor.LateYellow;
				} else if (belowAllZones (yPos)) {
					return ZoneColor.Below;
				} else {
					return ZoneColor.Below;
				}
			} else {
				if (aboveAllZones (yPos)) {
					return ZoneColor.Above;
				} else if (inYellowTopZone (yPos)) {
					return ZoneColor.Green;
				} else if (inGreenZone (yPos)) {
					return ZoneColor.Green;
				} else if (inYellowBottomZone (yPos)) {
					return ZoneColor.Green;
				} else if (belowAllZones (yPos)) {
					return ZoneColor.Below;
				} else {
					return ZoneColor.Below;
				}
			}
		}

		public static bool InGameZone(float yPos) {
			if (GetZone (yPos) == ZoneColor.Above || GetZone (yPos) == ZoneColor.Below) {
				return false;
			} else {
				return true;
			}
		}

		private static bool aboveAllZones (float yPos) {
			if (yPos >= yellowZoneTopUpperBounds) {
				return true;
			} else {
				return false;
			}
		}

		private static bool inYellowTopZone(float yPos) { 
			if (yPos >= yellowZoneTopLowerBounds && yPos < yellowZoneTopUpperBounds) {
				return true;
			} else {
				return false;
			}
		}

		private static bool inGreenZone(float yPos) {
			if (yPos >= greenZoneLowerBounds && yPos < greenZoneUpperBounds) {
				return true;
			} else {
				return false;
			}
		}

		private static bool inYellowBottomZone(float yPos) {
			if (yPos >= yellowZoneBottomLowerBounds && yPos < yellowZoneBottomUpperBounds) {
				return true;
			} else {
				return false;
			}
		}

		private static bool belowAllZones (float yPos) {
			if (yPos <= yellowZoneBottomLowerBounds) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Returns 1 at a band's lower edge, falling toward 0 at its upper edge, and 0 outside the
		/// bands; for example y = -0.55 in green gives 1 - 0.125 / 0.25 = 0.5.
		/// </summary>
		public static float getNormalisedDistanceThroughZone(float yPos) {
			if (inYellowTopZone (yPos)) {
				return 1 - ((yPos - yellowZoneTopLowerBounds) / (yellowZoneTopUpperBounds - yellowZoneTopLowerBounds));
			} else if (inGreenZone (yPos)) {
				return 1 - ((yPos - greenZoneLowerBounds) / (greenZoneUpperBounds - greenZoneLowerBounds));
			} else if (inYellowBottomZone (yPos)) {
				return 1 - ((yPos - yellowZoneBottomLowerBounds) / (yellowZoneBottomUpperBounds - yellowZoneBottomLowerBounds));
			} else {
				return 0;
			}
		}

	}
}
