/*
 * Shows one cooking task in a scroll list and replays a hint animation until the task is done.
 * Finish greys the icon, shows the done mark and sets isFinish, which the looping coroutine
 * started in Start polls.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class CookScrollShowItem : MonoBehaviour {
	
	public Image selfImg;
	public Image maskImg;
	public Image finishImg;
	public CookInfo cookInfo;
	[HideInInspector]
	public Transform trnas;
	private bool isFinish;
	public DOTweenAnimation doTweenAnim;

	public void Init(CookInfo cookInfo)
	{
		maskImg.gameObject.SetActive(false);
		finishImg.gameObject.SetActive(false);
		this.cookInfo = cookInfo;
		ImageUtil.SetSprite(selfImg,cookInfo.spriteName);
		trnas = transform;
	}

	public void Finish()
	{
		isFinish = true;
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
			// Plays at 1 s and then every 3.5 s, with isFinish checked before each wait: if Finish
			// runs at 5 s, the play at 8 s still happens and the animation is paused right after
			// it.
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
