using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Cell index p sits at row p / lie and column p % lie, so lie is the number of cells per row and
/// hang is the number of rows. The dictionaries are keyed by cell index.
/// </summary>
public class GameLevelData
{
    /// <summary>
    /// 列数
    /// </summary>
    public int lie;
    /// <summary>
    /// 行数
    /// </summary>
    public int hang;

    /// <summary>
    /// 地板位置
    /// </summary>
    public List<int> diBanPositionList = new List<int>();

    /// <summary>
    /// 地板数字
    /// </summary>
    public Dictionary<int, int> diBanNumberList = new Dictionary<int, int>();

    /// <summary>
    /// 快的位置
    /// </summary>
    public Dictionary<int, int> kuaiPositionList = new Dictionary<int, int>();
}
