/*
 * Central scene object, reached through the static gameManagerInsta that Awake sets, so other
 * components can find the panels, sound manager and prompt text. Start sets up analytics and ads,
 * loads saved progress, applies the sound setting and opens the start panel. DoGameOver records a
 * cleared level and shows the end panel. ShowPromptText runs one rising prompt animation at a
 * time.
 */
using System.Collections;
using Umeng;
using UnityEngine;
using UnityEngine.UI;
public class GameManager : MonoBehaviour
{
    public bool isEditMode;
    public static GameManager gameManagerInsta;
    public StartPanel startPanel;
    public GamePanel gamePanel;
    public EndPanel endPanel;
    public SoundManager soundManager;
    public CanvasScaler canvasScaler;
    /// <summary>
    /// 提示文字
    /// </summary>
    public Text promptText;
    Coroutine promptCoroutine;

    private void Awake()
    {
        gameManagerInsta = this;
        // Keeps the screen on during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Compares the screen's aspect ratio with 1080x1920 by cross-multiplying. A screen wider
        // than that matches height (1); otherwise it matches width (0).
        if(Screen.width * 1920 > 1080 * Screen.height)
        {//横屏
            canvasScaler.matchWidthOrHeight = 1;
        }
        else
        {//竖屏
            canvasScaler.matchWidthOrHeight = 0;
        }
    }

    private void Start()
    {
        Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", CommonDefine.channelId.ToString());
        AdController.adControllerInsta.InitAd(enAdType.Banner, "YOUR_AD_APP_ID", "YOUR_BANNER_AD_UNIT_ID");
        AdController.adControllerInsta.InitAd(enAdType.Interstitial, "YOUR_AD_APP_ID", "YOUR_INTERSTITIAL_AD_UNIT_ID");
        // Saved data is loaded before the start panel is activated, because the panel's OnEnable
        // colours levels from passLevelList.
        CommonDefine.InitGameData();
        soundManager.RefreshSoundButton(CommonDefine.GetSound());
        startPanel.gameObject.SetActive(true);
    }

    private void Update()
    {

    }

    /// <summary>
    /// 游戏通关
    /// </summary>
    public void DoGameOver()
    {
        gameManagerInsta.soundManager.PlaySuccessAudio();
        // Records each level only once, so a replayed level does not add a duplicate entry.
        if (!CommonDefine.passLevelList.Contains(gamePanel.currentGameLevel))
        {
            CommonDefine.passLevelList.Add(gamePanel.currentGameLevel);
            CommonDefine.SavePassLevel();
        }

        endPanel.yongShiText.text = "用时: " + CommonDefine.TimeToString(Time.time - gamePanel.startTime);
        endPanel.gameObject.SetActive(true);
        // An interstitial is shown only after level 2, and only when at least showAdTimeSpace (10
        // seconds) has passed since the last one. lastShowAdTime starts at 0.
        if(gamePanel.currentGameLevel > 2 && Time.time - lastShowAdTime >= showAdTimeSpace)
        {
            AdController.adControllerInsta.ShowInterstitialAd();
            lastShowAdTime = Time.time;
        }
    }
    float lastShowAdTime;
    float showAdTimeSpace = 10;

    /// <summary>
    /// 提示文字
    /// </summary>
    /// <param name="promptString"></param>
    /// <param name="isError"></param>
    public void ShowPromptText(string promptString, bool isError)
    {
        promptText.text = promptString;
        if (isError)
        {
            promptText.color = Color.red;
        }
        else
        {
            promptText.color = Color.green;
        }

        // Stopping the running coroutine makes the new prompt restart from the centre instead of
        // two animations moving the same text.
        if (promptCoroutine != null)
        {
            StopCoroutine(promptCoroutine);
        }
        promptCoroutine = StartCoroutine(ShowPromptTextIe());
    }

    /// <summary>
    /// 提示文字
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowPromptTextIe()
    {
        promptText.gameObject.SetActive(true);
        promptText.transform.localPosition = Vector3.zero;
        Vector3 targetPosition = new Vector3(0,200,0);
        float moveSpeed = 100;
        // Moves the text up from the centre to y = 200 at 100 units per second, which takes about
        // two seconds. It then hides the text and clears the coroutine handle.
        while (promptText.transform.localPosition != targetPosition)
        {
            yield return new WaitForEndOfFrame();
            promptText.transform.localPosition = Vector3.MoveTowards(promptText.transform.localPosition, targetPosition, moveSpeed * Time.deltaTime);
        }
        promptText.gameObject.SetActive(false);
        promptCoroutine = null;
    }
}
