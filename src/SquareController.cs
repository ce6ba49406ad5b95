/*
 * One board square with grid coordinates that can hold one piece. SetNumber records the piece;
 * when it is not null, it tells the piece its square and reparents it under this square in local
 * space. Passing null just clears the slot.
 */
using UnityEngine;

public class SquareController : MonoBehaviour
{
    public int X { get; set; }
    public int Y { get; set; }

    NumberController number;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetNumber(NumberController num)
    {
        number = num;
        if (num)
        {
            num.SetSquare(this);
            num.transform.SetParent(this.transform, false);
        }
    }

    public NumberController GetNumber()
    {
        return number;
    }
}
