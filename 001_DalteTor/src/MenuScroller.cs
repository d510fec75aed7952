/*
 * Eases this transform's local position toward a target set by ScrollTo, raising OnScrollStarted
 * when a scroll begins and OnScrollFinished once it lands.
 */
using UnityEngine;

public class MenuScroller : MonoBehaviour
{
	public UIHandler OnScrollStarted;
	public UIHandler OnScrollFinished;
	
	private bool isScrolling = false;
	public float scrollSpeed = 2.0f;
	
	private Vector3 targetPosition = Vector3.zero;
	
	void Update()
	{
		if(isScrolling)
		{
			// Each frame this covers a fixed fraction of the remaining gap, about 3% at 60 fps
			// with speed 2, so it slows near the end and the 0.005 snap below finishes it.
			transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, scrollSpeed * Time.deltaTime);
			
			if(MathUtil.Approx(transform.localPosition, targetPosition, 0.005f))
			{
				transform.localPosition = targetPosition;
				isScrolling = false;
				
				if(OnScrollFinished != null)
				{
					OnScrollFinished(this);
				}
			}
		}
	}
	
	public void ScrollTo(Vector3 scrollToPosition)
	{
		targetPosition = scrollToPosition;
		isScrolling = true;
		
		if(OnScrollStarted != null)
		{
			OnScrollStarted(this);
		}
	}
}
