/*
 * One board piece as saved: its grid position, base number, bonus, side and target flag, matching
 * the state that NumberController exposes.
 */
using UnityEngine;

[System.Serializable]
public class SaveNumber
{
    public int X;
    public int Y;
    public int number;
    public int plusNum;
    public bool isTarget;
    public NumberController.PLAYER_SIDE side;

    public SaveNumber(int x, int y, int n, int pn, NumberController.PLAYER_SIDE s, bool isTarget = false)
    {
        X = x;
        Y = y;
        number = n;
        plusNum = pn;
        side = s;
        this.isTarget = isTarget;
    }
}
