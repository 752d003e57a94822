/*
 * Runs one level of a turn-based grid puzzle. Start reads a level description from a text resource
 * and builds three things: a grid of gem objects over pattern backgrounds, and queues of attackers
 * and their direction sets. Update then drives the level through the INTRO, PLAYING, SCORING and
 * END states held by the shared SimpleGameManager. In PLAYING, each tap takes the next queued
 * attacker and calls attack on the tapped cell and on every offset its direction codes name;
 * attack converts gem types, scores the change and replaces the objects. checkPattern and
 * checkConditions recount goal gems every PLAYING frame; SCORING then pays for unused moves and
 * complete patterns, and END stores results in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Xml.Serialization;
using Random = UnityEngine.Random;

namespace Completed
{
	//Main handles turn based game play
	public class Main : MonoBehaviour
	{
	    /// <summary>
	    /// Whatever text the label holds in the scene is kept: Start appends a space and the
	    /// level's Name, so this text acts as a prefix.
	    /// </summary>
	    public Text LevelName;
        public Text LevelNumber;
        public Canvas GameBoard;
        public Image LevelBackground;
        public Button PauseButton;
        public Button BackToLevelButton;
        public Button InfoButton;
        public Image ImageGoal;

	    /// <summary>
	    /// Shared game-state holder fetched as SimpleGameManager.instance; every branch of Update
	    /// tests its gameState, and Click only acts while it reads PLAYING.
	    /// </summary>
	    private SimpleGameManager GM;
	    /// <summary>
	    /// Level number read from PlayerPrefs in Awake; it picks the level resource ("Level_" plus
	    /// the number) and builds every per-level PlayerPrefs key, for example "playerlevel3Score"
	    /// for level 3.
	    /// </summary>
	    private int m_levelnumber;

	    public GameObject UI;
	    public GameObject Info;
	    public GameObject Credits;
      
        /// <summary>
        /// Background prefabs for the three patterns; checkPattern compares each background's tag
        /// with "p1", "p2" or "p3", so these prefabs must carry those tags for a pattern to be
        /// recognised.
        /// </summary>
        public GameObject p1Pattern;
        public GameObject p2Pattern;
        public GameObject p3Pattern; 
        public GameObject _indicator;

        /// <summary>
        /// The object at [x, y] is placed at world position (0.8 * x, 0.8 * y), rounded to two
        /// decimals, and attack finds targets by comparing those positions. Tags carry the gem code
        /// as text ("0" to "5"), "1000" marks a blank cell, and a "locked" tag is treated as not
        /// attackable.
        /// </summary>
        public GameObject[,] _arrayOfShapes;               //2d array containing all game objects inside game board
        /// <summary>
        /// Filled from the second code of each board cell; checkPattern reads these tags on every
        /// call, so each cell is expected to hold one of the background objects created in Start.
        /// </summary>
        public GameObject[,] _arrayOfBackground;           //2d array containing all backgrounds inside game board
        /// <summary>
        /// Sized to the number of "5" entries in the board string; Start fills every slot with the
        /// same BombTimerText label, and bombTimer and killTimer write the countdown text through
        /// these slots.
        /// </summary>
        private Text[] _arrayOfBombs;                      //1d array containing all gameobjects that are bomb

        /// <summary>
        /// Cell counts of each pattern background, counted while the board loads. checkPattern
        /// treats a pattern as complete when the number of its cells holding the goal gem equals
        /// this size.
        /// </summary>
        private int p1size;
        private int p2size;
        private int p3size;
        
	    /// <summary>
	    /// Reference cell for attack: every offset passed to attack is measured from this object's
	    /// position. Click sets it to the tapped gem and detonate sets it to each bomb in turn.
	    /// </summary>
	    private GameObject _FirstObject;                  //stores first game object clicked

        /// <summary>
        /// Indexed by gem code: 0 to 4 are the convertible gem types, 5 is the bomb and 6 the blank
        /// tile used for "b" backgrounds and for shape codes of -2 or less.
        /// </summary>
        public GameObject[] _listOfGems;                  //the list of possible gameObjects in the game
        /// <summary>
        /// Together with _EndGemMinusIndex this bounds the random gem drawn for -1 board entries;
        /// Start passes the end index plus one to Random.Range, so both ends are included, e.g. 0
        /// and 4 give 0 to 4.
        /// </summary>
        public int _BeginningGemIndex;                    //the index of the first element in the gem array
        public int _EndGemMinusIndex;                     //the index of the last element in the gem array
	    /// <summary>
	    /// Points for the most recent conversion, set by Score and shown in the floating text; it
	    /// is 0 when a conversion leaves the gem type unchanged.
	    /// </summary>
	    private int _scoreIncrement;                      //stores score incrementation
	    /// <summary>
	    /// Captured from the inspector value of _scoreIncrement in Start; Score falls back to it
	    /// when infectTo is not one of 0 to 4.
	    /// </summary>
	    private int scoreIncrementStart;                  //stores the score incrementation starting amt

        
	    private int _scoreTotal;                          //score totaliser
	    public Text HighScoreText;
	    public Text ScoreText;
	    private int highScore;                  //current highscore
	    public Text FloatingScoreText;                    //stores text score that floats above gameobject
        public Font ScoreFont;

	    /// <summary>
	    /// Progress flags for the SCORING state: move scoring finishes when a ScoreMoves coroutine
	    /// sees zero moves, and each pattern check may add time and points only once before
	    /// ScoreTimer ends pattern scoring.
	    /// </summary>
	    private bool IsMovesScoringFinished;          
	    private bool IsPatternScoringFinished;
	    private bool CheckPatternScoreP1Finished;
	    private bool CheckPatternScoreP2Finished;
	    private bool CheckPatternScoreP3Finished;
	    /// <summary>
	    /// Countdown for the pattern-scoring pause. It starts at 1.4 seconds, grows by 0.25 per
	    /// pattern checked and 0.5 per scored pattern cell, and pattern scoring ends once
	    /// ScoreTimer drives it below 1.
	    /// </summary>
	    private float ScoretimeRemaining;
	    /// <summary>
	    /// Score shown on the end menu as it counts up toward _scoreTotal; ChkBeaker compares this
	    /// rolling value, not the final total, with the beaker thresholds.
	    /// </summary>
	    private int EndRollingScore;

	    public GameObject _particleEffect;               //the effect that shoots from each shape and each light bulkb kills
	    public GameObject _particleEffectWhenMatch;      //the effect that appears when match is compleete

	    /// <summary>
	    /// Grid size set in the inspector; the level's Board string must provide two entries for
	    /// each of the width times height cells.
	    /// </summary>
	    public int _gridWidth;                           //gameboard width
	    public int _gridHeight;                          //gameboard height

        /// <summary>
        /// Equal to the level's Moves value; it sizes the attacker and direction queues, so one
        /// queue entry exists per move.
        /// </summary>
        private int _attackers;                          //number of attackers
	    private int movesLeftOver;
      
	    public Text MovesText;                           //displays the number of attackers left in the world
        public GameObject[] _listOfDirections;           //stores attack patterns
        public GameObject[] _listOfAttackers;            //stores gameobjects which make up attack
        /// <summary>
        /// Queues of attackers and their direction sets, one pair per move, laid out above the
        /// board at y 7.5 and shifted left by one unit after each turn.
        /// </summary>
        private GameObject[] _arrayOfAttackers;          //store placeholders - outside of game board
		private GameObject[] _arrayOfDirections;         //store placeholders - outside of game board
	    /// <summary>
	    /// The queue shows this many entries plus one: indices up to and including this value are
	    /// active at load, and Click keeps turn through turn plus this value visible.
	    /// </summary>
	    private int numOfAttackersToDisplay;             //number of attackers shown to player

	    /// <summary>
	    /// Gem code of the cell attack is converting, or -1 when that cell is tagged "locked";
	    /// Score compares the new code with it to detect an unchanged cell.
	    /// </summary>
	    private int gem;
	    /// <summary>
	    /// Attack code taken from the attacker's tag: attack reacts to 100, 200, 300, 400 and 900,
	    /// and to 500, which detonate uses.
	    /// </summary>
	    private int attackGem;
	    /// <summary>
	    /// Index of the next queue entry to use; it rises by one per accepted attack, and Click
	    /// stops acting once it reaches _attackers.
	    /// </summary>
	    private int turn;
	    /// <summary>
	    /// Gem code a conversion produces; attack sets it per attack type and Score and the
	    /// repopulation step read it. It is a field, so an attack code that sets nothing leaves the
	    /// value from the previous cell.
	    /// </summary>
	    private int newGem;
	    /// <summary>
	    /// Number of cells in the pattern being checked that currently hold the goal gem;
	    /// checkPattern resets and recounts it on each call.
	    /// </summary>
	    private int pat;

        public GameObject background;
	    public GameObject beginning;
        public GameObject beaker1;
        public GameObject beaker2;
        public GameObject beaker3;
	    private float attackX;
	    private float attackY;
	    /// <summary>
	    /// Bomb countdown in seconds, loaded from the level's BombTime and lowered by bombTimer
	    /// each PLAYING frame.
	    /// </summary>
	    private float timeRemaining;                     //bomb timer
	    private GameObject timer;

        private int bombcount;
        /// <summary>
        /// Counts bombs while the board loads and indexes _arrayOfBombs; detonate sets it to 0, and
        /// bombTimer only detonates while it is non-zero, so the explosion happens once.
        /// </summary>
        private int bombcounter;
	    /// <summary>
	    /// Bombs turned into gems by lightning; once it reaches the number of bomb slots, Update
	    /// stops the countdown and shows ":00".
	    /// </summary>
	    private int bombdefusedcount;
	    private int bombsize;
        public Text BombTimerText;
        public GameObject BombBackground;

        /// <summary>
        /// Gem code of the main goal, read from the level. Values 0 to 4 pick a goal sprite and
        /// colour, and 100 marks a credits level that skips play.
        /// </summary>
        private int infectTo;                            //color are we win condition?
        private int infectToCount;
        /// <summary>
        /// Second and third goal codes; Start sets them to -1 when a goal is absent, and since this
        /// code never tags a shape "-1" their counts then stay at 0.
        /// </summary>
        private int infectTo2;
        private int infectToCount2;
        private int infectTo3;
        private int infectToCount3;
        /// <summary>
        /// Number of complete patterns found during the last set of PLAYING checks; a pattern with
        /// no cells also counts, since its match count of 0 equals its size.
        /// </summary>
        private int PatternCount;

        /// <summary>
        /// Set in the inspector rather than by the level; checkConditions uses it with
        /// PercentToWin2 and PercentToWin3 to choose how many goals must be met.
        /// </summary>
        public bool PercentToWin;
        public Image GoalImage1;
        /// <summary>
        /// Target count for goal 1 from the level; Goal1 holds the live count of goal-1 gems on the
        /// board as last tallied by checkPattern.
        /// </summary>
        private int GoalAmountToWin1;
        public Text PercentText;
        private int Goal1;
        
        private bool PercentToWin2;
        public Image GoalImage2;
        private int GoalAmountToWin2;
        public Text GoalText2;
        private int Goal2;

        private bool PercentToWin3;
        public Image GoalImage3;
        private int GoalAmountToWin3;
        public Text GoalText3;
        private int Goal3;

	    /// <summary>
	    /// Set by checkConditions: chkWin ends at 1 on every call and win becomes 1 once the
	    /// required goals are met, so Update's win &gt;= chkWin test means the goals are met.
	    /// </summary>
	    private int win;
        private int chkWin;

	    /// <summary>
	    /// Score thresholds for the three end-screen beakers, read from the level and compared with
	    /// the rolling end score.
	    /// </summary>
	    private int beakerLevel1;
	    private int beakerLevel2;
	    private int beakerLevel3;

	    private int blankCount;

        private AudioClip impact;
        /// <summary>
        /// Colours by index. Start and attack map gem codes to entries as 0 to 1, 1 to 4, 2 to 3, 3
        /// to 0, 4 to 2 and 5 to 5, so the list needs at least six entries.
        /// </summary>
        public Color[] colorList;
        public AudioSource IntroAudioSource;
        public AudioSource SoundSource;

        public AudioClip FireAudio;
        public AudioClip RadiationAudio;
        public AudioClip IceAudio;
        public AudioClip FireExtinguisherAudio;
        public AudioClip ElectricAudio;
        public AudioClip BombAudio;
        
        public GameObject end;
        public Text EndScore;
        public Text EndHighScore;
        public Text EndResult;
	    private bool EndShowing;

	    /// <summary>
	    /// Parsed level file; only Levels[0] is read, so a level resource keeps its data in its
	    /// first entry.
	    /// </summary>
	    private LevelContainer levelContainer;

	    public GameObject TutorialCanvas;
        public GameObject Character;
        public GameObject ThoughtBubble;
        public Text TutorialText;
        public GameObject Pointer;
	    /// <summary>
	    /// Index of the next tutorial message. Start's local variable of the same name shadows it,
	    /// so board loading leaves this cursor at 0.
	    /// </summary>
	    int i;
	    private bool TutorialDone;

        public GameObject StartIntro;
	    /// <summary>
	    /// IsStartIntroDone marks that the StartIntro panel was shown; IntroFinished becomes 1 once
	    /// that panel has closed and play has started, so the switch to PLAYING happens only once.
	    /// </summary>
	    private bool IsStartIntroDone;
	    private int IntroFinished;

	    /// <summary>
	    /// Both intro paths wait until this object is inactive before showing the tutorial or the
	    /// start panel.
	    /// </summary>
	    public GameObject RightDoor;

        public ParticleSystem FireParticle;
        public ParticleSystem FireExtinguisherParticle;
        public ParticleSystem IceParticle;
        public ParticleSystem RadiationParticle;
        public ParticleSystem ElecParticle;
        public ParticleSystem BombParticle;
        
        /// <summary>
        /// Particle objects created by DoShapeEffect and destroyed at the start of its next call.
        /// </summary>
        ArrayList _currentParticleEffets = new ArrayList();
        float GoalTime = 5.0f;

        /// <summary>
        /// Unity calls Awake before Start, so the level number is known and the game is paused
        /// before Start loads the level.
        /// </summary>
        void Awake()
        {
         
            // PlayerPrefs.GetInt returns 0 for a missing key, so with no stored value the level
            // loaded is "Level_0".
            m_levelnumber = PlayerPrefs.GetInt("levelnumber");
            GM = SimpleGameManager.instance;
            GM.SetGameState(GameState.PAUSED);
            beginning.SetActive(true);
        }

        /// <summary>
        /// Builds the level in a fixed order: goal display, reference values, the board grid, the
        /// direction and attacker queues, then the state change to INTRO or CREDITS. The board must
        /// come after timeRemaining and the goal codes are set, since both are read while cells are
        /// created.
        /// </summary>
        void Start()
        {
            {
                //make sure end menu is disabled
                end.SetActive(false);
                GM = SimpleGameManager.instance;

                #region load the level info
                GM.SetGameState(GameState.PAUSED);
                // Loads the text asset, e.g. "Level_3" for level 3, and parses it; Resources.Load
                // returns null for a missing asset, so reading .text then throws.
                levelContainer = LevelContainer.LoadFromText(Resources.Load<TextAsset>("Level_" + (m_levelnumber).ToString()).text);
                LevelName.text = LevelName.text + " " + levelContainer.Levels[0].Name;
                LevelNumber.text = m_levelnumber.ToString();
                infectTo = levelContainer.Levels[0].InfectTo;
                GoalAmountToWin1 = levelContainer.Levels[0].GoalAmountToWin1;
                // Goal 1 progress starts as "0/" plus the target, e.g. "0/20"; checkPattern
                // rewrites it with the live count.
                PercentText.text = 0 + "/" + GoalAmountToWin1.ToString();

                // Each goal code 0 to 4 selects a sprite and a colour entry for both goal images;
                // the colour indices follow the same gem-to-colour mapping used for the board.
                if (levelContainer.Levels[0].InfectTo == 0)
                {
                    GoalImage1.sprite = Resources.Load<Sprite>("bw vapor");
                    GoalImage1.color = colorList[1];
                    ImageGoal.sprite = Resources.Load<Sprite>("bw vapor");
                    ImageGoal.color = colorList[1];
                }
                if (levelContainer.Levels[0].InfectTo == 1)
                {
                    GoalImage1.sprite = Resources.Load<Sprite>("bw liquid");
                    GoalImage1.color = colorList[4];
                    ImageGoal.sprite = Resources.Load<Sprite>("bw liquid");
                    ImageGoal.color = colorList[4];
                }
                if (levelContainer.Levels[0].InfectTo == 2)
                {
                    GoalImage1.sprite = Resources.Load<Sprite>("bw blob");
                    GoalImage1.color = colorList[3];
                    ImageGoal.sprite = Resources.Load<Sprite>("bw blob");
                    ImageGoal.color = colorList[3];
                }
                if (levelContainer.Levels[0].InfectTo == 3)
                {
                    GoalImage1.sprite = Resources.Load<Sprite>("bw solid");
                    GoalImage1.color = colorList[0];
                    ImageGoal.sprite = Resources.Load<Sprite>("bw solid");
                    ImageGoal.color = colorList[0];
                }
                if (levelContainer.Levels[0].InfectTo == 4)
                {
                    GoalImage1.sprite = Resources.Load<Sprite>("bw crystal");
                    GoalImage1.color = colorList[2];
                    ImageGoal.sprite = Resources.Load<Sprite>("bw crystal");
                    ImageGoal.color = colorList[2];
                }
                // Code 100 marks the credits level: only the goal image turns black here, and the
                // end of Start switches to the CREDITS state.
                if (levelContainer.Levels[0].InfectTo == 100)
                {
                    ImageGoal.color = Color.black;
                }

                // A value of 1 enables goal 2: its code, target and label are loaded and its
                // progress text starts at "0/" plus the target. Goal 2's image only gets a sprite,
                // not a colour.
                if (levelContainer.Levels[0].HasGoal2 == 1)
                {
                    infectTo2 = levelContainer.Levels[0].InfectTo2;
                    PercentToWin2 = true;
                    GoalAmountToWin2 = levelContainer.Levels[0].GoalAmountToWin2;
                    GoalImage2.gameObject.SetActive(true);
                    GoalText2.gameObject.SetActive(true);
                    GoalText2.text = 0 + "/" + GoalAmountToWin2.ToString();

                    if (levelContainer.Levels[0].InfectTo2 == 0)
                    {
                        GoalImage2.sprite = Resources.Load<Sprite>("bw vapor");
                    }
                    if (levelContainer.Levels[0].InfectTo2 == 1)
                    {
                        GoalImage2.sprite = Resources.Load<Sprite>("bw liquid");
                    }
                    if (levelContainer.Levels[0].InfectTo2 == 2)
                    {
                        GoalImage2.sprite = Resources.Load<Sprite>("bw blob");
                    }
                    if (levelContainer.Levels[0].InfectTo2 == 3)
                    {
                        GoalImage2.sprite = Resources.Load<Sprite>("bw solid");
                    }
                    if (levelContainer.Levels[0].InfectTo2 == 4)
                    {
                        GoalImage2.sprite = Resources.Load<Sprite>("bw crystal");
                    }

                }
                else
                {
                    PercentToWin2 = false;
                    infectTo2 = -1; //no second goal: matches no gem
                    GoalImage2.gameObject.SetActive(false);
                    GoalText2.gameObject.SetActive(false);
                }
                // Goal 3 follows the same rules as goal 2, including -1 as its code when absent.
                if (levelContainer.Levels[0].HasGoal3 == 1)
                {
                    infectTo3 = levelContainer.Levels[0].InfectTo3;
                    PercentToWin3 = true;
                    GoalAmountToWin3 = levelContainer.Levels[0].GoalAmountToWin3;
                    GoalImage3.gameObject.SetActive(true);
                    GoalText3.gameObject.SetActive(true);
                    GoalText3.text = 0 + "/" + GoalAmountToWin3.ToString();

                    if (levelContainer.Levels[0].InfectTo3 == 0)
                    {
                        GoalImage3.sprite = Resources.Load<Sprite>("bw vapor");
                    }
                    if (levelContainer.Levels[0].InfectTo3 == 1)
                    {
                        GoalImage3.sprite = Resources.Load<Sprite>("bw liquid");
                    }
                    if (levelContainer.Levels[0].InfectTo3 == 2)
                    {
                        GoalImage3.sprite = Resources.Load<Sprite>("bw blob");
                    }
                    if (levelContainer.Levels[0].InfectTo3 == 3)
                    {
                        GoalImage3.sprite = Resources.Load<Sprite>("bw solid");
                    }
                    if (levelContainer.Levels[0].InfectTo3 == 4)
                    {
                        GoalImage3.sprite = Resources.Load<Sprite>("bw crystal");
                    }
                    
                }
                else
                {
                    PercentToWin3 = false;
                    infectTo3 = -1; //no third goal: matches no gem
                    GoalImage3.gameObject.SetActive(false);
                    GoalText3.gameObject.SetActive(false);
                }

                // Thresholds are raw scores; ChkBeaker shows a beaker once the rolling end score
                // reaches its value.
                beakerLevel1 = levelContainer.Levels[0].BeakerLevel1;
                beakerLevel2 = levelContainer.Levels[0].BeakerLevel2;
                beakerLevel3 = levelContainer.Levels[0].BeakerLevel3;

                // The beginning panel, made active in Awake, shows the level's GoalText in its
                // first child Text.
                Text beginningText = beginning.GetComponentInChildren<Text>();
                beginningText.text = levelContainer.Levels[0].GoalText;
                #endregion

                #region set refrence variables
                // Seconds for the bomb countdown; the board loop below writes this value into each
                // bomb label, so it has to be set first.
                timeRemaining = levelContainer.Levels[0].BombTime; //must be final!
                LevelBackground.sprite = Resources.Load<Sprite>(levelContainer.Levels[0].LevelBackground); //set the background image.
                // Number of extra queue entries visible besides the current one; see
                // numOfAttackersToDisplay.
                numOfAttackersToDisplay = levelContainer.Levels[0].NumberofAttackersShown; //how many attackers to display.
                // Scene object found by name; attack and checkPattern clone it as floating score
                // text, so it must carry a TextMesh.
                timer = GameObject.Find("Timer");

                patSize = 0;
                bombcounter = 0;
                // Keeps the inspector value of _scoreIncrement before Score starts overwriting it.
                scoreIncrementStart = _scoreIncrement;
                
                // MovesText is the live move counter: Click lowers it, Update parses it to end
                // play at zero, and ScoreMoves counts it down while scoring.
                MovesText.text = levelContainer.Levels[0].Moves.ToString();
                _attackers = levelContainer.Levels[0].Moves;

                // Previous best for this level, 0 when none is stored; shown now and again on the
                // end menu, before END may overwrite the stored value.
                highScore = PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "Score");
                HighScoreText.text = HighScoreText.text + (highScore).ToString();
                
                turn = 0;
                #endregion

                _arrayOfShapes = new GameObject[_gridWidth, _gridHeight];        //initialize _arrayOfShape
                _arrayOfBackground = new GameObject[_gridWidth, _gridHeight];    //initialize _arrayOfBackground

                // Queues get one slot per move, so Directions and Attackers in the level must list
                // at least Moves entries.
                _arrayOfAttackers = new GameObject[_attackers];    //initialize _arrayOfAttackers
                _arrayOfDirections = new GameObject[_attackers];   //initialize _arrayOfDirections

                #region Load 2D array
                // Board holds two comma-separated entries per cell, column by column from x 0 and,
                // within a column, from y 0 upward: a shape code, then a background code. For a 2
                // by 2 grid, "0,o,-1,p1,3,o,5,b" gives (0,0) gem 0 on a plain tile, (0,1) a random
                // gem on p1, (1,0) gem 3 on a plain tile and (1,1) a bomb on a blank tile.
                string[] boardEntries = (levelContainer.Levels[0].Board).Split(',');
                // Local counter over boardEntries that shadows the tutorial field i; it advances
                // twice per cell.
                int i = 0;
                pat = 0;
                bombcount = 0;
                float posX = 0f;
                float posY = 0f;
                // Counts every entry equal to "5", shape and background codes alike, over all 2 *
                // width * height entries to size the bomb label array.
                for (int y = 0; y < _gridWidth * _gridHeight * 2; y++)
                {
                    if (boardEntries[y] == "5")
                    {
                        bombcount++;
                    }
                }

                _arrayOfBombs = new Text[bombcount];
                // posX steps by 0.8 per column and is rounded to two decimals at each step, giving
                // 0, 0.8, 1.6, 2.4 and so on; attack rebuilds the same values, so the rounding
                // keeps the two in exact agreement.
                for (int x = 0; x <= _gridWidth-1; x++)
                {
                    if (x == 0)
                    {
                        posX = 0f;
                    }
                    else
                    {
                        posX = posX + 0.8f;
                        posX = Mathf.Round(posX * 100f) / 100f;

                    }
                    for (int y = 0; y <= _gridHeight-1; y++)
                    {
                        if (y == 0)
                        {
                            posY = 0f;
                        }
                        else
                        {
                            posY = posY + 0.8f;
                            posY = Mathf.Round(posY * 100f) / 100f;
                        }
                        // Shape code: -1 draws a random gem, 0 or more places that gem code, -2 or
                        // less places a blank; Int32.Parse throws on a non-numeric entry.
                        int res = Int32.Parse(boardEntries[i]);
                        if (res == -1)
                        {
                            // Redraws until the gem differs from all three goal codes, so random
                            // cells never start as a goal gem; the gem range must contain at least
                            // one code that is not a goal.
                            int rand = Random.Range(_BeginningGemIndex, _EndGemMinusIndex + 1);
                            while (rand == infectTo || rand == infectTo2 || rand == infectTo3)
                            {
                                rand = Random.Range(_BeginningGemIndex, _EndGemMinusIndex + 1);
                            }

                            if (rand == infectTo)
                            {
                                infectToCount++;
                            }
                            if (rand == infectTo2)
                            {
                                infectToCount2++;
                            }
                            if (rand == infectTo3)
                            {
                                infectToCount3++;
                            }

                            // Created at the cell's world position and parented to the board; the
                            // tag holds the gem code so later checks read the type from the tag.
                            GameObject _gem = Instantiate(_listOfGems[rand], new Vector3(posX, posY, 0f), transform.rotation);
                            _gem.transform.parent = GameBoard.transform;
                            _gem.tag = rand.ToString();
                            _arrayOfShapes[x, y] = _gem;

                            // Maps the gem code to its colour entry: 0 to 1, 1 to 4, 2 to 3, 3 to
                            // 0, 4 to 2.
                            int c = 0;

                            if  (rand == 0)
                            {
                                c = 1;
                            }
                            if (rand == 1)
                            {
                                c = 4;
                            }
                            if (rand == 2)
                            {
                                c = 3;
                            }
                            if (rand == 3)
                            {
                                c = 0;
                            }
                            if (rand == 4)
                            {
                                c = 2;
                            }
                            _gem.GetComponent<Renderer>().material.color = colorList[c];

                            _arrayOfShapes[x, y] = _gem;
                        }
                        // An explicit gem code may equal a goal code, so cells can start already
                        // converted.
                        if (res > -1)
                        {
                            int g = res;

                            if (g == infectTo)
                            {
                                infectToCount++;
                            }
                            if (g == infectTo2)
                            {
                                infectToCount2++;
                            }
                            if (g == infectTo3)
                            {
                                infectToCount3++;
                            }

                            GameObject _gem = Instantiate(_listOfGems[g], new Vector3(posX, posY, 0f), transform.rotation);
                            _gem.transform.parent = GameBoard.transform;

                            // A bomb turns on the shared timer label and its background, writes
                            // the starting time such as ":30", and records the label in the next
                            // _arrayOfBombs slot.
                            if (g == 5)
                            {
                                BombBackground.SetActive(true);
                                BombTimerText.gameObject.SetActive(true);
                                BombTimerText.text = ":" + timeRemaining.ToString();
                                _arrayOfBombs[bombcounter] = BombTimerText;
                                bombcounter++;
                              
                                g = g + bombsize;
                                
                            }
                          
                            // For a bomb the tag is 5 plus bombsize; detonate looks for tags 5 to
                            // 8.
                            _gem.tag = g.ToString();

                            int c = 0;

                            if (g == 0)
                            {
                                c = 1;
                            }
                            if (g == 1)
                            {
                                c = 4;
                            }
                            if (g == 2)
                            {
                                c = 3;
                            }
                            if (g == 3)
                            {
                                c = 0;
                            }
                            if (g == 4)
                            {
                                c = 2;
                            }
                            if (g == 5)
                            {
                                c = 5;
                            }

                            _gem.GetComponent<Renderer>().material.color = colorList[c];

                            _arrayOfShapes[x, y] = _gem;

                        }
                        // Blank cells use prefab 6 and tag "1000"; attack skips that tag and Click
                        // refuses it because 1000 is not below 6.
                        if (res <= -2)
                        {

                            GameObject _gem = Instantiate(_listOfGems[6], new Vector3(posX, posY, 0f), transform.rotation);
                            _gem.transform.parent = GameBoard.transform;
                            _gem.tag = "1000";
                            _arrayOfShapes[x, y] = _gem;
                        }

                        // Moves from the shape code to this cell's background code.
                        i = i + 1;


                        // Background codes: p1, p2 and p3 place pattern tiles and raise their
                        // pattern's size, "o" places a plain tile and "b" places a blank tile and
                        // raises blankCount.
                        if (boardEntries[i] == "p1")
                        {
                            GameObject pattern1 = Instantiate(p1Pattern, new Vector3(posX, posY, 0f), transform.rotation);
                            pattern1.transform.parent = GameBoard.transform;
                            _arrayOfBackground[x, y] = pattern1;
                            p1size = p1size + 1;
                        }
                        if (boardEntries[i] == "p2")
                        {
                            GameObject pattern2 = Instantiate(p2Pattern, new Vector3(posX, posY, 0f), transform.rotation);
                            pattern2.transform.parent = GameBoard.transform;
                            _arrayOfBackground[x, y] = pattern2;
                            p2size = p2size + 1;
                        }
                        if (boardEntries[i] == "p3")
                        {
                            GameObject pattern3 = Instantiate(p3Pattern, new Vector3(posX, posY, 0f), transform.rotation);
                            pattern3.transform.parent = GameBoard.transform;
                            _arrayOfBackground[x, y] = pattern3;
                            p3size = p3size + 1;
                        }
                        if (boardEntries[i] == "o")
                        {
                            GameObject backgroundTile = Instantiate(background, new Vector3(posX, posY, 0f), transform.rotation);
                            backgroundTile.transform.parent = GameBoard.transform;
                            _arrayOfBackground[x, y] = backgroundTile;
                        }
                        if (boardEntries[i] == "b")
                        {
                            GameObject blankTile = Instantiate(_listOfGems[6], new Vector3(posX, posY, 0f), transform.rotation);
                            blankTile.transform.parent = GameBoard.transform;
                            _arrayOfBackground[x, y] = blankTile;
                            blankCount++;
                        }
                        // Moves on to the next cell's shape code.
                        i = i + 1;
                    }
                }
                #endregion

                #region Load Directions
                // Directions gives one direction-prefab index per move; each prefab's tag lists
                // the direction codes Click applies.
                string[] directionIndexes = (levelContainer.Levels[0].Directions).Split(',');

                #region declare _gem variable
                for (int i0 = 0; i0 <= _attackers - 1; i0++)
                {
                    int c;
                    // -1 picks a random prefab index from RangeOfDirections, written as "low,high"
                    // with both ends included, e.g. "2,5" gives 2 to 5.
                    if (Int32.Parse(directionIndexes[i0]) == -1)
                    {
                        string[] range = (levelContainer.Levels[0].RangeOfDirections).Split(',');
                        c = Random.Range(Int32.Parse(range[0]), Int32.Parse(range[1]) + 1);
                    }
                    else
                    {
                        c = Int32.Parse(directionIndexes[i0]);
                    }
                    
                    // Queue entry i0 sits at x 0.9 + i0 and y 7.5, above the board; Click shifts
                    // every entry left by 1 per turn, which keeps the current entry at x 0.9.
                    GameObject _directions = Instantiate(_listOfDirections[c], new Vector3(0.9f + 1f * i0, 7.5f, -0.2f), transform.rotation);
                    _directions.transform.parent = GameBoard.transform;

                    // Only indices 0 to numOfAttackersToDisplay start visible, e.g. a value of 2
                    // shows three entries.
                    if (i0 > numOfAttackersToDisplay)
                    {
                        _directions.SetActive(false);
                    }

                    _arrayOfDirections[i0] = _directions;
                }
                #endregion
                #endregion

                #region Load Attackers
                // Attackers follow the same format as Directions, with -1 drawing from
                // RangeOfAttackers; Click reads each attacker prefab's tag as the numeric attack
                // code.
                string[] attackerIndexes = (levelContainer.Levels[0].Attackers).Split(',');

                #region declare _gem variable
                for (int i0 = 0; i0 <= _attackers - 1; i0++)
                {
                    int c;
                    if (Int32.Parse(attackerIndexes[i0]) == -1)
                    {
                        string[] range = (levelContainer.Levels[0].RangeOfAttackers).Split(',');
                        c = Random.Range(Int32.Parse(range[0]), Int32.Parse(range[1]) + 1);
                    }
                    else
                    {
                        c = Int32.Parse(attackerIndexes[i0]);
                    }

                    // Placed at the same x and y as its direction entry, differing only in z.
                    GameObject attackerObject = Instantiate(_listOfAttackers[c], new Vector3(0.9f + 1f * i0, 7.5f, -0.15f), transform.rotation);
                    attackerObject.transform.parent = GameBoard.transform;

                    if (i0 > numOfAttackersToDisplay)
                    {
                        attackerObject.SetActive(false);
                    }

                    _arrayOfAttackers[i0] = attackerObject;
                }
                #endregion
                #endregion

                //set initial timer for scoring
                ScoretimeRemaining = 1.4f;

                // A credits level hides the game UI and info panel, shows the credits and never
                // enters INTRO or PLAYING.
                if (levelContainer.Levels[0].InfectTo == 100)
                {
                    //for credits
                    UI.SetActive(false);
                    Info.SetActive(false);
                    Credits.SetActive(true);
                    GM.SetGameState(GameState.CREDITS);
                }
                else
                {
                    // Normal levels enter INTRO, where Update runs the tutorial or the start panel
                    // before play.
                    GM.SetGameState(GameState.INTRO);
                }
            }
        }

	    private int patSize;

        /// <summary>
        /// Runs the state machine once per frame. The state checks follow each other without else,
        /// so a state change made in one block is handled by the next block in the same frame; e.g.
        /// PLAYING switching to SCORING starts move scoring at once.
        /// </summary>
        void Update()
        {
            if (GM.gameState == GameState.INTRO)
            {
                print("Screen Width: " + Screen.width.ToString() + ", Screen Height: " + Screen.height.ToString());
                // The tutorial runs only when the level has one and it has not finished; otherwise
                // the else branch handles the plain start panel.
                if (levelContainer.Levels[0].HasTutorial == 1 && !TutorialDone )                    //if tutorial is on
                {

                    // Nothing is shown until RightDoor is inactive.
                    if (!RightDoor.activeSelf || RightDoor ==null)
                    {
                        TutorialCanvas.SetActive(true);

                        #region Display Text
                        // The first message appears without a tap; i then becomes 1, so the next
                        // tap shows message 1.
                        if (i == 0)
                        {
                            Character.SetActive(true);
                            ThoughtBubble.SetActive(true);

                            TutorialText.text = levelContainer.Levels[0].TutorialMessages[i].Text;
                            ThoughtBubble.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionX, levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionY, 0f);
                            ThoughtBubble.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].TextAreaWidth, levelContainer.Levels[0].TutorialMessages[i].TextAreaHeight);


                            IntroAudioSource.clip = Resources.Load<AudioClip>(levelContainer.Levels[0].TutorialMessages[i].Audio);
                            IntroAudioSource.Play();
                            if (levelContainer.Levels[0].TutorialMessages[i].HasPointer == 1)
                            {
                                Pointer.SetActive(true);
                                Pointer.GetComponent<Image>().sprite = Resources.Load<Sprite>(levelContainer.Levels[0].TutorialMessages[i].Pointer);
                                Pointer.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].PointerWidth, levelContainer.Levels[0].TutorialMessages[i].PointerHeight);
                                Pointer.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].PointerPositionX, levelContainer.Levels[0].TutorialMessages[i].PointerPositionY, 0f);
                                Pointer.transform.localScale = new Vector3(1f, levelContainer.Levels[0].TutorialMessages[i].PointerScaleY, 1f);
                            }
                            i++;
                        }

                        // Each tap shows the message at i, stopping the previous audio clip first,
                        // and then advances i.
                        if (Input.GetButtonDown("Fire1"))
                        {

                            if (i <= levelContainer.Levels[0].TutorialMessages.Length - 1)
                            {
                                TutorialText.text = levelContainer.Levels[0].TutorialMessages[i].Text;
                                ThoughtBubble.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionX, levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionY, 0f);
                                ThoughtBubble.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].TextAreaWidth, levelContainer.Levels[0].TutorialMessages[i].TextAreaHeight);
                                IntroAudioSource.Stop();
                                IntroAudioSource.clip = Resources.Load<AudioClip>(levelContainer.Levels[0].TutorialMessages[i].Audio);
                                IntroAudioSource.Play();

                                if (levelContainer.Levels[0].TutorialMessages[i].HasPointer == 1)
                                {
                                    Pointer.SetActive(true);
                                    Pointer.GetComponent<Image>().sprite = Resources.Load<Sprite>(levelContainer.Levels[0].TutorialMessages[i].Pointer);
                                    Pointer.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].PointerWidth, levelContainer.Levels[0].TutorialMessages[i].PointerHeight);

                                    //START ADJUST FOR RATIO
                                    //current height = 2560x1536
                                    int heightPositionAdjustment = 0;
                                    // Screen height adjustments run from the largest limit to the
                                    // smallest and each matching test overwrites the last, so the
                                    // smallest matching limit wins. For a height of 1200 the 2560,
                                    // 1920 and 1280 tests all match, giving -15 when
                                    // PointerPositionY is below 300 and -48 otherwise.
                                    if (Screen.height <= 2560)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionY < 300)
                                        {
                                            heightPositionAdjustment = 0;
                                        }
                                        else
                                        {
                                            heightPositionAdjustment = -32;
                                        }
                                    }

                                    //Galaxy Tab S2 10in
                                    if (Screen.height <= 1920)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionY < 500)
                                        {
                                            heightPositionAdjustment = 0;
                                        }
                                        else
                                        {
                                            heightPositionAdjustment = 40;
                                        }
                                    }

                                    //iPad Pro 12in2x1536
                                    if (Screen.height <= 1280)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionY < 300)
                                        {
                                            heightPositionAdjustment = -15;
                                        }
                                        else
                                        {
                                            heightPositionAdjustment = -48;
                                        }

                                    }
                                    if (Screen.height <= 800)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionY < 300)
                                        {
                                            heightPositionAdjustment = -5;
                                        }
                                        else if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionY > 500)
                                        {
                                            heightPositionAdjustment = 25;
                                        }
                                        else
                                        {
                                            heightPositionAdjustment = -18;

                                        }
                                    }

                                    int widthPositonAdjustement = 0;
                                    // Width adjustments apply only at the exact widths listed; any
                                    // other width leaves the offset at 0.
                                    if (Screen.width == 480)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionX > -200)
                                        {
                                            widthPositonAdjustement = 0;
                                        }
                                        else
                                        {
                                            widthPositonAdjustement = -25;

                                        }
                                    }
                                    if (Screen.width == 768)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionX < 60)
                                        {
                                            widthPositonAdjustement = 0;
                                        }
                                        else
                                        {
                                            widthPositonAdjustement = -5;
                                        }
                                    }
                                    if (Screen.width == 800)
                                    {
                                        widthPositonAdjustement = 0;
                                    }
                                    if (Screen.width == 1080)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionX > -200)
                                        {
                                            widthPositonAdjustement = 0;
                                        }
                                        else
                                        {
                                            widthPositonAdjustement = -40;

                                        }
                                    }
                                    if (Screen.width == 1600)
                                    {
                                        if (levelContainer.Levels[0].TutorialMessages[i].PointerPositionX > -200)
                                        {
                                            widthPositonAdjustement = 0;
                                        }
                                        else
                                        {
                                            widthPositonAdjustement = -15;

                                        }
                                    }

                                    // The pointer goes to the message's position plus both
                                    // offsets, e.g. an X of -250 at width 1080 becomes -290.
                                    Pointer.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].PointerPositionX + widthPositonAdjustement, levelContainer.Levels[0].TutorialMessages[i].PointerPositionY + heightPositionAdjustment, 0f);
                                    Pointer.transform.localScale = new Vector3(1f, levelContainer.Levels[0].TutorialMessages[i].PointerScaleY, 1f);
                                }
                                else
                                {
                                    // Messages without a pointer hide it.
                                    Pointer.SetActive(false);
                                }
                               // A message can play a move: the state is set to PLAYING so Click
                               // passes its state test, Click handles the same tap because
                               // GetButtonDown stays true for this frame, and INTRO is restored
                               // afterward.
                               if (levelContainer.Levels[0].TutorialMessages[i].ChangeGameState == 1 && levelContainer.Levels[0].TutorialMessages[i].GameState == "Playing")
                                {
                                    GM.SetGameState(GameState.PLAYING);
                                    Click();
                                    GM.SetGameState(GameState.INTRO);
                                }
                                i++;
                            }
                            else
                            {

                                // Past the last message the tutorial closes and play starts;
                                // return skips the rest of this frame's Update.
                                if (Pointer.activeSelf)
                                {
                                    Pointer.SetActive(false);
                                }
                                Character.SetActive(false);
                                ThoughtBubble.SetActive(false);
                                TutorialCanvas.SetActive(false);
                                TutorialDone = true;
                                GM.SetGameState(GameState.PLAYING);
                                return;
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // Levels without a tutorial, or with a finished one, pass through here.
                    TutorialDone = true;
                    if (!RightDoor.activeSelf || RightDoor == null)
                    {
                        if (!IsStartIntroDone)
                        {
                            // The start panel is shown only for levels without a tutorial, and the
                            // pause button is disabled while it is up.
                            if (levelContainer.Levels[0].HasTutorial == 0)
                            {
                                PauseButton.enabled = false;
                                StartIntro.SetActive(true);
                                IsStartIntroDone = true;
                            }
                        }
                        else
                        {
                            // Once the start panel has been closed, play begins; IntroFinished
                            // stops this from repeating.
                            if (!StartIntro.activeSelf && IntroFinished ==0)
                            {
                                GM.SetGameState(GameState.PLAYING);
                                PauseButton.enabled = true;
                                IntroFinished = 1;
                            }
                        }
                    }  
                }
            }

            // While PLAYING, each frame runs the bomb countdown, takes a tap, updates the score
            // label, rechecks patterns and goals, and then decides whether play is over.
            if (GM.gameState == GameState.PLAYING)
            {
                print("Screen Wiidth: " + Screen.height.ToString());
                PauseButton.enabled = true;
                
                TutorialCanvas.SetActive(false);    //turn off tutorial text
                InfoButton.enabled = true;          //allow user to read background history on the level
                // The countdown runs only while a bomb exists and not all bombs have been defused
                // by lightning; otherwise the label stays at ":00".
                if (BombBackground.activeSelf)      //if bomb is active
                {
                    if (bombdefusedcount < _arrayOfBombs.Length)
                    {
                        bombTimer();
                    }
                    else
                    {
                        BombTimerText.text = ":" + "00";
                    }
                }

                Click();

                #region update score

                ScoreText.text = _scoreTotal.ToString();
                #endregion

                #region check patterns
                // PatternCount is cleared before the three checks so it ends as the number of
                // complete patterns this frame; the checks also refresh the goal counts that
                // checkConditions reads next.
                PatternCount = 0;
                checkPattern(p1size, "p1");
                checkPattern(p2size, "p2");
                checkPattern(p3size, "p3");
                checkConditions();
                #endregion

                #region Switch between PLAYING and SCORING
                // The single | evaluates both tests. Play ends when the move counter text reads 0
                // or the goals are met, since chkWin is 1 after every checkConditions call.
                if ((Int32.Parse(MovesText.text) == 0 | win >= chkWin))
                {
                    GM.SetGameState(GameState.SCORING);
                }
                else
                {
                    if (win >= chkWin)
                    {
                        Debug.Log("50000");
                    }
                }
                #endregion
            }

            #region if  SCORING
            // SCORING first counts down the remaining moves, then scores complete patterns, then
            // moves to END.
            if (GM.gameState == GameState.SCORING)
            {
                InfoButton.enabled = false;
                PauseButton.enabled = false;

                {
                    // A new ScoreMoves coroutine starts every frame with the current move text.
                    // All coroutines started before the first one finishes share a count, so the
                    // first to finish lowers the text and adds 1000 and the rest find the text
                    // already lowered. Once the text reads 0, the following coroutines set
                    // IsMovesScoringFinished.
                    int firstPass = Int32.Parse(MovesText.text);

                    movesLeftOver = _attackers;
                    StartCoroutine(ScoreMoves(firstPass));

                    // Pattern scoring starts only after the move countdown and runs until
                    // ScoreTimer ends it.
                    if (IsMovesScoringFinished && !IsPatternScoringFinished)
                    {

                        // Caps a long pause: on the frame after the pattern checks, a remaining
                        // time above 5 is cut to 3. For example, 12 scored cells give 1.4 + 0.75 +
                        // 6 = 8.15 seconds, which becomes 3.
                        if (ScoretimeRemaining > 5)
                        {
                            ScoretimeRemaining = 3;
                        }
                        PatternCount = 0; //used for scoring
                        // Each pattern is checked once in SCORING; the check adds 0.25 seconds
                        // and, for a complete pattern, 250 points and 0.5 seconds per cell.
                        if (!CheckPatternScoreP1Finished)
                        {
                            ScoretimeRemaining = ScoretimeRemaining + .25f;

                            checkPattern(p1size, "p1");
                            CheckPatternScoreP1Finished = true;
                        }
                        if (!CheckPatternScoreP2Finished)
                        {
                            ScoretimeRemaining = ScoretimeRemaining + .25f;

                            checkPattern(p2size, "p2");
                            CheckPatternScoreP2Finished = true;
                        }
                        if (!CheckPatternScoreP3Finished)
                        {
                            ScoretimeRemaining = ScoretimeRemaining + .25f;

                            checkPattern(p3size, "p3");
                            CheckPatternScoreP3Finished = true;
                        }

                        ScoreTimer();
                    }

                    // END follows once both parts of scoring are done.
                    if (IsMovesScoringFinished && IsPatternScoringFinished)
                    {
                        GM.SetGameState(GameState.END);
                    }
                }
            }
            #endregion

            #region if END
            // END shows the end menu and stores results once, guarded by EndShowing, then advances
            // the shown score every frame.
            if (GM.gameState == GameState.END)
            {
                //enable END GAME MENU
                end.SetActive(true);
                //show end game score
                if(!EndShowing)
                {
                    //set won statistics
                    var won = "playerlevel" + m_levelnumber + "Won";
                    // The won flag for this level is written only while it is still 0 and this run
                    // met its goals.
                    int wonInt = PlayerPrefs.GetInt(won);
                    if(wonInt==0 && win ==1)
                    {
                        PlayerPrefs.SetInt(won, win);
                    }

                    //set highscore statistics
                    if (PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "Score")==0)
                    {
                        // When no score is stored (0) the total is written; otherwise the stored
                        // value is replaced only by a higher total.
                        PlayerPrefs.SetInt("playerlevel" + m_levelnumber +"Score", _scoreTotal);
                    }
                    else
                    {
                        if(_scoreTotal > PlayerPrefs.GetInt("playerlevel" + m_levelnumber +"Score"))
                        {
                            PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "Score", _scoreTotal);
                        }
                    }
                    // highScore was read in Start, so the end menu shows the best from before this
                    // run.
                    EndHighScore.text = EndHighScore.text + " " + highScore;                  
                    
                    EndShowing = true;
                }

                // Runs every END frame to advance the rolling score and the beakers.
                CountScore();
            }
            #endregion

            #region if CREDITS
            // Credits levels hide and disable the back-to-level button.
            if (GM.gameState == GameState.CREDITS)
            {
                BackToLevelButton.image.enabled = false;
                BackToLevelButton.enabled = false;
                BackToLevelButton.interactable = false;
            }
            #endregion
        }

        /// <summary>
        /// Waits half a second, then writes the given count minus one to the move counter and adds
        /// 1000 points only if the text changed, so overlapping coroutines with the same count
        /// score a move once. With a count of 0 it waits and then marks move scoring finished.
        /// </summary>
        IEnumerator ScoreMoves(int moves)
        {
            if (moves > 0)
            {
                yield return new WaitForSeconds(0.5f);
                moves--;
                if (MovesText.text != moves.ToString())
                {
                    _scoreTotal = _scoreTotal + 1000;
                    ScoreText.text = _scoreTotal.ToString();

                }
                MovesText.text = moves.ToString();

            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                IsMovesScoringFinished = true;
            }
        }
        
        /// <summary>
        /// Handles one tap on the board: it uses the next queued attacker on the tapped gem and on
        /// each offset named by the attacker's direction codes, then advances the queue and lowers
        /// the move counter. It acts only on the frame Fire1 goes down, while moves remain and the
        /// state is PLAYING.
        /// </summary>
        public void Click()
        {
            if (Input.GetButtonDown("Fire1") && (_attackers - turn > 0) && GM.gameState == GameState.PLAYING)//when mouse button is pressed
            {
                // Only colliders on layer 9 can be hit: mask 1 << 9 = 512.
                int layerBackground = 9;
                int mask = 1 << layerBackground;

                // A raycast with zero direction tests the point under the pointer, converted to
                // world space by the main camera.
                RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1f, mask);
                if (hit2d)//if raycast has hit a collider
                {
                    // Locked cells are refused before parsing; otherwise the tag must be a number
                    // below 6, which admits gems 0 to 4 and the bomb 5 and refuses blanks tagged
                    // 1000.
                    if (hit2d.transform.tag != "locked" && Int32.Parse(hit2d.transform.tag) < 6)
                    {
                        attackX = 0.0f;
                        attackY = 0.0f;

                        if (hit2d.transform != null && turn <= _attackers - 1)//
                        {
                            Vector3 mpos = hit2d.transform.position;
                            // The queue row sits at y 7.5, so positions of 7 and above are not
                            // treated as board cells.
                            if (mpos.y < 7)
                            {
                                //store object in _FirstObject
                                _FirstObject = hit2d.transform.gameObject;

                                // The attacker's tag is the attack code that attack switches on.
                                attackGem = Int32.Parse(_arrayOfAttackers[turn].tag);
                                // An offset of (0, 0) converts the tapped cell itself before the
                                // direction offsets are applied.
                                attack(attackX, attackY);//perform attack based on _attackers emitter is not affected by pre direction

                                // The direction entry's tag holds comma-separated codes, each
                                // applied in turn, e.g. "00,01" hits the cells at +x and -x of the
                                // tap.
                                string[] directions = _arrayOfDirections[turn].tag.Split(',');

                                #region iterate through directions
                                for (int z = 0; z < directions.Length; z++)//iterate thorugh directions
                                {
                                    string direction = directions[z];

                                    #region Random Directions
                                    // -1 picks a random single-step direction: Random.Range(0, 8)
                                    // gives 0 to 7, values 4 to 7 choose one of the diagonals 08
                                    // to 11 and values 0 to 3 map to 00 to 03, so each of the
                                    // eight neighbours has a one-in-eight chance.
                                    if (direction == "-1")
                                    {
                                        int draw = Random.Range(0, 8);
                                        if (draw >= 4)
                                        {
                                            int diagonal = Random.Range(8, 12);
                                            switch (diagonal)
                                            {
                                                case 8:
                                                    direction = "08";
                                                    break;
                                                case 9:
                                                    direction = "09";
                                                    break;
                                                case 10:
                                                    direction = "10";
                                                    break;
                                                case 11:
                                                    direction = "11";
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            switch (draw)
                                            {
                                                case 0:
                                                    direction = "00";
                                                    break;
                                                case 1:
                                                    direction = "01";
                                                    break;
                                                case 2:
                                                    direction = "02";
                                                    break;
                                                case 3:
                                                    direction = "03";
                                                    break;
                                            }
                                        }
                                    }
                                    #endregion

                                    // Offsets are in world units, one cell being 0.8: 00 is +x, 01
                                    // -x, 02 +y and 03 -y, 04 to 07 reach two cells in those same
                                    // directions, 08 to 11 are the single diagonals and 12 to 15
                                    // reach two cells diagonally. Unknown codes do nothing.
                                    switch (direction)  //change in direction
                                    {
                                        case "00":
                                            attackX = 0.8f;
                                            attackY = 0f;
                                            attack(attackX, attackY);
                                            break;
                                        case "01":
                                            attackX = -0.8f;
                                            attackY = 0f;
                                            attack(attackX, attackY);
                                            break;
                                        case "02":
                                            attackX = 0f;
                                            attackY = 0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "03":
                                            attackX = 0f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "04":
                                            attackX = 0.8f;
                                            attackY = 0f;
                                            attack(attackX, attackY);
                                            attackX = 1.6f;
                                            attackY = 0f;
                                            attack(attackX, attackY);
                                            break;
                                        case "05":
                                            attackX = -0.8f;
                                            attackY = 0f;
                                            attack(attackX, attackY);
                                            attackX = -1.6f;
                                            attackY = 0f;
                                            attack(attackX, attackY);
                                            break;
                                        case "06":
                                            attackX = 0f;
                                            attackY = 0.8f;
                                            attack(attackX, attackY);
                                            attackX = 0f;
                                            attackY = 1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "07":
                                            attackX = 0f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            attackX = 0f;
                                            attackY = -1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "08":
                                            attackX = 0.8f;
                                            attackY = 0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "09":
                                            attackX = 0.8f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "10":
                                            attackX = -0.8f;
                                            attackY = 0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "11":
                                            attackX = -0.8f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "12":
                                            attackX = 0.8f;
                                            attackY = 0.8f;
                                            attack(attackX, attackY);
                                            attackX = 1.6f;
                                            attackY = 1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "13":
                                            attackX = 0.8f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            attackX = 1.6f;
                                            attackY = -1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "14":
                                            attackX = -0.8f;
                                            attackY = 0.8f;
                                            attack(attackX, attackY);
                                            attackX = -1.6f;
                                            attackY = 1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "15":
                                            attackX = -0.8f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            attackX = -1.6f;
                                            attackY = -1.6f;
                                            attack(attackX, attackY);
                                            break;
                                    }
                                }//finsih checking direction
                                #endregion

                                _arrayOfAttackers[turn].GetComponent<AudioSource>().PlayOneShot(impact, 1);

                                // The used entry is hidden before the queue is shifted.
                                _arrayOfDirections[turn].SetActive(false);
                                _arrayOfAttackers[turn].SetActive(false);

                                #region turn off and turn on
                                //switch off attackers and _directions
                                turn = turn + 1;
                                // Every entry moves left by 1 unit, and only turn through turn +
                                // numOfAttackersToDisplay stay visible; e.g. with a display value
                                // of 2 and turn now 1, entries 1, 2 and 3 show.
                                for (int l = 0; l <=_attackers -1; l++)
                                {
                                    _arrayOfDirections[l].transform.position = new Vector3(_arrayOfDirections[l].transform.position.x - 1.0f, _arrayOfDirections[l].transform.position.y, -0.2f);
                                    _arrayOfAttackers[l].transform.position = new Vector3(_arrayOfAttackers[l].transform.position.x - 1.0f, _arrayOfAttackers[l].transform.position.y, -0.15f);
                                    if (l >= turn && l < turn + (numOfAttackersToDisplay+1))
                                    {
                                        _arrayOfDirections[l].SetActive(true);
                                        _arrayOfAttackers[l].SetActive(true);
                                    }
                                    else
                                    {
                                        _arrayOfDirections[l].SetActive(false);
                                        _arrayOfAttackers[l].SetActive(false);
                                    }
                                }
                                #endregion
                            }

                        }

                        // One move is taken from the counter for each accepted tap; Update ends
                        // play when it reads 0.
                        int moves = Int32.Parse(MovesText.text);
                        moves = moves - 1;
                        MovesText.text = moves.ToString();
                    }
                }
            }
        }

        IEnumerator TimeToWait(float sec)
        {
            yield return new WaitForSeconds(sec);
        }
        
        /// <summary>
        /// Explodes every bomb on the board: each bomb cell becomes gem 4 and the eight cells
        /// around it are hit by attack code 500, which turns them to gem 4 as well. Afterwards the
        /// state is set to PLAYING and patterns are rechecked.
        /// </summary>
        public void detonate()//detonate the bomb
        {
            attackX = 0.0f;
            attackY = 0.0f;
            
            //scan entire grid for bomb and then perform attack around bomb
            for (int x = 0; x <= _gridWidth - 1; x++)
            {
                for (int y = 0; y <= _gridHeight - 1; y++)
                {
                    // Bomb tags run from 5 to 8; locked cells are skipped before the tag is
                    // parsed.
                    if (_arrayOfShapes[x, y].tag != "locked" && (Int32.Parse(_arrayOfShapes[x, y].tag) >= 5) && (Int32.Parse(_arrayOfShapes[x, y].tag) <= 8))
                    {
                        // Clearing bombcounter stops bombTimer from calling detonate again.
                        bombcounter = 0;
                                               
                        // Retagging to 4 first lets attack handle the centre like a normal gem:
                        // gem 4 becomes gem 4, so the cell is replaced and Score awards 0.
                        _arrayOfShapes[x, y].tag = "4";
                        
                        SoundSource.clip = BombAudio;

                        BombParticle.transform.position = new Vector3(_arrayOfShapes[x, y].transform.position.x, _arrayOfShapes[x, y].transform.position.y, 0f);
                        BombParticle.Play();
                        SoundSource.Play();

                        
                        // The bomb becomes the reference cell, so the offsets below are measured
                        // from it.
                        _FirstObject = _arrayOfShapes[x, y].gameObject;
                        
                        attackGem = 500;
                        attackX = 0.0f;
                        attackY = 0.0f;
                        attack(attackX, attackY);//perform attack based on attack emitter is not affected by pre direction

                        // The eight neighbours, each one 0.8 cell away orthogonally or diagonally.
                        attackX = 0.8f;
                        attackY = 0f;
                        attack(attackX, attackY);
                        attackX = -0.8f;
                        attackY = 0f;
                        attack(attackX, attackY);
                        attackX = 0f;
                        attackY = 0.8f;
                        attack(attackX, attackY);
                        attackX = 0f;
                        attackY = -0.8f;
                        attack(attackX, attackY);
                        attackX = 0.8f;
                        attackY = 0.8f;
                        attack(attackX, attackY);
                        attackX = 0.8f;
                        attackY = -0.8f;
                        attack(attackX, attackY);
                        attackX = -0.8f;
                        attackY = 0.8f;
                        attack(attackX, attackY);
                        attackX = -0.8f;
                        attackY = -0.8f;
                        attack(attackX, attackY);
                        Destroy(BombParticle, 1);

                    }
                }
            }
            GM.SetGameState(GameState.PLAYING);
            #region check Pattern
            // Patterns are rechecked so goal counts and locks reflect the converted cells.
            PatternCount = 0;
            checkPattern(p1size, "p1");
            checkPattern(p2size, "p2");
            checkPattern(p3size, "p3");
            #endregion
        }
	    
        //check to see if the pattern is matched
        private void checkPattern(int psize, string pname)
        {
            // Counts, over the whole grid, the cells of pattern pname holding the goal gem and the
            // board totals of each goal gem, then acts on a complete pattern. The goal counts are
            // recounted from zero on every call, so the three calls per frame give the same
            // totals.
            infectToCount = 0;
            infectToCount2 = 0;
            infectToCount3 = 0;
            pat = 0;
            for (int x = 0; x <= _gridWidth - 1; x++)
            {
                for (int y = 0; y <= _gridHeight - 1; y++)
                {
                    // Tags are compared as text, so a cell counts when its tag equals the goal
                    // code written out, e.g. "3".
                    if (_arrayOfBackground[x,y].tag == pname && _arrayOfShapes[x,y].tag == infectTo.ToString())
                    {
                        pat++;
                    }
                    if (_arrayOfShapes[x, y].tag == infectTo.ToString())
                    {
                        infectToCount++;
                    }

                    if (_arrayOfShapes[x, y].tag == infectTo2.ToString())
                    {
                        infectToCount2++;
                    }
                    if (_arrayOfShapes[x, y].tag == infectTo3.ToString())
                    {
                        infectToCount3++;
                    }
                  
                    // Goal labels and Goal1 to Goal3 are written for every cell, so after the loop
                    // they hold the full-board counts.
                    PercentText.text = infectToCount.ToString() + "/" + GoalAmountToWin1.ToString();
                    Goal1 = infectToCount;
                    if (PercentToWin2)
                    {
                        GoalText2.text = infectToCount2.ToString() + "/" + GoalAmountToWin2.ToString();
                        Goal2 = infectToCount2;
                    }
                    if (PercentToWin3)
                    {
                        GoalText3.text = infectToCount3.ToString() + "/" + GoalAmountToWin3.ToString();
                        Goal3 = infectToCount3;
                    }
                }
            }
            // In SCORING a complete, non-empty pattern earns 250 points per cell, each shown as
            // floating text and adding half a second to the scoring pause.
            if (pat == psize && pat != 0 && GM.gameState == GameState.SCORING)
            {

                #region show pattern sccore
                for (int x = 0; x <= _gridWidth - 1; x++)
                {
                    for (int y = 0; y <= _gridHeight - 1; y++)
                    {
                        if (_arrayOfBackground[x, y].tag == pname && _arrayOfShapes[x, y].tag == infectTo.ToString())
                        {
                           
                            ScoretimeRemaining = ScoretimeRemaining+.5f;

                            // Floating "250" text cloned from the timer template at the cell and
                            // removed after 0.5 seconds.
                            GameObject floatingScore = Instantiate(timer, new Vector3(_arrayOfShapes[x, y].transform.position.x, _arrayOfShapes[x, y].transform.position.y, 0f), transform.rotation);
                            floatingScore.layer = 6;
                            floatingScore.GetComponent<TextMesh>().fontSize = 80;
                            floatingScore.GetComponent<TextMesh>().text = "250";
                            floatingScore.tag = "Untagged";
                            Destroy(floatingScore, .5f);

                            _scoreTotal = _scoreTotal + 250;
                            ScoreText.text = _scoreTotal.ToString();
                        }
                    }
                }
                #endregion
            }
                
            else if(pat == psize && GM.gameState == GameState.PLAYING)
            {
                // In PLAYING a complete pattern is counted and its cells are locked by disabling
                // their colliders, so raycasts miss them and attack skips their conversion. An
                // empty pattern also counts here but locks nothing.
                PatternCount ++;
                for (int x = 0; x <= _gridWidth - 1; x++)
                {
                    for (int y = 0; y <= _gridHeight - 1; y++)
                    {
                        if (_arrayOfBackground[x, y].tag == pname && _arrayOfShapes[x, y].tag == infectTo.ToString())
                        {
                            //lock pieces in place
                            _arrayOfShapes[x, y].GetComponent<Collider2D>().enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the previous burst of particle effects with three new ones placed at random
        /// grid indices.
        /// </summary>
        void DoShapeEffect()
        {
            // prepare destruction of effects
            foreach (GameObject effect in _currentParticleEffets)
            {
                Destroy(effect);
            }

            for (int i = 0; i <= 2; i++)
            {
                // Random.Range with ints excludes the upper limit, so adding 1 to GetUpperBound
                // gives 0 to width - 1 and 0 to height - 1, used directly as world x and y.
                _currentParticleEffets.Add(Instantiate(_particleEffect, new Vector3(Random.Range(0, _arrayOfShapes.GetUpperBound(0) + 1), 
                    Random.Range(0, _arrayOfShapes.GetUpperBound(1) + 1), -1), 
                    new Quaternion(0f, 0f, Random.Range(0f, 1000f), 100f)));
            }
        }

        /// <summary>
        /// Sets the label of the bomb at the given object's position to ":00"; a label matches when
        /// its x plus 0.2 and its y equal the bomb's, after rounding to two decimals.
        /// </summary>
        private void killTimer(GameObject bomb)
        {
            float bombx = 0f;
            for (int x = 0; x <= _arrayOfBombs.Length - 1; x++)
            {
                if (_arrayOfBombs[x]) // Null check in general - if object X doesn't exist, it can't have a position
                {
                    // Example: a label at x 1.4 gives 1.6, which matches a bomb at x 1.6.
                    bombx = _arrayOfBombs[x].transform.position.x + .2f;
                    bombx = Mathf.Round(bombx * 100f) / 100f;

                    float diffx = (bombx) - (bomb.transform.position.x);
                    diffx = Mathf.Round(diffx * 100f)/100f;
                    float diffy = (_arrayOfBombs[x].transform.position.y) - (bomb.transform.position.y);
                    diffy = Mathf.Round(diffy * 100f) / 100f;

                    if (diffx == 0f && diffy == 0f)
                    {
                        _arrayOfBombs[x].text = ":" + "00";
                    }
                }
            }
        }

	    /// <summary>
	    /// Converts the cell found at offset (x, y) from _FirstObject according to attackGem and
	    /// plays that attack's sound and particles; in PLAYING it then destroys the old gem, scores
	    /// the change with Score, shows the points and creates the new gem in its place. Each
	    /// cell's position is rebuilt alongside the search so the new gem lands where the old one
	    /// stood.
	    /// </summary>
	    private void attack(float x, float y)
	    {
	        //calculate the distance between clicked object and other objects
	        float posX = 0f;
	        float posY = 0f;
	        // posX and posY are rebuilt with the same 0.8 steps and rounding as Start, so they
	        // equal the cells' original placement.
	        for (int xx = 0; xx <= _gridWidth - 1; xx++)
	        {
	            if (xx == 0)
	            {
	                posX = 0f;
	            }
	            else
	            {
	                posX = posX + 0.8f;
	                posX = Mathf.Round(posX * 100f) / 100f;

	            }
	            for (int yy = 0; yy <= _gridHeight - 1; yy++)
	            {
	                if (yy == 0)
	                {
	                    posY = 0f;
	                }
	                else
	                {
	                    posY = posY + 0.8f;
	                    posY = Mathf.Round(posY * 100f) / 100f;
	                }
                    // Empty slots and blank cells tagged "1000" are never targets.
                    if (_arrayOfShapes[xx, yy] != null && _arrayOfShapes[xx, yy].tag != null && _arrayOfShapes[xx, yy].tag != "1000")
                    {
                        // Offsets are rounded to two decimals so they can be compared exactly with
                        // the requested values; a difference such as 2.4 - 1.6 can come out as
                        // 0.8000001, which rounds to 0.8.
                        float dx = _arrayOfShapes[xx, yy].transform.position.x - _FirstObject.transform.position.x;
                        dx = Mathf.Round(dx * 100f) / 100f;
                        float dy = _arrayOfShapes[xx, yy].transform.position.y - _FirstObject.transform.position.y;
                        dy = Mathf.Round(dy * 100f) / 100f;

                        if (dx == x && dy == y)
                        {
                            // Locked cells get gem -1, which keeps them out of conversion below
                            // while the attack effects still play.
                            if (_arrayOfShapes[xx, yy].tag != "locked")
                            {
                                gem = Int32.Parse(_arrayOfShapes[xx, yy].tag);
                            }
                            else
                            {
                                gem = -1;
                            }

                            // Lightning (900) only changes bombs: a bomb is swapped for gem 4
                            // keeping the bomb's colour, and bombdefusedcount rises. Other gems
                            // keep their code, so they are replaced with the same type and score 0
                            // below.
                            if (attackGem == 900) //lightning attack
                            {
                                
                                SoundSource.clip = ElectricAudio;

                                ParticleSystem partSystemObj = Instantiate(ElecParticle, new Vector3(_arrayOfShapes[xx, yy].transform.position.x, _arrayOfShapes[xx, yy].transform.position.y, 0f), transform.rotation);
                                partSystemObj.Play();
                                SoundSource.Play();
                             
                                
                                if (gem == 5)
                                {
                                    Destroy(_arrayOfShapes[xx, yy]);
                                    GameObject _gem = Instantiate(_listOfGems[4], new Vector3(posX, posY, 0f), transform.rotation);
                                    // Destroy takes effect after the current frame's update, so
                                    // the old object's colour can still be read here.
                                    _gem.GetComponent<Renderer>().material.color = _arrayOfShapes[xx,yy].GetComponent<Renderer>().material.color;
                                    _gem.transform.parent = GameBoard.transform;
                                    _gem.tag = "4";
                                    _arrayOfShapes[xx, yy] = _gem;
                                    bombdefusedcount++;
                                }
                                else
                                {
                                    newGem = gem;
                                }
                                Destroy(partSystemObj.gameObject, 1);
                            }
                            else
                            {
                                // Radiation (100) lowers the gem code by two, stopping at 0: 0, 1
                                // and 2 become 0, 3 becomes 1 and 4 becomes 2.
                                if (attackGem == 100)       //radiation attack
                                {
                                    SoundSource.clip = RadiationAudio;
                                   
                                    ParticleSystem partSystemObj = Instantiate(RadiationParticle, new Vector3(_arrayOfShapes[xx, yy].transform.position.x, _arrayOfShapes[xx, yy].transform.position.y, 0f), transform.rotation);
                                    partSystemObj.Play();
                                    SoundSource.Play();
                                    
                                    
                                    if (gem == 0)
                                    {
                                        newGem = 0;
                                    }
                                    if (gem == 1)
                                    {
                                        newGem = 0;
                                    }
                                    if (gem == 2)
                                    {
                                        newGem = 0;
                                    }
                                    if (gem == 3)
                                    {
                                        newGem = 1;
                                    }
                                    if (gem == 4)
                                    {
                                        newGem = 2;
                                    }
                                    Destroy(partSystemObj.gameObject, 1);

                                }
                                // Fire (200) lowers the code by one, stopping at 0: 0 and 1 become
                                // 0, 4 becomes 3.
                                if (attackGem == 200)      //fire attack
                                {
                                    SoundSource.clip = FireAudio;
                                    
                                    ParticleSystem partSystemObj = Instantiate(FireParticle, new Vector3(_arrayOfShapes[xx, yy].transform.position.x, _arrayOfShapes[xx, yy].transform.position.y, 0f), transform.rotation);
                                    partSystemObj.Play();
                                    SoundSource.Play();

                                    if (gem == 0)
                                    {
                                        newGem = 0;
                                    }
                                    if (gem == 1)
                                    {
                                        newGem = 0;
                                    }
                                    if(gem == 2)
                                    {
                                        newGem = 1;
                                    }
                                    if (gem == 3)
                                    {
                                        newGem = 2;
                                    }
                                    if (gem == 4)
                                    {
                                        newGem = 3;
                                    }
                                    Destroy(partSystemObj.gameObject, 1);

                                }
                                // The extinguisher (300) raises the code by one, stopping at 4: 0
                                // becomes 1, 3 and 4 become 4.
                                if (attackGem == 300)           //fire extinguisher attack
                                {
                                    SoundSource.clip = FireExtinguisherAudio;
                                    
                                    ParticleSystem partSystemObj = Instantiate(FireExtinguisherParticle, new Vector3(_arrayOfShapes[xx, yy].transform.position.x, _arrayOfShapes[xx, yy].transform.position.y, 0f), transform.rotation);
                                    partSystemObj.Play();
                                    SoundSource.Play();

                                    
                                    if (gem == 0)
                                    {
                                        newGem = 1;
                                    }
                                    if (gem == 1)                                    
                                    {
                                        newGem = 2;
                                    }
                                    if (gem == 2)
                                    {
                                        newGem = 3;
                                    }
                                    if (gem == 3)
                                    {
                                        newGem = 4;
                                    }
                                    if (gem == 4)
                                    {
                                        newGem = 4;
                                    }
                                    Destroy(partSystemObj.gameObject, 1);

                                }
                                // Ice (400) raises the code by two, stopping at 4: 0 becomes 2, 1
                                // becomes 3, 2 to 4 become 4.
                                if (attackGem == 400)               //ice attack
                                {
                                    SoundSource.clip = IceAudio;

                                    ParticleSystem partSystemObj = Instantiate(IceParticle, new Vector3(_arrayOfShapes[xx, yy].transform.position.x, _arrayOfShapes[xx, yy].transform.position.y, 0f), transform.rotation);
                                    partSystemObj.Play();
                                    SoundSource.Play();

                                    if (gem == 0)//compount
                                    {
                                        newGem = 2;
                                    }
                                    if (gem == 1)//mineral
                                    {
                                        newGem = 3;
                                    }
                                    if (gem == 2)//microbe
                                    {
                                        newGem = 4;
                                    }
                                    if (gem == 3)//metal
                                    {
                                        newGem = 4;
                                    }
                                    if (gem == 4)//microchine
                                    {
                                        newGem = 4;
                                    }
                                    Destroy(partSystemObj.gameObject, 1);

                                }

                                // The bomb code (500), used by detonate, turns any gem into 4
                                // without particles or sound of its own.
                                if (attackGem == 500)       //bomb atack
                                {
                                    newGem = 4;
                                }                                
                            }

                            // Only unlocked gems 0 to 4 are converted and scored, and only in
                            // PLAYING; bombs, locked cells and cells with disabled colliders keep
                            // their object.
                            if (gem >= 0 && GM.gameState == GameState.PLAYING && gem < 5 && _arrayOfShapes[xx, yy].GetComponent<Collider2D>().enabled == true)   //scoring stuff (not applied to bomb or a blank)
                            {
                                Destroy(_arrayOfShapes[xx, yy]);
                                // Score runs before the floating text is made so the text shows
                                // this conversion's points.
                                Score(newGem);
                                GameObject floatingScore = Instantiate(timer, new Vector3(posX, posY, -5f), transform.rotation);
                                floatingScore.layer = 6;
                                floatingScore.GetComponent<TextMesh>().fontSize = 80;
                                floatingScore.GetComponent<TextMesh>().text = _scoreIncrement.ToString() + "  ";
                                floatingScore.tag = "Untagged";
                                Destroy(floatingScore, 0.82f);

                                #region re populate destroyed
                                // gem is at least 0 here, so the replacement is always created; it
                                // takes the new code as its tag and its colour from the same
                                // mapping as Start.
                                if (gem >= 0)
                                {
                                  
                                    GameObject _gem = Instantiate(_listOfGems[newGem], new Vector3(posX, posY, 0f), transform.rotation);
                                    _gem.transform.parent = GameBoard.transform;
                                    _gem.tag = newGem.ToString();
                                    int c = 0;

                                    if (newGem == 0)
                                    {
                                        c = 1;
                                    }
                                    if (newGem == 1)
                                    {
                                        c = 4;
                                    }
                                    if (newGem == 2)
                                    {
                                        c = 3;
                                    }
                                    if (newGem == 3)
                                    {
                                        c = 0;
                                    }
                                    if (newGem == 4)
                                    {
                                        c = 2;
                                    }
                                    if (newGem == 5)
                                    {
                                        c = 5;
                                    }

                                    _gem.GetComponent<Renderer>().material.color = colorList[c];


                                    _arrayOfShapes[xx, yy] = _gem;
                                }
                                #endregion
                            }
                        }
                    }
	            }
	        }
	    }

	    /// <summary>
	    /// Sets _scoreIncrement for turning the current cell's gem into newgem and adds it to the
	    /// total. Points depend on how far newgem is from the goal code: 400 at the goal, then 381,
	    /// 273, 164 and 75 for distances 1 to 4. For example, with goal 3, fire turning 4 into 3
	    /// gives 400 and turning 1 into 0 gives 164.
	    /// </summary>
	    void Score(int newgem)
	    {
	        _scoreIncrement = scoreIncrementStart;
	        // An unchanged gem earns nothing and nothing is added to the total.
	        if (newgem == gem)
	        {
	            _scoreIncrement = 0;
	        }
            else
            {
                #region update score
			
                // If infectTo is outside 0 to 4, none of these tests match and the starting
                // increment is added instead.
                if (newgem == 0)
                {
                    if (infectTo == 0)
                    {
                        _scoreIncrement = 400;
                    }
                    if (infectTo == 1)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 2)
                    {
                        _scoreIncrement = 273;
                    }
                    if (infectTo == 3)
                    {
                        _scoreIncrement = 164;
                    }
                    if (infectTo == 4)
                    {
                        _scoreIncrement = 75;
                    }
                }

                if (newgem == 1)
                {
                    if (infectTo == 0)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 1)
                    {
                        _scoreIncrement = 400;
                    }
                    if (infectTo == 2)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 3)
                    {
                        _scoreIncrement = 273;
                    }
                    if (infectTo == 4)
                    {
                        _scoreIncrement = 164;
                    }
                }

                if (newgem == 2)
                {
                    if (infectTo == 0)
                    {
                        _scoreIncrement = 273;
                    }
                    if (infectTo == 1)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 2)
                    {
                        _scoreIncrement = 400;
                    }
                    if (infectTo == 3)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 4)
                    {
                        _scoreIncrement = 273;
                    }
                }

                if (newgem == 3)
                {
                    if (infectTo == 0)
                    {
                        _scoreIncrement = 164;
                    }
                    if (infectTo == 1)
                    {
                        _scoreIncrement = 273;
                    }
                    if (infectTo == 2)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 3)
                    {
                        _scoreIncrement = 400;
                    }
                    if (infectTo == 4)
                    {
                        _scoreIncrement = 381;
                    }
                }
                if (newgem == 4)
                {
                    if (infectTo == 0)
                    {
                        _scoreIncrement = 75;
                    }
                    if (infectTo == 1)
                    {
                        _scoreIncrement = 164;
                    }
                    if (infectTo == 2)
                    {
                        _scoreIncrement = 273;
                    }
                    if (infectTo == 3)
                    {
                        _scoreIncrement = 381;
                    }
                    if (infectTo == 4)
                    {
                        _scoreIncrement = 400;
                    }
                }

                _scoreTotal = _scoreTotal + _scoreIncrement;
                #endregion
            }
	    }

        /// <summary>
        /// Decides whether the level's goals are met and sets the end-menu result text. The branch
        /// picks which goals count: all three when every PercentToWin flag is set, the first two
        /// when only those two are, otherwise goal 1 alone.
        /// </summary>
        void checkConditions()
        {
            win = 0;
            chkWin = 0;
            if (PercentToWin && PercentToWin2 && PercentToWin3)
            {
                chkWin = chkWin + 1;
                if (Goal1 >= GoalAmountToWin1 && Goal2 >= GoalAmountToWin2 && Goal3 >= GoalAmountToWin3)
                {
                    win = win + 1;
                }
                if (win >=1)
                {
                    // The 5000 bonus is added on every call where the goals are met, but Update
                    // switches to SCORING in the same frame, so a run earns it once.
                    _scoreTotal = _scoreTotal + 5000;
                    EndResult.text = "Success";                    
                }
                else
                {
                    EndResult.text = "Try again";
                }
            }
            else
            {
                if (PercentToWin && PercentToWin2)
                {
                    chkWin = chkWin + 1;
                    if (Goal1 >= GoalAmountToWin1 && Goal2 >= GoalAmountToWin2)
                    {
                        win = win + 1;
                    }
                    if (win >= 1)
                    {
                        _scoreTotal = _scoreTotal + 5000;
                        EndResult.text = "Success";                       
                    }
                    else
                    {
                        EndResult.text = "Try again";
                    }
                }
                else
                {
                    chkWin = chkWin + 1;
                    if (Goal1 >= GoalAmountToWin1)
                    {
                        win = win + 1;
                    }

                    if (win >= 1)
                    {
                        _scoreTotal = _scoreTotal + 5000;
                        EndResult.text = "Success";               
                    }
                    else
                    {
                        EndResult.text = "Try again";
                    }

                }
            }
           
        }

	    /// <summary>
	    /// Shows each beaker whose threshold the rolling score has reached and raises the stored
	    /// beaker count to match. It runs every END frame, so beakers appear one by one as the
	    /// shown score climbs.
	    /// </summary>
	    void ChkBeaker()
	    {
            if (EndRollingScore >= beakerLevel1)
            {
                beaker1.SetActive(true);
                // Beaker 1 writes 1 only when no count is stored yet, so a higher stored count is
                // kept.
                if (PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "BeakerCount") == 0 & PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "BeakerCount") <1)
                {
                    PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "BeakerCount", 1);
                }
            }
            if (EndRollingScore >= beakerLevel2)
            {
                beaker2.SetActive(true);
                if (PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "BeakerCount") < 2)
                {
                    PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "BeakerCount", 2);
                }
            }
            if (EndRollingScore >= beakerLevel3)
            {
                beaker3.SetActive(true);
                // Beaker 3 writes 3, the highest count, whenever its threshold is reached.
                PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "BeakerCount", 3);
            }
        }

	    /// <summary>
	    /// Counts the bomb timer down by the frame time, refreshes the labels with the whole
	    /// seconds left, and detonates once the time drops below one second.
	    /// </summary>
	    void bombTimer()
	    {
            timeRemaining -= Time.deltaTime;
            // Only the seconds part is shown: 75.4 seconds gives 1 minute and 15 seconds, and the
            // label reads ":15".
            int minutes = (int)(timeRemaining / 60);
            int seconds = (int)(timeRemaining % 60);

            // bombcounter is non-zero only until detonate clears it, so the explosion happens once
            // and every label is then set to ":00".
            if (timeRemaining < 1 && bombcounter != 0)
            {
                detonate();
                for (int i = 0; i < _arrayOfBombs.Length; i++)
                {
                    _arrayOfBombs[i].text = ":" + "00";
                }

            }
            else
            {
                if (timeRemaining > 0)
                {
                    for (int i = 0; i < _arrayOfBombs.Length; i++)
                    {
                        
                            if (_arrayOfBombs[i])
                            {
                                // The {0:00} format pads to two digits, e.g. 7 seconds shows as
                                // ":07".
                                _arrayOfBombs[i].text = ":" + string.Format("{0:00}", seconds);
                            }
                        
                        
                    }
                }
            }
        }

        /// <summary>
        /// Counts the pattern-scoring pause down by the frame time and ends pattern scoring when
        /// less than a second remains.
        /// </summary>
        void ScoreTimer()
        {
            ScoretimeRemaining -= Time.deltaTime;
            

            if (ScoretimeRemaining < 1)
            {
                IsPatternScoringFinished = true;
            }
        }
        
        /// <summary>
        /// Shows the final score on the end menu. Totals under 1000 appear at once and never reach
        /// ChkBeaker; larger totals count up by 121 per frame, capped at the total, with single
        /// steps once the gap is 10 or less. For 1215, ten steps reach 1210 and five single steps
        /// reach 1215.
        /// </summary>
        void CountScore()
        {
            if (_scoreTotal < 1000)
            {
                EndScore.text = _scoreTotal.ToString();
            }
            else
            {
                if (EndRollingScore <= _scoreTotal)
                {
                    if (EndRollingScore == _scoreTotal)
                    {
                        EndScore.text = EndRollingScore.ToString();
                    }
                    else
                    {
                        if ((_scoreTotal - EndRollingScore)<=10)
                        {
                            EndRollingScore = EndRollingScore + 1;
                            EndScore.text = EndRollingScore.ToString();
                        }
                        else
                        {
                            EndRollingScore = Mathf.Min(EndRollingScore + 121, _scoreTotal);
                            EndScore.text = EndRollingScore.ToString();
                        }
                    }
                    
                }
                else
                {
                    // A rolling value above the total just shows the total.
                    EndScore.text = _scoreTotal.ToString();
                }
                
                // Beakers are checked every frame against the current rolling value.
                ChkBeaker();
            }
        }
    }
}
