/*
 * Builds and runs one puzzle level. ShowPanel loads a level file from Resources, destroys the
 * previous tiles and blocks, sizes a grid to fit the play area, spawns a tile for each floor
 * position and a block for each block entry, and centres the grid. Blocks call CheckKuaiMove and
 * CheckGameOver after each drag, and CheckGameOver recolours every block and reports a win to
 * GameManager. In edit mode, the save button writes the current layout back to the level file. A
 * looping hand animation guides the first move on level 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class GamePanel : MonoBehaviour
{
    /// <summary>
    /// The live block and tile components of the current level; ShowPanel destroys and refills both
    /// lists.
    /// </summary>
    public List<PreKuaiItem> kuaiItemList = new List<PreKuaiItem>();
    public List<PreDiBanItem> diBanItemList = new List<PreDiBanItem>();
    /// <summary>
    /// 操作画面最大宽度
    /// </summary>
    [HideInInspector]
    public float caoZuoPanMaxWidth = 1000;
    [HideInInspector]
    public float caoZuoPanMaxHeigth = 1400;
    /// <summary>
    /// 关闭声音标记
    /// </summary>
    public GameObject closeSoundFlg;
    /// <summary>
    /// 当前关卡显示文字
    /// </summary>
    public Text currentLevelText;
    /// <summary>
    /// 当前关卡
    /// </summary>
    [HideInInspector]
    public int currentGameLevel;
    /// <summary>
    /// 当前关卡数据
    /// </summary>
    [HideInInspector]
    public GameLevelData currentGameLevelData;
    /// <summary>
    /// 操作根节点
    /// </summary>
    public Transform caoZuoRoot;
    public GameObject preDiBanItem;
    /// <summary>
    /// Edge length of one grid cell, set in ShowPanel. Tiles and blocks read it to scale and place
    /// themselves.
    /// </summary>
    [HideInInspector]
    public float diBanSize;
    public GameObject preKuaiItem;
    /// <summary>
    /// 保存关卡按钮
    /// </summary>
    public GameObject saveGuanKaButtonGo;
    /// <summary>
    /// 操作指导
    /// </summary>
    public Transform zhiDaoShouZhi;
    Coroutine showZhiDaoCoroutine;
    [HideInInspector]
    public float startTime;

    void Start ()
    {
        saveGuanKaButtonGo.SetActive(GameManager.gameManagerInsta.isEditMode);
	}
	
	void Update ()
    {
		
	}

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="currentGameLevel"></param>
    public void ShowPanel(int currentGameLevel)
    {
        gameObject.SetActive(true);
        this.currentGameLevel = currentGameLevel;
        currentLevelText.text = "第" + currentGameLevel + "关";
        // Time.time when the level loads; DoGameOver subtracts it to show the play time.
        startTime = Time.time;
        // ShowZhiDao runs before the level data is read because it only needs currentGameLevel,
        // which is set just above.
        ShowZhiDao();
        currentGameLevelData = ReadGameLevelData(currentGameLevel);

        foreach (var diBanItem in diBanItemList)
        {
            Destroy(diBanItem.gameObject);
        }
        diBanItemList.Clear();
        foreach(var kuaiItem in kuaiItemList)
        {
            Destroy(kuaiItem.gameObject);
        }
        kuaiItemList.Clear();

        // Cell size is the smaller of width per column and height per row, capped at 150. For
        // example, 5 columns and 7 rows give the smaller of 200 and 200, which is then cut to 150.
        diBanSize = caoZuoPanMaxWidth / currentGameLevelData.lie;
        if (diBanSize > caoZuoPanMaxHeigth / currentGameLevelData.hang)
        {
            diBanSize = caoZuoPanMaxHeigth / currentGameLevelData.hang;
        }
        if(diBanSize > 150)
        {
            diBanSize = 150;
        }

        foreach (var diBanPosition in currentGameLevelData.diBanPositionList)
        {
            var preDiBanItemGo = GameObject.Instantiate(this.preDiBanItem, caoZuoRoot);
            preDiBanItemGo.name = diBanPosition.ToString();
            var preDiBanItem = preDiBanItemGo.GetComponent<PreDiBanItem>();
            // Tiles without a number get int.MinValue, which PreDiBanItem shows as blank text.
            preDiBanItem.SetDiBanData(diBanPosition, currentGameLevelData.diBanNumberList.ContainsKey(diBanPosition) ? currentGameLevelData.diBanNumberList[diBanPosition] : int.MinValue);

            diBanItemList.Add(preDiBanItem);
        }

        foreach (var kuaiPosition in currentGameLevelData.kuaiPositionList)
        {
            var preKuaiItem = GameObject.Instantiate(this.preKuaiItem, caoZuoRoot).GetComponent<PreKuaiItem>();
            preKuaiItem.RefreshKuai(kuaiPosition.Key, kuaiPosition.Value);

            kuaiItemList.Add(preKuaiItem);
        }

        // Cells are laid out from the root to the right and downward, so this offset puts the
        // grid's centre at x = 0 and 50 units below y = 0. For example, 4 columns of 150 give x =
        // -300 + 75 = -225.
        caoZuoRoot.localPosition = new Vector3(-currentGameLevelData.lie * diBanSize * 0.5f + diBanSize * 0.5f, currentGameLevelData.hang * diBanSize * 0.5f - diBanSize * 0.5f - 50);

        // Checking at once colours the blocks for their starting tiles, and a layout that is
        // already solved ends the level immediately.
        CheckGameOver();
    }

    /// <summary>
    /// 读取游戏关卡数据
    /// </summary>
    /// <param name="currentGameLevel"></param>
    /// <returns></returns>
    GameLevelData ReadGameLevelData(int currentGameLevel)
    {
        GameLevelData gameLevelData = new GameLevelData();
        // Lines are split only on "\r\n", so level files must use that line ending.
        var fileTexts = (Resources.Load("GameLevelDatas/" + currentGameLevel.ToString()) as TextAsset).text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);

        var diBanHangLie = fileTexts[0].Split(',');
        gameLevelData.hang = int.Parse(diBanHangLie[0]);
        gameLevelData.lie = int.Parse(diBanHangLie[1]);

        foreach (var diBanPosition in fileTexts[1].Split(','))
        {
            gameLevelData.diBanPositionList.Add(int.Parse(diBanPosition));
        }

        var diBanNumbers = fileTexts[2].Split(',');
        // Entries are read as position,value pairs two items at a time. Dictionary.Add throws if a
        // position appears twice.
        for (int i = 0; i < diBanNumbers.Length; i += 2)
        {
            gameLevelData.diBanNumberList.Add(int.Parse(diBanNumbers[i]), int.Parse(diBanNumbers[i + 1]));
        }

        var kuaiPositions = fileTexts[3].Split(',');
        for (int i = 0; i < kuaiPositions.Length; i += 2)
        {
            gameLevelData.kuaiPositionList.Add(int.Parse(kuaiPositions[i]), int.Parse(kuaiPositions[i + 1]));
        }

        return gameLevelData;
    }

    /// <summary>
    /// 检查是否能够位移
    /// </summary>
    /// <param name="targetPosition"></param>
    /// <returns></returns>
    public bool CheckKuaiMove(int targetPosition)
    {
        // A move is allowed only onto a floor position that no block occupies. The target is
        // always a neighbour, so the moving block never blocks itself.
        if (!currentGameLevelData.diBanPositionList.Contains(targetPosition))
        {
            return false;
        }
        foreach (var item in kuaiItemList)
        {
            if(item.currentPosition == targetPosition)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 检查游戏是否结束
    /// </summary>
    public void CheckGameOver()
    {
        // A win needs every block on a numbered tile whose number equals the block's own. Matching
        // blocks get kuaiColor2, wrong numbers get kuaiColor3 and blocks on unnumbered tiles get
        // kuaiColor1. An empty block list counts as a win.
        bool isWin = true;
        foreach(var kuaiItem in kuaiItemList)
        {
            if (currentGameLevelData.diBanNumberList.ContainsKey(kuaiItem.currentPosition))
            {
                if(currentGameLevelData.diBanNumberList[kuaiItem.currentPosition] == kuaiItem.kuaiNumber)
                {
                    kuaiItem.kuaiImage.color = CommonDefine.kuaiColor2;
                }
                else
                {
                    kuaiItem.kuaiImage.color = CommonDefine.kuaiColor3;
                    isWin = false;
                }
            }
            else
            {
                kuaiItem.kuaiImage.color = CommonDefine.kuaiColor1;
                isWin = false;
            }
        }

        if (isWin)
        {
            Debug.Log("成功");
            // In edit mode, a solved layout is only logged; no sound, progress save or end panel
            // follows.
            if (GameManager.gameManagerInsta.isEditMode)
            {
                return;
            }
            GameManager.gameManagerInsta.DoGameOver();
        }
    }

    /// <summary>
    /// 保存关卡
    /// </summary>
    public void OnSaveGuanKaButtonClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
        // Rebuilds the format that ReadGameLevelData parses. Block pairs come from each block's
        // current position, so moves made in the editor are saved.
        string text = currentGameLevelData.hang.ToString() + "," + currentGameLevelData.lie.ToString();

        string diBans = string.Empty;
        foreach(var diBanPosition in currentGameLevelData.diBanPositionList)
        {
            if (diBans != string.Empty)
            {
                diBans += ",";
            }
            diBans += diBanPosition.ToString();
        }

        string diBanNumbers = string.Empty;
        foreach(var diBanNumber in currentGameLevelData.diBanNumberList)
        {
            if (diBanNumbers != string.Empty)
            {
                diBanNumbers += ",";
            }
            diBanNumbers += diBanNumber.Key.ToString() + "," + diBanNumber.Value.ToString();
        }

        string kuaiItems = string.Empty;
        foreach (var kuaiItem in kuaiItemList)
        {
            if (kuaiItems != string.Empty)
            {
                kuaiItems += ",";
            }
            kuaiItems += kuaiItem.currentPosition.ToString() + "," + kuaiItem.kuaiNumber.ToString();
        }

        // The trailing "Edit" line makes five lines, which StartPanel's edit-mode check expects;
        // ReadGameLevelData ignores it.
        text = text + "\r\n" + diBans + "\r\n" + diBanNumbers + "\r\n" + kuaiItems + "\r\n" + "Edit";
        // Writes under Application.dataPath, which in the editor is the project's Assets folder.
        CommonDefine.WriteFile(text, Application.dataPath + "/Resources/GameLevelDatas/" + currentGameLevel + ".txt");
        GameManager.gameManagerInsta.ShowPromptText("保存成功", false);
    }

    public void OnHomeButtonClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
        gameObject.SetActive(false);
        GameManager.gameManagerInsta.startPanel.gameObject.SetActive(true);
    }

    public void OnSoundClick()
    {
        // Flips the stored setting; RefreshSoundButton also saves it and updates the mute mark.
        // The click sound plays afterwards, so it is silent when sound has just been turned off.
        GameManager.gameManagerInsta.soundManager.RefreshSoundButton(!CommonDefine.GetSound());
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
    }

    public void ShowZhiDao()
    {
        // Hides the guide first, so it stays off unless the check below starts it.
        zhiDaoShouZhi.parent.gameObject.SetActive(false);
        if (showZhiDaoCoroutine != null)
        {
            StopCoroutine(showZhiDaoCoroutine);
        }
        // Only level 1 shows the guide, and only until SaveIsZhiDao has stored its key.
        if (currentGameLevel != 1 || CommonDefine.GetIsZhiDao())
        {
            return;
        }

        showZhiDaoCoroutine = StartCoroutine(ShowZhiDaoIe());
    }

    IEnumerator ShowZhiDaoIe()
    {
        zhiDaoShouZhi.parent.gameObject.SetActive(true);
        // Moves the hand left from x = 140 to x = 50 at 60 units per second, taking 1.5 seconds
        // per pass. It pauses 0.1 seconds, jumps back and repeats until ShowZhiDao stops it.
        Vector3 position1 = new Vector3(140, -115, 0);
        Vector3 position2 = new Vector3(50, -115, 0);
        Vector3 targetPosition = position2;
        zhiDaoShouZhi.localPosition = position1;
        float speed = 60;
        while (true)
        {
            zhiDaoShouZhi.localPosition = Vector3.MoveTowards(zhiDaoShouZhi.localPosition, targetPosition, speed * Time.deltaTime);
            if(zhiDaoShouZhi.localPosition == targetPosition)
            {
                yield return new WaitForSeconds(0.1f);
                zhiDaoShouZhi.localPosition = position1;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
