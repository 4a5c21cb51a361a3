/*
 * Runs the checkout counter screen: it prices the day's tasks, lists the goods to scan, animates
 * the scanner and a looping conveyor, and adds to a running total on each scan. Awake stores the
 * instance and starts Init, which 0.1 s later sets the price, builds the goods list and hides the
 * change button. After the last scan, SetMoneyPlan lays out the customer's notes and starts the
 * role's pay animations. Once every note is collected, PlayRoleGetCash runs either the change
 * sequence or a celebration. Both end in CompleteTask, which shows a one-time tip and lets
 * AutoClose advance the saved day and return to GameUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class CounterUI : MonoBehaviour
{
    private static CounterUI _instance;

    /// <summary>
    /// Falls back to a scene search when Awake has not yet stored the instance; Awake overwrites
    /// whatever this found.
    /// </summary>
    public static CounterUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CounterUI>();
            }

            return _instance;
        }
    }

    public Image priceImg1;
    public Image priceImg2;

    public Image cashImg1;
    public Image cashImg2;
    /// <summary>
    /// Set by SetPrice from the task count and kept for the whole visit; also sizes the notes in
    /// SetMoneyPlan and the pay voice lines.
    /// </summary>
    [HideInInspector] public int price;
    /// <summary>
    /// Running total shown during scanning, grown by GetAdd per scan and forced to price after the
    /// last one.
    /// </summary>
    [HideInInspector] public int cash;
    /// <summary>
    /// price divided by task count, the base amount GetAdd returns per scanned item.
    /// </summary>
    private int avgPrice;
    public float deltaX = 1f;
    /// <summary>
    /// Scans completed so far, compared against the length of TaskManager's check list to detect
    /// the last item.
    /// </summary>
    [HideInInspector] public int checkItemCount = 0;
    /// <summary>
    /// Decided once in SetPrice; when true the price ends in 5 and the customer pays 5 more, so
    /// change must be returned.
    /// </summary>
    [HideInInspector] public bool isNeedChange;
    /// <summary>
    /// Accumulates every count passed to SetPriceImg; it is never reset.
    /// </summary>
    private int showPrice = 0;


    public Image sliderTrans1;
    public Image sliderTrans2;
    [HideInInspector] public bool stopMoveSlider = false;
    public float limitX = 0;

    public Image sweepEncoderImg;
    public Transform scanTrans;

    public Transform checkContentParent;
    public GameObject checkItemObj;
    [HideInInspector] public bool isCanClickNextGoods = true;

    public GameObject moneyObj;
    public Transform setMoneyTrans;
    public List<Transform> moneyTransLst = new List<Transform>();
    public Animator roleAnim;
    public GameObject roleBody;
    public GameObject wholeRole;
    public GameObject roleHead;
    /// <summary>
    /// Number of note objects spawned by SetMoneyPlan; tempMoneyCount counts notes collected and
    /// must reach this before the sale can finish.
    /// </summary>
    public int moneyCount;
    public int tempMoneyCount;
    private bool IsCanClose = true;

    public AudioSource AS;

    private bool isTips = true;
    public bool isFinishAll;
    public GameObject getPayBtn;
    public GameObject tipsObj;
    public Transform tipsParentTrans;

    void Awake()
    {
        _instance = this;
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // The 0.1 s delay means Start's sound calls run before pricing and the goods list are
        // built.
        yield return new WaitForSeconds(0.1f);
        SetPrice();
        IiniCheckGoods();
        getPayBtn.gameObject.SetActive(false);
    }

    private void Start()
    {
        SoundManager.Instance.Stop("Menu", "GameBGM");
        SoundManager.Instance.Play("Menu", "结账");
    }

    public void SetCash()
    {
        // Uses the check list's length, so the last scan (count equal to the list length) sets
        // cash exactly to price and starts the money layout.
        int add = GetAdd();
        if (checkItemCount < TaskManager.Instance.GetCheckSpriteLst().Count)
        {
            cash += GetAdd();
        }
        else
        {
            StartCoroutine(SetMoneyPlan());
            cash = price;
        }

        SetCashImg();
    }

    private int GetAdd()
    {
        // Random.Range on ints excludes the upper bound, so rand is 0 to 4: three of five outcomes
        // give avgPrice, one gives avgPrice - 1 and one avgPrice - 2.
        int rand = Random.Range(0, 5);
        switch (rand)
        {
            case 0:
                return avgPrice;
            case 1:
                return avgPrice - 1;
            case 2:
                return avgPrice - 2;
            default:
                return avgPrice;
        }
    }

    public void SetPrice()
    {
        // With 5 tasks and change needed: 5 / 2 = 2, times 10 = 20, plus 5 = 25, so avgPrice = 25
        // / 5 = 5. Without change price is 20 and avgPrice 4. A task count of zero makes the final
        // division throw.
        int count = TaskManager.Instance.GetTaskCount();

        isNeedChange = IsNeedChange();
        if (isNeedChange)
        {
            price = count / 2 * 10 + 5;
        }
        else
        {
            price = count / 2 * 10;
        }

        avgPrice = price / count;
    }

    /// <summary>
    /// Adds count to showPrice and shows it as two digits, tens then ones; for example 37 picks
    /// sprites "num3" and "num7".
    /// </summary>
    public void SetPriceImg(int count)
    {
        showPrice += count;
        int spriteName1 = showPrice / 10;
        int spriteName2 = showPrice % 10;
        cashImg2.SetSprite($"num{spriteName1}");
        cashImg1.SetSprite($"num{spriteName2}");
    }

    public void SetCashImg()
    {
        // Shows cash as two plain-style "B" digits: 25 gives "num2B" and "num5B". Values of 100 or
        // more would ask for a tens sprite such as "num10B".
        int spriteName1 = cash / 10;
        int spriteName2 = cash % 10;
        priceImg1.SetSprite($"num{spriteName1}B");
        priceImg2.SetSprite($"num{spriteName2}B");
    }

    public bool IsNeedChange()
    {
        // Random.Range(0, 2) returns 0 or 1, so change is needed half the time.
        int rand = Random.Range(0, 2);
        if (rand == 1)
        {
            return false;
        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {
        // Both strips move deltaX per frame to the right. Once one is left of limitX it jumps
        // right by twice its width minus 350; with a width of 300 that jump is 250.
        if (!stopMoveSlider)
        {
            //移动滑动条
            if (sliderTrans1.transform.localPosition.x < limitX)
            {
                sliderTrans1.transform.localPosition = new Vector3(
                    sliderTrans1.transform.localPosition.x + sliderTrans1.rectTransform.sizeDelta.x * 2 - 350,
                    sliderTrans1.transform.localPosition.y, sliderTrans1.transform.localPosition.z);
            }
            else
            {
                sliderTrans1.transform.localPosition = new Vector3(
                    sliderTrans1.transform.localPosition.x + deltaX, sliderTrans1.transform.localPosition.y,
                    sliderTrans1.transform.localPosition.z);
            }

            if (sliderTrans2.transform.localPosition.x < limitX)
            {
                sliderTrans2.transform.localPosition = new Vector3(
                    sliderTrans2.transform.localPosition.x + sliderTrans2.rectTransform.sizeDelta.x * 2 - 350,
                    sliderTrans2.transform.localPosition.y, sliderTrans2.transform.localPosition.z);
            }
            else
            {
                sliderTrans2.transform.localPosition = new Vector3(
                    sliderTrans2.transform.localPosition.x + deltaX, sliderTrans2.transform.localPosition.y,
                    sliderTrans2.transform.localPosition.z);
            }
        }
    }

    public void StopMoveSlider()
    {
        stopMoveSlider = true;
    }

    public void ContinueMoveSlider()
    {
        stopMoveSlider = false;
    }

    /// <summary>
    /// Freezes the conveyor while the scanner animation runs; FinishScaning restarts it.
    /// </summary>
    public void SweepEncoderScaning(Transform trans)
    {
        StopMoveSlider();
        StartCoroutine(PlaySweepAnim(trans));
    }

    /// <summary>
    /// Flips the scanner sprite three times, 0.3 s apart, then counts the scan, which updates the
    /// total before the scanned item is released to move on and the next item may be clicked.
    /// </summary>
    IEnumerator PlaySweepAnim(Transform trans)
    {
        SoundManager.Instance.Play("Menu", "CheckScan");
        sweepEncoderImg.SetSprite("scanner1");
        yield return new WaitForSeconds(0.3f);
        sweepEncoderImg.SetSprite("scanner2");
        yield return new WaitForSeconds(0.3f);
        sweepEncoderImg.SetSprite("scanner1");
        yield return new WaitForSeconds(0.3f);
        sweepEncoderImg.SetSprite("scanner2");
        FinishScaning();
        trans.GetComponent<CheckItem>().isNeedMove = true;
        isCanClickNextGoods = true;
    }

    public void FinishScaning()
    {
        checkItemCount += 1;
        ContinueMoveSlider();
        SetCash();
    }

    public void IiniCheckGoods()
    {
        // Each prefab's first child carries both the CheckItem that receives the id and the Image
        // that shows the goods sprite.
        List<CheckInfo> checkInfoLst = TaskManager.Instance.GetCheckSpriteLst();
        for (int i = 0; i < checkInfoLst.Count; i++)
        {
            GameObject item = Instantiate(checkItemObj);
            item.transform.SetParent(checkContentParent, false);
            item.transform.localPosition = Vector3.zero;
            item.transform.GetChild(0).GetComponent<CheckItem>().id = checkInfoLst[i].id;
            SetCheckImgSize(item.transform.GetChild(0).GetComponent<Image>(), checkInfoLst[i].spriteName);
        }
    }

    /// <summary>
    /// Keeps the prefab's box on the longer axis and scales the native size to match: a 100x100 box
    /// with a 200x50 sprite gives rate 100 / 200 = 0.5 and a final size of 100x25.
    /// </summary>
    private void SetCheckImgSize(Image img, string name)
    {
        img.SetSprite(name);
        Vector2 size1 = img.rectTransform.sizeDelta;
        img.SetNativeSize();
        Vector2 size2 = img.rectTransform.sizeDelta;
        float rate;
        if (size2.x > size2.y)
        {
            rate = size1.x / size2.x;
        }
        else
        {
            rate = size1.y / size2.y;
        }

        size2 *= rate;
        img.rectTransform.sizeDelta = size2;
    }

    IEnumerator SetMoneyPlan()
    {
        yield return new WaitForSeconds(1f);
        // The customer pays price plus 5 when change is due, so the note breakdown uses the larger
        // amount.
        int tempPrice = price;
        if (isNeedChange)
        {
            tempPrice += 5;
        }

        // Splits the amount greedily into 20, 10, 5 and 1 notes: 30 gives one 20 and one 10, so
        // moneyCount is 2; 17 gives one 10, one 5 and two 1s.
        int money20 = tempPrice / 20;
        tempPrice -= money20 * 20;
        int money10 = tempPrice / 10;
        tempPrice -= money10 * 10;
        int money5 = tempPrice / 5;
        tempPrice -= money5 * 5;
        int money1 = tempPrice / 1;
        moneyCount = money5 + money20 + money10 + money1;
        // Each denomination goes into the first slot that has no children; when a denomination has
        // zero notes its slot stays empty and the next denomination reuses it.
        Transform parent = GetFreeTrans();
        for (int i = 0; i < money20; i++)
        {
            GameObject obj = Instantiate(moneyObj);
            obj.transform.SetParent(parent, false);
            obj.GetComponent<Image>().SetSprite("money20");
            obj.GetComponent<MoneyItem>().money = 20;
        }

        yield return new WaitForEndOfFrame();
        parent = GetFreeTrans();
        for (int i = 0; i < money10; i++)
        {
            GameObject obj = Instantiate(moneyObj);
            obj.transform.SetParent(parent, false);
            obj.GetComponent<Image>().SetSprite("money10");
            obj.GetComponent<MoneyItem>().money = 10;
        }

        yield return new WaitForEndOfFrame();
        parent = GetFreeTrans();
        for (int i = 0; i < money5; i++)
        {
            GameObject obj = Instantiate(moneyObj);
            obj.transform.SetParent(parent, false);
            obj.GetComponent<Image>().SetSprite("money5");
            obj.GetComponent<MoneyItem>().money = 5;
        }

        yield return new WaitForEndOfFrame();
        parent = GetFreeTrans();
        for (int i = 0; i < money1; i++)
        {
            GameObject obj = Instantiate(moneyObj);
            obj.transform.SetParent(parent, false);
            obj.GetComponent<Image>().SetSprite("money1");
            obj.GetComponent<MoneyItem>().money = 1;
        }

        yield return new WaitForEndOfFrame();
        // Waiting for the end of the frame lets the grids lay the notes out first; disabling the
        // grids afterwards stops them from repositioning notes as they are moved one by one.
        for (int i = 0; i < moneyTransLst.Count; i++)
        {
            if (moneyTransLst[i].GetComponent<GridLayoutGroup>() != null)
            {
                moneyTransLst[i].GetComponent<GridLayoutGroup>().enabled = false;
            }
        }
        //开始出现角色出现动画
        PlayRoleGetCashAnim1();
    }

    /// <summary>
    /// Returns null when every slot already holds children.
    /// </summary>
    private Transform GetFreeTrans()
    {
        for (int i = 0; i < moneyTransLst.Count; i++)
        {
            if (moneyTransLst[i].childCount == 0)
            {
                return moneyTransLst[i];
            }
        }

        return null;
    }

    /// <summary>
    /// In UGUI later siblings draw on top, so shifting indices by 10 changes which money slot
    /// covers the others.
    /// </summary>
    public void SetMoneyTransSlib(Transform trans)
    {
        for (int i = 0; i < moneyTransLst.Count; i++)
        {
            if (trans == moneyTransLst[i])
            {
                // The slot passed in goes up and every other slot down, so it ends on top.
                trans.SetSiblingIndex(trans.GetSiblingIndex() + 10);
            }
            else
            {
                moneyTransLst[i].SetSiblingIndex(moneyTransLst[i].GetSiblingIndex() - 10);
            }
        }
    }

    /// <summary>
    /// Swaps the full-body role for separate body and head objects so the pay animation can play,
    /// and starts the voice lines for the price at the same time.
    /// </summary>
    public void PlayRoleGetCashAnim1()
    {
        wholeRole.SetActive(false);
        roleBody.SetActive(true);
        roleHead.SetActive(true);
        StartCoroutine(PlayPaySound());
        roleAnim.SetTrigger("RoleCheckCash");
    }

    /// <summary>
    /// Called once per collected note; only the call that brings tempMoneyCount up to moneyCount
    /// continues, and its count picks the trigger, for example 20 gives "RoleGetCash20".
    /// </summary>
    public void PlayRoleGetCash(int count)
    {
        tempMoneyCount++;
        if (tempMoneyCount >= moneyCount)
        {
            StartCoroutine(PlayRoleGetCashAnim2(count.ToString()));
        }
    }

    private IEnumerator PlayRoleGetCashAnim2(string count)
    {
        yield return new WaitForSeconds(0.5f);
        // Clears every money slot before the role animation, removing the notes that were laid
        // out.
        for (int i = 0; i < moneyTransLst.Count; i++)
        {
            UI_TransformExtension.DeleteAllChild(moneyTransLst[i]);
        }

        roleAnim.SetTrigger("RoleGetCash" + count);
        //货物是收钱，否则就完成任务播放动画
        if (isNeedChange)
        {
            StartCoroutine(PlayPayBackSound());
            StartCoroutine(PlayPayChangeAnim());
        }
        else
        {
            StartCoroutine(SetRoleRoleCelabration());
        }
    }

    /// <summary>
    /// After 0.6 s restores the full-body role, plays the celebration and finishes the sale; this
    /// is the no-change path.
    /// </summary>
    IEnumerator SetRoleRoleCelabration()
    {
        yield return new WaitForSeconds(0.6f);
        wholeRole.SetActive(true);
        roleBody.SetActive(false);
        roleHead.SetActive(false);
        roleAnim.SetTrigger("RoleCelabration");
        CompleteTask();
    }

    /// <summary>
    /// Both branches return to GameUI; only a finished day also advances the saved GameDate
    /// (starting from 1 when unset) and loads the next day's tasks.
    /// </summary>
    public void Close()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        SoundManager.Instance.Stop("Menu", "CounterBGM");
        SoundManager.Instance.Play("Menu", "GameBGM");
        if (isFinishAll)
        {
            GameUI.Instance.isTips = true;
            PlayerUtils.Save("GameDate", PlayerUtils.GetInt("GameDate", 1) + 1);
            TaskManager.Instance.GetNextDayTask();
            LoadingUI.Show("GameUI");
            UIManager.instance.HidePanel("CounterUI", true);
        }
        else
        {
            LoadingUI.Show("GameUI");
            UIManager.instance.HidePanel("CounterUI", true);
        }
    }

    /// <summary>
    /// Shows the full role briefly, switches back to body and head for the change animation, then
    /// shows the button that the player presses to take the change.
    /// </summary>
    IEnumerator PlayPayChangeAnim()
    {
        yield return new WaitForSeconds(0.7f);
        wholeRole.SetActive(true);
        roleBody.SetActive(false);
        roleHead.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        wholeRole.SetActive(false);
        roleBody.SetActive(true);
        roleHead.SetActive(true);
        roleAnim.SetTrigger("PayChange");
        yield return new WaitForSeconds(0.5f);
        getPayBtn.gameObject.SetActive(true);
    }

    public void OnGetPayChange()
    {
        StartCoroutine(GetPayChange());
    }

    /// <summary>
    /// Reached from the change button; after the hand-over animation the full role is restored and
    /// the sale is completed.
    /// </summary>
    IEnumerator GetPayChange()
    {
        roleAnim.SetTrigger("FinishPayChange");
        yield return new WaitForSeconds(0.7f);
        wholeRole.SetActive(true);
        roleBody.SetActive(false);
        roleHead.SetActive(false);
        CompleteTask();
    }

    public void CompleteTask()
    {
        // isTips makes the tip, sounds and auto close happen at most once per screen; isFinishAll
        // is what lets Close and AutoClose advance the day.
        if (tempMoneyCount >= moneyCount)
        {
            //播放句子好棒啊
            if (isTips)
            {
                SoundManager.Instance.Play("Menu", "好棒");
                SoundManager.Instance.Play("Menu", "庆祝");
                isTips = false;
                GameObject tips = Instantiate(tipsObj);
                tips.transform.SetParent(tipsParentTrans, false);
                tips.transform.localPosition = Vector3.zero;
                tips.transform.GetChild(0).GetComponent<Text>().text = $"今天的任务已经完成了，快去完成明天的任务吧";
                Vector2 sizeDelta = tips.GetComponent<Image>().rectTransform.sizeDelta;
                sizeDelta.x = 522;
                sizeDelta.y = 82;
                tips.GetComponent<Image>().rectTransform.sizeDelta = sizeDelta;
                isFinishAll = true;
                IsCanClose = false;
                StartCoroutine(AutoClose());
                StopCoroutine(AutoClose());
            }
        }
    }

    /// <summary>
    /// After 3.5 s does the same day advance as Close, but fades the background music over 1 s
    /// instead of switching it.
    /// </summary>
    IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(3.5f);
        if (isFinishAll)
        {
            SoundManager.Instance.FadeOut("Menu", "CounterBGM", 1f);
            SoundManager.Instance.FadeIn("Menu", "GameBGM", 1f);
            GameUI.Instance.isTips = true;
            PlayerUtils.Save("GameDate", PlayerUtils.GetInt("GameDate", 1) + 1);
            TaskManager.Instance.GetNextDayTask();
            LoadingUI.Show("GameUI");
            UIManager.instance.HidePanel("CounterUI", true);
        }
    }

    /// <summary>
    /// Loads the clip from Resources under Sound/UI and replaces whatever the shared AudioSource
    /// was playing.
    /// </summary>
    public void PlaySound(string soundName)
    {
        AudioClip clip = Resources.Load<AudioClip>($"Sound/UI/{soundName}");
        AS.clip = clip;
        AS.Play();
    }

    /// <summary>
    /// The clip names come from the price; all share one AudioSource, so each new clip cuts off the
    /// previous one. The first is given 1.5 s, later ones 0.6 s.
    /// </summary>
    private IEnumerator PlayPaySound()
    {
        List<string> soundLst = SoundName.GetPaySoundNameLst(price);
        for (int i = 0; i < soundLst.Count; i++)
        {
            AudioClip clip = Resources.Load<AudioClip>($"Sound/FX/{soundLst[i]}");
            AS.clip = clip;
            AS.Play();
            if (i == 0)
            {
                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.6f);
            }
        }
    }


    private IEnumerator PlayPayBackSound()
    {
        //有几元播放几元钱，然后找钱
        string[] soundLst = {$"back", $"5", $"yuan"};
        // Waits 1 s, then plays the three clips 0.7 s apart; the spoken amount is always 5,
        // matching the 5 added to the payment in SetMoneyPlan.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < soundLst.Length; i++)
        {
            AudioClip clip = Resources.Load<AudioClip>($"Sound/FX/{soundLst[i]}");
            AS.clip = clip;
            AS.Play();
            yield return new WaitForSeconds(0.7f);
        }
    }
}

/// <summary>
/// Id and sprite name of one checkout item, read from TaskManager's check list to build and tag the
/// goods list.
/// </summary>
public class CheckInfo
{
    public int id;
    public string spriteName;
}
