/*
 * Runs a square board game in which player and enemy number pieces slide one square per swipe,
 * equal player pieces merge upward, and an equal-or-stronger piece of the active side knocks out
 * an opposing one. Update turns mouse drags into a direction through TapStart and Swip. MoveSquare
 * resolves the step and, if anything moved, TurnEnd places the waiting number, draws the next one,
 * advances day and night, and saves. Snapshots are stored as JSON in the PlayerPrefs key "Save",
 * five at most, for resuming in Start and rewinding in TurnsBack. When JudgeMovable finds no move,
 * Finish ends input and shows the results.
 */
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Many steps of the turn are virtual and the state is protected, so a subclass can override parts
/// of the rules while reusing this turn flow.
/// </summary>
public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Side length of the board, shared by every instance because it is static; CreateBoard sizes
    /// the squares from it and CreateAll overwrites it with the saved value.
    /// </summary>
    public static int colCount = 5;
    public GameObject square;
    /// <summary>
    /// Its SpriteRenderer bounds set the cell size and positions in CreateBoard, and each square is
    /// parented to it.
    /// </summary>
    public GameObject board;
    /// <summary>
    /// Prefab cloned for player pieces; enemyNumber below is cloned for enemy pieces, and both must
    /// carry a NumberController.
    /// </summary>
    public GameObject number;
    public GameObject enemyNumber;
    /// <summary>
    /// Indexed [x, y]. CreateBoard gives each square X and Y equal to its indices, and GetSquare
    /// and the save format rely on that; in world space Y grows upward and X to the right.
    /// </summary>
    protected SquareController[,] squares;
    /// <summary>
    ///  マスの間隔
    /// </summary>
    protected float squareOffset = 0.05f;
    /// <summary>
    /// 数字格納リスト
    /// </summary>
    protected List<NumberController> numbersOnBoard = new List<NumberController>();
    /// <summary>
    /// 最初にタッチした座標
    /// </summary>
    protected Vector2 clickStartPos;
    /// <summary>
    /// スワイプの最低距離
    /// </summary>
    protected float minMoveDist = 100f;
    /// <summary>
    /// スワイプ中か否か
    /// </summary>
    protected bool isSwiping;
    /// <summary>
    /// 移動中か否か
    /// </summary>
    protected bool isNumberMove;
    /// <summary>
    /// 数字を移動する方向
    /// </summary>
    public enum DIRECT
    {
        NONE = -1,
        UP = 0,
        DOWN,
        LEFT,
        RIGHT
    }
    /// <summary>
    /// Direction of the latest swipe. It stays NONE until the first swipe, so the opening
    /// SetNumberObject calls in Start may pick any empty square; KnockDown reads it later for the
    /// push direction.
    /// </summary>
    protected DIRECT direct;
    /// <summary>
    /// ゲームオーバー時に表示するオブジェクト
    /// </summary>
    public GameObject finishPanel;
    /// <summary>
    /// タップ操作中に動いたか否か
    /// </summary>
    protected bool existMoved;
    /// <summary>
    /// プレイ中か否か
    /// </summary>
    public bool isPlaying = true;
    /// <summary>
    /// レベルアップタイマー
    /// </summary>
    protected int levelUpTimer;
    /// <summary>
    /// レベルアップフラグ
    /// </summary>
    protected bool levelUpFlag;
    /// <summary>
    /// 数字格納エリア        
    /// </summary>
    public SquareController nextArea;
    /// <summary>
    /// スコア
    /// </summary>
    protected int score;
    /// <summary>
    /// スコア表示テキスト
    /// </summary>
    public Text scoreText;
    public Text highScoreText;
    public Text resultScoreText;
    public Text resultBestText;
    // 敵のレベル上昇タイマー初期値
    protected int enemyLevel = 2;

    /// <summary>
    /// ゲームの状態
    /// </summary>
    public enum MODE
    {
        NORMAL = 0,
        NIGHT
    }
    /// <summary>
    /// Day or night. By day the PLAYER side merges and attacks in JudgeMovable and MoveSquare; at
    /// night the ENEMY side attacks and player pieces only slide. Changed only through ChangeMode.
    /// </summary>
    protected MODE mode;
    [HideInInspector]
    /// <summary>
    /// ターンをカウントする変数
    /// </summary>
    protected int turnCount;
    /// <summary>
    /// 敵のレベル上げ間隔
    /// </summary>
    protected int levelUpTime = 5;
    /// <summary>
    /// 背景の色の切り替わるターン数
    /// </summary>
    protected int nightTurnCount = 5;
    /// <summary>
    /// Number of turns a night lasts before JudgeMode returns to day; SetNightModeCount changes it
    /// and saves keep it.
    /// </summary>
    protected int nightModeCount = 1;


    /// <summary>
    /// 夜間モードとなるまでのターンをカウントする変数
    /// </summary>
    public Text nightCountText;
    public GameObject backGroundNight;
    /// <summary>
    /// 夜間モードとなるまでのターンをカウントする変数
    /// </summary>
    protected int nightCountTimer;

    /// <summary>
    /// 夜間モードとなるまでのターンをカウントする変数
    /// </summary>
    protected int nightModeCountTimer;

    /// <summary>
    /// Highest player number reached by a merge this game; CreateEnemy copies it into enemyLevel,
    /// and the finish stores it in PlayerPrefs if it beats the stored value.
    /// </summary>
    protected int maxPlayerLevel = 1;
    /// <summary>
    /// Highest enemy number created by CreateEnemy this game, including one that is still waiting
    /// in the next area.
    /// </summary>
    protected int maxEnemyLevel = 1;

    /// <summary>
    /// Seconds of play summed in Update while isPlaying is true; SaveTotalPlayTime adds them to the
    /// stored total.
    /// </summary>
    protected float playTime;
    /// <summary>
    /// NextMoveIdle waits this plus 0.1 s, so 0.6 s by default, before swipes are accepted again.
    /// </summary>
    protected float nextMoveIdleTime = 0.5f;
    /// <summary>
    /// Set by GetPoint once the score reaches the stored best; it is saved, and at the finish it
    /// decides whether the best icon and particles show.
    /// </summary>
    protected bool isHighScore;

    [HideInInspector]
    public int nextPlayerFixedLevel = 1;
    /// <summary>
    /// Highest base number of a player piece knocked out by an attack;
    /// CreateDeathMaxPlayerOnNextArea recreates a piece of that number.
    /// </summary>
    protected int maxDeathNumber;
    /// <summary>
    /// While true, Update ignores mouse input; it is set after each MoveSquare and cleared by
    /// NextMoveIdle.
    /// </summary>
    public bool stopSwip;
    /// <summary>
    /// Upper cap applied to enemy numbers after the 1 to 10 clamp in CreateEnemy.
    /// </summary>
    protected int limitEnemyLevel = 99;


    /// <summary>
    /// Remaining count of player pieces forced to fixedLevel; FixedLevel sets both, and each
    /// CreatePlayer() call uses up one.
    /// </summary>
    protected int fixedLevelCount;
    protected int fixedLevel;
    /// <summary>
    /// When not zero, every enemy from CreateEnemy() gets exactly this number, overriding the
    /// random draw.
    /// </summary>
    public int nextEnemyFixedLevel;
    protected bool autoMoveNightMode;
    protected int preTurn;

    /// <summary>出現確率</summary>
    protected float playerAppearance = 3f;
    /// <summary>
    /// Passed with playerAppearance to ProbabilityCalclator.DetermineFromDict in CreateNumber,
    /// under key 0 for an enemy and key 1 for a player.
    /// </summary>
    protected float enemyAppearance = 1f;

    protected int changeAppTurn = -1;

    /// <summary>
    /// Found once in Start and may be null; OnDestroy switches it back to track 0.
    /// </summary>
    protected BgmController bgm;

    public AudioSource levelUpAudio;
    public AudioSource attackAudio;


    /// <summary>
    /// Taken from the same GameObject in Awake; TurnEnd notifies it each turn, and SaveData and
    /// CreateAll move its item state in and out of saves.
    /// </summary>
    protected GameItemMaster gim;
    /// <summary>
    /// True only during the frame in which TurnEnd ran, because Update clears it at the top of each
    /// playing frame; read through GetTurnEndFlag.
    /// </summary>
    protected bool turnEndFlag;
    public BackGroundController bg;
    public Image bestIcon;
    /// <summary>
    /// Played on the finish panel only when this game set a new high score.
    /// </summary>
    public ParticleSystem ps;
    public Text rankText;
    public Text bonusText;
    public GameObject bonusObj;
    #region UNITY_FUNC
    /// <summary>
    /// Runs before Start, so gim is ready when Start restores item state from a save.
    /// </summary>
    protected virtual void Awake()
    {
        gim = GetComponent<GameItemMaster>();

    }
    // Use this for initialization
    protected virtual void Start()
    {
        //プレイヤーの出現率
        playerAppearance = 3.0f;
        // Starts track 1 unless the current track is already "bgm_game"; the BGM object is
        // optional, hence the null check.
        bgm = FindObjectOfType<BgmController>();
        if (bgm != null)
        {
            if (bgm.GetName() != "bgm_game")
            {
                bgm.playBGM(1);
            }
        }
        // NONE makes the opening SetNumberObject calls pick any empty square instead of an edge
        // row.
        direct = DIRECT.NONE;
        finishPanel.SetActive(false);
        bestIcon.gameObject.SetActive(false);
        ps.gameObject.SetActive(false);
        // The board must exist before anything below reads squares; ChangeMode then shows day and
        // resets the day counter.
        CreateBoard();
        ChangeMode(MODE.NORMAL, true);
        // A stored snapshot means a game in progress, which is resumed instead of starting anew.
        if (PlayerPrefs.HasKey("Save"))
        {
            // Update does nothing while isPlaying is false, so no swipe can reach the board while
            // it is rebuilt. A board with no move left stays stopped, as CreateAll's Finish left it.
            isPlaying = false;
            CreateAll();
            isPlaying = JudgeMovable();
        }
        else
        {
            // New game: the stored best is shown, and it already covers earlier games because
            // GetPoint writes HighScore during play.
            int highscore = PlayerPrefs.GetInt("HighScore", 0);
            highScoreText.text = highscore.ToString("#,##0");
            resultBestText.text = highscore.ToString("#,##0");
            // Per-game counter cleared at the start of a fresh game; DispFinish clears it too.
            PlayerPrefs.DeleteKey("ChanceUseCount");
            // Each CreatePlayer or CreateEnemy fills nextArea, and each SetNumberObject moves that
            // piece to a random empty square, so this sequence leaves two players and one enemy on
            // the board and a fourth piece, a player, waiting.
            CreatePlayer();
            SetNumberObject();
            CreatePlayer();
            SetNumberObject();
            CreateEnemy();
            SetNumberObject();
            CreatePlayer();
            // Counts games started fresh; resumed games do not reach this line.
            PlayerPrefs.SetInt("PlayCount", PlayerPrefs.GetInt("PlayCount", 0) + 1);
            scoreText.text = score.ToString("#,##0");
            highScoreText.text = highscore.ToString("#,##0");
            resultBestText.text = highscore.ToString("#,##0");
            ChangeMode(MODE.NORMAL, true);
            turnCount = 0;
            // Writes the first snapshot so the opening position can be resumed or rewound to.
            SaveData();
        }
    }
    // Update is called once per frame
    protected virtual void Update()
    {
        // After Finish, or while a save is being rebuilt, no input is read and playTime stops.
        if (!isPlaying)
        {
            return;
        }
        // Cleared each frame so it is true only in a frame where MoveSquare ended a turn.
        turnEndFlag = false;
        if (!stopSwip)
        {
            // Mouse button 0: pressing records the start, holding checks the drag distance, and
            // releasing drops a drag that never reached it.
            if (Input.GetMouseButtonDown(0))
            {
                TapStart(Input.mousePosition);

            }
            else if (Input.GetMouseButton(0))
            {
                Swip(Input.mousePosition);

            }
            else if (Input.GetMouseButtonUp(0))
            {

                TapEnd();
            }
        }
        // Swip sets isNumberMove in the same frame the drag passes the threshold, so the step runs
        // at once; MoveSquare clears the flag, and stopSwip blocks new drags until NextMoveIdle
        // ends.
        if (isNumberMove == true)
        {
            MoveSquare(direct);
            stopSwip = true;
            StartCoroutine(NextMoveIdle());
        }
        // Checked again because MoveSquare may have called Finish in this frame.
        if (isPlaying == true)
        {
            playTime += Time.deltaTime;
        }

    }
    #endregion
    #region NUMBER_CONTROLL
    /// <summary>
    /// タップ開始位置を記録する（移動中は座標指定させない）
    /// </summary>
    /// <param name="tapPos"></param>
    public void TapStart(Vector2 tapPos)
    {

        // A press during a pending move is ignored so clickStartPos cannot change under it.
        if (isNumberMove == false)
        {


            clickStartPos = tapPos;
            isSwiping = true;

        }
    }

    /// <summary>
    /// タップ終了時にスワイプ状態を解除する
    /// </summary>
    public void TapEnd()
    {


        // Releasing the button before the threshold drops the drag; a drag that triggered a move
        // was already ended by Swip.
        if (isNumberMove == false)
        {
            isSwiping = false;
        }
    }
    /// <summary>
    /// スワイプの方向を判定する
    /// </summary>
    /// <param name="tapPos"></param>
    public virtual void Swip(Vector2 tapPos)
    {
        // Only a drag begun by TapStart is measured, and it yields one move at most because a move
        // clears isSwiping.
        if (isSwiping)
        {
            // minMoveDist is in screen pixels, as positions come from Input.mousePosition.
            // Example: start (0, 0), now (120, -80) gives a length of about 144, over 100, with
            // |x| > |y|, so RIGHT; a tie |x| == |y| counts as vertical.
            if ((tapPos - clickStartPos).magnitude > minMoveDist)
            {


                Vector2 delta = tapPos - clickStartPos;
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    //横に移動した
                    if (delta.x > 0)
                    {
                        //右に移動した
                        direct = DIRECT.RIGHT;
                    }
                    else
                    {
                        //左に移動した
                        direct = DIRECT.LEFT;
                    }
                }
                else
                {
                    //縦に移動した                
                    if (delta.y > 0)
                    {
                        //上に移動した
                        direct = DIRECT.UP;
                    }
                    else
                    {
                        //下に移動した
                        direct = DIRECT.DOWN;
                    }
                }


                // Ending the drag here means holding the button cannot start a second move.
                isSwiping = false;
                isNumberMove = true;
                // Per-move flags are reset for every board piece before MoveSquare reads them.
                foreach (NumberController nc in numbersOnBoard)
                {
                    nc.IsMoved = false;
                    nc.IsSum = false;
                }
            }
        }
    }

    /// <summary>
    /// Started after every MoveSquare; when it ends, swipes are read again.
    /// </summary>
    protected IEnumerator NextMoveIdle()
    {
        yield return new WaitForSeconds(nextMoveIdleTime + 0.1f);
        stopSwip = false;
    }

    /// <summary>
    /// 敵を最大数字の1～3つ下までのいずれかの数字で作成し、格納エリアに格納する
    /// </summary>
    protected virtual void CreateEnemy()
    {
        GameObject obj = Instantiate(enemyNumber);
        obj.transform.localScale = Vector2.one * 3;
        NumberController nc = obj.GetComponent<NumberController>();
        nc.PlayerSide = NumberController.PLAYER_SIDE.ENEMY;
        int num = 0;
        // levelUpTimer counts swipes made while levelUpFlag is on; a new best player level turns
        // the flag on and this reset turns it off. When the count reaches levelUpTime, the enemy
        // level jumps to the best player level. Example: levelUpTime 5 and maxPlayerLevel 4 give
        // enemyLevel 4, levelUpTime 13 and a fresh count.
        if (levelUpTimer >= levelUpTime)
        {
            enemyLevel = maxPlayerLevel;
            levelUpTime += maxPlayerLevel * 2;

            levelUpTimer = 0;
            levelUpFlag = false;
        }
        // Candidate numbers run from enemyLevel - 3 to enemyLevel + 1 with the values 1, 1, 3, 2
        // and 1; the keys are always distinct, so Add cannot clash. With the starting enemyLevel 2
        // the keys are -1 to 3.
        float defaultProb = 2f;
        Dictionary<int, float> dict = new Dictionary<int, float>();
        dict.Add(enemyLevel - 3, 1);
        dict.Add(enemyLevel - 2, 1);
        dict.Add(enemyLevel - 1, 3);
        dict.Add(enemyLevel, defaultProb);
        dict.Add(enemyLevel + 1, defaultProb - 1);

        num = ProbabilityCalclator.DetermineFromDict(dict);
        // Draws below 1 become 1 and draws above 10 become 10, so with enemyLevel 2 the keys -1
        // and 0 both yield 1; limitEnemyLevel and then a fixed level apply afterwards.
        if (num <= 0)
        {
            num = 1;
        }
        else if (num > 10)
        {
            num = 10;
        }
        if (num > limitEnemyLevel)
        {
            num = limitEnemyLevel;
        }
        if (nextEnemyFixedLevel != 0)
        {
            num = nextEnemyFixedLevel;
        }

        nc.SetNumber(num, false);
        nc.SetPlusNumber(0);
        nextArea.SetNumber(nc);
        if (num > maxEnemyLevel)
        {
            maxEnemyLevel = num;
        }
    }
    /// <summary>
    /// プレイヤーを作成し、格納エリアに格納する
    /// </summary>
    protected void CreatePlayer()
    {
        GameObject obj = Instantiate(number);
        obj.transform.localScale = Vector2.one * 3;
        NumberController nc = obj.GetComponent<NumberController>();
        nc.PlayerSide = NumberController.PLAYER_SIDE.PLAYER;
        // A pending FixedLevel count wins over nextPlayerFixedLevel. Example: after FixedLevel(2,
        // 3) the next two calls make 3s, and the third uses nextPlayerFixedLevel again.
        if (fixedLevelCount > 0)
        {
            fixedLevelCount--;
            nc.SetNumber(fixedLevel, false);
        }
        else
        {
            nc.SetNumber(nextPlayerFixedLevel, false);
        }
        nc.SetPlusNumber(0);
        nextArea.SetNumber(nc);
    }

    /// <summary>
    /// Switches the background and enemy plus values for the new mode: night gives each enemy on
    /// the board a plus of 1, and day sets it back to 0, overwriting any restored plus.
    /// initializeTimer resets the counter of the mode being entered and shows its remaining turns;
    /// CreateAll passes false to keep saved counters.
    /// </summary>
    public void ChangeMode(MODE m, bool initializeTimer)
    {

        if (m == MODE.NIGHT)
        {
            bg.Night();
            for (int i = 0; i < numbersOnBoard.Count; i++)
            {
                if (numbersOnBoard[i].PlayerSide == NumberController.PLAYER_SIDE.ENEMY)
                {
                    numbersOnBoard[i].SetPlusNumber(1);
                }
            }
            if (initializeTimer)
            {
                nightModeCountTimer = 0;
                nightCountText.text = (nightModeCount - nightModeCountTimer).ToString();
            }
        }
        else
        {
            bg.Day();
            for (int i = 0; i < numbersOnBoard.Count; i++)
            {
                if (numbersOnBoard[i].PlayerSide == NumberController.PLAYER_SIDE.ENEMY)
                {
                    numbersOnBoard[i].SetPlusNumber(0);

                }
            }
            if (initializeTimer)
            {
                nightCountTimer = 0;
                nightCountText.text = (nightTurnCount - nightCountTimer).ToString();
            }
        }
        mode = m;

    }
    /// <summary>
    /// 数字チェンジエリアにある数字を、数字操作方向と反対方向の空いている場所に配置する
    /// </summary>
    protected virtual void SetNumberObject()
    {
        // Spawns on the edge opposite the swipe, which the pieces have just moved away from: UP
        // uses Y 0, DOWN uses Y colCount - 1, LEFT uses X colCount - 1, RIGHT uses X 0, and NONE
        // uses any empty square.
        NumberController nc = nextArea.GetNumber();
        SquareController[] arr;
        switch (direct)
        {
            case DIRECT.UP:
                {
                    arr = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null && c.Y == 0);
                }
                break;
            case DIRECT.DOWN:
                {
                    arr = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null && c.Y == colCount - 1);
                }
                break;
            case DIRECT.LEFT:
                {
                    arr = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null && c.X == colCount - 1);
                }
                break;
            case DIRECT.RIGHT:
                {
                    arr = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null && c.X == 0);
                }
                break;
            default:
                arr = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null);
                break;

        }

        // With no empty square on that edge, the number is dropped and is not added to the board
        // list; TurnEnd's CreateNumber then fills the next area anew.
        if (arr.Length == 0)
        {
            Destroy(nc.gameObject);
            return;
        }

        // Random.Range with int bounds excludes the upper bound, so each of the arr.Length
        // candidates can be chosen.
        int num = UnityEngine.Random.Range(0, arr.Length);
        nc.transform.localScale = Vector2.one * 3;
        nc.X = arr[num].X;
        nc.Y = arr[num].Y;
        // Only now does the piece join numbersOnBoard, so moves, night plus values and saves start
        // to include it.
        numbersOnBoard.Add(nc);
        arr[num].SetNumber(nc);

    }

    /// <summary>
    /// Builds a new flattened array on each call; it is empty when the board is full.
    /// </summary>
    public SquareController[] GetEmptytSquares()
    {
        return Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null);
    }

    /// <summary>
    /// Returns the board array itself, so changes made through it change this game's board.
    /// </summary>
    public SquareController[,] GetSquares()
    {
        return squares;
    }

    public void Judge()
    {
        JudgeMovable();
    }

    /// <summary>
    /// 数字が移動できるか、格納エリアから盤面へ置くことができるかを判定する
    /// </summary>
    /// <returns></returns>
    protected virtual bool JudgeMovable()
    {
        // Four passes, each comparing every piece with one neighbour: pass 0 with the square at y
        // - 1, pass 1 at y + 1, pass 2 at x - 1 and pass 3 at x + 1.
        for (int i = 0; i < 4; i++)
        {
            int sX = 0, sY = 0; int xM = 1, yM = 1;
            switch (i)
            {

                case 0://左
                    sX = 0;
                    xM = 1;
                    sY = 0;
                    yM = 1;
                    break;
                case 1://右
                    sX = 0;
                    xM = 1;
                    sY = colCount - 1;
                    yM = -1;
                    break;
                case 2://上
                    sX = 0;
                    xM = 1;
                    sY = 0;
                    yM = 1;
                    break;
                case 3://下
                    sX = colCount - 1;
                    xM = -1;
                    sY = 0;
                    yM = 1;
                    break;

            }
            // The first cell along the checked axis is skipped because it has no neighbour on that
            // side.
            for (int y = sY; y < colCount && y >= 0; y += yM)
            {
                for (int x = sX; x < colCount && x >= 0; x += xM)
                {
                    // An empty square returns true as soon as it is reached, and pass 0 visits
                    // every square, so the later checks only run on a full board, where check
                    // always holds a piece.
                    if (squares[x, y].GetNumber())
                    {
                        SquareController tmp = squares[x, y];
                        SquareController check;
                        if (i <= 1)
                        {
                            if (y == sY)
                            {
                                continue;
                            }
                            check = squares[x, y - yM];
                        }
                        else
                        {
                            if (x == sX)
                            {
                                continue;
                            }
                            check = squares[x - xM, y];
                        }

                        //移動可能な座標を特定
                        NumberController.PLAYER_SIDE side = NumberController.PLAYER_SIDE.PLAYER;
                        if (mode == MODE.NIGHT)
                        {
                            side = NumberController.PLAYER_SIDE.ENEMY;
                        }

                        // On a full board only a piece of the active side can open a move; an
                        // inactive piece can only slide into space, and a full board has none.
                        if (tmp.GetNumber().PlayerSide == side)
                        {
                            if (check.GetNumber().PlayerSide == side)
                            {
                                //格納場所に数字がある場合は比較して移動判定
                                if (check.GetNumber())
                                {
                                    // Only allies merge; LevelUp refuses an enemy, so two equal
                                    // enemies at night are no move.
                                    if (side == NumberController.PLAYER_SIDE.PLAYER
                                        && tmp.GetNumber().GetNumber() == check.GetNumber().GetNumber()
                                        && tmp.GetNumber().GetNumber() < tmp.GetNumber().GetSprites().Length)
                                    {
                                        // Example: two adjacent player 3s by day count as a move
                                        // while 3 is below the sprite count, the same limit
                                        // LevelUp enforces.
                                        return true;
                                    }
                                }
                                else
                                {
                                    return true;//空いてたら移動できる
                                }
                            }
                            else
                            {
                                // Against the other side, equal or higher wins, the same test
                                // Attack uses, so a player 3 beside an enemy 3 is a move.
                                if (tmp.GetNumber().GetNumber() >= check.GetNumber().GetNumber())
                                {
                                    return true;

                                }
                            }
                        }
                    }
                    else
                    {
                        return true;//空いてたら移動できる
                    }
                }
            }
        }
        // False means a full board with no merge or attack in any direction; callers then Finish.
        return false;
    }
    /// <summary>
    /// 数字の移動（移動が行われたらターン終了としている）
    /// </summary>
    /// <param name="direct"></param>
    protected virtual void MoveSquare(DIRECT direct)
    {
        //最終チェック開始地点
        int sX = 0;
        int sY = 0;
        // 終了地点2 1の最終地点だとisMovedのチェックが切れる為
        int eX = colCount - 1, eX2 = colCount - 1;
        // xM and yM step the scan away from the edge the pieces move toward, so each piece is
        // handled after the square in front of it.
        int xM = 1; int yM = 1;
        switch (direct)
        {
            case DIRECT.DOWN:
                sX = 0;
                xM = 1;
                sY = 0;
                yM = 1;
                eX2 = colCount - 1;
                break;
            case DIRECT.UP:
                sX = 0;
                xM = 1;
                sY = colCount - 1;
                yM = -1;
                eX2 = 0;
                break;
            case DIRECT.LEFT:
                sX = 0;
                xM = 1;
                sY = 0;
                yM = 1;
                eX = colCount - 1;
                break;
            case DIRECT.RIGHT:
                sX = colCount - 1;
                xM = -1;
                sY = 0;
                yM = 1;
                eX = 0;
                break;
        }
        // IsMovable and MoveToSc describe a step that has been chosen but not yet carried out;
        // they are cleared for every piece before the scan.
        foreach (NumberController nc in numbersOnBoard)
        {
            nc.IsMovable = false;
            nc.MoveToSc = null;
        }
        // Each piece moves at most one square. A chosen step is carried out later, when the scan
        // reaches the square behind it and finds the piece as check, or at once in the last row or
        // column; this lets a piece step into a square whose occupant is also leaving.
        for (int y = sY; y < colCount && y >= 0; y += yM)
        {
            for (int x = sX; x < colCount && x >= 0; x += xM)
            {
                SquareController tmp = squares[x, y];
                SquareController check;
                if (direct == DIRECT.UP || direct == DIRECT.DOWN)
                {
                    // The row or column at the destination edge has nothing in front of it, so its
                    // pieces never move and it is skipped.
                    if (y == sY)
                    {
                        continue;
                    }
                    check = squares[x, y - yM];
                }
                else
                {
                    if (x == sX)
                    {
                        continue;
                    }
                    check = squares[x - xM, y];

                }
                // IsMoved, cleared by Swip, keeps a piece from being decided twice in one swipe.
                if (tmp.GetNumber() && tmp.GetNumber().IsMoved == false)
                {
                    bool doMove = false;
                    tmp.GetNumber().IsMoved = true;
                    //移動可能な座標を特定
                    if (check.GetNumber())
                    {
                        NumberController.PLAYER_SIDE side = NumberController.PLAYER_SIDE.PLAYER;
                        if (mode == MODE.NIGHT)
                        {
                            side = NumberController.PLAYER_SIDE.ENEMY;
                        }

                        if (tmp.GetNumber().PlayerSide == side)
                        {
                            if (check.GetNumber().PlayerSide == side)
                            {
                                NumberController nc = tmp.GetNumber();

                                //移動先の数字と移動するマスのレベルが同一かつまだ移動してない状態の場合レベルこの操作を実行
                                if (!check.GetNumber().IsSum && LevelUp(tmp.GetNumber(), check.GetNumber()))
                                {
                                    //状態変更処理
                                    check.GetNumber().IsSum = true;
                                    // The receiving piece is marked IsSum so it cannot take a
                                    // second merge this swipe, and its own pending step is
                                    // cancelled, so it stays where it merged. Example swiping DOWN
                                    // with a 2 at y0 and a 2 at y1: the y0 piece becomes 3 and the
                                    // moving 2 is destroyed.
                                    check.GetNumber().IsMovable = false;
                                    doMove = true;


                                }
                                else if (!check.GetNumber())
                                {
                                    //格納場所に数字が無い場合はそのまま移動　
                                    doMove = true;
                                    tmp.GetNumber().MoveToSc = check;
                                    tmp.GetNumber().IsMovable = true;

                                }
                                else if (check.GetNumber().IsMovable == true)
                                {
                                    //格納場所に数字が合って、回ここのターンで移動する場合はそのまま移動　
                                    doMove = true;
                                    // Step toward an occupant that is itself moving this swipe, so
                                    // the pair slide together. Example swiping DOWN with pieces at
                                    // y1 and y2 and y0 empty: y1 gets a step to y0, then y2 gets a
                                    // step to y1, and both end one square lower.
                                    tmp.GetNumber().MoveToSc = check;
                                    tmp.GetNumber().IsMovable = true;

                                }
                            }
                            else
                            {   //数字が同一でない場合は移動したいエリアの数字と移動してくる数字を比較し移動可能なら移動する
                                // Attack removes the defender from check at once, so the attacker
                                // can take its square. Example by day swiping DOWN: player 4 at y1
                                // and enemy 3 at y0; 4 ≥ 3, so the enemy is knocked out for 30
                                // points and the player moves to y0.
                                if (Attack(tmp.GetNumber(), check.GetNumber()))
                                {
                                    //攻撃
                                    tmp.GetNumber().IsSum = true;
                                    // IsSum also keeps the attacker from receiving a merge this
                                    // swipe.
                                    tmp.GetNumber().IsMovable = true;
                                    tmp.GetNumber().MoveToSc = check;
                                    doMove = true;

                                }
                                else if (!check.GetNumber())
                                {
                                    //格納場所に数字が無い場合はそのまま移動　
                                    doMove = true;
                                    tmp.GetNumber().MoveToSc = check;
                                    tmp.GetNumber().IsMovable = true;

                                }
                                else if (check.GetNumber().IsMovable == true)
                                {
                                    //格納場所に数字が合って、回ここのターンで移動する場合はそのまま移動　
                                    doMove = true;
                                    tmp.GetNumber().MoveToSc = check;
                                    tmp.GetNumber().IsMovable = true;

                                }

                            }
                        }
                        else if (!check.GetNumber())
                        {
                            //格納場所に数字が無い場合はそのまま移動　
                            doMove = true;
                            // A piece of the inactive side only slides, into an empty square or
                            // behind a moving occupant, and never merges or attacks.
                            tmp.GetNumber().MoveToSc = check;
                            tmp.GetNumber().IsMovable = true;

                        }
                        else if (check.GetNumber().IsMovable == true)
                        {
                            //格納場所に数字が合って、回ここのターンで移動する場合はそのまま移動　
                            doMove = true;
                            tmp.GetNumber().MoveToSc = check;
                            tmp.GetNumber().IsMovable = true;

                        }
                    }
                    else
                    {
                        //格納先に数字が無いので移動できる
                        doMove = true;
                        tmp.GetNumber().MoveToSc = check;
                        tmp.GetNumber().IsMovable = true;
                    }
                    // existMoved decides whether this swipe ends a turn; a swipe that changes
                    // nothing leaves it false, and TurnEnd is skipped.
                    if (doMove)
                    {
                        //移動できる数字が存在した
                        existMoved = true;
                    }



                }
                //各方向に移動し切れなかった数字の再チェック　　　

                if (check.GetNumber() && check.GetNumber().IsMovable == true)
                {
                    // Carries out the step chosen earlier for the piece in check, now that the
                    // piece behind it has been decided.
                    check.GetNumber().MoveToSc.SetNumber(check.GetNumber());
                    check.SetNumber(null);

                }
                if (direct == DIRECT.UP || direct == DIRECT.DOWN)
                {
                    // The last row has no later square to trigger the step, so its piece moves
                    // here; eX2 marks that row for vertical moves and eX marks the column for
                    // horizontal ones.
                    if (y == eX2 && tmp.GetNumber() && tmp.GetNumber().IsMovable == true)
                    {
                        tmp.GetNumber().MoveToSc.SetNumber(tmp.GetNumber());
                        tmp.SetNumber(null);
                    }
                }
                else if (x == eX && tmp.GetNumber() && tmp.GetNumber().IsMovable == true)
                {
                    tmp.GetNumber().MoveToSc.SetNumber(tmp.GetNumber());
                    tmp.SetNumber(null);
                }



            }
        }

        // Clearing this stops Update from running another step until the next swipe.
        isNumberMove = false;
        if (existMoved)
        {
            //ターン終了処理
            TurnEnd();
        }

        //移動判定処理        
        if (!JudgeMovable())
        {
            // Checked after TurnEnd, so the newly placed piece is included.
            Finish();

        }
        if (levelUpFlag)
        {
            // Counted on every swipe while levelUpFlag is on, even a swipe that moved nothing;
            // CreateEnemy resets the count when it reaches levelUpTime.
            levelUpTimer++;
        }

    }
    /// <summary> ターン終了処理を行う</summary>
    protected virtual void TurnEnd()
    {
        // The waiting piece is placed before CreateNumber refills nextArea, and placement uses
        // direct, which still holds this swipe's direction.
        SetNumberObject();
        existMoved = false;
        CreateNumber();
        // Only the current mode's counter advances; JudgeMode then switches mode when it runs out.
        turnCount++;

        if (mode == MODE.NORMAL)
        {
            nightCountTimer++;
        }
        else
        {
            nightModeCountTimer++;

        }
        JudgeMode();
        gim.TurnEnd();
        // Each finished turn is worth one point.
        GetPoint(1);
        // One snapshot per turn; SaveGroupData keeps the five newest, which bounds how far
        // TurnsBack can go.
        SaveData();
        turnEndFlag = true;
    }

    /// <summary>
    /// プレイヤー側の数字のプラス表示を消す
    /// </summary>
    protected void ResetPlayerPlus()
    {
        for (int i = 0; i < numbersOnBoard.Count; i++)
        {
            if (numbersOnBoard[i].PlayerSide == NumberController.PLAYER_SIDE.PLAYER)
            {
                numbersOnBoard[i].SetPlusNumber(0);
            }

        }
    }

    /// <summary>
    /// Night is checked before day, and entering day resets nightCountTimer to 0, so the day test
    /// that follows only passes if nightTurnCount is 0 or less. Example: nightTurnCount 5 and
    /// nightModeCount 1 give five day turns, one night turn, then day again. With disp false the
    /// counter text is left alone.
    /// </summary>
    protected void JudgeMode(bool disp = true)
    {
        if (mode == MODE.NIGHT && nightModeCountTimer >= nightModeCount)
        {
            ChangeMode(MODE.NORMAL, true);
        }
        if (mode == MODE.NORMAL && nightCountTimer >= nightTurnCount)
        {
            ChangeMode(MODE.NIGHT, true);
        }

        if (disp)
        {
            if (mode == MODE.NIGHT)
            {
                nightCountText.text = (nightModeCount - nightModeCountTimer).ToString();

            }
            else
            {
                nightCountText.text = (nightTurnCount -nightCountTimer).ToString();
            }
        }
    }

    /// <summary>
    /// 格納エリアの数字を新しい数字に置き換える
    /// </summary>
    protected virtual void CreateNumber()
    {
        //ターン毎に出現率に応じてプレイヤー or 敵を生成する       
        Dictionary<int, float> dict = new Dictionary<int, float>();
        // Key 0 means an enemy and key 1 a player, with enemyAppearance and playerAppearance as
        // their values.
        dict.Add(0, enemyAppearance);
        dict.Add(1, playerAppearance);
        int appearance = ProbabilityCalclator.DetermineFromDict(dict);

        if (appearance == 0)
        {
            CreateEnemy();
        }
        else
        {
            CreatePlayer();
        }
    }
    /// <summary>
    /// 操作中の数字のレベルを上げる　実行された場合は　true
    /// </summary>
    /// <param name="moveNc"></param>
    /// <param name="stayNc"></param>
    /// <returns></returns>
    protected virtual bool LevelUp(NumberController moveNc, NumberController stayNc)
    {
        // Enemies never merge, by day or by night.
        if (moveNc.PlayerSide == NumberController.PLAYER_SIDE.ENEMY)
        {
            return false;
        }
        // Compares base numbers, while JudgeMovable compares GetNumber values.
        if (moveNc.GetBaseNumber() == stayNc.GetBaseNumber())
        {
            int num = moveNc.GetBaseNumber() + 1;
            //規定値以上は移動させない
            if (num > stayNc.GetSprites().Length)
            {
                return false;
            }
            stayNc.SetNumber(num, true);
            // The moving piece is marked, pointed at the receiving square, dropped from
            // numbersOnBoard and destroyed after 0.5 s.
            moveNc.SetDestroy();
            DestroyNumber(moveNc, stayNc.GetSquare());
            //エフェクト再生
            stayNc.DispFront();
            // The sound is not restarted while it is already playing, so several merges in one
            // swipe give one sound.
            if(!levelUpAudio.isPlaying)
            {
                levelUpAudio.PlayOneShot(levelUpAudio.clip);
            }
            StartCoroutine(DispDefault(stayNc));
            // A new best level scores num × 100 and turns on the enemy level count; any other
            // merge scores num squared. Example: the first 5 gives 500 points, a later 5 gives 25.
            if (num > maxPlayerLevel)
            {
                GetPoint(num * 100);
                maxPlayerLevel = num;
                levelUpFlag = true;
                // Set only once, the first time level 5 is reached.
                if (maxPlayerLevel == 5 && PlayerPrefs.GetInt("GetReward",0) == 0)
                {
                    PlayerPrefs.SetInt("GetReward", 1);
                }
            }
            else
            {
                GetPoint(num * num);

            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the merged piece to its normal look 0.5 s after DispFront.
    /// </summary>
    IEnumerator DispDefault(NumberController stayNc)
    {
        yield return new WaitForSeconds(0.5f);
        stayNc.DispDefault();

    }

    /// <summary>
    /// 操作中の数字が勝つ場合処理を行い、操作中のレベルが高い場合falseを返す
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defender"></param>
    /// <returns></returns>
    protected virtual bool Attack(NumberController attacker, NumberController defender)
    {
        // A tie goes to the attacker. An enemy defender scores ten times its base, and a player
        // defender updates maxDeathNumber.
        if (attacker.GetNumber() >= defender.GetNumber())
        {
            if (defender.PlayerSide == NumberController.PLAYER_SIDE.ENEMY)
            {
                GetPoint(defender.GetBaseNumber() * 10);
            }
            else
            {
                if (maxDeathNumber < defender.GetBaseNumber())
                {
                    maxDeathNumber = defender.GetBaseNumber();
                }
            }
            if(!attackAudio.isPlaying)
            {
                attackAudio.PlayOneShot(attackAudio.clip);
            }
            // Power is the margin of victory and scales the knock-back; 5 against 2 gives power 3.
            DropNumber(defender, attacker.GetNumber() - defender.GetNumber());
            return true;
        }
        return false;

    }

    /// <summary>
    /// Clears the square and the list at once, so MoveSquare sees the square empty this swipe,
    /// while the object stays visible for the knock-back until KnockDown destroys it.
    /// </summary>
    protected void DropNumber(NumberController nc, int power)
    {
        nc.GetSquare().SetNumber(null);
        numbersOnBoard.Remove(nc);

        StartCoroutine(KnockDown(nc, power));
        //エフェクト再生
        nc.DispFront();
    }

    /// <summary>
    /// After 0.3 s a Rigidbody2D is added and pushed along the swipe direction with force 100 ×
    /// (power + 1), which is 400 for power 3. direct is read at that moment, and NONE pushes up;
    /// the object is destroyed 2 s later.
    /// </summary>
    IEnumerator KnockDown(NumberController nc, int power)
    {
        yield return new WaitForSeconds(0.3f);
        Vector2 dir;
        switch (direct)
        {
            case DIRECT.UP:
                dir = Vector2.up;
                break;
            case DIRECT.DOWN:
                dir = Vector2.down;
                break;
            case DIRECT.LEFT:
                dir = Vector2.left;

                break;
            case DIRECT.RIGHT:
                dir = Vector2.right;
                break;
            default:
                dir = Vector2.up;
                break;
        }
       Rigidbody2D rgb =  nc.gameObject.AddComponent<Rigidbody2D>();        
        rgb.AddForce(dir * 100 * (power + 1));
        Destroy(nc.gameObject, 2f);

    }


    /// <summary>
    /// 数字が移動または攻撃されて消える際のエフェクトを表示する
    /// </summary>
    /// <param name="nc"></param>
    /// <param name="staySc"></param>
    public void DestroyNumber(NumberController nc, SquareController staySc = null)
    {
        // nc must not be null. Its square is cleared first; with staySc the piece is then pointed
        // at that square, and the object lingers 0.5 s for the effect.
        nc.GetSquare().SetNumber(null);
        if (staySc)
        {
            nc.SetSquare(staySc);
        }

        numbersOnBoard.Remove(nc);

        Destroy(nc.gameObject, 0.5f);
    }
    #endregion
    /// <summary>
    /// 盤面を作成する
    /// </summary>
    protected void CreateBoard()
    {
        //数字用にエリアを作っておく
        nextArea.X = -1;
        nextArea.Y = -1;
        squares = new SquareController[colCount, colCount];
        float boardActualWidth = board.GetComponent<SpriteRenderer>().bounds.size.x;
        // Cell size is the width inside two outer margins, split into colCount parts, minus one
        // gap. Example: width 5.1 gives (5.1 - 0.1) / 5 - 0.05 = 0.95.
        float squarePosRate = ((boardActualWidth - squareOffset * 2) / (colCount) - squareOffset);
        float sqOff = (boardActualWidth - squareOffset * 2) / colCount;
        // Scale that makes the square sprite exactly one cell wide.
        float squareActualNumber = squarePosRate / square.GetComponent<SpriteRenderer>().bounds.size.x;

        // Width of all cells and the gaps between them: 0.95 × 5 + 0.05 × 4 = 4.95 in the example.
        float squareActualMargin = squarePosRate * colCount + squareOffset * (colCount - 1);
        // Board height over width; vertical positions and steps are stretched by it so the grid
        // fills a board that is not square.
        float boardRate = board.GetComponent<SpriteRenderer>().bounds.size.y / board.GetComponent<SpriteRenderer>().bounds.size.x;

        // Centre of cell (0, 0) is the left edge, plus half the unused width, plus half a cell.
        // Example with the board at x 0: -2.55 + 0.075 + 0.475 = -2.0, and with a step of 1.0 the
        // centres run from -2 to 2.
        Vector2 squareBasePos = new Vector2(board.transform.position.x - ((boardActualWidth) / 2) +
            ((boardActualWidth - squareActualMargin) / 2) + squarePosRate / 2,
            board.transform.position.y - (boardActualWidth * boardRate) / 2 +
             ((boardActualWidth * boardRate - squareActualMargin * boardRate) / 2) + squarePosRate * boardRate / 2);

        for (int y = 0; y < colCount; y++)
        {
            for (int x = 0; x < colCount; x++)
            {
                GameObject obj = Instantiate(square);
                obj.transform.localScale = new Vector3(squareActualNumber, squareActualNumber, squareActualNumber);
                Vector2 squarePos = squareBasePos;
                float xParam = x % colCount;
                float yParam = y % colCount;
                squarePos.x += (squarePosRate + squareOffset) * xParam;
                squarePos.y += (squarePosRate * boardRate + squareOffset) * y;
                // Set before parenting, while the local position is still the world position;
                // SetParent keeps the world position by default.
                obj.transform.localPosition = squarePos;
                obj.name = "Square_" + xParam + "_" + yParam;
                obj.transform.SetParent(board.transform);
                obj.GetComponent<SquareController>().X = (int)xParam;
                obj.GetComponent<SquareController>().Y = y;
                squares[x, y] = obj.GetComponent<SquareController>();
            }

        }

    }
    /// <summary>
    /// Every score change goes through here. The stored HighScore is rewritten whenever the score
    /// reaches it, ties included, so during a record game it follows the live score.
    /// </summary>
    protected virtual void GetPoint(int point)
    {
        score += point;
        scoreText.text = score.ToString("#,##0");
        resultScoreText.text = score.ToString("#,##0");

        //記録表示
        int highscore = PlayerPrefs.GetInt("HighScore", 0);
        if (highscore <= score)
        {
            PlayerPrefs.SetInt("HighScore", score);
            highScoreText.text = score.ToString("#,##0");
            resultBestText.text = score.ToString("#,##0");
            isHighScore = true;
        }

    }
    /// <summary>
    /// Turning off isPlaying ends input and the play timer at once; the result screen follows after
    /// one second.
    /// </summary>
    protected virtual void Finish()
    {
        isPlaying = false;
        StartCoroutine(DispFinish());

    }

    IEnumerator DispFinish()
    {
        yield return new WaitForSeconds(1f);

        // Deleting the save makes the next Start begin a new game, and the per-game counter is
        // cleared with it.
        finishPanel.SetActive(true);
        //終了時はセーブデータを削除
        if (PlayerPrefs.HasKey("Save"))
        {
            PlayerPrefs.DeleteKey("ChanceUseCount");
            PlayerPrefs.DeleteKey("Save");
        }
        // Sends the final score, and also the top levels when a new best was set.
        GAManager gam = FindObjectOfType<GAManager>();
        gam.GaPlayLog(score);
        if (isHighScore)
        {
            gam.GaHighScoreLog(maxPlayerLevel, maxEnemyLevel);
            bestIcon.gameObject.SetActive(true);
            ps.gameObject.SetActive(true);
            ps.Play();
        }


        RankAndBonus();
        WriteLeaderBoard();
        // Lifetime records are only ever raised.
        if (maxPlayerLevel > PlayerPrefs.GetInt("MaxPlayerLevel", 0))
        {
            PlayerPrefs.SetInt("MaxPlayerLevel", maxPlayerLevel);
        }
        if (maxEnemyLevel > PlayerPrefs.GetInt("MaxEnemyLevel", 0))
        {
            PlayerPrefs.SetInt("MaxEnemyLevel", maxEnemyLevel);
        }
        // Adds this game's seconds once, when it finishes.
        SaveTotalPlayTime();
        // Running total over all finished games.
        PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("TotalScore", 0) + score);

    }


    private void RankAndBonus()
    {
        // Score thresholds are checked from the top. Example: 12,345 is at least 10,000 but under
        // 15,000, so rank B and 200 coins; a score under 500 shows "-" and hides the bonus.
        int bonus = 0;
        if (score >= 30000)
        {
            rankText.text = "SS";
            rankText.color = Color.yellow;
            bonus = 1000;
        }
        else if (score >= 20000)
        {
            rankText.text = "S";
            rankText.color = Color.yellow;
            bonus = 500;
        }
        else if (score >= 15000)
        {
            rankText.text = "A";
            rankText.color = Color.red;
            bonus = 300;

        }
        else if (score >= 10000)
        {
            rankText.text = "B";
            rankText.color = Color.green;
            bonus = 200;

        }
        else if (score >= 6000)
        {
            rankText.text = "C";
            rankText.color = Color.gray;
            bonus = 100;

        }
        else if (score >= 3000)
        {
            rankText.text = "D";
            rankText.color = Color.gray;
            bonus = 50;

        }
        else if (score >= 1000)
        {
            rankText.text = "F";
            rankText.color = Color.gray;
            bonus = 30;
        }
        else if (score >= 500)
        {
            rankText.text = "G";
            rankText.color = Color.gray;
            bonus = 10;
        }
        else
        {
            rankText.text = "-";
            rankText.color = Color.gray;
        }

        if (bonus > 0)
        {
            bonusObj.SetActive(true);
            bonusText.text = bonus.ToString();
            // The bonus goes straight into the coin total through CoinMaster.
            FindObjectOfType<CoinMaster>().AddCoin(bonus);
        }else
        {
            bonusObj.SetActive(false);
        }
    }
    /// <summary>
    /// ランキングに書き込む
    /// </summary>
    protected virtual void WriteLeaderBoard()
    {
        MyRankingContents ranking = new MyRankingContents();
        // Writes only when this score beats the stored personal entry.
        if (ranking.GetMyRanking().GetScore() < score)
        {
            ranking.SaveScore(score);
        }

    }

    /// <summary>
    /// 盤面に出ている数字を取得する
    /// </summary>
    /// <returns></returns>
    public List<NumberController> GetNumbers(NumberController.PLAYER_SIDE side)
    {
        // Returns a new list of one side's board pieces; the waiting piece in nextArea is not
        // included.
        return numbersOnBoard.FindAll(c => c.PlayerSide == side);
    }
    /// <summary>
    /// ターン数を取得
    /// </summary>
    /// <returns></returns>
    public int GetTurnCount()
    {
        return turnCount;
    }
    /// <summary>
    /// スコアを取得
    /// </summary>
    /// <returns></returns> 
    public int GetScore()
    {
        return score;
    }

    /// <summary>
    /// プレイヤーの出す数字を指定回数指定数字で固定で出現させる
    /// </summary>
    /// <param name="count"></param>
    /// <param name="level"></param> 
    public void FixedLevel(int count, int level)
    {
        // Takes effect on the next player pieces drawn by CreateNumber; enemy draws do not use up
        // the count.
        fixedLevel = level;
        fixedLevelCount = count;
    }

    public void SetNightModeCount(int num)
    {
        // JudgeMode compares against this at the next turn end, so a running night can end sooner
        // or later than planned.
        nightModeCount = num;

    }

    /// <summary>
    /// プレイ時間を保存
    /// </summary>
    public void SaveTotalPlayTime()
    {
        PlayerPrefs.SetFloat("PlayTime",
            PlayerPrefs.GetFloat("PlayTime", 0) + playTime);
    }
    /// <summary>
    /// データセーブ
    /// </summary>
    public virtual void SaveData(bool overwrite = false)
    {
        // Builds one full snapshot of counters, item state and pieces; overwrite makes
        // SaveGroupData replace the newest snapshot instead of adding one.
        Save createSave = new Save();

        //保存
        createSave.colCount = colCount;
        createSave.score = score;
        createSave.isHighScore = isHighScore;
        createSave.playTime = playTime;
        createSave.turnCount = turnCount;
        createSave.enemyLevel = enemyLevel;
        createSave.levelUpTimer = levelUpTimer;
        createSave.levelUpTime = levelUpTime;
        createSave.levelUpFlag = levelUpFlag;
        createSave.maxPlayerLevel = maxPlayerLevel;
        createSave.maxEnemyLevel = maxEnemyLevel;
        createSave.nightTurnCount = nightTurnCount;
        createSave.nightCountTimer = nightCountTimer;

        createSave.nightModeCount = nightModeCount;
        createSave.nightModeCountTimer = nightModeCountTimer;

        createSave.mode = (int)mode;
        createSave.useItem = gim.GetUseItem();
        createSave.itemsUseCount = gim.GetItemsUseCount();
        createSave.useLevelUpItem = gim.GetLevelUpItemUse();
        createSave.maxDeathNumber = maxDeathNumber;
        createSave.fixedLevelCount = fixedLevelCount;
        createSave.fixedLevel = fixedLevel;
        createSave.autoMoveNightMode = autoMoveNightMode;
        createSave.preTurn = preTurn;
        createSave.playerAppearance = playerAppearance;
        createSave.enemyAppearance = enemyAppearance;
        createSave.changeAppTurn = changeAppTurn;

        NumberController nc = nextArea.GetNumber();
        // nextArea must hold a piece here, since its fields are read directly.
        createSave.nextNumber = new SaveNumber(nc.X, nc.Y, nc.GetBaseNumber(), nc.GetPlusNumber(), nc.PlayerSide, false);
        // Only pieces in numbersOnBoard are stored; knocked-out and merged-away pieces have
        // already left it.
        foreach (NumberController numCont in numbersOnBoard)
        {
            createSave.numbers.Add(new SaveNumber(numCont.X, numCont.Y, numCont.GetBaseNumber(), numCont.GetPlusNumber(), numCont.PlayerSide, false));
        }

        SaveGroupData(createSave, overwrite);
    }
    /// <summary>
    /// セーブデータをグループ単位で保存する
    /// </summary>
    /// <param name="s">SaveCharactorクラスにセーブしたい変数を入れて引数に渡す</param>
    public virtual void SaveGroupData(Save s, bool overwrite)
    {
        //読みだして
        SaveGroup sg = LoadGroupData();
        //保存していくデータがなければ
        if (sg == null)
        {
            //新しい入れ物を作る
            sg = new SaveGroup();
        }
        //上書きフラグが立っていない又は既存のデータが0であれば
        if (!overwrite || sg.saves.Count == 0)
        {
            //新しくデータを追加していく
            sg.saves.Add(s);
        }
        else
        {
            // overwrite replaces the newest entry, keeping the count the same.
            sg.saves[sg.saves.Count - 1] = s;
        }

        //ターン数を五つ分にしてた処理
        if (sg.saves.Count > 5)
        {
            // The oldest entries go first: with 7 entries, 2 are removed from the front, leaving
            // the five newest.
            int removeCount = sg.saves.Count - 5;
            for (int i = 0; i < removeCount; i++)
            {
                sg.saves.RemoveAt(0);
            }
        }
        //Jsonに変換する
        string json = JsonUtility.ToJson(sg);

        //保存する
        PlayerPrefs.SetString("Save", json);

    }
    /// <summary>
    /// セーブデータをグループ単位で保存する
    /// </summary>
    /// <param name="sg"></param>
    protected virtual void SaveGroupData(SaveGroup sg)
    {
        //Jsonに変換する
        string json = JsonUtility.ToJson(sg);

        //保存する
        PlayerPrefs.SetString("Save", json);

    }

    /// <summary> 指定されたターン数分前の状態に戻す </summary>
    public void TurnsBack(int count)
    {
        // Needs a stored save. The board is cleared and rebuilt from the snapshot count steps
        // back, then the newer snapshots are discarded so the restored one is the newest. Example:
        // 5 snapshots and count 2 load the third and leave 3.
        Initialize();
        CreateAll(count);
        SaveGroup sg = LoadGroupData();
        // Like the load, this stops at the oldest snapshot, which is kept as the state now shown.
        for (int i = 0; i < count && sg.saves.Count > 1; i++)
        {
            sg.saves.RemoveAt(sg.saves.Count - 1);
        }
        SaveGroupData(sg);
    }
    /// <summary>
    /// 数値初期化処理
    /// </summary>
    protected void Initialize()
    {
        // Score and time are reset here and then replaced by CreateAll.
        score = 0; isHighScore = false;
        playTime = 0;
        foreach (SquareController sc in squares)
        {
            sc.SetNumber(null);
        }
        foreach (var nc in numbersOnBoard)
        {
            // The list is cleared only after this loop, because removing items while iterating
            // over it would throw.
            Destroy(nc.gameObject);

        }

        // The waiting piece is not in numbersOnBoard, so it is removed separately.
        if (nextArea.GetNumber())
        {
            Destroy(nextArea.GetNumber().gameObject);
            nextArea.SetNumber(null);
        }
        numbersOnBoard.Clear();
    }
    /// <summary>
    /// ロードだけする
    /// </summary>
    /// <returns></returns>
    protected Save LoadData()
    {
        return LoadData(0);
    }
    /// <summary>
    /// 過去に戻る回数により返すデータを変更する
    /// </summary>
    /// <param name="preCount"></param>
    /// <returns></returns>
    protected Save LoadData(int preCount)
    {
        // preCount counts back from the newest snapshot and is clamped to the oldest. Example: 3
        // snapshots and preCount 7 give index 0. A stored group with at least one snapshot is
        // required.
        SaveGroup sg = LoadGroupData();
        if (sg != null)
        {
            if (sg.saves.Count != 0)
            {
                if (preCount >= sg.saves.Count)
                {
                    preCount = sg.saves.Count - 1;
                }
            }
        }
        return sg.saves[sg.saves.Count - 1 - preCount];
    }

    /// <summary>
    /// グループ単位のセーブデータをロードしてGroupSaveクラスで返す
    /// </summary>
    /// <returns>GroupSaveクラス</returns>
    protected virtual SaveGroup LoadGroupData()
    {

        SaveGroup sg = null;
        // Returns null when no save string is stored.
        string json = PlayerPrefs.GetString("Save", string.Empty);
        //データがあれば
        if (json != string.Empty)
        {
            //Jsonをロードしてオブジェクトに変換する
            sg = JsonUtility.FromJson<SaveGroup>(json);
        }
        return sg;
    }
    protected void CreateAll()
    {
        CreateAll(0);
    }

    /// <summary>セーブデータから盤面を復元する</summary>
    protected virtual void CreateAll(int backCount)
    {
        // 保存したデータで表示

        Save save = LoadData(backCount);

        colCount = save.colCount;

        score = save.score;
        scoreText.text = score.ToString("#,##0");
        isHighScore = save.isHighScore;
        int highscore;
        // A snapshot taken during a record game shows its own score as the best; otherwise the
        // stored best is shown.
        if (isHighScore)
        {
            highscore = score;
        }
        else
        {
            highscore = PlayerPrefs.GetInt("HighScore", 0);

        }
        highScoreText.text = highscore.ToString("#,##0");
        resultBestText.text = highscore.ToString("#,##0");
        resultScoreText.text = score.ToString("#,##0");

        playTime = save.playTime;
        turnCount = save.turnCount;
        enemyLevel = save.enemyLevel;
        levelUpTimer = save.levelUpTimer;
        levelUpTime = save.levelUpTime;
        levelUpFlag = save.levelUpFlag;
        maxPlayerLevel = save.maxPlayerLevel;
        maxEnemyLevel = save.maxEnemyLevel;

        nightTurnCount = save.nightTurnCount;
        nightCountTimer = save.nightCountTimer;
        nightModeCount = save.nightModeCount;
        nightModeCountTimer = save.nightModeCountTimer;

        fixedLevelCount = save.fixedLevelCount;
        fixedLevel = save.fixedLevel;
        autoMoveNightMode = save.autoMoveNightMode;
        preTurn = save.preTurn;

        playerAppearance = save.playerAppearance;
        enemyAppearance = save.enemyAppearance;
        changeAppTurn = save.changeAppTurn;
        maxDeathNumber = save.maxDeathNumber;

        // The waiting piece is rebuilt in nextArea, outside numbersOnBoard, and each board piece
        // is rebuilt on the square that matches its saved coordinates.
        CreateNextNumber(save.nextNumber);
        foreach (var sn in save.numbers)
        {
            if (sn.side == NumberController.PLAYER_SIDE.PLAYER)
            {
                CreatePlayer(sn.number, sn.plusNum, GetSquare(sn.X, sn.Y), true);
            }
            if (sn.side == NumberController.PLAYER_SIDE.ENEMY)
            {
                CreateEnemy(sn.number, sn.plusNum, GetSquare(sn.X, sn.Y), true);
            }
        }

        gim.SetUseItem(save.useItem);
        gim.SetItemsUseCount(save.itemsUseCount);
        gim.SetLevelUpItemUse(save.useLevelUpItem);
        // false keeps the saved counters, but the mode still sets enemy plus values to 1 at night
        // or 0 by day.
        ChangeMode((MODE)save.mode, false);

        if (mode == MODE.NIGHT)
        {
            nightCountText.text = (nightModeCount - nightModeCountTimer).ToString();
        }
        else
        {
            nightCountText.text = (nightTurnCount - nightCountTimer).ToString();

        }

        // A restored board with no move ends the game at once.
        if (!JudgeMovable())
        {
            Finish();
        }
    }

    /// <summary>
    /// Any side other than PLAYER is rebuilt as an enemy.
    /// </summary>
    protected virtual void CreateNextNumber(SaveNumber sn)
    {
        if (sn.side == NumberController.PLAYER_SIDE.PLAYER)
        {
            CreatePlayer(sn.number, sn.plusNum, nextArea, false);
        }
        else
        {
            CreateEnemy(sn.number, sn.plusNum, nextArea, false);
        }
    }
    /// <summary>
    /// 倒されたプレイヤーのレベルで最大の数字を格納場所に生成する
    /// 一つもなかった場合は数字１を生成するようにしてる
    /// </summary>
    public void CreateDeathMaxPlayerOnNextArea()
    {

        // If no player has been knocked out yet, a 1 is offered, and maxDeathNumber keeps the
        // value 1.
        if (maxDeathNumber <= 0)
        {
            maxDeathNumber = 1;
        }
        CreatePlayerOnNextArea(maxDeathNumber);
    }
    /// <summary>
    /// 格納場所に該当番号の数字を作成する
    /// </summary>
    /// <param name="num"></param>
    public void CreatePlayerOnNextArea(int num)
    {
        // Replaces the waiting piece, which must exist.
        DestroyNumber(nextArea.GetNumber());
        CreatePlayer(num, 0, nextArea, false);
    }

    /// <summary>
    /// 指定のマスに該当番号の数字を作成する
    /// </summary>
    /// <param name="num"></param>
    public void CreatePlayerOnSquare(int num, SquareController onSc)
    {
        // onSc must hold a piece, because DestroyNumber reads it; the new player joins
        // numbersOnBoard.
        DestroyNumber(onSc.GetNumber());
        CreatePlayer(num, 0, onSc, true);
    }

    /// <summary>
    /// プレイヤーの数字を作成する
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    protected NumberController CreatePlayer(int num, int plusNum, SquareController sc, bool onBoard = true)
    {
        GameObject obj = Instantiate(number);
        obj.transform.localScale = Vector2.one;
        NumberController nc = obj.GetComponent<NumberController>();
        nc.PlayerSide = NumberController.PLAYER_SIDE.PLAYER;
        nc.SetNumber(num, false);
        nc.SetPlusNumber(plusNum);
        nc.X = sc.X;
        nc.Y = sc.Y;
        sc.SetNumber(nc);
        // onBoard false is for nextArea: that piece is kept out of numbersOnBoard, so moves, night
        // plus values and board saves skip it.
        if (onBoard)
        {
            numbersOnBoard.Add(sc.GetNumber());
        }
        return nc;
    }

    /// <summary>
    /// 敵の数字を作成する
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    protected NumberController CreateEnemy(int num, int plusNum, SquareController sc, bool onBoard = true)
    {
        GameObject obj = Instantiate(enemyNumber);
        obj.transform.localScale = Vector2.one;
        NumberController nc = obj.GetComponent<NumberController>();
        nc.PlayerSide = NumberController.PLAYER_SIDE.ENEMY;
        nc.SetNumber(num, false);
        nc.SetPlusNumber(plusNum);
        nc.X = sc.X;
        nc.Y = sc.Y;
        sc.SetNumber(nc);
        if (onBoard)
        {
            numbersOnBoard.Add(sc.GetNumber());
        }
        return nc;
    }

    /// <summary>
    /// スクエア配列からX、Yに基づいて指定のスクエアを返す
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <returns></returns>
    protected SquareController GetSquare(int X, int Y)
    {
        // Linear search by coordinates; it returns null when nothing matches, as for (-1, -1).
        return Array.Find(squares.Cast<SquareController>().ToArray(), c => c.X == X && c.Y == Y);
    }

    public virtual void MinusNightCount(int m)
    {
        // Lengthens the day by m turns. JudgeMode runs without updating the display, so the display
        // uses the delayed update below.
        nightCountTimer -= m;
        StartCoroutine(MinusNightCountDisp());
        JudgeMode(false);
    }
    protected IEnumerator MinusNightCountDisp()
    {
        yield return new WaitForSeconds(0.5f);
        // Example: nightTurnCount 5, nightCountTimer 2 and m 3 make the timer -1, and the text
        // shows 6; a negative count is shown as 0.
        int count = nightTurnCount - nightCountTimer;
        if (count <= 0)
        {
            count = 0;
        }
        nightCountText.text = count.ToString();

    }

    public MODE GetMode()
    {
        return mode;
    }

    public bool GetTurnEndFlag()
    {
        return turnEndFlag;
    }

    /// <summary>
    /// Puts track 0 back when this object is destroyed, such as when the scene unloads.
    /// </summary>
    private void OnDestroy()
    {
        if (bgm != null)
        {
            bgm.playBGM(0);
        }
    }
}
