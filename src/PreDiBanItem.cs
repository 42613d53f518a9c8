/*
 * Represents one floor tile. SetDiBanData stores the tile's number, shows it (or blank text for
 * int.MinValue), and scales and places the tile in its grid cell.
 */
using UnityEngine;
using UnityEngine.UI;
public class PreDiBanItem : MonoBehaviour
{
    /// <summary>
    /// 地板文字
    /// </summary>
    public Text diBanText;

    /// <summary>
    /// 地板数字
    /// </summary>
    public int diBanNumber;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 设置地板数据
    /// </summary>
    /// <param name="position"></param>
    /// <param name="diBanNumber"></param>
    public void SetDiBanData(int position, int diBanNumber)
    {
        this.diBanNumber = diBanNumber;
        if (diBanNumber != int.MinValue)
        {
            diBanText.text = diBanNumber.ToString();
        }
        else
        {
            diBanText.text = string.Empty;
        }

        // Scales by diBanSize / 100. Position p maps to row p / columns and column p % columns.
        // For example, p = 7 with 3 columns is row 2, column 1, placed at (diBanSize, -2 *
        // diBanSize).
        transform.localScale = Vector3.one * GameManager.gameManagerInsta.gamePanel.diBanSize / 100;
        int hang = position / GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
        int lie = position % GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
        transform.localPosition = new Vector3(lie * GameManager.gameManagerInsta.gamePanel.diBanSize, -hang * GameManager.gameManagerInsta.gamePanel.diBanSize);
    }
}
