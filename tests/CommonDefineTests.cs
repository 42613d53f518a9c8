/*
 * Checks CommonDefine's saving of passed levels and the sound setting through a PlayerPrefs file,
 * and its time formatting.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CommonDefineTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh, empty temp file.
    /// </summary>
    string prefsFile = Path.GetTempFileName();

    [Fact]
    public void PassedLevelsAreSavedAndReadBackOnce()
    {
        PlayerPrefs.UseFile(prefsFile);
        CommonDefine.InitGameData();
        CommonDefine.passLevelList.AddRange(new[] { 1, 2, 5 });
        CommonDefine.SavePassLevel();
        PlayerPrefs.UseFile(prefsFile);
        CommonDefine.InitGameData();
        // A second InitGameData must not add the loaded levels twice.
        CommonDefine.InitGameData();
        Assert.Equal(new[] { 1, 2, 5 }, CommonDefine.passLevelList);

        CommonDefine.passLevelList.Clear();
        CommonDefine.SavePassLevel();
        PlayerPrefs.UseFile(prefsFile);
        CommonDefine.InitGameData();
        Assert.Empty(CommonDefine.passLevelList);
    }

    [Fact]
    public void SoundIsOnUntilSavedOff()
    {
        PlayerPrefs.UseFile(prefsFile);
        Assert.True(CommonDefine.GetSound());
        CommonDefine.SaveSound(false);
        PlayerPrefs.UseFile(prefsFile);
        Assert.False(CommonDefine.GetSound());
    }

    [Fact]
    public void TimeToStringDropsTheFraction()
    {
        // 3725.9 s is 1 h, 2 min and 5.9 s, and the fraction is dropped.
        Assert.Equal("01:02:05", CommonDefine.TimeToString(3725.9f));
    }
}
