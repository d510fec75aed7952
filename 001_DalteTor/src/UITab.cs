/*
 * Switches a tab's background sprite between active and inactive art, bringing the selected tab to
 * the front and stacking inactive tabs behind it by index.
 */
using UnityEngine;

public class UITab : MonoBehaviour 
{
	private const int FRONT_DEPTH = 5;
	
	public int tabIndex;
	
	void Awake()
	{
		SetSelected(false);
	}
	
	public void SetSelected(bool selected)
	{
		UISprite sprite_BG = GUIHelper.FindWidgetByName<UISprite>(transform, "Sprite_BG");
		
		if (sprite_BG != null)
		{
			if (selected)
			{
				sprite_BG.spriteName = "UI_MenuTabs_Active";
				sprite_BG.depth = FRONT_DEPTH;
			}
			else
			{
				sprite_BG.spriteName = "UI_MenuTabs_InActive";
				// Inactive depth drops with index and is clamped to 0–4, so index 0 gets 4 and
				// index 2 gets 2, all behind the active depth of 5.
				sprite_BG.depth = Mathf.Clamp(FRONT_DEPTH - tabIndex - 1, 0, FRONT_DEPTH - 1);
			}
		}
	}
}
