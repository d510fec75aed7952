/*
 * Raises MenuBackGesture when Escape is pressed or when the sibling DynamicRecognitionManager
 * reports isBack, after first asking that manager to use menu gestures. MenuConfirmGesture is
 * never raised in this class.
 */
using UnityEngine;

public class MenuGestureChecker : MonoBehaviour
{
    public ObjectHandler MenuBackGesture;
    public ObjectHandler MenuConfirmGesture;

    private DynamicRecognitionManager dynamicRecognitionManager;
    
	void Start()
    {
        dynamicRecognitionManager = GetComponent<DynamicRecognitionManager>();
        if (dynamicRecognitionManager != null)
        {
            dynamicRecognitionManager.SetMenuGestures();
        }
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && MenuBackGesture != null)
        {
            MenuBackGesture(this);
        }

        if (dynamicRecognitionManager != null && dynamicRecognitionManager.isBack && MenuBackGesture != null)
        {
            MenuBackGesture(this);
        }
    }
}
