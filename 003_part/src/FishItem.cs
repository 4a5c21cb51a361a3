/*
 * Stores a fish's FishInfo and a cached transform for other code; Init sets both.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class FishItem : MonoBehaviour {	

	[HideInInspector]
	public Transform mTrans;
	[HideInInspector]
	public FishInfo fishInfo;

	public void Init(FishInfo fishInfo)
	{
		mTrans = transform;
		this.fishInfo = fishInfo;
	}
}
