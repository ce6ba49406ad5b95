/*
 * Drives one numbered piece on the board: its side, its base number plus bonus, its text and
 * colors, its sprite and the square it stands on. SetSquare records the target square, and on the
 * first call also the previous square. Update then slides the piece from the previous square to
 * the target over moveSpeed seconds, fading it out when it is marked for destroy, and spins it
 * after a level-up. SetNumber must run before the sprite methods, because on first use it fetches
 * the side's sprite set from PlayerContents.
 */
using UnityEngine;

public class NumberController : MonoBehaviour
{
    public enum PLAYER_SIDE
    {
        PLAYER,
        ENEMY,
        TOWER,
    }

    public TextMesh numberText;
    public SpriteRenderer numberTextBg;

    private int number;

    public int X { get; set; }
    public int Y { get; set; }

    public bool IsMoved { get; set; }
    public bool IsMovable { get; set; }

    public SquareController MoveToSc { get; set; }

    public bool IsSum { get; set; }
    public PLAYER_SIDE PlayerSide { get; set; }

    private bool setDestroy = false;

    public void SetDestroy() { setDestroy = true; }

    /// <summary>
    /// Seconds for one slide from square to square, and also the upper limit for moveTimer.
    /// </summary>
    private float moveSpeed = 0.3f;
    private SquareController sc;
    private SquareController preSc;
    private SpriteRenderer sr;
    private float moveTimer = 0;
    private int plusNum = 0;
    private Sprite[] playerSprite;
    private Sprite[] enemySprite;
    private bool isTarget = false;
    public GameObject targetIcon;
    public Sprite[] targetIconSprites;

    /// <summary>
    /// Target angle for the level-up spin; SetNumber rewrites its y value from the new number.
    /// </summary>
    private Vector3 rotateVec3 = new Vector3(0, 360, 0);
    private bool levelUpEffect = false;
    private float levelUpEffectTimer = 0;

    public void SetTarget(bool target)
    {
        isTarget = target;
        if (isTarget)
        {
            targetIcon.SetActive(true);
            if(PlayerSide == PLAYER_SIDE.PLAYER)
            {
                // Index 0 is the player icon; every other side uses index 1.
                targetIcon.GetComponent<SpriteRenderer>().sprite = targetIconSprites[0];
            }
            else
            {
                targetIcon.GetComponent<SpriteRenderer>().sprite = targetIconSprites[1];
            }
        }
        else
        {
            targetIcon.SetActive(false);
        }
    }

    public bool GetTarget()
    {
        return isTarget;
    }

    // Use this for initialization
    void Start()
    {
        // Puts the text mesh on the Number layer, the same layer DispDefault restores, at sorting
        // order 11.
        this.numberText.GetComponent<MeshRenderer>().sortingLayerName = "Number";
        this.numberText.GetComponent<MeshRenderer>().sortingOrder = 11;
    }

    // Update is called once per frame
    void Update()
    {
        // 移動
        if (sc && preSc && sc != preSc)
        {
            // Runs only while the target square differs from the previous one. moveTimer is
            // clamped to moveSpeed so the last Lerp lands exactly on the target.
            moveTimer += Time.deltaTime;
            if (moveTimer >= moveSpeed)
            {
                moveTimer = moveSpeed;
            }

            this.transform.position = Vector2.Lerp(preSc.transform.position, sc.transform.position, moveTimer / moveSpeed);

            // 消える時のアニメーション設定
            if(setDestroy)
            {
                Color srColor = sr.color;
                // Alpha falls from 1 to 0 over the same slide; halfway, at 0.15 of 0.3 seconds, it
                // is 0.5.
                srColor.a = 1 - moveTimer / moveSpeed;
                sr.color = srColor;
                srColor = numberTextBg.color;
                srColor.a = 1 - moveTimer / moveSpeed;
                numberTextBg.color = srColor;
                srColor = numberText.color;
                srColor.a = 1 - moveTimer / moveSpeed;
                numberText.color = srColor;
            }

            // Exact equality holds because the timer was clamped above. The previous square then
            // catches up and the timer resets, which ends the slide.
            if (moveTimer == moveSpeed)
            {
                preSc = sc;
                moveTimer = 0;
            }
        }

        if (levelUpEffect)
        {
            levelUpEffectTimer += Time.deltaTime;
            // Vector3.Slerp clamps t to 1, so the rotation reaches rotateVec3 at one second and is
            // then reset to zero.
            this.transform.localRotation = Quaternion.Euler(Vector3.Slerp(Vector3.zero, rotateVec3, levelUpEffectTimer));
            if (levelUpEffectTimer >= 1)
            {
                levelUpEffectTimer = 0;
                this.transform.localRotation = Quaternion.Euler(0, 0, 0);
                levelUpEffect = false;
            }
        }
    }

