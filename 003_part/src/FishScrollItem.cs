/*
 * Shows one fish task in a scroll list, sized to 80% of its sprite, so 150 by 100 becomes 120 by
 * 80. Finish greys the icon and shows the done mark. The coroutine from Start replays the hint
 * animation every 3.5 seconds until it sees isFinish set, then pauses it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class FishScrollItem : MonoBehaviour {
	
	public Image selfImg;
	public Image finishImg;
	public FishInfo fishInfo;
	[HideInInspector]
	public Transform trnas;
	public DOTweenAnimation doTweenAnim ;
	private bool isFinish;

	public void Init(FishInfo fishInfo)
	{
		finishImg.gameObject.SetActive(false);
		this.fishInfo = fishInfo;
		ImageUtil.SetSprite(selfImg,fishInfo.spriteName);
		trnas = transform;
		selfImg.SetNativeSize();
		Vector2 imgSize = selfImg.rectTransform.sizeDelta;
		imgSize = imgSize * 0.8f;
		selfImg.rectTransform.sizeDelta = imgSize;
	}

	public void Finish()
	{
		isFinish = true;
		// The 0.6 tint darkens the sprite to 60% brightness while keeping it opaque.
		selfImg.color = new Color( 0.6f , 0.6f , 0.6f , 1);
		finishImg.gameObject.SetActive(true);
	}

	void Start () {
		StartCoroutine(ShowTipAnim());
	}

	IEnumerator ShowTipAnim()
	{
		yield return new WaitForSeconds(1.0f);
		doTweenAnim.DORestart(true);
		if(!isFinish)
		{
			while(true)
			{
				if(isFinish)
				{
					doTweenAnim.DOPause();
					break;
				}
				yield return new WaitForSeconds(3.5f);
				doTweenAnim.DORestart(true);
			}
		}
		StopCoroutine(ShowTipAnim());
	}
}
