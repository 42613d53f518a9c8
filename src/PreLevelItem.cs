/*
 * One button in the level grid. It shows its level number, colours passed levels differently, and
 * on click opens that level if it is within reach.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLevelItem : MonoBehaviour {

    public Image levelBkImage;
    public Text levelText;

    int currentLevel;


    void Start () {
		
	}
	
	void Update () {
		
	}

    public void SetLevelData(int level)
    {
        currentLevel = level;
        levelText.text = level.ToString();
        if (CommonDefine.passLevelList.Contains(level))
        {
            levelBkImage.color = new Color(74f / 255f, 140f / 255f, 74f / 255f);
        }
        else
        {
            levelBkImage.color = new Color(120f/255, 120f / 255, 120f / 255);
        }
    }

    public void OnLevelClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();

        // The highest passed level (0 if none) sets the limit. Outside edit mode, a level opens
        // only if it is at most two above that level. For example, with level 5 passed, levels up
        // to 7 open and level 8 shows the prompt.
        int maxLevel = 0;
        foreach (var guanKaNumber in CommonDefine.passLevelList)
        {
            if (guanKaNumber > maxLevel)
            {
                maxLevel = guanKaNumber;
            }
        }

        if (!GameManager.gameManagerInsta.isEditMode && ((currentLevel - maxLevel) >= 3))
        {
            GameManager.gameManagerInsta.ShowPromptText("当前可选择第"+(maxLevel+2)+"关及以前的关卡", true);
            return;
        }
        
        GameManager.gameManagerInsta.startPanel.gameObject.SetActive(false);
        GameManager.gameManagerInsta.gamePanel.ShowPanel(currentLevel);
    }
}
