/*
 * Builds a scrollable list of achievement rows from the scene's AchievementManager and lets the
 * player scroll it by hovering over up and down buttons. Setup builds one row per shown
 * achievement, wires hover events on both buttons and records the panel's starting Y. The hover
 * handlers only set scrollUp or scrollDown. Update reads those flags every frame, moving the drag
 * panel while the left mouse button is held and running a click timer that plays a sound. Each
 * row's icons are full white when their progress is reached and faded otherwise; gameplay-only
 * achievements hide the medal and cup.
 */
using UnityEngine;
using System.Collections.Generic;

	[AddComponentMenu("Scripts/GUI/Achievements/Achievement Scene")]
	public class AchievementsScreen : MonoBehaviour
	{
        /// <summary>
        /// Kept in a static field, so every AchievementsScreen reads and writes the same value;
        /// this class only stores it.
        /// </summary>
        private static AchievementsScreenBackTransition backTransitionScreen;
        public static AchievementsScreenBackTransition BackTransitionScreen
        {
            get { return backTransitionScreen; }
            set { backTransitionScreen = value; }
        }

        public AudioClip clickSFX;
        public GameObject achievementParent;
		public GameObject achievementPrefab;
        public UIContainer upButton;
        public UIContainer downButton;

        public float scrollSpeed = 5.0f;
        /// <summary>
        /// Local Y of the drag panel when Setup ran. ScrollUp never moves the panel past it, and
        /// ScrollDown measures its limit from it.
        /// </summary>
        private float achievementScrollStartY;

        private bool scrollDown = false; 
        private bool scrollUp = false;

        /// <summary>
        /// Rows assumed to fit on screen. ScrollDown only allows scrolling for rows beyond this
        /// count.
        /// </summary>
        public int approxItemsOnScreen = 4;
        /// <summary>
        /// Starts as the manager's full count, then is lowered for each skipped achievement, so it
        /// ends as the number of rows actually built.
        /// </summary>
        private int numberOfAchievements;
        /// <summary>
        /// Vertical distance between rows, used both to place rows and to size the scroll range.
        /// </summary>
        private float achievementUIHeight = 180;

        /// <summary>
        /// White at quarter alpha, used to fade icons whose progress is not yet reached.
        /// </summary>
        private Color imageColorDisabled = new Color(1.0f, 1.0f, 1.0f, 0.25f);

        UIDraggablePanel dragPanel;

        private Timer clickTimer = new Timer();
		
        /// <summary>
        /// Must run before the screen is used: it is the only place the scroll buttons' hover
        /// events and the click timer are wired and dragPanel is found. Without it the flags never
        /// get set, so Update never scrolls.
        /// </summary>
        public void Setup(UISelectionCursor selectionCursor)
        {
            SetupAchievements();

            if (upButton != null)
            {
                upButton.OnCursorEntered += OnCursorEnteredScrollButton;
                upButton.OnCursorExited += OnCursorExitScrollButton;
            }
            if (downButton != null)
            {
                downButton.OnCursorEntered += OnCursorEnteredScrollButton;
                downButton.OnCursorExited += OnCursorExitScrollButton;
            }
            if (selectionCursor != null)
            {
                selectionCursor.RegisterContainer(upButton);
                selectionCursor.RegisterContainer(downButton);
            }

            // While a scroll button is hovered, Update keeps this timer running, and each time it
            // fires the click sound plays.
            clickTimer.targetTime = 0.4f;
            clickTimer.Fire += PlayAudio;

            dragPanel = GUIHelper.FindWidgetByName<UIDraggablePanel>(transform, "Panel");
            achievementScrollStartY = dragPanel.transform.localPosition.y;
        }

        /// <summary>
        /// Shared by both buttons. It shows the hover state and sets the flag for whichever button
        /// sent the event; the flag stays set until the exit handler clears it.
        /// </summary>
        void OnCursorEnteredScrollButton(object sender)
        {
            UIContainer container = sender as UIContainer;
            if (container != null)
            {
                UIVisualController visController = container.GetComponent<UIVisualController>();
                if (visController != null)
                {
                    visController.SetCurrentVisualState(VisualState.Hover);
                }
            }

            if (sender == upButton)
            {
                scrollUp = true;
            }
            else if (sender == downButton)
            {
                scrollDown = true;
            }
        }

        void OnCursorExitScrollButton(object sender)
        {
            UIContainer container = sender as UIContainer;
            if (container != null)
            {
                UIVisualController visController = container.GetComponent<UIVisualController>();
                if (visController != null)
                {
                    visController.SetCurrentVisualState(VisualState.Normal);
                }
            }

            if (sender == upButton)
            {
                scrollUp = false;
            }
            else if (sender == downButton)
            {
                scrollDown = false;
            }
        }

        /// <summary>
        /// scrollUp is checked first, so it wins if both flags are set. Hover alone only runs the
        /// click timer; the panel moves only while the left mouse button is also held. Once neither
        /// button is hovered, the timer is stopped and reset, so the next hover starts timing from
        /// zero.
        /// </summary>
        void Update()
        {
            if (scrollUp)
            {
                if (!clickTimer.IsRunning)
                {
                    clickTimer.Start(true);
                }

                if (Input.GetMouseButton(0))
                {
                    ScrollUp();
                }
            }
            else if (scrollDown)
            {
                if (!clickTimer.IsRunning)
                {
                    clickTimer.Start(true);
                }

                if (Input.GetMouseButton(0))
                {
                    ScrollDown();
                }
            }
            else if (clickTimer.IsRunning)
            {
                clickTimer.Stop();
                clickTimer.Reset();
            }

            clickTimer.Update();
        }

        private void ScrollUp()
        {
            Vector3 pos = dragPanel.transform.localPosition;
            // The new position is only used to test the bound. The move itself goes through
            // MoveRelative and is skipped once the panel would reach or pass the start Y, so
            // scrolling up stops within one frame's step of it.
            pos.y -= scrollSpeed * Time.deltaTime;

            if (pos.y > achievementScrollStartY)
            {
                dragPanel.MoveRelative(new Vector3(0, -scrollSpeed * Time.deltaTime, 0));
            }
        }

        private void ScrollDown()
        {
            Vector3 pos = dragPanel.transform.localPosition;
            pos.y += scrollSpeed * Time.deltaTime;

            // Limit is one row pitch for each row beyond approxItemsOnScreen. With 10 rows and 4
            // on screen it is start + 180 × 6 = start + 1080. With 3 rows the clamp gives 0, so
            // the limit equals the start and down scrolling never moves.
            float maxScrollY = achievementScrollStartY + achievementUIHeight * Mathf.Clamp(numberOfAchievements - approxItemsOnScreen, 0, numberOfAchievements);

            if (pos.y < maxScrollY)
            {
                dragPanel.MoveRelative(new Vector3(0, scrollSpeed * Time.deltaTime, 0));
            }
        }

        private void SetupAchievements()
        {
            List<Achievement> achievements = GetAchievements();
            numberOfAchievements = achievements.Count;

            Vector3 leftPosition = new Vector3(0.0f, 0.0f, -1.0f);

            foreach (Achievement achievement in achievements)
            {
                // Only rows that were built move the next slot down, so skipped achievements leave
                // no gap. Ids A, Bx, C put A at y 0 and C at y −180.
                if (CreateAchievement(achievement, leftPosition) != null)
                {
                    leftPosition.y -= achievementUIHeight;
                }
            }
        }

        private GameObject CreateAchievement(Achievement achievement, Vector3 position)
        {
            // Achievements whose id ends in "x" get no row and are removed from the count that
            // ScrollDown uses.
            if (achievement.id.EndsWith("x"))
            {
                --numberOfAchievements;
                return null;
            }
            GameObject go = NGUITools.AddChild(achievementParent, achievementPrefab);
			go.transform.parent = achievementParent.transform;
            go.transform.localPosition = position;

            UILabel nameLabel = GUIHelper.FindWidgetByName<UILabel>(go.transform, "Name");
            if (nameLabel != null)
            {
                nameLabel.text = achievement._name;
            }

            UILabel descriptionLabel = GUIHelper.FindWidgetByName<UILabel>(go.transform, "Description");
            if (descriptionLabel != null)
            {
                descriptionLabel.text = achievement.description;
            }

            GameObject badgeGroup = GUIHelper.FindGameObjectByName(go.transform, "Badge");
            if (badgeGroup != null)
            {
				UISprite badgeIcon = GUIHelper.FindWidgetByName<UISprite>(badgeGroup.transform, "BadgeIcon");
				if (badgeIcon != null)
				{
					// Gameplay-only achievements light the badge once cumulativeBadges is above
					// zero. Other achievements light it if they have any current badges or medals,
					// or are earned.
					if ((achievement.gameplayOnlyAchievement && achievement.cumulativeBadges > 0) ||
						(!achievement.gameplayOnlyAchievement && (achievement.CurrentBadges > 0 || achievement.CurrentMedals > 0 || achievement.Earned)))
					{
						badgeIcon.color = Color.white;
					}
					else
					{
						badgeIcon.color = imageColorDisabled;
					}
				}
            }

            GameObject medalGroup = GUIHelper.FindGameObjectByName(go.transform, "Medal");
            if (medalGroup != null)
            {
				// Gameplay-only achievements hide the medal and move the badge into the medal's
				// place.
				if (achievement.gameplayOnlyAchievement)
				{
					medalGroup.gameObject.SetActive(false);
					badgeGroup.transform.localPosition = medalGroup.transform.localPosition;
				}
				else
				{
					UISprite medalIcon = GUIHelper.FindWidgetByName<UISprite>(medalGroup.transform, "MedalIcon");
					if (medalIcon != null)
					{
						if (achievement.CurrentMedals > 0 || achievement.Earned)
						{
							medalIcon.color = Color.white;
						}
						else
						{
							medalIcon.color = imageColorDisabled;
						}
					}
				}
            }

            UISprite cupIcon = GUIHelper.FindWidgetByName<UISprite>(go.transform, "CupIcon");
            if (cupIcon != null)
            {
				// The cup is hidden for gameplay-only achievements. Otherwise it is lit only when
				// the achievement is earned.
				if (achievement.gameplayOnlyAchievement)
				{
					cupIcon.gameObject.SetActive(false);
				}
				else
				{
					if (achievement.Earned)
					{
						cupIcon.color = Color.white;
					}
					else
					{
						cupIcon.color = imageColorDisabled;
					}
				}
            }

            UILabel badgeLabel = GUIHelper.FindWidgetByName<UILabel>(badgeGroup.transform, "Label");
            if (badgeLabel != null)
            {
				// Gameplay-only rows show the plain cumulative count. Other rows show progress
				// such as "3 / 5", built from CurrentBadges and targetMedal.
				if (achievement.gameplayOnlyAchievement)
				{
					badgeLabel.text = achievement.cumulativeBadges.ToString();
				}
				else
				{
					badgeLabel.text = string.Format("{0} / {1}", achievement.CurrentBadges, achievement.targetMedal);
				}
            }

            UILabel medalLabel = GUIHelper.FindWidgetByName<UILabel>(medalGroup.transform, "Label");
            // Medal progress, such as "1 / 3" from CurrentMedals and targetCup, is written only
            // for achievements that are not gameplay-only.
            if (medalLabel != null && (achievement.gameplayOnlyAchievement == false))
            {
                medalLabel.text = string.Format("{0} / {1}", achievement.CurrentMedals, achievement.targetCup);
            }

            return go;
        }

        /// <summary>
        /// Copies the manager's achievements into a new list. If no AchievementManager is in the
        /// scene, it returns an empty list and no rows are built.
        /// </summary>
        private List<Achievement> GetAchievements()
        {
            List<Achievement> items = new List<Achievement>();
            AchievementManager achievementManager = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
            if (achievementManager != null)
            {
                foreach (Achievement achievement in achievementManager.achievements)
                {
                    items.Add(achievement);
                }
            }
            return items;
        }

        /// <summary>
        /// Plays the click through this GameObject's audio source, so the screen's object needs
        /// one.
        /// </summary>
        void PlayAudio()
        {
            audio.PlayOneShot(clickSFX);
        }
	}
