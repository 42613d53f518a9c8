/*
 * Represents a movable numbered block. RefreshKuai sets its number and grid position and places it
 * the same way as a tile. The drag handlers turn one swipe into a one-cell move and ask GamePanel
 * whether the target is free floor. After a move, they re-run the win check and end the first-move
 * guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreKuaiItem : MonoBehaviour
{
    /// <summary>
    /// 快文字
    /// </summary>
    public Text kuaiText;

    public Image kuaiImage;

    /// <summary>
    /// Mouse position captured by OnStartDrag; OnEndDrag measures the swipe from it.
    /// </summary>
    Vector3 startDragMousePosition;
    [HideInInspector]
    public int currentPosition;
    [HideInInspector]
    public int kuaiNumber;

    void Start()
    {

    }

    void Update()
    {

    }

    public void RefreshKuai(int position, int number)
    {
        currentPosition = position;
        kuaiNumber = number;
        kuaiText.text = number.ToString();

        // Uses the same scale and row/column placement as floor tiles, so a block sits exactly
        // over the tile at its position.
        transform.localScale = Vector3.one * GameManager.gameManagerInsta.gamePanel.diBanSize / 100;
        int hang = currentPosition / GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
        int lie = currentPosition % GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
        transform.localPosition = new Vector3(lie * GameManager.gameManagerInsta.gamePanel.diBanSize, -hang * GameManager.gameManagerInsta.gamePanel.diBanSize);
    }

    /// <summary>
    /// 开始拖拽
    /// </summary>
    public void OnStartDrag()
    {
        startDragMousePosition = Input.mousePosition;
    }

    public void OnEndDrag()
    {
        Vector3 moveDistance = Input.mousePosition - startDragMousePosition;
        int hang = currentPosition / GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
        int lie = currentPosition % GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
        int targetPosition = int.MinValue;
        // The larger axis of the swipe decides the direction, and a tie counts as vertical. Screen
        // y grows upward, so a positive y moves one row up, to position - columns.
        if (Mathf.Abs(moveDistance.x) > Mathf.Abs(moveDistance.y))
        {
            if (moveDistance.x > 0)
            {
                // Moves past the grid edge are dropped here. Without this check, a step right from
                // the last column would wrap to the first cell of the next row.
                if (lie == GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie - 1)
                {
                    return;
                }
                targetPosition = currentPosition + 1;
            }
            else
            {
                if (lie == 0)
                {
                    return;
                }
                targetPosition = currentPosition - 1;
            }
        }
        else
        {
            if (moveDistance.y > 0)
            {
                if (hang == 0)
                {
                    return;
                }
                targetPosition = currentPosition - GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
            }
            else
            {
                if (hang == GameManager.gameManagerInsta.gamePanel.currentGameLevelData.hang - 1)
                {
                    return;
                }
                targetPosition = currentPosition + GameManager.gameManagerInsta.gamePanel.currentGameLevelData.lie;
            }
        }

        if (targetPosition != int.MinValue && GameManager.gameManagerInsta.gamePanel.CheckKuaiMove(targetPosition))
        {
            RefreshKuai(targetPosition, kuaiNumber);
            GameManager.gameManagerInsta.gamePanel.CheckGameOver();
            // A successful move while the guide hand is visible stores the guide flag, and
            // ShowZhiDao then keeps the guide hidden from then on.
            if (GameManager.gameManagerInsta.gamePanel.zhiDaoShouZhi.gameObject.activeInHierarchy)
            {
                CommonDefine.SaveIsZhiDao();
                GameManager.gameManagerInsta.gamePanel.ShowZhiDao();
            }
        }
    }

}
