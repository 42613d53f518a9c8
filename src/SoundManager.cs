/*
 * Plays the success and button clips through one AudioSource. It applies the sound setting by
 * setting the volume to 1 or 0, so sounds still play, only silently, when muted.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// 音效
    /// </summary>
    public AudioSource audioSource;
    public AudioClip successAudio;
    public AudioClip buttonAudio;

    void Start () {
		
	}
	
	void Update () {
		
	}

    /// <summary>
    /// 刷新声音按钮
    /// </summary>
    /// <param name="isOpenSound"></param>
    public void RefreshSoundButton(bool isOpenSound)
    {
        // Also saves the setting on every call, including the call from GameManager.Start with the
        // stored value.
        GameManager.gameManagerInsta.gamePanel.closeSoundFlg.SetActive(!isOpenSound);

        CommonDefine.SaveSound(isOpenSound);
        if (isOpenSound)
        {
            audioSource.volume = 1;
        }
        else
        {
            audioSource.volume = 0;
        }
    }

    public void PlaySuccessAudio()
    {
        audioSource.PlayOneShot(successAudio);
    }

    public void PlayButtonAudio()
    {
        audioSource.PlayOneShot(buttonAudio);
    }
}
