/*
 * Shows the level-complete panel and handles its buttons: replay, next level, back to the start
 * panel, and reset progress. Each handler plays the button sound, opens the chosen screen through
 * GameManager's panels, then hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class EndPanel : MonoBehaviour
{
    public Text yongShiText;
    public GameObject nextLevelButtonGo;
    public GameObject chongZhiButtonGo;

	void Start () {
		
	}
	
	void Update () {
		
	}

    /// <summary>
    /// Runs each time the panel is shown. After the last level (sumLevel), the next-level button is
    /// hidden and the reset button is shown in its place.
    /// </summary>
    private void OnEnable()
    {
        nextLevelButtonGo.SetActive(GameManager.gameManagerInsta.gamePanel.currentGameLevel + 1 <= CommonDefine.sumLevel);
        chongZhiButtonGo.SetActive(!nextLevelButtonGo.activeSelf);
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void OnRestartButtonClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
        GameManager.gameManagerInsta.gamePanel.ShowPanel(GameManager.gameManagerInsta.gamePanel.currentGameLevel);
        gameObject.SetActive(false);
    }

    public void OnNextLevelButtonClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
        GameManager.gameManagerInsta.gamePanel.ShowPanel(GameManager.gameManagerInsta.gamePanel.currentGameLevel + 1);
        gameObject.SetActive(false);
    }

    public void OnFanHuiZhuYeClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
        GameManager.gameManagerInsta.gamePanel.gameObject.SetActive(false);
        GameManager.gameManagerInsta.startPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empties and saves the passed-level list before restarting at level 1, so the start panel's
    /// pass count and colours begin again from zero.
    /// </summary>
    public void OnChongZhiJinDuClick()
    {
        GameManager.gameManagerInsta.soundManager.PlayButtonAudio();
        CommonDefine.passLevelList.Clear();
        CommonDefine.SavePassLevel();
        GameManager.gameManagerInsta.gamePanel.ShowPanel(1);
        gameObject.SetActive(false);
    }
}
