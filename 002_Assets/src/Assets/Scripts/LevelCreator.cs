/*
 * Runs one level of a grid puzzle in which the player clicks gems to change them into other gem
 * types. Start reads a level description from a text resource and builds a grid of gem objects, a
 * parallel grid of pattern and background tiles, and a queue of attackers, each with a direction
 * marker. Update then steps a state machine through INTRO (tutorial messages or a start screen),
 * PLAYING (clicks, bomb countdown, goal counts), SCORING (bonuses for leftover moves and completed
 * patterns) and END (rolling score display and saved progress). A click goes through Click into
 * attack, which finds gems by comparing rounded world positions against the clicked gem and
 * replaces them, while Score awards points by how far the new gem's index lies from the first
 * goal's index. Each gem's type is stored as a number string in its GameObject tag, and Click,
 * attack, detonate and checkPattern all read and write those tags, so Start must fill the grids
 * before any of them run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Completed
{
	public class LevelCreator : MonoBehaviour
	{
        public Text LevelName;
        public Text LevelNumber;
        public Canvas GameBoard;
        public Button PauseButton;
        public Button InfoButton;
        /// <summary>
        /// Shared game manager singleton; its gameState selects which branch of Update runs, and
        /// Click and attack also check it before changing anything.
        /// </summary>
        SimpleGameManager GM;
        /// <summary>
        /// Level number read from PlayerPrefs in Awake; Start uses it to load the "Level_N" text
        /// resource, and it is part of every per-level PlayerPrefs key, such as
        /// "playerlevel3Score".
        /// </summary>
        int m_levelnumber;
        public GameObject UI;
        public GameObject p1Pattern;
        public GameObject p2Pattern;
        public GameObject p3Pattern;
        public GameObject _indicator;
        /// <summary>
        /// Gem grid indexed [column, row]. Each cell's tag holds the gem index as text, "1000" for
        /// a wall cell, and attack also handles a "locked" tag; walls stay in the grid so cells
        /// keep their positions.
        /// </summary>
        public GameObject[,] _arrayOfShapes;
        /// <summary>
        /// Background tile under each gem cell; checkPattern compares these tags with "p1", "p2"
        /// and "p3" to find the cells that belong to each pattern.
        /// </summary>
        public GameObject[,] _arrayOfBackground;
        /// <summary>
        /// One entry per bomb cell on the board. Start stores the same BombTimerText object in
        /// every entry, so all entries show one shared countdown label.
        /// </summary>
        Text[] _arrayOfBombs;
        /// <summary>
        /// Number of cells marked "p1" in the board string; checkPattern treats pattern 1 as
        /// complete when its count of goal gems on those cells equals this size.
        /// </summary>
        int p1size;
        int p2size;
        int p3size;
        /// <summary>
        /// Gem that an attack centres on: Click sets it to the clicked gem and detonate sets it to
        /// the bomb, and attack measures every cell's offset from this object's position.
        /// </summary>
        GameObject _FirstObject;
        /// <summary>
        /// Gem prefabs indexed by gem number. Index 6 is used for walls and blank background tiles,
        /// index 4 for the block that replaces a defused bomb, and index 5 board entries are bombs.
        /// </summary>
        public GameObject [] _listOfGems;
        /// <summary>
        /// Lowest gem index a random board cell may get; together with _EndGemMinusIndex it forms
        /// an inclusive range, so the values 0 and 4 allow gems 0 through 4.
        /// </summary>
        public int _BeginningGemIndex;
        public int _EndGemMinusIndex;
        /// <summary>
        /// Points from the most recent gem change; attack shows it in floating text right after
        /// Score sets it. scoreIncrementStart keeps its starting value as Score's default.
        /// </summary>
        int _scoreIncrement = 0;
        int scoreIncrementStart = 0;
        int _scoreTotal;
        public Text HighScoreText;
        public Text ScoreText;
        int highScore;

        public Text FloatingScoreText;
        public Font ScoreFont;

        /// <summary>
        /// Set once every leftover move has been turned into points; the pattern bonus phase waits
        /// for it.
        /// </summary>
        bool IsMovesScoringFinished = false;
        /// <summary>
        /// Set by ScoreTimer when the pattern bonus countdown drops below one second; together with
        /// IsMovesScoringFinished it moves the game to END.
        /// </summary>
        bool IsPatternScoringFinished = false;
        /// <summary>
        /// Each of these three flags makes sure a pattern is scored once during SCORING, even
        /// though Update runs that branch every frame.
        /// </summary>
        bool CheckPatternScoreP1Finished = false;
        bool CheckPatternScoreP2Finished = false;
        bool CheckPatternScoreP3Finished = false;
        /// <summary>
        /// Countdown in seconds for the scoring phase. Each leftover move and each scored pattern
        /// cell adds to it, so more bonuses keep the phase open longer before END.
        /// </summary>
        private float ScoretimeRemaining;
        public GameObject _particleEffect;
        /// <summary>
        /// Particle objects from the last DoShapeEffect call; that method destroys them before it
        /// spawns new ones.
        /// </summary>
        ArrayList _currentParticleEffets = new ArrayList();
        public GameObject _particleEffectWhenMatch;
        /// <summary>
        /// Grid size in cells. The board string must hold two entries per cell, a gem code followed
        /// by a background code, so width*height*2 entries in all.
        /// </summary>
        public int _gridWidth;
        public int _gridHeight;
        /// <summary>
        /// Attacker count, equal to the level's Moves value. Click allows an attack only while it
        /// exceeds turn, and SCORING sets it to 0 so no further attacks can happen.
        /// </summary>
        int _attackers;

        int movesLeftOver;
        public Text MovesText;
        public GameObject[] _listOfDirections;
        public GameObject[] _listOfAttackers;
        /// <summary>
        /// Attacker objects in queue order; turn indexes the next one, whose tag gives the
        /// attackGem code that attack uses.
        /// </summary>
        GameObject[] _arrayOfAttackers;
        /// <summary>
        /// Direction markers paired by index with _arrayOfAttackers; each tag is a comma-separated
        /// list of direction codes read by Click.
        /// </summary>
        GameObject[] _arrayOfDirections;
        /// <summary>
        /// Highest queue offset that stays visible; Click shows the attackers from turn up to turn
        /// plus this value, so 3 keeps four of them visible.
        /// </summary>
        int numOfAttackersToDisplay;
        /// <summary>
        /// Type of the gem that attack is currently changing, or -1 for a locked cell; Score also
        /// reads it to detect a change that keeps the same type.
        /// </summary>
        int gem;
        /// <summary>
        /// Code of the current attacker, taken from its tag; attack picks the gem mapping, sound
        /// and particle by it, and detonate sets 500 so every hit becomes gem 4.
        /// </summary>
        int attackGem;
        /// <summary>
        /// Index of the next attacker to use, counting up from 0 as clicks are spent.
        /// </summary>
        int turn;
        /// <summary>
        /// Gem type that attack will create; it is left over from the last assignment when the
        /// attacker code matches none of the handled cases.
        /// </summary>
        int newGem;
        /// <summary>
        /// Count of goal gems on the cells of the pattern being checked, rebuilt by each
        /// checkPattern call.
        /// </summary>
        int pat;
        int patSize;
        public GameObject background;
        public GameObject beginning;
        public GameObject beaker1;
        public GameObject beaker2;
        public GameObject beaker3;
        private float GoalTime = 5.0f;
        /// <summary>
        /// Offset from _FirstObject that attack looks for, in world units, where 0.8 is one cell.
        /// </summary>
        float attackX;
        float attackY;
        /// <summary>
        /// Bomb countdown in seconds, loaded from the level's BombTime and reduced by bombTimer
        /// each PLAYING frame.
        /// </summary>
        float timeRemaining;
        /// <summary>
        /// Scene object named "Timer" that is cloned for the floating score numbers; each clone's
        /// TextMesh shows the points and is destroyed shortly after.
        /// </summary>
        GameObject timer;
        /// <summary>
        /// bombcount sizes _arrayOfBombs, bombcounter counts the bombs placed and is reset to 0 by
        /// detonate, and bombdefusedcount counts bombs that electric attacks turned into gem 4.
        /// </summary>
        int bombcount;
        int bombcounter;
        int bombdefusedcount;
        int bombsize;
        public Text BombTimerText;
        public GameObject BombBackground;
        /// <summary>
        /// Gem index of the first goal, drawn at random in Start from 0 to 4; infectToCount is how
        /// many gems of that type are on the board.
        /// </summary>
        int infectTo;
        int infectToCount;
        /// <summary>
        /// Goal 2 gem index from the level data, or -1 when the level has no second goal; goal 3
        /// below follows the same rule.
        /// </summary>
        int infectTo2;
        int infectToCount2;
        int infectTo3;
        int infectToCount3;
        /// <summary>
        /// Number of patterns found complete during PLAYING in the current frame; Update and
        /// detonate reset it before calling checkPattern for each pattern.
        /// </summary>
        int PatternCount;
        /// <summary>
        /// Not assigned in this class; checkConditions reads it to decide which combination of
        /// goals decides a win.
        /// </summary>
        public bool PercentToWin;
        public Image GoalImage1;
        /// <summary>
        /// Number of goal 1 gems needed to win, set in Start to 25 to 63 percent of the cell count.
        /// </summary>
        int GoalAmountToWin1;
        public Text PercentText;
        /// <summary>
        /// Latest board count of goal 1 gems, copied from infectToCount by checkPattern and
        /// compared by checkConditions.
        /// </summary>
        int Goal1;
        bool PercentToWin2;
        public Image GoalImage2;
        int GoalAmountToWin2;
        public Text GoalText2;
        int Goal2;
        bool PercentToWin3;
        public Image GoalImage3;
        int GoalAmountToWin3;
        public Text GoalText3;
        int Goal3;
        /// <summary>
        /// checkConditions sets chkWin to 1 and sets win to 1 only when the active goals are met,
        /// so Update moves to SCORING once win reaches chkWin.
        /// </summary>
        int win;
        int chkWin;
        /// <summary>
        /// Score thresholds from the level data; ChkBeaker shows a beaker and raises the saved
        /// beaker count for each one the rolling end score reaches.
        /// </summary>
        int beakerLevel1;
        int beakerLevel2;
        int beakerLevel3;
        int blankCount;
        AudioClip impact;
        /// <summary>
        /// Tints for gems. Start picks from the whole list, while attack picks from its first three
        /// entries, so the list needs at least three colours.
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
        /// <summary>
        /// End screen score, counted up toward _scoreTotal by CountScore; it is also the value
        /// saved as the level's score.
        /// </summary>
        int EndRollingScore;
        /// <summary>
        /// Makes the END setup (delay, win record, high score text) run on the first END frame
        /// only.
        /// </summary>
        bool EndShowing;
        /// <summary>
        /// Parsed level description; only its first level entry is used.
        /// </summary>
        private LevelContainer levelContainer;

        public GameObject TutorialCanvas;
        public GameObject Character;
        public GameObject ThoughtBubble;
        public Text TutorialText;
        public GameObject Pointer;
        /// <summary>
        /// Index of the next tutorial message to show; 0 means the first message has not been shown
        /// yet.
        /// </summary>
        int i;
        bool TutorialDone;

        public GameObject StartIntro;
        /// <summary>
        /// IsStartIntroDone is set once the start intro is shown, and IntroFinished makes the
        /// switch to PLAYING happen only once after that intro is hidden.
        /// </summary>
        bool IsStartIntroDone;
        int IntroFinished;

        /// <summary>
        /// Intro waits while this object exists and is active; a null reference counts as already
        /// gone.
        /// </summary>
        public GameObject RightDoor;

        public ParticleSystem FireParticle;
        public ParticleSystem FireExtinguisherParticle;
        public ParticleSystem IceParticle;
        public ParticleSystem RadiationParticle;
        public ParticleSystem ElecParticle;
        public ParticleSystem BombParticle;

        /// <summary>
        /// Runs before Start: it reads the level number so Start can load that level, pauses the
        /// game manager and shows the start screen.
        /// </summary>
        void Awake()
        {
            m_levelnumber = PlayerPrefs.GetInt("levelnumber");
            GM = SimpleGameManager.instance;
            GM.SetGameState(GameState.PAUSED);
            beginning.SetActive(true);
        }

        void Start()
		{
            // Hides the end screen; only the END branch of Update turns it on again.
            end.SetActive(false);

            GM = SimpleGameManager.instance;
            GM.SetGameState(GameState.PAUSED);
            // Loads "Level_" plus the level number from Resources and parses it; the level must
            // exist as a text asset, and all later reads use Levels[0].
            levelContainer = LevelContainer.LoadFromText(Resources.Load<TextAsset>("Level_" + (m_levelnumber).ToString()).text);
            LevelName.text = LevelName.text + "Random";
            LevelNumber.text = m_levelnumber.ToString();

            // The integer overload of Random.Range leaves out its upper bound, so this yields 25
            // to 63. Storing it in a float keeps the division below from being integer division.
            float randomGoal = Random.Range(25, 64);
            
            // Goal 1's gem type is chosen at random from 0 to 4 rather than read from the level
            // data.
            infectTo = Random.Range(0, 5);
            
            // Worked example: a goal of 40 on an 8 by 8 grid gives 40 / 100 * 64 = 25.6, which
            // rounds to 26 gems.
            GoalAmountToWin1 = Mathf.RoundToInt(randomGoal / 100 * _gridWidth * _gridHeight); //25 to 63 percent of the board
            PercentText.text = 0 + "/" + GoalAmountToWin1.ToString();
            

            // Shows the sprite of goal 1's gem type; for example index 0 shows "bw vapor" and
            // index 4 shows "bw crystal".
            if (infectTo == 0)
            {
                GoalImage1.sprite = Resources.Load<Sprite>("bw vapor");
            }
            if (infectTo == 1)
            {
                GoalImage1.sprite = Resources.Load<Sprite>("bw liquid");
            }
            if (infectTo == 2)
            {
                GoalImage1.sprite = Resources.Load<Sprite>("bw blob");
            }
            if (infectTo == 3)
            {
                GoalImage1.sprite = Resources.Load<Sprite>("bw solid");
            }
            if (infectTo == 4)
            {
                GoalImage1.sprite = Resources.Load<Sprite>("bw crystal");
            }

            // A second goal exists only when the level sets HasGoal2 to 1; its gem type and amount
            // come from the level data, not at random.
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

            // Third goal, set up the same way as the second, from HasGoal3, InfectTo3 and
            // GoalAmountToWin3.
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
            
            
            // Score thresholds for the three beakers checked by ChkBeaker on the end screen.
            beakerLevel1 = levelContainer.Levels[0].BeakerLevel1;
            beakerLevel2 = levelContainer.Levels[0].BeakerLevel2;
            beakerLevel3 = levelContainer.Levels[0].BeakerLevel3;

            //startscreen
            Text startscreen = beginning.GetComponentInChildren<Text>();
            startscreen.text = levelContainer.Levels[0].GoalText;

            // Seconds before bombs go off; bombTimer counts this down and triggers detonate.
            timeRemaining = levelContainer.Levels[0].BombTime;

            UI.GetComponent<Image>().sprite = Resources.Load<Sprite>(levelContainer.Levels[0].LevelBackground);

            
            numOfAttackersToDisplay = levelContainer.Levels[0].NumberofAttackersShown;

            // Template for floating score numbers; a scene object with this exact name must exist.
            timer = GameObject.Find("Timer");
            patSize = 0;
            bombcounter = 0;
            // With _scoreIncrement starting at 0, this copy is 0, and Score resets to it before
            // each calculation.
            scoreIncrementStart = _scoreIncrement;

            MovesText.text = levelContainer.Levels[0].Moves.ToString();
            // Each move spends one attacker, so the attacker queue has as many entries as the
            // level has moves.
            _attackers = levelContainer.Levels[0].Moves;
			// Saved best score for this level, or 0 when none is stored yet.
			highScore = PlayerPrefs.GetInt ("playerlevel" + m_levelnumber + "Score");
            HighScoreText.text = HighScoreText.text + highScore.ToString ();
            turn = 0;
            
            //create the array
            _arrayOfShapes = new GameObject[_gridWidth, _gridHeight];
            _arrayOfBackground = new GameObject[_gridWidth, _gridHeight];
            _arrayOfAttackers = new GameObject[_attackers];
            _arrayOfDirections = new GameObject[_attackers];
            // Board entries come in pairs per cell: a gem code (-1 random, 0 or more a gem index,
            // below -1 a wall) and a background code ("p1", "p2", "p3", "o" or "b").
            string[] boardEntries = levelContainer.Levels[0].Board.Split(',');

            int a = 0;
            pat = 0;
            bombcount = 0;
            float posX = 0f;
            float posY = 0f;
            // Counts "5" entries across the whole string, so the bomb label array matches the
            // number of bomb cells before they are placed.
            for (int z = 0; z <= (_gridWidth * _gridHeight * 2) - 1; z++) //*2 to represent the posibility of a pattern
            {
                if (boardEntries[z] == "5")
                {
                    bombcount++;
                }
            }
            _arrayOfBombs = new Text[bombcount];
            // Columns go along x and rows along y in steps of 0.8. Each step is rounded to two
            // decimals so positions such as 2.4 come out the same here and in attack, which needs
            // exact matches.
            for (int j = 0; j <= _gridWidth - 1; j++)
            {
                if (j == 0)
                {
                    posX = 0;
                }
                else
                {
                    posX = posX + .8f;
                    posX = Mathf.Round(posX * 100f) / 100f;
                }
                for (int k = 0; k <= _gridHeight - 1; k++)
                {
                    if (k == 0)
                    {
                        posY = 0;
                    }
                    else
                    {
                        posY = posY + .8f;
                        posY = Mathf.Round(posY * 100f) / 100f;
                    }
                    
                        // Index a always points at the gem code of the current cell; it moves past
                        // the background code after each cell.
                        int z = int.Parse(boardEntries[a]);
                        if (z == -1)
                        {
                            // Inclusive range, because the upper bound passed to the integer
                            // Random.Range is raised by one.
                            int gemIndex = Random.Range(_BeginningGemIndex, (_EndGemMinusIndex + 1));
                            
                            //setting up the infect-to blocks
                            if (gemIndex == infectTo)
                            {
                                infectToCount++;
                            }
                            if (gemIndex == infectTo2)
                            {
                                infectToCount2++;
                            }
                            if (gemIndex == infectTo3)
                            {
                                infectToCount3++;
                            }
                            
                            // Spawns the gem at the cell position under the board canvas; the tag
                            // records its type for later lookups.
                            GameObject square = Instantiate(_listOfGems[gemIndex], new Vector3(posX, posY, 0), transform.rotation);
                            square.transform.parent = GameBoard.transform;
                            square.tag = gemIndex.ToString();

                            _arrayOfShapes[j, k] = square;
                            int colorIndex = Random.Range(0, colorList.Length);
                            square.GetComponent<Renderer>().material.color = colorList[colorIndex];

                            _arrayOfShapes [j, k] = square;
                            
                        }
                        else if(z > -1)
                        {
                            if (z == infectTo)
                            {
                                infectToCount++;
                            }
                            if (z == infectTo2)
                            {
                                infectToCount2++;
                            }
                            if (z == infectTo3)
                            {
                                infectToCount3++;
                            }
                            
                            GameObject square = Instantiate(_listOfGems[z], new Vector3(posX, posY, 0f), transform.rotation);
                            square.transform.parent = GameBoard.transform;
                            // Bomb cell: turns on the shared bomb label with the starting time and
                            // records it once per bomb. The tag becomes 5 plus bombsize, and
                            // detonate looks for tags 5 to 8.
                            if (z == 5)
                            {   
                                BombBackground.SetActive(true);
                                BombTimerText.gameObject.SetActive(true);
                                BombTimerText.text = ":" + timeRemaining.ToString();
                                _arrayOfBombs[bombcounter] = BombTimerText;
                                bombcounter++;
                                z = z + bombsize;
                            }
                            square.tag = z.ToString();
                            

                            int colorIndex = Random.Range(0, colorList.Length);
                            square.GetComponent<Renderer>().material.color = colorList[colorIndex];
                            
                            _arrayOfShapes[j, k] = square;
                        }
                        else
                        {
                            // Code below -1: a wall made from prefab 6 and tagged "1000", which
                            // attack skips and Click does not accept as a gem.
                            GameObject square = Instantiate(_listOfGems[6], new Vector3(posX, posY, 0), transform.rotation);
                            square.transform.parent = GameBoard.transform;
                            square.tag = "1000";
                            _arrayOfShapes[j, k] = square;
                           }
                            // Moves from the gem code to this cell's background code.
                            a++;

                            // The background code picks the tile under the gem: pattern tiles also
                            // count toward their pattern's size, "o" is a plain tile and "b" a
                            // blank tile from prefab 6.
                            if (boardEntries[a] == "p1")
                            {
                                GameObject pattern1 = Instantiate(p1Pattern, new Vector3(posX, posY, 0), transform.rotation);
                                pattern1.transform.parent = GameBoard.transform;
                                _arrayOfBackground[j, k] = pattern1;
                                p1size++;
                            }
                            if (boardEntries[a] == "p2")
                            {
                                GameObject pattern2 = Instantiate(p2Pattern, new Vector3(posX, posY, 0), transform.rotation);
                                pattern2.transform.parent = GameBoard.transform;
                                _arrayOfBackground[j, k] = pattern2;
                                p2size++;
                            }
                            if (boardEntries[a] == "p3")
                            {
                                GameObject pattern3 = Instantiate(p3Pattern, new Vector3(posX, posY, 0), transform.rotation);
                                pattern3.transform.parent = GameBoard.transform;
                                _arrayOfBackground[j, k] = pattern3;
                                p3size++;
                            }
                            if (boardEntries[a] == "o")
                            {
                                GameObject backgroundTile = Instantiate(background, new Vector3(posX, posY, 0), transform.rotation);
                                backgroundTile.transform.parent = GameBoard.transform;
                                _arrayOfBackground[j, k] = backgroundTile;
                            }
                            if (boardEntries[a] == "b")
                            {
                                GameObject blank = Instantiate(_listOfGems[6], new Vector3(posX, posY, 0), transform.rotation);
                                blank.transform.parent = GameBoard.transform;
                                _arrayOfBackground[j, k] = blank;
                                blankCount++;
                            }                    

                            // Moves on to the next cell's gem code.
                            a++;

                }             
            }
            // One direction index per attacker; -1 is replaced by a random index in the inclusive
            // "min,max" range from RangeOfDirections. For example, "0,3" gives 0 to 3.
            string[] directionIndexes = levelContainer.Levels[0].Directions.Split(',');
            
            for (int l = 0; l < _attackers; l++)
            {
                if (int.Parse(directionIndexes[l]) == -1)
                {
                    string[] range = levelContainer.Levels[0].RangeOfDirections.Split(',');

                    directionIndexes[l] = Random.Range(int.Parse(range[0]), (int.Parse(range[1]) + 1)).ToString();
                }
                // Markers sit in a row at y 7.5, one unit apart starting at x 0.9; Click only
                // accepts clicks below y 7, so this row is not treated as board.
                GameObject square = Instantiate(_listOfDirections[int.Parse(directionIndexes[l])], new Vector3(0.9f + l, 7.5f, -0.2f), transform.rotation);
                square.transform.parent = GameBoard.transform;
                // Entries after index numOfAttackersToDisplay start hidden; Click shows and hides
                // them again as the queue moves.
                if (l > numOfAttackersToDisplay)
                {
                    square.SetActive(false);

                }
                _arrayOfDirections[l] = square;
            }

            // Attackers are chosen the same way as directions, with -1 drawn from
            // RangeOfAttackers; the prefab's tag becomes the attackGem code.
            string[] attackerIndexes = levelContainer.Levels[0].Attackers.Split(',');

            for (int l = 0; l < _attackers; l++)
            {
                if (int.Parse(attackerIndexes[l]) == -1)
                {
                    string[] range = levelContainer.Levels[0].RangeOfAttackers.Split(',');

                    attackerIndexes[l] = Random.Range(int.Parse(range[0]), (int.Parse(range[1]) + 1)).ToString();
                }
                GameObject square = Instantiate(_listOfAttackers[int.Parse(attackerIndexes[l])], new Vector3(0.9f + l, 7.5f, -0.15f), transform.rotation);
                square.transform.parent = GameBoard.transform;
                if (l > numOfAttackersToDisplay)
                {
                    square.SetActive(false);

                }

                _arrayOfAttackers[l] = square;
            }

            // Starting length of the scoring countdown; SCORING resets and extends it.
            ScoretimeRemaining = 1.4f;

            // The board is ready, so Update can start the tutorial or start intro.
            GM.SetGameState(GameState.INTRO);
        }

        /// <summary>
        /// Each frame runs the branch for the current game state. One state can hand over to a
        /// later one within the same frame, because the checks run in order INTRO, PLAYING,
        /// SCORING, END.
        /// </summary>
        void Update()
        {
            if (GM.gameState == GameState.INTRO)
            {
                // Tutorial path: runs only if the level has a tutorial that has not finished yet.
                if (levelContainer.Levels[0].HasTutorial == 1 && !TutorialDone)
                {
                    // Messages wait until RightDoor is gone or inactive.
                    if (RightDoor == null || !RightDoor.activeSelf)
                    {
                        TutorialCanvas.SetActive(true);
                        // The first message is shown right away with its bubble layout, audio and
                        // optional pointer; moving i to 1 keeps it from being shown again next
                        // frame.
                        if (i == 0)
                        {
                            Character.SetActive(true);
                            ThoughtBubble.SetActive(true);

                            TutorialText.text = levelContainer.Levels[0].TutorialMessages[i].Text;

                            ThoughtBubble.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionX, levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionY, 0);
                            ThoughtBubble.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].TextAreaWidth, levelContainer.Levels[0].TutorialMessages[i].TextAreaHeight);

                            IntroAudioSource.clip = Resources.Load<AudioClip>(levelContainer.Levels[0].TutorialMessages[i].Audio);
                            IntroAudioSource.Play();

                            if (levelContainer.Levels[0].TutorialMessages[i].HasPointer == 1)
                            {
                                Pointer.SetActive(true);
                                Pointer.GetComponent<Image>().sprite = Resources.Load<Sprite>(levelContainer.Levels[0].TutorialMessages[i].Pointer);
                                Pointer.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].PointerWidth, levelContainer.Levels[0].TutorialMessages[i].PointerHeight);
                                Pointer.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].PointerPositionX, levelContainer.Levels[0].TutorialMessages[i].PointerPositionY, 0);
                                Pointer.transform.localScale = new Vector3(1, levelContainer.Levels[0].TutorialMessages[i].PointerScaleY, 1);
                            }

                            i++;
                        }
                        // Each Fire1 press shows the next message with its layout and audio, and
                        // hides the pointer when that message has none.
                        if (Input.GetButtonDown("Fire1"))
                        {
                            if (i <= levelContainer.Levels[0].TutorialMessages.Length - 1)
                            {
                                TutorialText.text = levelContainer.Levels[0].TutorialMessages[i].Text;

                                ThoughtBubble.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionX, levelContainer.Levels[0].TutorialMessages[i].TextAreaPositionY, 0);
                                ThoughtBubble.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].TextAreaWidth, levelContainer.Levels[0].TutorialMessages[i].TextAreaHeight);

                                IntroAudioSource.Stop();
                                IntroAudioSource.clip = Resources.Load<AudioClip>(levelContainer.Levels[0].TutorialMessages[i].Audio);
                                IntroAudioSource.Play();

                                if (levelContainer.Levels[0].TutorialMessages[i].HasPointer == 1)
                                {
                                    Pointer.SetActive(true);
                                    Pointer.GetComponent<Image>().sprite = Resources.Load<Sprite>(levelContainer.Levels[0].TutorialMessages[i].Pointer);
                                    Pointer.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(levelContainer.Levels[0].TutorialMessages[i].PointerWidth, levelContainer.Levels[0].TutorialMessages[i].PointerHeight);
                                    Pointer.transform.localPosition = new Vector3(levelContainer.Levels[0].TutorialMessages[i].PointerPositionX, levelContainer.Levels[0].TutorialMessages[i].PointerPositionY, 0);
                                    Pointer.transform.localScale = new Vector3(1, levelContainer.Levels[0].TutorialMessages[i].PointerScaleY, 1);
                                }
                                else
                                {
                                    Pointer.SetActive(false);
                                }
                                // A message flagged to change state to "Playing" turns the same
                                // click into an attack: the state is set to PLAYING just long
                                // enough for Click and attack to pass their state checks, then put
                                // back to INTRO.
                                if (levelContainer.Levels[0].TutorialMessages[i].ChangeGameState == 1 &&
                                    levelContainer.Levels[0].TutorialMessages[i].GameState == "Playing")
                                {
                                    //if they are the Attack messages
                                    GM.SetGameState(GameState.PLAYING);
                                    Click();
                                    GM.SetGameState(GameState.INTRO);
                                }
                                
                                i++;
                            }
                            
                            else
                            {
                                // After the last message, the tutorial UI is hidden and play
                                // begins; the return skips the rest of this frame.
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
                    }
                }
                else
                {
                    // No tutorial, or it has finished: the start intro is shown once, and the game
                    // starts playing in the first frame the StartIntro object is found inactive.
                    TutorialDone = true;
                    if (RightDoor == null || !RightDoor.activeSelf)
                    {
                        if (!IsStartIntroDone)
                        {
                            // The start intro is shown only for levels without a tutorial. With a
                            // tutorial, TutorialDone is only set as play begins, so this branch
                            // runs during PLAYING.
                            if (levelContainer.Levels[0].HasTutorial == 0)
                            {
                                StartIntro.SetActive(true);
                                IsStartIntroDone = true;
                            }
                        }
                        else
                        {
                            if (!StartIntro.activeSelf && IntroFinished == 0)
                            {
                                GM.SetGameState(GameState.PLAYING);
                                IntroFinished = 1;
                            }
                        }
                    }
                }
            }
           
            if (GM.gameState == GameState.PLAYING)
            {
                // The bomb countdown runs while the bomb label is visible and some bomb is still
                // not defused; once all are defused the label shows ":00".
                TutorialCanvas.SetActive(false);
               InfoButton.enabled = true;
                    if(BombBackground.activeSelf)
                    {
                        if(bombdefusedcount < _arrayOfBombs.Length)
                        {
                            bombTimer();
                    }
                    else
                    {
                        BombTimerText.text = ":00";
                    }
                }

                // Handles this frame's click, then recounts goals and patterns so the goal labels
                // and win check reflect the new board.
                Click();
                // to count the squares that the player left open for the pattern
                ScoreText.text = _scoreTotal.ToString();
                // checkPattern adds one here for each pattern found complete.
                PatternCount = 0;
                checkPattern(p1size, "p1");
                checkPattern(p2size, "p2");
                checkPattern(p3size, "p3");
                // Recomputes win and chkWin from the goal counts that checkPattern just wrote.
                checkConditions();

                //if the moves are gone or player won
                if (int.Parse(MovesText.text) == 0 | win >= chkWin)
                {
                    GM.SetGameState(GameState.SCORING);
                }
                else if (win >= chkWin)
                {
                    Debug.Log("50000");
                }
            }

            if (GM.gameState == GameState.SCORING)
            {
                // Stops the info button during scoring. Each frame turns one leftover move into
                // 1000 points and lowers the displayed count, so 3 leftover moves give 3000 points
                // over three frames.
                InfoButton.enabled = false;
                //add up the moves remaining
                int mremaining = int.Parse(MovesText.text);
                // Setting _attackers to 0 stops Click from attacking during scoring and the end
                // screen.
                movesLeftOver = _attackers;
                _attackers = 0;
                if (mremaining > 0)
                {
                    // Each remaining move lengthens the scoring countdown; with 4 moves left it
                    // becomes 1.3 + 4 = 5.3.
                    ScoretimeRemaining = 1.3f;
                    ScoretimeRemaining = ScoretimeRemaining + mremaining;
                    _scoreTotal = _scoreTotal + 1000;
                    ScoreText.text = _scoreTotal.ToString();
                    mremaining--;
                    MovesText.text = mremaining.ToString();
                    // Thread.Sleep blocks the main thread for 675 ms, so every scoring frame lasts
                    // at least that long.
                    System.Threading.Thread.Sleep(675);
                }
                else
                {
                    IsMovesScoringFinished = true;
                    System.Threading.Thread.Sleep(675);
                }

                //score patterns and goals filled
                if (IsMovesScoringFinished && !IsPatternScoringFinished)
                {
                    // Moves can push the countdown well past 3 seconds, so it is put back to 1.3
                    // before the pattern phase.
                    if (ScoretimeRemaining > 3f)
                    {
                        ScoretimeRemaining = 1.3f; //reset in case the timer increased in the movesscoring section
                    }
                    // Runs the pattern phase countdown; with the state at SCORING, checkPattern
                    // now awards points for completed patterns instead of locking them.
                    ScoreTimer();
                    PatternCount = 0;
                    // Each pattern is scored once, adding 0.18 s to the countdown. For example 1.3
                    // + 3 * 0.18 = 1.84 s, and the phase ends when it drops below 1.0.
                    if (!CheckPatternScoreP1Finished)
                    {
                        ScoretimeRemaining = ScoretimeRemaining + .18f;
                        checkPattern(p1size, "p1");
                        CheckPatternScoreP1Finished = true;
                    }
                    if (!CheckPatternScoreP2Finished)
                    {
                        ScoretimeRemaining = ScoretimeRemaining + .18f;
                        checkPattern(p2size, "p2");
                        CheckPatternScoreP2Finished = true;
                    }
                    if (!CheckPatternScoreP3Finished)
                    {
                        ScoretimeRemaining = ScoretimeRemaining + .18f;
                        checkPattern(p3size, "p3");
                        CheckPatternScoreP3Finished = true;
                    }
                }
                // Both scoring phases are done, so the next frame shows the end screen.
                if (IsMovesScoringFinished && IsPatternScoringFinished)
                {
                    GM.SetGameState(GameState.END);
                }
            }
            if (GM.gameState == GameState.END)
            {
                // The end screen is turned on every frame; the block below runs on the first END
                // frame only.
                end.SetActive(true);
                if (EndShowing == false)
                {
                    System.Threading.Thread.Sleep(750);


                    // The level is recorded as won only if it was not already recorded, so a later
                    // loss never clears a win.
                    string levelwon = "playerlevel" + m_levelnumber + "Won";
                    int playerwon = PlayerPrefs.GetInt(levelwon);
                    if (playerwon == 0)
                    {
                        if (win == 1)
                        {
                            PlayerPrefs.SetInt(levelwon, win);
                        }
                    }

                    EndHighScore.text = EndHighScore.text + " " + highScore;
                    EndShowing = true;
                }
                // Moves the displayed end score toward the total each frame, then saves it when
                // there is no stored score yet or when it beats the stored one. The save repeats
                // as the rolling score climbs.
                CountScore();
                if (PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "Score") == 0)
                {
                    PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "Score", EndRollingScore);
                }
                else if (EndRollingScore > PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "Score"))
                {
                    PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "Score", EndRollingScore);
                }
            }
        }


        /// <summary>
        /// Attacks with the next queued attacker at the clicked gem: it changes that gem, then
        /// applies each direction code on the attacker's marker as offsets from it, and finally
        /// moves the queue along and spends one move.
        /// </summary>
        public void Click()
        {
            //if the player clicks on the screen and the attackers are < than the attacks and the game state is playing do the code inside of it
            if (Input.GetButtonDown("Fire1") && (_attackers - turn) > 0 && GM.gameState == GameState.PLAYING)
            {
                // The raycast only considers colliders on the layers this mask selects.
                int layer_mask = 512;
                // A zero direction makes the cast a point test at the world position under the
                // cursor.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1.0f, layer_mask);

                // Locked cells are ignored; any other hit must carry a numeric tag, and only gem
                // types 0 to 5 count as clickable.
                if (hit && hit.transform.tag != "locked")
                {
                    if (int.Parse(hit.transform.tag) < 6)
                    {
                        attackX = 0;
                        attackY = 0;

                        if (hit.transform != null && turn <= _attackers - 1)
                        {
                            Vector3 positionOfWhatWeClickedOn = hit.transform.position;
                            // Objects at y 7 or above belong to the attacker row, not the board.
                            if (positionOfWhatWeClickedOn.y < 7)
                            {
                                _FirstObject = hit.transform.gameObject;
                                // The current attacker's tag picks the transformation, and
                                // attack(0, 0) changes the clicked gem itself before any direction
                                // is applied.
                                attackGem = int.Parse(_arrayOfAttackers[turn].tag);

                                attack(attackX, attackY);
                                string[] directions = _arrayOfDirections[turn].tag.Split(',');

                                for (int i = 0; i < directions.Length; i++)
                                {
                                    string direction = directions[i];
                                    // A "-1" code is drawn at random: draw 4 to 7 (half the
                                    // outcomes) picks a diagonal code 08 to 11, draw 0 to 3 picks
                                    // straight code 00 to 03 with the same number.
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
                                    // Offsets are in cells of 0.8, with +x toward higher columns
                                    // and +y toward higher rows. Codes 00 to 03 hit one straight
                                    // neighbour, 04 to 07 two cells in a line, 08 to 11 one
                                    // diagonal neighbour and 12 to 15 two diagonal cells. Any
                                    // other code hits nothing.
                                    switch (direction)
                                    {
                                        case "00":
                                            attackX = .8f;
                                            attackY = 0;
                                            attack(attackX, attackY);
                                            break;
                                        case "01":
                                            attackX = -.8f;
                                            attackY = 0;
                                            attack(attackX, attackY);
                                            break;
                                        case "02":
                                            attackX = 0;
                                            attackY = .8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "03":
                                            attackX = 0;
                                            attackY = -.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "04":
                                            attackX = .8f;
                                            attackY = 0;
                                            attack(attackX, attackY);
                                            attackX = 1.6f;
                                            attackY = 0;
                                            attack(attackX, attackY);
                                            break;
                                        case "05":
                                            attackX = -.8f;
                                            attackY = 0;
                                            attack(attackX, attackY);
                                            attackX = -1.6f;
                                            attackY = 0;
                                            attack(attackX, attackY);
                                            break;
                                        case "06":
                                            attackX = 0;
                                            attackY = .8f;
                                            attack(attackX, attackY);
                                            attackX = 0;
                                            attackY = 1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "07":
                                            attackX = 0;
                                            attackY = -.8f;
                                            attack(attackX, attackY);
                                            attackX = 0;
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
                                            attackY = .8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "11":
                                            attackX = -.8f;
                                            attackY = -0.8f;
                                            attack(attackX, attackY);
                                            break;
                                        case "12":
                                            attackX = .8f;
                                            attackY = .8f;
                                            attack(attackX, attackY);
                                            attackX = 1.6f;
                                            attackY = 1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "13":
                                            attackX = .8f;
                                            attackY = -.8f;
                                            attack(attackX, attackY);
                                            attackX = 1.6f;
                                            attackY = -1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "14":
                                            attackX = -.8f;
                                            attackY = .8f;
                                            attack(attackX, attackY);
                                            attackX = -1.6f;
                                            attackY = 1.6f;
                                            attack(attackX, attackY);
                                            break;
                                        case "15":
                                            attackX = -.8f;
                                            attackY = -.8f;
                                            attack(attackX, attackY);
                                            attackX = -1.6f;
                                            attackY = -1.6f;
                                            attack(attackX, attackY);
                                            break;
                                    }
                                }
                                
                                // The used attacker and its marker are hidden before the queue is
                                // shifted.
                                _arrayOfAttackers[turn].GetComponent<AudioSource>().PlayOneShot(impact, 1f);
                                _arrayOfDirections[turn].SetActive(false);
                                _arrayOfAttackers[turn].SetActive(false);

                                // After turn is advanced, every marker and attacker moves one unit
                                // left, and only those from turn to turn plus
                                // numOfAttackersToDisplay stay visible.
                                turn++;
                                for (int j = 0; j <= _attackers - 1; j++)
                                {
                                    _arrayOfDirections[j].transform.position = new Vector3(_arrayOfDirections[j].transform.position.x - 1, _arrayOfDirections[j].transform.position.y, -.2f);
                                    _arrayOfAttackers[j].transform.position = new Vector3(_arrayOfAttackers[j].transform.position.x - 1, _arrayOfAttackers[j].transform.position.y, -.15f);

                                    if (j >= turn && j < (turn + numOfAttackersToDisplay + 1))
                                    {
                                        _arrayOfDirections[j].SetActive(true);
                                        _arrayOfAttackers[j].SetActive(true);
                                    }
                                    else
                                    {
                                        _arrayOfDirections[j].SetActive(false);
                                        _arrayOfAttackers[j].SetActive(false);
                                    }

                                }
                            }
                        }
                        // The move is spent whenever a gem tag below 6 was hit, after the y check
                        // and attacks above.
                        int moves = int.Parse(MovesText.text);
                        moves--;
                        MovesText.text = moves.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Coroutine that only waits sec seconds of scaled time and then ends.
        /// </summary>
        IEnumerator TimeToWait(float sec)
        {
            yield return new WaitForSeconds(sec);
        }

        /// <summary>
        /// Sets off every bomb on the board: each cell tagged 5 to 8 becomes a block tagged "4",
        /// and that cell and all eight neighbours are attacked with code 500, which turns each hit
        /// gem into gem 4.
        /// </summary>
        public void detonate()
        {
            attackX = 0;
            attackY = 0;

            for (int j = 0; j <= _gridWidth - 1; j++)
            {
                for (int k = 0; k <= _gridHeight - 1; k++)
                {
                    // the bomb is destroyed to be replaced with a block
                    // an if statement is here in case the detonate() method is called when there is already a locked square or something that is not a gem
                    if (_arrayOfShapes[j, k].tag != "locked" && int.Parse(_arrayOfShapes[j, k].tag) >= 5 && int.Parse(_arrayOfShapes[j, k].tag) <= 8)
                    {
                        // Clearing bombcounter makes bombTimer's detonation condition false
                        // afterwards, so bombs go off only once.
                        bombcounter = 0;
                        // making a block to replace the bomb
                        _arrayOfShapes[j, k].tag = "4";

                        SoundSource.clip = BombAudio;
                        BombParticle.transform.position = new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0);
                        BombParticle.Play();
                        SoundSource.Play();
                        
                        _FirstObject = _arrayOfShapes[j, k].gameObject;

                        //declaring the attackgem for the code
                        attackGem = 500;

                        //reset values
                        attackX = 0;
                        attackY = 0;

                        // 8 is all adjacent gems
                        attack(attackX, attackY);
                        attackX = .8f;
                        attackY = 0;
                        attack(attackX, attackY);
                        attackX = -.8f;
                        attackY = 0;
                        attack(attackX, attackY);
                        attackX = 0;
                        attackY = .8f;
                        attack(attackX, attackY);
                        attackX = 0;
                        attackY = -.8f;
                        attack(attackX, attackY);
                        attackX = .8f;
                        attackY = .8f;
                        attack(attackX, attackY);
                        attackX = .8f;
                        attackY = -.8f;
                        attack(attackX, attackY);
                        attackX = -.8f;
                        attackY = .8f;
                        attack(attackX, attackY);
                        attackX = -.8f;
                        attackY = -.8f;
                        attack(attackX, attackY);
                        // Removes the bomb particle component after one second.
                        Destroy(BombParticle, 1.0f);
                    }
                }
            }
            // attack only replaces gems while PLAYING, and patterns are rechecked so the goal
            // counts include the gems the blast created.
            GM.SetGameState(GameState.PLAYING);
            PatternCount = 0;
            checkPattern(p1size, "p1");
            checkPattern(p2size, "p2");
            checkPattern(p3size, "p3");
        }

        /// <summary>
        /// Recounts every goal gem type over the whole board and writes the goal labels. It also
        /// counts goal gems on cells of pattern pname: when every cell of that pattern holds one,
        /// SCORING awards points for them and PLAYING locks them.
        /// </summary>
        void checkPattern(int psize, string pname)
        {
            // Counts start from zero each call, so they always reflect the board as it is now.
            infectToCount = 0;
            infectToCount2 = 0;
            infectToCount3 = 0;
            pat = 0;

            for (int j = 0; j <= _gridWidth - 1; j++)
            {
                for (int k = 0; k <= _gridHeight - 1; k++)
                {
                    // A cell adds to pat once for each goal whose gem type it holds; when a goal
                    // is absent its index is -1, so no gem tag matches it.
                    if (_arrayOfBackground[j, k].tag == pname)
                    {
                        if (_arrayOfShapes[j, k].tag == (infectTo).ToString())
                        {
                            pat = pat + 1;
                        }
                        if (_arrayOfShapes[j, k].tag == (infectTo2).ToString())
                        {
                            pat = pat + 1;
                        }
                        if (_arrayOfShapes[j, k].tag == (infectTo3).ToString())
                        {
                            pat = pat + 1;
                        }
                    }

                    if (_arrayOfShapes[j, k].tag == infectTo.ToString())
                    {
                        infectToCount++;
                    }
                    if (_arrayOfShapes[j, k].tag == infectTo2.ToString())
                    {
                        infectToCount2++;
                    }
                    if (_arrayOfShapes[j, k].tag == infectTo3.ToString())
                    {
                        infectToCount3++;
                    }
                    
                    // Labels are rewritten for every cell, so after the loop they show the full
                    // board count.
                    PercentText.text = infectToCount.ToString() + "/" + GoalAmountToWin1.ToString();
                    Goal1 = infectToCount;
                    if (levelContainer.Levels[0].HasGoal2 == 1)
                    {
                        GoalText2.text = infectToCount2.ToString() + "/" + GoalAmountToWin2.ToString();
                        Goal2 = infectToCount2;
                    }
                    if (levelContainer.Levels[0].HasGoal3 == 1)
                    {
                        GoalText3.text = infectToCount3.ToString() + "/" + GoalAmountToWin3.ToString();
                        Goal3 = infectToCount3;
                    }                        
                }
            }
            
            // if there is a pattern
            if (pat == psize && pat != 0 && GM.gameState == GameState.SCORING)
            {
                for (int j = 0; j <= _gridWidth - 1; j++)
                {
                    for (int k = 0; k <= _gridHeight - 1; k++)
                    {
                        if (_arrayOfBackground[j, k].tag == pname)
                        {
                            if (_arrayOfShapes[j, k].tag == infectTo.ToString())
                            {
                                ScoretimeRemaining = ScoretimeRemaining + .18f;
                                GameObject go = Instantiate(timer, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0f), transform.rotation);
                                // The floating number is a copy of the Timer object, with the
                                // layer and tag changed and destroyed after half a second.
                                go.layer = 6;
                                go.GetComponent<TextMesh>().fontSize = 80;
                                go.GetComponent<TextMesh>().text = "250";
                                go.tag = "Untagged";
                                Destroy(go, .5f);
                                _scoreTotal = _scoreTotal + 250;
                                ScoreText.text = _scoreTotal.ToString();                                
                            }
                            if (_arrayOfShapes[j, k].tag == infectTo2.ToString())
                            {
                                ScoretimeRemaining = ScoretimeRemaining + .18f;
                                GameObject go = Instantiate(timer, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0f), transform.rotation);
                                go.layer = 6;
                                go.GetComponent<TextMesh>().fontSize = 80;
                                go.GetComponent<TextMesh>().text = "1000";
                                go.tag = "Untagged";
                                Destroy(go, .5f);
                                _scoreTotal = _scoreTotal + 1000;
                                ScoreText.text = _scoreTotal.ToString();
                            }
                            if (_arrayOfShapes[j, k].tag == infectTo3.ToString())
                            {
                                ScoretimeRemaining = ScoretimeRemaining + .18f;
                                GameObject go = Instantiate(timer, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0f), transform.rotation);
                                go.layer = 6;
                                go.GetComponent<TextMesh>().fontSize = 80;
                                go.GetComponent<TextMesh>().text = "1000";
                                go.tag = "Untagged";
                                Destroy(go, .5f);
                                _scoreTotal = _scoreTotal + 1000;
                                ScoreText.text = _scoreTotal.ToString();
                            }
                        }
                    }
                }
            }
            else if (pat == psize && GM.gameState == GameState.PLAYING)
            {
                PatternCount++;
                for (int j = 0; j <= _gridWidth - 1; j++)
                {
                    for (int k = 0; k <= _gridHeight - 1; k++)
                    {
                        if (_arrayOfBackground[j, k].tag == pname)
                        {
                            if (_arrayOfShapes[j, k].tag == infectTo.ToString())
                            {
                                // With its collider off, a gem can no longer be hit by Click's
                                // raycast, and attack skips cells whose collider is disabled, so
                                // the finished pattern stays as it is.
                                _arrayOfShapes[j, k].GetComponent<Collider2D>().enabled = false;
                            }
                            if (_arrayOfShapes[j, k].tag == infectTo2.ToString())
                            {
                                _arrayOfShapes[j, k].GetComponent<Collider2D>().enabled = false;
                            }
                            if (_arrayOfShapes[j, k].tag == infectTo3.ToString())
                            {
                                _arrayOfShapes[j, k].GetComponent<Collider2D>().enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the previous particle effects with three new ones at random whole-number grid
        /// coordinates.
        /// </summary>
        void DoShapeEffect()
        {
            foreach (GameObject effect in _currentParticleEffets)
            {
                Destroy(effect);
            }
            // The integer Random.Range leaves out its upper bound, so the +1 lets the last index
            // be chosen.
            for (int i = 0; i <= 2; i++)
            {
                //Instead of creating the quaternion with a built in function I'm going to make my own with a random number to get the random effects I want.
                _currentParticleEffets.Add(Instantiate(_particleEffect, new Vector3(Random.Range(0, _arrayOfShapes.GetUpperBound(0) + 1), Random.Range(0, _arrayOfShapes.GetUpperBound(1) + 1), -1), new Quaternion(0.0f, 0.0f, Random.Range(0f, 1000f), 100)));
            }
        }
        /// <summary>
        /// Resets the label of the bomb at this object's position to ":00": a label matches when
        /// its x plus 0.2 and its y both equal the bomb's, once rounded to two decimals.
        /// </summary>
        void killTimer(GameObject bomb)
        {
            float bombx = 0;
            for (int j = 0; j <= _arrayOfBombs.Length - 1; j++)
            {
                if (_arrayOfBombs[j]) //if there is a timer
                {
                    bombx = _arrayOfBombs[j].transform.position.x + .2f;
                    bombx = Mathf.Round(bombx * 100f) / 100f;
                    float diffx = bombx - bomb.transform.position.x;
                    diffx = Mathf.Round(diffx * 100f) / 100f;
                    float diffy = _arrayOfBombs[j].transform.position.y - bomb.transform.position.y;
                    diffy = Mathf.Round(diffy * 100f) / 100f;
                    if (diffx == 0f)
                    {
                        if (diffy == 0f)
                        {
                            _arrayOfBombs[j].text = ":00";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Changes every gem whose rounded offset from _FirstObject equals (x, y). For example,
        /// with the first gem at (1.6, 2.4) and x = 0.8, y = 0, only the gem at (2.4, 2.4) matches.
        /// </summary>
        void attack(float x, float y)
        {
            // posX and posY are built the same way as in Start, so a replacement gem is spawned
            // exactly at its cell's original position.
            float posX = 0;
            
            float posY = 0;

            for (int j = 0; j <= _gridWidth - 1; j++)
            {
                if (j == 0)
                {
                    posX = 0;
                }
                else
                {
                    posX = posX + .8f;
                    posX = Mathf.Round(posX * 100f) / 100f;
                }

                for (int k = 0; k <= _gridHeight - 1; k++)
                {
                    if (k == 0)
                    {
                        posY = 0;
                    }
                    else
                    {
                        posY = posY + .8f;
                        posY = Mathf.Round(posY * 100f) / 100f;
                    }

                    if (_arrayOfShapes[j, k] != null)
                    {
                        if (_arrayOfShapes[j, k].tag != null && _arrayOfShapes[j, k].tag != "1000") //1000 for walls which will not ever be able to be hit, the reason we do this is cause we dont delete walls we need it for proper coordinates
                        {
                            float distX = _arrayOfShapes[j, k].transform.position.x - _FirstObject.transform.position.x;
                            // Rounding the difference to two decimals lets it compare equal to
                            // offsets such as .8f or 1.6f despite float drift.
                            distX = Mathf.Round(distX * 100f) / 100f;
                            
                            float distY = _arrayOfShapes[j, k].transform.position.y - _FirstObject.transform.position.y;
                            distY = Mathf.Round(distY * 100f) / 100f;
                            if (distX == x && distY == y)
                            {
                                if (_arrayOfShapes[j, k].tag != "locked")
                                {
                                    gem = int.Parse(_arrayOfShapes[j, k].tag);
                                }
                                else
                                {
                                    gem = -1; // do nothing
                                }
                                // Code 900 plays the electric sound and particle. A bomb (gem 5)
                                // is replaced by a block of gem 4 and counted as defused, while
                                // any other gem keeps its type.
                                if (attackGem == 900)
                                {
                                    SoundSource.clip = ElectricAudio;
                                    ParticleSystem particle = Instantiate(ElecParticle, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0), transform.rotation);
                                    particle.Play();
                                    SoundSource.Play();
                                    if (gem == 5)
                                    {
                                        Destroy(_arrayOfShapes[j, k]);
                                        GameObject square = Instantiate(_listOfGems[4], new Vector3(posX, posY, 0), transform.rotation);
                                        // The destroyed object's colour can still be read here,
                                        // because Unity delays Destroy until the end of the
                                        // current frame.
                                        square.GetComponent<Renderer>().material.color = _arrayOfShapes[j, k].GetComponent<Renderer>().material.color;
                                        square.transform.parent = GameBoard.transform;
                                        square.tag = "4";
                                        _arrayOfShapes[j, k] = square;
                                        bombdefusedcount++;
                                    }
                                    else
                                    {
                                        newGem = gem;
                                    }
                                    Destroy(particle.gameObject, 1.0f);
                                }
                                else
                                {
                                    // Code 100 moves gems toward 0: 0, 1 and 2 become 0, 3 becomes
                                    // 1 and 4 becomes 2.
                                    if (attackGem == 100)
                                    {
                                        SoundSource.clip = RadiationAudio;
                                        ParticleSystem particle = Instantiate(RadiationParticle, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0), transform.rotation);
                                        particle.Play();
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
                                        Destroy(particle.gameObject, 1.0f);
                                    }
                                    // Code 200 lowers the gem index by one, and 0 stays 0.
                                    if (attackGem == 200)
                                    {
                                        SoundSource.clip = FireAudio;
                                        ParticleSystem particle = Instantiate(FireParticle, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0), transform.rotation);
                                        particle.Play();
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
                                        Destroy(particle.gameObject, 1.0f);
                                    }
                                    // Code 300 raises the gem index by one, and 4 stays 4.
                                    if (attackGem == 300)
                                    {
                                        SoundSource.clip = FireExtinguisherAudio;
                                        ParticleSystem particle = Instantiate(FireExtinguisherParticle, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0), transform.rotation);
                                        particle.Play();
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
                                        Destroy(particle.gameObject, 1.0f);
                                    }
                                    // Code 400 raises the gem index by two, capped at 4, so 1
                                    // becomes 3 and 3 becomes 4.
                                    if (attackGem == 400)
                                    {
                                        SoundSource.clip = IceAudio;
                                        ParticleSystem particle = Instantiate(IceParticle, new Vector3(_arrayOfShapes[j, k].transform.position.x, _arrayOfShapes[j, k].transform.position.y, 0), transform.rotation);
                                        particle.Play();
                                        SoundSource.Play();
                                        if (gem == 0)
                                        {
                                            newGem = 2;
                                        }
                                        if (gem == 1)
                                        {
                                            newGem = 3;
                                        }
                                        if (gem == 2)
                                        {
                                            newGem = 4;
                                        }
                                        if (gem == 3)
                                        {
                                            newGem = 4;
                                        }
                                        if (gem == 4)
                                        {
                                            newGem = 4;
                                        }
                                        Destroy(particle.gameObject, 1.0f);
                                    }
                                    if (attackGem == 500)
                                    {
                                        newGem = 4;
                                    }
                                }

                                // A gem is replaced only during PLAYING, only for types 0 to 4 and
                                // only while its collider is on. Locked cells, bombs and gems in
                                // completed patterns are left alone.
                                if (gem >= 0 && GM.gameState == GameState.PLAYING && gem < 5 && _arrayOfShapes[j,k].GetComponent<Collider2D>().enabled)
                                {
                                    Destroy(_arrayOfShapes[j, k]);
                                    // Score runs first so the floating text shows this change's
                                    // points.
                                    Score(newGem);
                                    GameObject go = Instantiate(timer, new Vector3(posX, posY, -5f), transform.rotation);
                                    go.layer = 6;
                                    go.GetComponent<TextMesh>().fontSize = 80;
                                    go.GetComponent<TextMesh>().text = _scoreIncrement.ToString()+"  ";
                                    go.tag = "Untagged";
                                    Destroy(go, .82f);
                                    if (gem >= 0)
                                    {
                                        GameObject square = Instantiate(_listOfGems[newGem], new Vector3(posX, posY, 0), transform.rotation);
                                        square.transform.parent = GameBoard.transform;
                                        square.tag = newGem.ToString();
                                        // A white gem gets a random tint from the first three
                                        // colours; any other tint carries over to the new gem.
                                        if (_arrayOfShapes[j, k].GetComponent<Renderer>().material.color == Color.white)
                                        {
                                            int colorIndex = Random.Range(0, 3);
                                            square.GetComponent<Renderer>().material.color = colorList[colorIndex];
                                        }
                                        else
                                        {
                                            square.GetComponent<Renderer>().material.color = _arrayOfShapes[j, k].GetComponent<Renderer>().material.color;
                                        }

                                        _arrayOfShapes[j, k] = square;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets _scoreIncrement from the distance between the new gem index and goal 1's index,
        /// then adds it to the total. Distance 0 gives 400, 1 gives 381, 2 gives 273, 3 gives 164
        /// and 4 gives 75. For example, a new gem 3 with goal 1 being gem 1 gives 273.
        /// </summary>
        void Score(int newgem)
        {   
            _scoreIncrement = scoreIncrementStart;
            // A change that leaves the gem type the same scores 0 and adds nothing to the total.
            if(newgem == gem)
            {
                _scoreIncrement = 0;
            }
            else
            {
                if(newgem == 0)
                {
                    if(infectTo == 0)
                    {
                        _scoreIncrement = 400;
                    }
                    else if(infectTo == 1)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 2)
                    {
                        _scoreIncrement = 273;
                    }
                    else if(infectTo == 3)
                    {
                        _scoreIncrement = 164;
                    }
                    else if(infectTo == 4)
                    {
                        _scoreIncrement = 75;
                    }
                }
                else if(newgem == 1)
                {
                    if(infectTo == 0)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 1)
                    {
                        _scoreIncrement = 400;
                    }
                    else if(infectTo == 2)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 3)
                    {
                        _scoreIncrement = 273;
                    }
                    else if(infectTo == 4)
                    {
                        _scoreIncrement = 164;
                    }
                }
                else if(newgem == 2)
                {
                    if(infectTo == 0)
                    {
                        _scoreIncrement = 273;
                    }
                    else if(infectTo == 1)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 2)
                    {
                        _scoreIncrement = 400;
                    }
                    else if(infectTo == 3)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 4)
                    {
                        _scoreIncrement = 273;
                    }
                }
                else if(newgem == 3)
                {
                    if(infectTo == 0)
                    {
                        _scoreIncrement = 164;
                    }
                    else if(infectTo == 1)
                    {
                        _scoreIncrement = 273;
                    }
                    else if(infectTo == 2)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 3)
                    {
                        _scoreIncrement = 400;
                    }
                    else if(infectTo == 4)
                    {
                        _scoreIncrement = 381;
                    }
                }
                else if(newgem == 4)
                {
                    if(infectTo == 0)
                    {
                        _scoreIncrement = 75;
                    }
                    else if(infectTo == 1)
                    {
                        _scoreIncrement = 164;
                    }
                    else if(infectTo == 2)
                    {
                        _scoreIncrement = 273;
                    }
                    else if(infectTo == 3)
                    {
                        _scoreIncrement = 381;
                    }
                    else if(infectTo == 4)
                    {
                        _scoreIncrement = 400;
                    }
                }
                _scoreTotal = _scoreTotal + _scoreIncrement;
            }
        }

        /// <summary>
        /// Decides whether the active goals are met. All three goals are checked only when all
        /// three are enabled, goals 1 and 2 when the first two are, and goal 1 alone otherwise.
        /// </summary>
        void checkConditions()
        {
            // Both counters start from zero on each call; every branch sets chkWin to 1, so a win
            // means win has reached 1.
            win = 0;
            chkWin = 0;
            if (PercentToWin && PercentToWin2 && PercentToWin3)
            {
                chkWin = chkWin + 1;
                if (Goal1 >= GoalAmountToWin1 && Goal2 >= GoalAmountToWin2 && Goal3 >= GoalAmountToWin3)
                {
                    win = win + 1;
                }
                // A win adds 5000 points and sets the end text. Update leaves PLAYING in the same
                // frame, so in that path the bonus is added once.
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
            else if (PercentToWin && PercentToWin2)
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
        /// <summary>
        /// Shows each beaker whose threshold the rolling end score has reached, and raises the
        /// saved beaker count to 1, 2 or 3. The first check only writes 1 when nothing is stored
        /// yet, and the second never lowers a higher count.
        /// </summary>
        void ChkBeaker()
        {
            if (EndRollingScore >= beakerLevel1)
            {
                beaker1.SetActive(true);
                if ((PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "BeakerCount") == 0) & (PlayerPrefs.GetInt("playerlevel" + m_levelnumber + "BeakerCount") < 1))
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
                PlayerPrefs.SetInt("playerlevel" + m_levelnumber + "BeakerCount", 3);
            }
        }

        /// <summary>
        /// Runs the bomb countdown each PLAYING frame: bombs go off once time drops below one
        /// second while bombs are still counted, and until then every bomb label shows the whole
        /// seconds left.
        /// </summary>
        void bombTimer()
        {
            timeRemaining -= Time.deltaTime;
            int minutes = (int)(timeRemaining / 60f);
            // Worked example: 12.7 seconds left gives seconds = 12, which is displayed as ":12".
            int seconds = (int)(timeRemaining % 60f);
            // detonate sets bombcounter to 0, so this branch runs once and later frames leave the
            // labels at ":00".
            if (timeRemaining < 1.0f && bombcounter != 0)
            {
                detonate();
                for (int j = 0; j < _arrayOfBombs.Length; j++)
                {
                    _arrayOfBombs[j].text = ":00";
                }
            }
            else if (timeRemaining > 0)
            {
                for (int j = 0; j < _arrayOfBombs.Length; j++)
                {
                    if (_arrayOfBombs[j])
                    {
                        _arrayOfBombs[j].text = ":" + string.Format("{0:00}", seconds);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the scoring phase down by frame time; the phase ends when less than one second is
        /// left, so 1.84 lasts about 0.84 s.
        /// </summary>
        void ScoreTimer()
        {
            ScoretimeRemaining -= Time.deltaTime;
            if (ScoretimeRemaining < 1.0f)
            {
                IsPatternScoringFinished = true;
            }
        }

        /// <summary>
        /// Counts the end score up toward _scoreTotal. Totals under 1000 are shown at once. Larger
        /// ones rise by 121 per frame, capped at the total, and by 1 per frame when 10 or fewer
        /// points remain. For example, 5300 takes 43 frames to reach 5203 and one more to reach
        /// 5300.
        /// </summary>
        void CountScore()
        {
            if (_scoreTotal < 1000)
            {
                EndRollingScore = _scoreTotal;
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
                        if (_scoreTotal - EndRollingScore <= 10)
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
                
                // Beakers are checked every frame as the rolling score climbs, so each appears
                // when its threshold is passed; totals under 1000 never reach this call.
                ChkBeaker();
            }
        }
    }
}
