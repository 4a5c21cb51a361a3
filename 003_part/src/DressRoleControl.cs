/*
 * Holds the character's makeup and jewelry layers and the world points that dress items fly to.
 * HideByType turns layers off per dress type. SetDresserByType sets the jewelry and lipstick
 * sprites directly and routes eye shadow and foundation through SetEyeOrFace, which fills two
 * layers in turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class DressRoleControl : MonoBehaviour {

	public Image Eye1;
	public Image Eye2;
	public Image Face1;
	public Image Face2;
	public Image Lip;
	public Image Jewel;

	public Transform EyeTrans;
	public Transform FaceTrans;
	public Transform LipTrans;
	public Transform JewelTrans;

	/// <summary>
	/// One step for eye shadow and one for foundation; each cycles 0, 1, 0 and so on.
	/// </summary>
	private int eyeStep;
	private int faceStep;

	public void HideByType(DressType dressType)
	{
		switch (dressType)
		{
			case DressType.EyeShadow:
				Eye1.gameObject.SetActive(false);
				Eye2.gameObject.SetActive(false);
				break;
			case DressType.Foundation:
				Face1.gameObject.SetActive(false);
				Face2.gameObject.SetActive(false);
				break;
			case DressType.Jewelry:
				Jewel.gameObject.SetActive(false);
				break;
			case DressType.LipStick:
				Lip.gameObject.SetActive(false);
				break;
		}
	}
	public void SetDresserByType(DressInfo dressInfo)
	{
		switch ((DressType)dressInfo.dressType)
		{
			case DressType.EyeShadow:
				SetEyeOrFace(dressInfo);
				break;
			case DressType.Foundation:
				SetEyeOrFace(dressInfo);
				break;
			case DressType.Jewelry:
				Jewel.gameObject.SetActive(true);
				ImageUtil.SetSprite(Jewel , dressInfo.dressSpriteName);
				break;
			case DressType.LipStick:
				Lip.gameObject.SetActive(true);
				ImageUtil.SetSprite(Lip , dressInfo.dressSpriteName);
				break;
			default:
				break;
		}
	}

	//  设置眼睛
	private void SetEyeOrFace(DressInfo dressInfo)
	{
		// Eye shadow indexes this array by step, so its dressSpriteName needs two comma-separated
		// names: "a,b" gives Eye1 a and Eye2 b. Foundation uses the first name for both layers.
		string[] spriteNameArr = dressInfo.dressSpriteName.Split(',');
		// dressStep aliases eyeStep or faceStep by reference, so the increment at the end updates
		// the counter for that type.
		ref int dressStep = ref ((DressType)dressInfo.dressType == DressType.EyeShadow ? ref eyeStep : ref faceStep);
		// The counter stands at 2 after the second layer, and resetting it here makes the third
		// application replace the first layer: calls 1, 2 and 3 use steps 0, 1 and 0.
		if(dressStep == 2)
		{
			dressStep = 0;
		}
		if(dressStep == 0)
		{
			switch ((DressType)dressInfo.dressType)
			{
				case DressType.EyeShadow:
					Eye1.gameObject.SetActive(true);
					ImageUtil.SetSprite(Eye1 , spriteNameArr[dressStep]);
					break;
				case DressType.Foundation:
					Face1.gameObject.SetActive(true);
					ImageUtil.SetSprite(Face1 , spriteNameArr[0]);
					break;
				default:
					break;
			}
		}
		// No else is needed, because the step is only incremented after both checks, so exactly
		// one block runs per call.
		if(dressStep == 1)
		{
			switch ((DressType)dressInfo.dressType)
			{
				case DressType.EyeShadow:
				// In this method only the second layer plays a sound.
				SoundManager.Instance.Play("Menu" , "眼影");
					Eye2.gameObject.SetActive(true);
					ImageUtil.SetSprite(Eye2 , spriteNameArr[dressStep]);
					break;
				case DressType.Foundation:
					SoundManager.Instance.Play("Menu" , "腮红");
					Face2.gameObject.SetActive(true);
					ImageUtil.SetSprite(Face2 , spriteNameArr[0]);
					break;
				default:
					break;
			}
		}
		dressStep ++ ;
	}

	//  位移动到固定位置
	public Vector3 GetTargetTransByType(DressType dressType)
	{
		switch (dressType)
		{
			case DressType.EyeShadow:
				return EyeTrans.transform.position;

			case DressType.Foundation:
				return FaceTrans.transform.position;
						
			case DressType.Jewelry:
				return JewelTrans.transform.position;

			case DressType.LipStick:
				return LipTrans.transform.position;

			default:
				// Unknown types return the world origin.
				return Vector3.zero;
		}
	}
}
