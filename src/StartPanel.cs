/*
 * Level-select screen. Each time it is enabled, it rebuilds one PreLevelItem per level, resizes
 * the grid to fit them and shows how many levels are passed. In edit mode, it then loads level
 * files in turn from 1 until one is missing. Any file whose text does not split into five lines is
 * marked in red.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour {

    List<PreLevelItem> levelItemList = new List<PreLevelItem>();
    public GameObject preLevelItem;
    public GridLayoutGroup grid;
    /// <summary>
    /// 通过关卡
    /// </summary>
    public Text passLevlText;

    void Start () {
		
	}
	
	void Update () {
		
	}

    private void OnEnable()
    {
        RefreshGameLevels();

        if (GameManager.gameManagerInsta.isEditMode)
        {
            int levelNumber = 1;
            while (true)
            {
                var textAsset = Resources.Load("GameLevelDatas/" + levelNumber.ToString()) as TextAsset;
                if (textAsset == null)
                {
                    break;
                }
                var fileTexts = textAsset.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
                if (fileTexts.Length != 5)
                {
                    // Indexes by levelNumber - 1, because item i in levelItemList holds level i +
                    // 1.
                    levelItemList[levelNumber-1].levelBkImage.color = Color.red;
                }
                levelNumber++;
            }
        }
    }

    /// <summary>
    /// 刷新关卡
    /// </summary>
    void RefreshGameLevels()
    {
        foreach (var item in levelItemList)
        {
            // DestroyImmediate removes the old items at once, so the childCount below counts only
            // the new ones. Destroy would leave them in place until the end of the frame.
            DestroyImmediate(item.gameObject);
        }
        levelItemList.Clear();

        for (int i = 1; i <= CommonDefine.sumLevel; i++)
        {
            var preLevelItem = GameObject.Instantiate(this.preLevelItem, grid.transform).GetComponent<PreLevelItem>();
            preLevelItem.SetLevelData(i);
            levelItemList.Add(preLevelItem);
        }

        int num = grid.transform.childCount;//Item的个数
        int maxColumn = 4;//每行个数
        // A whole-number division, so 100 items give 103 / 4 = 25 cell heights plus 3, then 24
        // spacings.
        float gridHeight = (num + maxColumn - 1) / maxColumn * grid.cellSize.y + 3;
        Debug.Log(gridHeight);
        gridHeight += (((num + maxColumn - 1) / maxColumn) - 1) * grid.spacing.y;
        grid.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, gridHeight);
        // Shows, for example, 12/100. The count is the number of entries in passLevelList, which
        // DoGameOver adds to only once per level.
        passLevlText.text = CommonDefine.passLevelList.Count + "/" + CommonDefine.sumLevel;
    }
}
