using UnityEngine;

/// <summary>
/// Add this script to a collider on a agent in order to be able to scroll it using the mouse or touch.
/// While NGUI's panel supports dragging, this script is useful if you don't want to actually drag the contents of the panel.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Scroll View Double")]
public class UIDragScrollViewDouble : MonoBehaviour
{
    // Reference to the scroll view that should be dragged
    public UIScrollView scrollViewHorizontal;
    public UIScrollView scrollViewVertical;

	public static float m_horizontalDeltaMulti = 1.0f;
	public static float m_verticalDeltaMulti = 1.5f;

	[HideInInspector]
	[SerializeField] UIScrollView draggablePanel;
	
	Transform mTrans;
	UIScrollView mScroll;
	int currTickCount = 0;
	int dragTickCount = 2; // сколько фреймов до принятия решения горизонтальный или вертикальный скрол (лучше чуть больше одного, нужно для стабилизации отдельных тапов)
	Vector2 deltaAll = Vector2.zero; // дельта накапливается

    void Awake()
    {
        if (scrollViewHorizontal != null && scrollViewHorizontal.movement != UIScrollView.Movement.Horizontal)
            Debug.LogError("[UIDragScrollViewDouble] scrollViewHorizontal movement error : " + scrollViewHorizontal.movement);

        if (scrollViewVertical != null && scrollViewVertical.movement != UIScrollView.Movement.Vertical)
            Debug.LogError("[UIDragScrollViewDouble] scrollViewVertical movement error : " + scrollViewVertical.movement);
    }

	void OnEnable()
	{
        mTrans = transform;

		// Auto-upgrade
		if (scrollViewHorizontal == null && scrollViewVertical == null && draggablePanel != null)
		{
			if(draggablePanel.movement == UIScrollView.Movement.Horizontal)
			{
				scrollViewHorizontal = draggablePanel;
			}
			else if(draggablePanel.movement == UIScrollView.Movement.Vertical)
			{
				scrollViewVertical = draggablePanel;
			}
			else
			{
				Debug.LogError("[UIDragScrollViewDouble] draggablePanel Cannot forward to scrollview!!");
			}
			draggablePanel = null;
		}
	}

	void OnPress (bool pressed)
	{
		if (!pressed) 
		{
			if (mScroll) mScroll.Press(false);
			mScroll = null;
			currTickCount = 0;
			deltaAll = Vector2.zero;
		}
	}

	void OnDrag (Vector2 delta)
	{
		if(mScroll == null)
		{
			currTickCount++;
			deltaAll += delta;
			if(currTickCount >= dragTickCount)
			{
				// выбрать канал скрола
				float v = deltaAll.x * m_horizontalDeltaMulti;
				float h = deltaAll.y * m_verticalDeltaMulti;
				if(Mathf.Abs(v) > Mathf.Abs(h) && scrollViewHorizontal)
				{
					mScroll = scrollViewHorizontal;
					mScroll.Press(true);
				}
				else if(Mathf.Abs(v) < Mathf.Abs(h) && scrollViewVertical)
				{
					mScroll = scrollViewVertical;
					mScroll.Press(true);
				}
			}
			else
			{
				// add
				deltaAll += delta;
			}
		}
		else
		{
			if (mScroll && NGUITools.GetActive(this)) mScroll.Drag();
		}
	}
	
	void OnScroll (float delta)
	{
		if (mScroll && NGUITools.GetActive(this)) mScroll.Scroll(delta);
    }
}
