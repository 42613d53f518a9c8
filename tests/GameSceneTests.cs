/*
 * Plays levels by sending GameScene.Do commands, or by calling panel and manager methods directly,
 * then asserts on panel visibility, texts, colours, block positions and saved progress. Time moves
 * only through RunFrame, so a test can jump the clock by any amount before a move. Play asserts
 * that every command returns null, which also proves that each tapped button was on screen.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays through the scene that the example host builds, with its own PlayerPrefs file.
/// A second Start is a restart of the game.
/// </summary>
public class GameSceneTests
{
    string prefsFile = Path.GetTempFileName();
    GameManager gameManager;
    GamePanel gamePanel => gameManager.gamePanel;
    EndPanel endPanel => gameManager.endPanel;

    void Start(bool isEditMode = false, int width = 1080, int height = 1920)
    {
        PlayerPrefs.UseFile(prefsFile);
        gameManager = GameScene.Build(isEditMode, width, height);
    }

    /// <summary>
    /// Reduces the board to a map from each block's cell to its number, which makes a block's moves
    /// easy to compare.
    /// </summary>
    Dictionary<int, int> Kuai()
    {
        return gamePanel.kuaiItemList.ToDictionary(item => item.currentPosition, item => item.kuaiNumber);
    }

    void Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Null(GameScene.Do(command));
        }
    }

    [Fact]
    public void StartShowsTheLevelScreen()
    {
        Start();
        Assert.True(gameManager.startPanel.gameObject.activeSelf);
        // With no progress saved, the grid holds 100 level buttons and 0 of 100 are passed. A
        // screen of 1080x1920 gives matchWidthOrHeight 0, and one of 1920x1080 gives 1.
        Assert.Equal(100, gameManager.startPanel.grid.transform.childCount);
        Assert.Equal("0/100", gameManager.startPanel.passLevlText.text);
        Assert.Equal(0, gameManager.canvasScaler.matchWidthOrHeight);
        Start(false, 1920, 1080);
        Assert.Equal(1, gameManager.canvasScaler.matchWidthOrHeight);
    }

    [Fact]
    public void ChoosingALevelBuildsItsBoard()
    {
        Start();
        Play("level 2");
        Assert.False(gameManager.startPanel.gameObject.activeSelf);
        // Show's level 2 output: the header, then two rows of floor tiles and coloured blocks. The
        // \r characters are removed so the text matches whatever line endings the platform uses.
        Assert.Contains("== 第2关\n[  ]     1#23859C          \n[ 1]     2#23859C [ 2]", GameScene.Show().Replace("\r", ""));
    }

    [Fact]
    public void DragMovesABlockOntoFreeFloorOnly()
    {
        Start();
        // Block 1 starts at cell 1. Up, right and down lead to no free floor, so it stays at cell
        // 1. Left then moves it to cell 0, while block 2 stays at cell 4.
        Play("level 2", "drag 1 up", "drag 1 right", "drag 1 down");
        Assert.Equal(new Dictionary<int, int> { { 1, 1 }, { 4, 2 } }, Kuai());
        Play("drag 1 left");
        Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 4, 2 } }, Kuai());
    }

    [Fact]
    public void WinRecordsTheLevelOnceAndShowsTheTime()
    {
        Start();
        Play("level 1");
        // 65.5 s passes before the winning move and shows as 00:01:05. Together with 1013, this
        // shows the fraction is dropped.
        MonoBehaviour.RunFrame(65.5f);
        Play("drag 1 left");
        Assert.True(endPanel.gameObject.activeSelf);
        Assert.Equal("用时: 00:01:05", endPanel.yongShiText.text);
        // The level is won a second time after the restart, yet it is recorded only once.
        Play("restart", "drag 1 left");
        Assert.Equal(new[] { 1 }, CommonDefine.passLevelList);
        Start();
        Assert.Equal("1/100", gameManager.startPanel.passLevlText.text);
    }

    [Fact]
    public void EndPanelButtons()
    {
        Start();
        Play("level 1", "drag 1 left", "restart");
        Assert.False(endPanel.gameObject.activeSelf);
        Assert.Equal(new Dictionary<int, int> { { 1, 1 } }, Kuai());
        // This move sequence wins level 2. The next "menu" can only succeed because its button is
        // the end panel, which must be showing.
        Play("drag 1 left", "next", "drag 1 left", "drag 0 down", "drag 4 right");
        Assert.Equal("第2关", gamePanel.currentLevelText.text);
        Play("menu");
        Assert.True(gameManager.startPanel.gameObject.activeSelf);
        Assert.False(gamePanel.gameObject.activeSelf);

        // After a game over on level 100, the next button is hidden. "reset" clears all passes and
        // brings back level 1, and a restart shows 0/100.
        gamePanel.ShowPanel(100);
        gameManager.DoGameOver();
        Assert.Equal("next: not on screen", GameScene.Do("next"));
        Play("reset");
        Assert.Empty(CommonDefine.passLevelList);
        Assert.Equal("第1关", gamePanel.currentLevelText.text);
        Start();
        Assert.Equal("0/100", gameManager.startPanel.passLevlText.text);
    }

    [Fact]
    public void HomeShowsTheLevelScreen()
    {
        Start();
        Play("level 1", "home");
        Assert.True(gameManager.startPanel.gameObject.activeSelf);
        Assert.False(gamePanel.gameObject.activeSelf);
    }

    [Fact]
    public void SoundSettingIsSavedAndShown()
    {
        Start();
        Play("level 1", "sound");
        Start();
        // The saved sound-off setting survives a restart. Volume 0 also means the stub's
        // AudioSource prints nothing.
        Assert.True(gamePanel.closeSoundFlg.activeSelf);
        Assert.Equal(0, gameManager.soundManager.audioSource.volume);
        Play("level 1", "sound");
        Assert.False(gamePanel.closeSoundFlg.activeSelf);
    }

    [Fact]
    public void HintShowsOnLevelOneUntilTheFirstMove()
    {
        Start();
        Play("level 1");
        MonoBehaviour.RunFrame(1);
        Assert.True(gamePanel.zhiDaoShouZhi.gameObject.activeInHierarchy);
        // Vector3 compares equal within 1e-5, so the hint finger's position after one second is
        // matched with that tolerance.
        Assert.Equal(new Vector3(80, -115), gamePanel.zhiDaoShouZhi.localPosition);
        Play("drag 1 left");
        Assert.False(gamePanel.zhiDaoShouZhi.gameObject.activeInHierarchy);
        Start();
        Play("level 1");
        Assert.False(gamePanel.zhiDaoShouZhi.gameObject.activeInHierarchy);
    }

    [Fact]
    public void EditModeOpensNoEndPanel()
    {
        Start(true);
        Play("level 1", "drag 1 left");
        // In edit mode the winning move on level 1 opens no end panel, and the save button is
        // shown.
        Assert.False(endPanel.gameObject.activeSelf);
        Assert.True(gamePanel.saveGuanKaButtonGo.activeSelf);
    }

    [Fact]
    public void EveryLevelLoadsUnsolved()
    {
        Start();
        for (int level = 1; level <= CommonDefine.sumLevel; level++)
        {
            gamePanel.ShowPanel(level);
            Assert.False(endPanel.gameObject.activeSelf, "level " + level);
            // No level starts solved, and every block starts on one of its level's floor cells.
            Assert.All(gamePanel.kuaiItemList, item => Assert.Contains(item.currentPosition, gamePanel.currentGameLevelData.diBanPositionList));
        }
    }

    [Fact]
    public void LevelGateFollowsTheHighestPassedLevel()
    {
        Start();
        Play("level 3");
        Assert.True(gameManager.startPanel.gameObject.activeSelf);
        // With nothing passed, levels up to 2 can be chosen. Level 3 keeps the start panel up and
        // shows a red prompt.
        Assert.Equal("当前可选择第2关及以前的关卡", gameManager.promptText.text);
        Assert.Equal(Color.red, gameManager.promptText.color);
        Play("level 2");
        Assert.Equal(2, gamePanel.currentGameLevel);

        // With level 5 as the highest passed, level 7 can be chosen but 8 cannot. The gate is the
        // highest passed level plus two. In edit mode even level 100 can be chosen.
        CommonDefine.passLevelList.Add(5);
        CommonDefine.SavePassLevel();
        Start();
        Play("level 8");
        Assert.True(gameManager.startPanel.gameObject.activeSelf);
        Play("level 7");
        Assert.Equal(7, gamePanel.currentGameLevel);
        Start(true);
        Play("level 100");
        Assert.Equal(100, gamePanel.currentGameLevel);
    }

    [Fact]
    public void LevelGridIsAsHighAsItsRows()
    {
        Start();
        var grid = gameManager.startPanel.grid;
        // 100 levels at four per row make 25 rows. The expected height is 25 × 200 + 3 + 24 × 30 =
        // 5723.
        Assert.Equal(25 * grid.cellSize.y + 3 + 24 * grid.spacing.y, grid.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void EditModeSavesTheLayout()
    {
        // Saving writes into the level file in the build output. The finally block puts the
        // shipped text back, even when an assertion fails.
        string file = Application.dataPath + "/Resources/GameLevelDatas/2.txt";
        string shipped = File.ReadAllText(file);
        try
        {
            Start(true);
            Play("level 2", "drag 1 left", "save");
            Assert.Equal("2,3\r\n0,1,3,4,5\r\n3,1,5,2\r\n0,1,4,2\r\nEdit", File.ReadAllText(file));
            Assert.Equal("保存成功", gameManager.promptText.text);
            Assert.Equal(Color.green, gameManager.promptText.color);
            Play("home", "level 2");
            Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 4, 2 } }, Kuai());
        }
        finally
        {
            File.WriteAllText(file, shipped);
        }
    }
}