    public void SetPlusNumber(int num)
    {
        plusNum = num;

        // 見た目関連
        if (PlayerSide == PLAYER_SIDE.PLAYER)
        {
            // A bonus of zero shows colored text on white. Any nonzero bonus switches the player
            // to white on blue and every other side to purple on black.
            if (plusNum == 0)
            {
                numberText.color = new Color(0, (float)94 / 255, (float)233 / 255);
                numberTextBg.color = Color.white;
            }
            else
            {
                numberText.color = Color.white;
                numberTextBg.color = new Color((float)16 / 255, (float)98 / 255, (float)229 / 255);
            }
        }
        else
        {
            if (plusNum == 0)
            {
                numberText.color = new Color((float)228 / 255, 0, (float)127 / 255);
                numberTextBg.color = Color.white;
            }
            else
            {
                numberText.color = new Color((float)155 / 255, (float)31 / 255, (float)251 / 255);
                numberTextBg.color = Color.black;
            }
        }

        SetNumberText();
    }

    public void SetNumber(int num, bool levelup = false) {
        levelUpEffect = levelup;
        number = num;

        if (levelUpEffect)
        {
            // Example: number 3 gives 720, two full turns in one second; number 1 gives 0, so no
            // spin is visible.
            rotateVec3.y = 360 * (number - 1);
        }

        // The first SetNumber call caches the renderer and loads sprites. PlayerSide must already
        // be set, because MakeSprites loads only the current side's set.
        if (!sr)
        {
            sr = this.GetComponent<SpriteRenderer>();
            MakeSprites();
        }

        // Sprite arrays start at 0, so number n uses element n-1, and number 1 shows the first
        // sprite.
        SetNowSprite(num);
        SetNumberText();
    }

    public void SetSquare(SquareController s)
    {
        sc = s;
        X = sc.X;
        Y = sc.Y;

        if (!preSc)
        {
            preSc = sc;
        }
    }

    public SquareController GetSquare()
    {
        return sc;
    }

    /// <summary>
    /// The shown value is base plus bonus; for example, 3 with a bonus of 2 shows 5.
    /// </summary>
    public int GetNumber()
    {
        return number + plusNum;
    }

    public int GetBaseNumber()
    {
        return number;
    }

    public int GetPlusNumber()
    {
        return plusNum;
    }

    void SetNumberText()
    {
        numberText.text = GetNumber().ToString();
    }

    void MakeSprites()
    {
        if (PlayerSide == PLAYER_SIDE.PLAYER)
        {
            // A TOWER piece loads neither set.
            playerSprite = FindObjectOfType<PlayerContents>().GetSprites(PlayerSide);
        }
        else if (PlayerSide == PLAYER_SIDE.ENEMY)
        {
            enemySprite = FindObjectOfType<PlayerContents>().GetSprites(PlayerSide);
        }
    }

    public Sprite[] GetNowSprite()
    {
        // The second slot is always null; the current sprite is in slot 0.
        return new Sprite[] { sr.sprite, null };
    }

    public Sprite[] GetSprites()
    {
        if (PlayerSide == PLAYER_SIDE.PLAYER)
        {
            return playerSprite;
        }
        return enemySprite;
    }

    public void SetNowSprite(int num)
    {
        if (PlayerSide == PLAYER_SIDE.PLAYER)
        {
            sr.sprite = playerSprite[num - 1];
        }
        else
        {
            sr.sprite = enemySprite[num - 1];
        }
    }

    public void DispFront()
    {
        // Moves all three renderers from the Number layer to Default; DispDefault moves them back.
        this.numberText.GetComponent<MeshRenderer>().sortingLayerName = "Default";
        this.numberTextBg.sortingLayerName = "Default";
        sr.sortingLayerName = "Default";
    }

    public void DispDefault()
    {
        this.numberText.GetComponent<MeshRenderer>().sortingLayerName = "Number";
        this.numberTextBg.sortingLayerName = "Number";
        sr.sortingLayerName = "Number";
    }
}
