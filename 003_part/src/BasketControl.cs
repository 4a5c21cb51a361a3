/*
 * Fills a basket with item images as goods are picked, checking each pick against the task list
 * read from TaskManager at Start. Wrong or already-complete picks show an error image for one
 * second. Accepted picks get an image in a one-, two- or three-slot layout and are counted in
 * goodsLDic. When an id reaches its required count, its sub-task is finished in TaskManager; the
 * basket then slides down, moves its images to trashParent and slides back. curId holds the id
 * being assembled, and a pick of another id goes through IsAlreadyItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class BasketControl : MonoBehaviour
{
    public GameObject imgObj;
    public Transform parent;
    public Image NotTaskItemImg;

    private static BasketControl _instance;

    //当前篮子为拼接水果的ID,即该篮子内物品种类为该ID
    public int curId = 0;

    public Transform trashParent;
    public bool isNeedCreatAlready = false;

    /// <summary>
    /// Slot positions for one, two and three required items; slots are filled from the end of each
    /// list toward index 0.
    /// </summary>
    private List<Vector3> pos1 = new List<Vector3>();
    private List<Vector3> pos2 = new List<Vector3>();
    private List<Vector3> pos3 = new List<Vector3>();

    /// <summary>
    /// Counts only images created with isNew true, so images rebuilt by CreatExistGoods aren't
    /// counted twice.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, int> goodsLDic = new Dictionary<int, int>(); // 与篮子取得货物类型和数量相对应  
    private List<SubTaskItem> tsakLst = new List<SubTaskItem>(); // 获取清单任务的id，数量等  

    public GameObject tipsObj;
    public Transform tipsParentTrans;
    private bool isTips = true; // 第一次做提示的标记  

    // Singleton
    public static BasketControl Instance {
        // Falls back to a scene search if read before this object's Awake.
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<BasketControl>();
            }
            return _instance;
        }
    }

    public bool isEnpty {
        get {
            return parent.childCount == 0;
        }
    }

    void Awake() {
        _instance = this;
    }

    void Start() {
        Init();
    }

    // 初始化设定  
    private void Init() {
        NotTaskItemImg.gameObject.SetActive(false); // 去掉土豆伪装  
        tsakLst = TaskManager.Instance.curTaskLst; // 获取清单列表数据  
        SetLocalPos(); // 几种货架呈现效果的数组  
    }

    // 三种限制的货篮，排列的位置  
    private void SetLocalPos() {
        pos1.Add(Vector3.zero);

        pos2.Add(new Vector3(59.5f, 0, 0));
        pos2.Add(new Vector3(-31.9f, 0, 0));

        pos3.Add(new Vector3(59.5f, 0, 0));
        pos3.Add(new Vector3(14, 0, 0));
        pos3.Add(new Vector3(-31.9f, 0, 0));
    }

    // 当篮子取得物品的时候  
    // 由货架类传过来的itemId：当前水果或商品的id， count：需求数量  
    public void SetBasketItem(int itemId, int count) {
        // 若该类型物品不是所拼篮子的话或者该篮子数量够了，即算错误的种类  
        if (!IsTaskItem(itemId) || IsFinish(itemId, count) || TaskManager.Instance.IsFinish(itemId)) {
            ShowNotTaskItem(itemId);
            return;
        }

        // Reaching here means IsFinish has already added itemId to goodsLDic. curId is 0 only
        // before the first accepted pick, so later picks of another id take the delayed
        // IsAlreadyItem path.
        if (itemId != curId && curId != 0) {
            if (IsFinish(itemId, count)) {
                ShowNotTaskItem(itemId);
                return;
            }
            curId = itemId;
            StartCoroutine(IsAlreadyItem(itemId, count));
        }
        else {
            curId = itemId;
            if (!goodsLDic.ContainsKey(itemId)) {
                goodsLDic.Add(itemId, 0);
            }
            CreatNewGoods(itemId, count);
        }
    }

    // 上一个篮子还未完成，需求被切换的情况  
    private IEnumerator IsAlreadyItem(int id, int count) {
        // An empty basket waits just a frame; otherwise it waits 0.5 s, which is longer than the
        // 0.3 s after which HideGoods moves old images to trashParent.
        if (isEnpty) {
            yield return new WaitForEndOfFrame();
        }
        else {
            yield return new WaitForSeconds(0.5f);
        }

        if (!IsTaskItem(id)) {
            yield return null;
        }
        if (!goodsLDic.ContainsKey(id)) {
            yield return null;
        }
        // 先把剩下的位置补上  
        CreatExistGoods(id, count);
        // 创建当前位置的物品  
        CreatNewGoods(id, count);
    }

    // 当遇到需求切换的时候，在旧容器中创建物品  
    private void CreatExistGoods(int id, int count) {
        // Example: count 3 with 2 already counted places the rebuilt images at pos3[2] and
        // pos3[1], and CreatNewGoods then adds the third at pos3[0].
        List<Vector3> posLst = GetPoslst(count);
        if (!goodsLDic.ContainsKey(id)) {
            goodsLDic.Add(id, 0);
        }
        for (int i = 0; i < goodsLDic[id]; i++) {
            GameObject obj = CreatNew(id, false);
            obj.transform.localPosition = posLst[count - i - 1];
        }
    }

    // 转换 posLst  
    private List<Vector3> GetPoslst(int count) {
        switch (count) {
            case 1:
                return pos1;
            case 2:
                return pos2;
            case 3:
                return pos3;
            default:
                return pos3;
        }
    }

    /// <summary>
    /// HideNotTaskItem hides this image and SelectFruitUI's mask one second later.
    /// </summary>
    private void ShowNotTaskItem(int id) {
        NotTaskItemImg.gameObject.SetActive(true);
        ImageUtil.SetSprite(NotTaskItemImg, itemManager.Instace.GetItem(id).spriteName);
        SoundManager.Instance.Play("Menu", new string[] { "ErrorTask" });
        StartCoroutine(HideNotTaskItem());
    }

    private IEnumerator HideNotTaskItem() {
        yield return new WaitForSeconds(1f);
        SelectFruitUI.Instance.HideMask();
        NotTaskItemImg.gameObject.SetActive(false);
    }

    private void CreatNewGoods(int id, int count) {
        SoundManager.Instance.Play("Menu", new string[] { "BasketIn" });
        // 当有一个物品的时候  
        if (count == 1) {
            GameObject obj = CreatNew(id);
            obj.transform.localPosition = pos1[count - 1];
        }
        // 当有两个物品的时候  
        if (count == 2) {
            // CreatNew has already incremented goodsLDic[id], so for count 2 the first pick lands
            // at pos2[1] and the second at pos2[0].
            GameObject obj = CreatNew(id);
            obj.transform.localPosition = pos2[count - goodsLDic[id]];
        }
        // 当有三个物品的时候  
        if (count == 3) {
            // 减去该id个数  
            GameObject obj = CreatNew(id);
            obj.transform.localPosition = pos3[count - goodsLDic[id]];
        }
        // 判断该篮子内水果是否符合清单  
        if (IsFinish(id, count)) {
            if (IsAllFinish()) {

            }
            SoundManager.Instance.Play("Menu", new string[] { "好棒" });

            // curId stays at the finished id, so the next pick of another id takes the
            // IsAlreadyItem path.
            TaskManager.Instance.FinishSubTask(id);
            HideBasket();
        }

        // 第一次提示 进行第二步  
        if (SelectFruitUI.Instance.IsAllFinish() && isTips) {
            // isTips limits this popup to the first time SelectFruitUI reports everything
            // finished.
            isTips = false;
            GameObject obj = Instantiate(tipsObj) as GameObject;
            obj.transform.SetParent(tipsParentTrans, false);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            Vector2 vec = obj.GetComponent<Image>().rectTransform.sizeDelta;
            vec.x = 522;
            vec.y = 82;
            obj.GetComponent<Image>().rectTransform.sizeDelta = vec;
        }
    }

    public void Close() {
    }

    // 判断该篮子内的物品的是否达到所要求的需求  
    public bool IsAllFinish() {
            // Only FRUIT entries count: one missing from goodsLDic or below its required count
            // gives false, and a list without fruit gives true.
            for (int i = 0; i < tsakLst.Count; ++i) {
                if (tsakLst[i].itemType == ItemType.FRUIT) {
                    if (!goodsLDic.ContainsKey(tsakLst[i].id) || goodsLDic[tsakLst[i].id] < tsakLst[i].count) {
                        return false;
                    }
                }
            }
            return true;
        }

    private GameObject CreatNew(int id, bool isNew = true) {
        GameObject obj = Instantiate(imgObj) as GameObject;
        obj.transform.SetParent(parent, false);
        ImageUtil.SetSprite(obj.GetComponent<Image>(), itemManager.Instace.GetItem(id).spriteName);
        obj.transform.localScale = Vector3.one;
        if (isNew) {
            goodsLDic[id]++;
        }

        // 隐藏蒙版  
        SelectFruitUI.Instance.HideMask();
        return obj;
    }

    // 拼接篮子物品是否达到目标（count）,itemid表示该篮子拼接水果的id  
    public bool IsFinish(int id, int count) {
        // An unseen id is inserted with 0 as a side effect, which the goodsLDic[id]++ in CreatNew
        // relies on. Example: 2 counted against count 2 returns true.
        if (!goodsLDic.ContainsKey(id)) {
            goodsLDic.Add(id, 0);
            return false;
        }
        else {
            if (goodsLDic[id] >= count) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    // 判断该篮子物品是否为需求物品（itemid）  
    public bool IsTaskItem(int id) {
        for (int i = 0; i < tsakLst.Count; i++) {
            if (tsakLst[i].id == id) {
                return true;
            }
        }
        return false;
    }

    // 隐藏篮子  
    public void HideBasket() {
        // The coroutines run side by side: HideGoods starts a 0.5 s slide 150 units down at 0.2 s
        // and moves the images at 0.3 s, while RefeshBasket starts the slide back at 0.5 s.
        if (!isEnpty) {
            StartCoroutine(HideGoods());
            StartCoroutine(RefeshBasket());
        }
    }

    // 隐藏物品图片  
    private IEnumerator HideGoods() {
        yield return new WaitForSeconds(0.2f);
        transform.DOLocalMove(new Vector3(0, -150, 0), 0.5f);
        yield return new WaitForSeconds(0.1f);
        // childCount is read once and GetChild(0) is taken on each pass, since every reparent
        // shrinks parent's child list.
        int count = parent.childCount;
        for (int i = 0; i < count; i++) {
            parent.GetChild(0).SetParent(trashParent, false);
        }
    }
    // 整体篮子返回以置后续步骤  
    private IEnumerator RefeshBasket() {
        yield return new WaitForSeconds(0.5f);
        transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f);
    }
}
