/*
 * Builds a side-scrolling level out of slot-based patterns, three lines high, ahead of the player.
 * Awake picks the pattern source: a random mix of difficulty lists in endless mode, or the first
 * pattern of the level that LevelManager reports. Each platform then consumes 16 pattern slots,
 * turning each slot's entry into a prefab placed on a fixed grid. Runs of equal colour in a
 * pattern's colour lines become coloured walls. Update spawns the next platform whenever the last
 * one gets within 20 units of the player, destroys objects far behind, and in endless mode slowly
 * adds medium and hard patterns to the random pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;


public class LevelGenerator : MonoBehaviour
{
    [SerializeField] private GameObject gameObj = null;
    private GameController game = null;
    [SerializeField] private GameObject levelManagerObject = null;
    private LevelManager levelManager = null;
    
    [SerializeField] private GameObject firstPlateform = null;
    [SerializeField] private GameObject plateform = null;
    [SerializeField] private GameObject objectif = null;
    [SerializeField] private GameObject obstacle = null;
    [SerializeField] private GameObject destructibleObstacle = null;
    [SerializeField] private GameObject destructibleObstacleGold = null;
    [SerializeField] private GameObject redWall = null;
    [SerializeField] private GameObject greenWall = null;
    [SerializeField] private GameObject blueWall = null;
    [SerializeField] private Transform playerPosition = null;
    [SerializeField] private GameObject coloredWall = null;
    [SerializeField] private GameObject endLevelBlock = null;
    [SerializeField] private GameObject jewelRed = null;
    [SerializeField] private GameObject jewelGreen = null;
    [SerializeField] private GameObject jewelBlue = null;
    [SerializeField] private GameObject jewelYellow = null;
    [SerializeField] private GameObject fogMalus = null;
    [SerializeField] private GameObject confusionMalus = null;
    [SerializeField] private GameObject slowMalus = null;
    [SerializeField] private GameObject tutorialObject = null;
    private bool endLevelBlockCreated = false;
    /// <summary>
    /// Half a slot width, so objects sit at the centre of their slot rather than on its left edge.
    /// </summary>
    float xSlotOffset;
    /// <summary>
    /// Width of one coin spot when three coins share four slots: 1.28 * 4 / 3 ≈ 1.7067.
    /// </summary>
    float xSlotSizeTriolet;
    float xSlotOffsetTriolet;
    /// <summary>
    /// Pattern index of the first slot the next platform will take; it moves in steps of 16 and
    /// goes back to 0 when a new endless pattern is picked.
    /// </summary>
    private int blocIndex = 0;

    //Pattern
    private float xSlotSize = 1.28f;
    private float ySlotSize = 3f;
    private List<Pattern> easyPatterns = new List<Pattern>();
    private List<Pattern> mediumPatterns = new List<Pattern>();
    private List<Pattern> hardPatterns = new List<Pattern>();
    private Pattern currentPattern;
    private List<Pattern> currentDifficultyPatterns;
    private GameObject lastPlateform;
    private float initialY;
    /// <summary>
    /// Line chosen by the previous group in SpawnRandomPlateform, used to limit how far the next
    /// group can jump.
    /// </summary>
    private int lastPos = 0;

    private bool infinityLevel = true;
    /// <summary>
    /// Seconds left before endless mode stops adding harder patterns; Update tests it against 40
    /// and 20.
    /// </summary>
    float patternChangeTimer = 60f;

    //COLORED WALL
    private GameObject coloredObstacle = null;

    /// <summary>
    /// Every platform and slot object spawned through createElement or createTriolet, kept so
    /// removeOldObjects can destroy those left behind.
    /// </summary>
    List<GameObject> generatedObjects = null;

    private TextAsset textAsset = null;

    /// <summary>
    /// Caches components and slot geometry first, because every spawn helper reads initialY and the
    /// slot offsets. Then it builds the walls for the first pattern and the first platform, both
    /// anchored at the fixed first platform's endPoint.
    /// </summary>
    void Awake()
    {
        levelManager = levelManagerObject.GetComponent<LevelManager>();
        game = gameObj.GetComponent<GameController>();
        xSlotOffset = xSlotSize / 2;
        xSlotSizeTriolet = (xSlotSize * 4) / 3;
        xSlotOffsetTriolet = xSlotSizeTriolet / 2;
        initialY = playerPosition.position.y - ySlotSize;
        generatedObjects = new List<GameObject>();

        easyPatterns = new List<Pattern>();
        mediumPatterns = new List<Pattern>();
        hardPatterns = new List<Pattern>();

        // A current level from LevelManager switches off endless mode; with none, patterns come
        // from the easy, medium and hard lists.
        if (levelManager.GetCurrentLevel() != null)
        {
            infinityLevel = false;
        }

        if (infinityLevel)
        {
            loadPatterns();
            
            lastPlateform = SpawnPlateform(firstPlateform.transform.Find("endPoint"));
        }
        else
        {
            // currentPattern has to be set before the wall calls below read its colour lines.
            // blocIndex is still 0 here, so wall slots count from the first platform's endPoint.
            generateLevelFromSettings();
            generateColoredWalls(firstPlateform.transform.Find("endPoint"), currentPattern.topLineColor, 2);
            generateColoredWalls(firstPlateform.transform.Find("endPoint"), currentPattern.midLineColor, 1);
            generateColoredWalls(firstPlateform.transform.Find("endPoint"), currentPattern.botLineColor, 0);

            lastPlateform = SpawnPlateform(firstPlateform.transform.Find("endPoint"));
        }
    }

    /// <summary>
    /// Places tutorial triggers at fixed world x positions counted in slot widths, only when the
    /// game says this is the tutorial level.
    /// </summary>
    void Start()
    {
        if (game.IsTutorialLevel())
        {
            GameObject.Instantiate(tutorialObject, new Vector3(xSlotSize * 212, 0, 0), Quaternion.identity).GetComponent<TutorialEvent>().tutoEvent = TutorialEvent.TutoEventEnum.CHANGE_COLOR;
            GameObject.Instantiate(tutorialObject, new Vector3(xSlotSize * 278, 0, 0), Quaternion.identity).GetComponent<TutorialEvent>().tutoEvent = TutorialEvent.TutoEventEnum.CHANGE_COLOR;
            GameObject.Instantiate(tutorialObject, new Vector3(xSlotSize * 134, 0, 0), Quaternion.identity).GetComponent<TutorialEvent>().tutoEvent = TutorialEvent.TutoEventEnum.MOVE;
            GameObject.Instantiate(tutorialObject, new Vector3(xSlotSize * 320, 0, 0), Quaternion.identity).GetComponent<TutorialEvent>().tutoEvent = TutorialEvent.TutoEventEnum.MOVE;
            GameObject.Instantiate(tutorialObject, new Vector3(xSlotSize * 640, 0, 0), Quaternion.identity).GetComponent<TutorialEvent>().tutoEvent = TutorialEvent.TutoEventEnum.TONGUE;
        }
    }

    void Update()
    {
        // Spawning starts once the last platform's x is less than 20 units ahead of the player. At
        // the end of a finite level SpawnPlateform hands back the same platform, so this test
        // stays true and runs every frame from then on.
        if (lastPlateform.transform.position.x - playerPosition.position.x < 20f)
        {
            lastPlateform = SpawnPlateform(lastPlateform.transform.Find("endPoint"));
            removeOldObjects();
        }

        // The countdown runs only in endless mode and stops at zero, so difficulty can rise twice
        // at most through this block.
        if (infinityLevel && patternChangeTimer > 0f )
        {
            patternChangeTimer -= Time.deltaTime;
            // The under-20 branch is tested first, but since the timer falls steadily, difficulty
            // 0 is raised to 1 between 40 and 20, before this branch can apply. Each tier is added
            // once only if IncreaseDifficulty moves GetDifficulty off the value tested here;
            // otherwise the list would be appended again every frame.
            if(patternChangeTimer < 20f && game.GetDifficulty() == 1)
            {
                for(int i = 0; i < hardPatterns.Count; i++)
                {
                    currentDifficultyPatterns.Add(hardPatterns[i]);
                }
                game.IncreaseDifficulty();
            }
            else if (patternChangeTimer < 40f && game.GetDifficulty() == 0)
            {
                for (int i = 0; i < mediumPatterns.Count; i++)
                {
                    currentDifficultyPatterns.Add(mediumPatterns[i]);
                }
                game.IncreaseDifficulty();
            }
        }
    }


    //GETTER
    public float GetSlotSize()
    {
        return xSlotSize;
    }

    /// <summary>
    /// Counts blue jewels over all three lines of the current pattern. The loop runs for the length
    /// of topLineColor but indexes topLine, midLine and botLine, so it expects all four lists to be
    /// the same length.
    /// </summary>
    public int GetBlueJewelCount()
    {
        int nb = 0;
        for (int i = 0; i < currentPattern.topLineColor.Count; i++)
        {
            if(currentPattern.topLine[i] == ObjectEnum.BLUE_JEWEL)
            {
                nb += 1;
            }
            if (currentPattern.midLine[i] == ObjectEnum.BLUE_JEWEL)
            {
                nb += 1;
            }
            if (currentPattern.botLine[i] == ObjectEnum.BLUE_JEWEL)
            {
                nb += 1;
            }
        }
        return nb;
    }

    #region UTILS

    //LOAD PATTERN
    private void loadPatterns()
    {
        easyPatterns = levelManager.GetEasyPattern();
        mediumPatterns = levelManager.GetMediumPattern();
        hardPatterns = levelManager.GetHardPattern();
        currentDifficultyPatterns = easyPatterns;
        currentPattern = currentDifficultyPatterns[Random.Range(0, currentDifficultyPatterns.Count)];
        generateColoredWalls(firstPlateform.transform.Find("endPoint"), currentPattern.topLineColor, 2);
        generateColoredWalls(firstPlateform.transform.Find("endPoint"), currentPattern.midLineColor, 1);
        generateColoredWalls(firstPlateform.transform.Find("endPoint"), currentPattern.botLineColor, 0);
    }

    /// <summary>
    /// A finite level uses only the first entry of its pattern list; the other entries are not read
    /// here.
    /// </summary>
    private void generateLevelFromSettings()
    {
        LevelObject levelInfos = levelManager.GetCurrentLevel();
        currentPattern = levelInfos.patterns[0];
    }
    #endregion

    #region BLOCK GENERATION

    private GameObject SpawnPlateform(Transform previousBlock)
    {
        if (currentPattern.topLine.Count > blocIndex)
        {
            GameObject newPlateform = GameObject.Instantiate(plateform, previousBlock.position, Quaternion.identity);
            generatedObjects.Add(newPlateform);
            for (int slot = 0; slot < 16; slot++)
            {
                // Guards the last, partly filled platform so the slot index never runs past the
                // end of the pattern.
                if (currentPattern.topLine.Count > blocIndex + slot)
                {
                    createObjectFromList(previousBlock, currentPattern.topLine[blocIndex + slot], slot, 2);
                    createObjectFromList(previousBlock, currentPattern.midLine[blocIndex + slot], slot, 1);
                    createObjectFromList(previousBlock, currentPattern.botLine[blocIndex + slot], slot, 0);
                }
            }

            blocIndex += 16;

            // In endless mode the next pattern begins straight away: its walls are built from this
            // platform's endPoint, where the next platform will be spawned, so wall slots and
            // object slots line up.
            if(infinityLevel && currentPattern.topLine.Count <= blocIndex)
            {
                currentPattern = currentDifficultyPatterns[Random.Range(0, currentDifficultyPatterns.Count)];
                blocIndex = 0;
                generateColoredWalls(newPlateform.transform.Find("endPoint"), currentPattern.topLineColor, 2);
                generateColoredWalls(newPlateform.transform.Find("endPoint"), currentPattern.midLineColor, 1);
                generateColoredWalls(newPlateform.transform.Find("endPoint"), currentPattern.botLineColor, 0);
            }
            return newPlateform;
        }
        else
        {
            // Past the end of a finite level no platform is made. The end block is created once,
            // and the old last platform is returned so Update keeps a valid reference.
            if (!endLevelBlockCreated)
            {
                createEndLevelBlock(previousBlock);
            }
            return lastPlateform;
        }

    }

    /// <summary>
    /// Turns one colour line into walls, one per run of equal non-NONE colours. For example, with
    /// blocIndex 0, the list [NONE, RED, RED, BLUE, NONE] opens a RED run at 1 and closes it at 2
    /// when BLUE appears. The same pass opens BLUE at 3, which closes at 3 on the final NONE. yPos
    /// is the line the walls go on.
    /// </summary>
    private void generateColoredWalls(Transform previousBlock, List<ColorEnum> list, int yPos)
    {
        int blocStart = -1;
        int blocEnd = -1;
        ColorEnum currentColor = ColorEnum.NONE;
        // Scans from blocIndex, which the callers keep at 0 when walls are built, so slot numbers
        // become offsets from the given endPoint. A run still open when the loop ends closes at
        // the last slot.
        for (int slot = blocIndex; slot < list.Count; slot++)
        {
            // Closes the open run as soon as the colour changes. Because the next test runs on the
            // same slot, a different colour right after opens a new run with no gap.
            if(list[slot] != currentColor && blocStart != -1)
            {
                blocEnd = slot - 1 - blocIndex;
                createColoredWall(previousBlock, blocStart, blocEnd, yPos, currentColor);
                blocStart = -1;
            }
            if(list[slot] != ColorEnum.NONE && blocStart == -1)
            {
                blocStart = slot - blocIndex;
                currentColor = list[slot];
            }
                
        }
        if (blocStart != -1)
        {
            createColoredWall(previousBlock, blocStart, list.Count - 1 - blocIndex, yPos, currentColor);
        }
    }

    /// <summary>
    /// Maps one pattern entry to its spawn helper. Entries with no case, such as an empty slot,
    /// spawn nothing.
    /// </summary>
    private void createObjectFromList(Transform previousBlock, ObjectEnum objectId, int xSlot, int linePos)
    {
        switch (objectId)
        {
            case ObjectEnum.COIN:
                createSimpleObjectif(previousBlock, xSlot, linePos);
                break;

            case ObjectEnum.TRIOLET:
                createTriolet(previousBlock, xSlot, linePos);
                break;

            case ObjectEnum.OBSTACLE:
                createSimpleObstacle(previousBlock, xSlot, linePos);
                break;

            case ObjectEnum.DESTRUCTIBLE_OBSTACLE:
                createDestructibleObstacle(previousBlock, xSlot, linePos);
                break;

            case ObjectEnum.DESTRUCTIBLE_OBSTACLE_GOLD:
                createDestructibleObstacleGold(previousBlock, xSlot, linePos);
                break;

            case ObjectEnum.RED_JEWEL:
                createJewel(previousBlock, xSlot, linePos, jewelRed);
                break;

            case ObjectEnum.GREEN_JEWEL:
                createJewel(previousBlock, xSlot, linePos, jewelGreen);
                break;

            case ObjectEnum.BLUE_JEWEL:
                createJewel(previousBlock, xSlot, linePos, jewelBlue);
                break;

            case ObjectEnum.YELLOW_JEWEL:
                createJewel(previousBlock, xSlot, linePos, jewelYellow);
                break;

            case ObjectEnum.RANDOM_JEWEL:
                createJewel(previousBlock, xSlot, linePos, null);
                break;

            case ObjectEnum.FOG_MALUS:
                createMalus(previousBlock, xSlot, linePos, fogMalus);
                break;

            case ObjectEnum.CONFUSION_MALUS:
                createMalus(previousBlock, xSlot, linePos, confusionMalus);
                break;

            case ObjectEnum.SLOW_MALUS:
                createMalus(previousBlock, xSlot, linePos, slowMalus);
                break;
            default:
                break;
        }
    }

    private GameObject SpawnRandomPlateform(Transform previousBlock)
    {
        GameObject newPlateform = GameObject.Instantiate(plateform, previousBlock.position, Quaternion.identity);
        generatedObjects.Add(newPlateform);

        for (int xSlot = 0; xSlot < 16; xSlot += 4)
        {
            int random = 1;
            if (random > 0)
            {
                int ySlot = Random.Range(0, 3);
                if (lastPos == 0)
                {
                    ySlot = Random.Range(0, 2);
                }
                else if (lastPos == 2)
                {
                    ySlot = Random.Range(1, 3);
                }
                lastPos = ySlot;

                // Range is 0..9: 0-4 (half) gives coins, 5-8 gives a plain obstacle, and 9 gives a
                // coloured obstacle only when coloredObstacle is set.
                random = Random.Range(0, 10);
                if (random < 5)
                {
                    // Range is 0..6: values 0-3 give one coin, 4-5 give two coins, and 6 fills all
                    // four slots of the group.
                    int nbObj = Random.Range(0, 7);
                    if (nbObj < 4)
                    {
                        createSimpleObjectif(previousBlock, xSlot, ySlot);
                    }
                    else if (nbObj < 6)
                    {
                        createSimpleObjectif(previousBlock, xSlot, ySlot);
                        createSimpleObjectif(previousBlock, xSlot + 1, ySlot);
                    }
                    else
                    {
                        createSimpleObjectif(previousBlock, xSlot, ySlot);
                        createSimpleObjectif(previousBlock, xSlot + 1, ySlot);
                        createSimpleObjectif(previousBlock, xSlot + 2, ySlot);
                        createSimpleObjectif(previousBlock, xSlot + 3, ySlot);
                    }
                }
                else if (random < 9)
                {
                    createSimpleObstacle(previousBlock, xSlot, ySlot);
                }
                else if (coloredObstacle)
                {
                    createColoredObstacle(previousBlock, xSlot);
                }
            }
        }

        return newPlateform;
    }

    //ELEMENTS
    private void createSimpleObstacle(Transform previousBlock, int xSlot, int ySlot)
    {
        createElement(obstacle, previousBlock, xSlot, ySlot);
    }

    private void createSimpleObjectif(Transform previousBlock, int xSlot, int ySlot)
    {
        createElement(objectif, previousBlock, xSlot, ySlot);
    }

    /// <summary>
    /// Places a coin on a grid of three evenly spaced spots per four slots. Slot 3 of each group of
    /// four shares spot 2. For example, xSlot 7 gives xOff 3→2 and xDecal 1, so x = previous x +
    /// 5.12 + 2 * 1.7067 + 0.8533 ≈ previous x + 9.387.
    /// </summary>
    private void createTriolet(Transform previousBlock, int xSlot, int ySlot)
    {
        int xOff = (xSlot % 4);
        if(xOff == 3)
        {
            xOff = 2;
        }
        int xDecal = xSlot / 4;
        generatedObjects.Add(GameObject.Instantiate(objectif, new Vector3(
                previousBlock.position.x + (xDecal * xSlotSize * 4) + (xOff * xSlotSizeTriolet + xSlotOffsetTriolet),
                initialY + (ySlot * ySlotSize),
                0), Quaternion.identity));
    }

    private void createColoredObstacle(Transform previousBlock, int xSlot)
    {
        ArrayList ySlotArray = new ArrayList();
        ySlotArray.Add(0);
        ySlotArray.Add(1);
        ySlotArray.Add(2);

        int random = Random.Range(0, ySlotArray.Count);
        ySlotArray.RemoveAt(random);
        createElement(coloredObstacle, previousBlock, xSlot, random);

        random = (int)ySlotArray[0];
        ySlotArray.RemoveAt(0);
        createElement(obstacle, previousBlock, xSlot, random);

        random = (int)ySlotArray[0];
        createElement(obstacle, previousBlock, xSlot, random);
    }

    private void createDestructibleObstacle(Transform previousBlock, int xSlot, int linePos)
    {
        createElement(destructibleObstacle, previousBlock, xSlot, linePos);
    }

    private void createDestructibleObstacleGold(Transform previousBlock, int xSlot, int linePos)
    {
        createElement(destructibleObstacleGold, previousBlock, xSlot, linePos);
    }

    private GameObject createElement(GameObject element, Transform previousBlock, int xSlot, int ySlot)
    {
        GameObject go = GameObject.Instantiate(element, new Vector3(
                previousBlock.position.x + (xSlot * xSlotSize + xSlotOffset),
                initialY + (ySlot * ySlotSize),
                0), Quaternion.identity)   ;
        generatedObjects.Add(go);
        return go;
    }

    //COLORED WALLS
    private void createColoredWall(Transform previousBlock, int xBegin, int xEnd, int ySlot, ColorEnum color)
    {
        // Run width in world units; for example, a run from 1 to 2 gives (2 - 1 + 1) * 1.28 =
        // 2.56. The wall's pivot goes 0.5 past the run's left edge, at previous x + 1.78 in that
        // example.
        float scaleX = ((xEnd - xBegin) + 1) * xSlotSize;
        float x = previousBlock.position.x + xBegin * xSlotSize + 0.5f;

        if(color == ColorEnum.RED)
        {
            GameObject w = GameObject.Instantiate(redWall, new Vector3(
                x,
                initialY + (ySlot * ySlotSize) - 0.45f,
                0), Quaternion.identity);
            w.GetComponent<ColoredWallController>().color = color;
            // Offsetting the collider by half the width minus the 0.5 pivot shift centres it on
            // the run. In the example, previous x + 1.78 + 1.28 - 0.5 = previous x + 2.56, which
            // equals cacheXPos below.
            w.GetComponent<BoxCollider2D>().offset = new Vector2((scaleX / 2) - 0.5f, 0.5f);
            w.GetComponent<BoxCollider2D>().size = new Vector2(scaleX, 1.5f);

            // Centre of the run, where the coloured backdrop is placed. Its sprite is 0.5 wider
            // than the run and is tinted with the colour the wall controller reports for the
            // colour just set.
            float cacheXPos = previousBlock.position.x + xBegin * xSlotSize + (scaleX / 2);

            GameObject part = GameObject.Instantiate(coloredWall, new Vector3(
                cacheXPos,
                initialY + (ySlot * ySlotSize),
                0), Quaternion.identity);

            part.transform.Find("WallPart").GetComponent<SpriteRenderer>().size = new Vector2(scaleX + 0.5f, 2.96f);
            part.transform.Find("WallPart").GetComponent<SpriteRenderer>().color = w.GetComponent<ColoredWallController>().GetColor();

            // A one-slot run keeps the prefab's flames as they are. Longer runs get flame sprites
            // 0.35 narrower than the run, centred on it. The comparison is exact because a single
            // slot's width is 1 * xSlotSize.
            if (scaleX != xSlotSize)
            {
                scaleX -= 0.35f;

                //FLAMMES SCALE
                w.transform.Find("flames_back").transform.Find("flames").GetComponent<SpriteRenderer>().size = new Vector2(scaleX, 2.04f);
                w.transform.Find("flames_front").transform.Find("flames").GetComponent<SpriteRenderer>().size = new Vector2(scaleX, 2.04f);

                //FLAMMES POSITION
                w.transform.Find("flames_back").transform.Find("flames").transform.localPosition = new Vector3(scaleX / 2 - 0.15f, 0, 0);
                w.transform.Find("flames_front").transform.Find("flames").transform.localPosition = new Vector3(scaleX / 2 - 0.15f, 0, 0);
            }
        }
        else
        {
            //VERT
            if (color == ColorEnum.GREEN)
            {
                GameObject w = GameObject.Instantiate(greenWall, new Vector3(
                x,
                initialY + (ySlot * ySlotSize),
                0), Quaternion.identity);
                w.GetComponent<ColoredWallController>().color = ColorEnum.GREEN;
                w.GetComponent<BoxCollider2D>().offset = new Vector2((scaleX / 2) - 0.5f, 0);

                w.GetComponent<BoxCollider2D>().size = new Vector2(scaleX, 1.95f);

                float cacheXPos = previousBlock.position.x + xBegin * xSlotSize + (scaleX / 2);

                GameObject part = GameObject.Instantiate(coloredWall, new Vector3(
                    cacheXPos,
                    initialY + (ySlot * ySlotSize),
                    0), Quaternion.identity);

                part.transform.Find("WallPart").GetComponent<SpriteRenderer>().size = new Vector2(scaleX + 0.5f, 2.96f);
                part.transform.Find("WallPart").GetComponent<SpriteRenderer>().color = w.GetComponent<ColoredWallController>().GetColor();

                // Multi-slot green walls stretch and recentre both root layers. A single-slot wall
                // only narrows and shifts its single root.
                if (scaleX != xSlotSize)
                {
                    scaleX -= 0.35f;
                    w.transform.Find("roots_back").GetComponent<SpriteRenderer>().size = new Vector2(scaleX, 3.0f);
                    w.transform.Find("roots_front").GetComponent<SpriteRenderer>().size = new Vector2(scaleX, 3.0f);
                    w.transform.Find("roots_back").transform.localPosition = new Vector3(scaleX / 2 + 0.15f, 0, 0);
                    w.transform.Find("roots_front").transform.localPosition = new Vector3(scaleX / 2 + 0.15f, 0, 0);
                }
                else
                {
                    w.transform.Find("root").transform.localScale = new Vector3(0.7f, 1f, 1f);
                    w.transform.Find("root").transform.localPosition = new Vector3(0.16f, 0f, 0f);
                }
            }
            //BLEU
            else
            {
                GameObject w = GameObject.Instantiate(blueWall, new Vector3(
                x,
                initialY + (ySlot * ySlotSize),
                0), Quaternion.identity);
                w.GetComponent<ColoredWallController>().color = color;
                w.GetComponent<BoxCollider2D>().offset = new Vector2((scaleX / 2) - 0.5f, 0);
                w.GetComponent<BoxCollider2D>().size = new Vector2(scaleX, 1.5f);

                float cacheXPos = previousBlock.position.x + xBegin * xSlotSize + (scaleX / 2);
                GameObject part = GameObject.Instantiate(coloredWall, new Vector3(
                    cacheXPos,
                    initialY + (ySlot * ySlotSize),
                    0), Quaternion.identity);

                part.transform.Find("WallPart").GetComponent<SpriteRenderer>().size = new Vector2(scaleX + 0.5f, 2.96f);
                part.transform.Find("WallPart").GetComponent<SpriteRenderer>().color = w.GetComponent<ColoredWallController>().GetColor();

                // Blue walls have three size cases: longer than two slots stretches the wave
                // strips, while exactly two or one slot hides the strips and the transition and
                // rescales the end pieces instead.
                if (scaleX > 2 * xSlotSize)
                {
                    w.transform.Find("waves_back").GetComponent<SpriteRenderer>().size = new Vector2(scaleX-1.9f, 1.4f);
                    w.transform.Find("waves_front").GetComponent<SpriteRenderer>().size = new Vector2(scaleX - 3.14f, 0.6f);
                    w.transform.Find("waves_back").transform.localPosition = new Vector3(scaleX / 2 + 0.4f, -0.768f, 0);
                    w.transform.Find("waves_front").transform.localPosition = new Vector3(scaleX / 2 + 1.12f, -1.168f, 0);
                }
                else if (scaleX == 2 * xSlotSize)
                {
                    w.transform.Find("waves_back").GetComponent<SpriteRenderer>().enabled = false;
                    w.transform.Find("waves_front").GetComponent<SpriteRenderer>().enabled = false;
                    w.transform.Find("transition_wave").GetComponent<SpriteRenderer>().enabled = false;
                    w.transform.Find("wall_wave_front").transform.localScale = new Vector3(0.7f, 1f, 1f);
                    w.transform.Find("wall_wave_front").transform.localPosition = new Vector3(0.82f, -1.17f, 0);
                    w.transform.Find("wall_wave_back").transform.localScale = new Vector3(0.75f, 1f, 1f);
                    w.transform.Find("wall_wave_back").transform.localPosition = new Vector3(0.8f, -0.24f, 0);
        }
                else if (scaleX == xSlotSize)
                {
                    w.transform.Find("waves_back").GetComponent<SpriteRenderer>().enabled = false;
                    w.transform.Find("waves_front").GetComponent<SpriteRenderer>().enabled = false;
                    w.transform.Find("transition_wave").GetComponent<SpriteRenderer>().enabled = false;
                    w.transform.Find("wall_wave_front").transform.localScale = new Vector3(0.4f, 1f, 1f);
                    w.transform.Find("wall_wave_front").transform.localPosition = new Vector3(0.16f, -1.17f, 0);
                    w.transform.Find("wall_wave_back").transform.localScale = new Vector3(0.4f, 1f, 1f);
                    w.transform.Find("wall_wave_back").transform.localPosition = new Vector3(0.16f, -0.24f, 0);
                }
                // The transition wave is resized only past 11.80 units, which means ten or more
                // slots (9 slots are 11.52, 10 are 12.8).
                if (scaleX > 11.80f)
                {
                    w.transform.Find("transition_wave").GetComponent<SpriteRenderer>().size = new Vector2(scaleX - 13.7f, 1.4f);
                    w.transform.Find("transition_wave").transform.localPosition = new Vector3((scaleX - 13.7f)/2+2f, -0.768f, 0);
                }
        }
    }
    }

    //BONUS
    private void createJewel(Transform previousBlock, int xSlot, int linePos, GameObject jewel)
    {
        // A null prefab means a random colour, picked evenly from the four jewel prefabs.
        if (!jewel)
        {
            // The upper bound is exclusive, so Random.Range(0, 4) picks any of the four colours.
            switch (Random.Range(0, 4))
            {
                case 0:
                    jewel = jewelRed;
                    break;

                case 1:
                    jewel = jewelGreen;
                    break;

                case 2:
                    jewel = jewelBlue;
                    break;

                case 3:
                    jewel = jewelYellow;
                    break;

                default:
                    break;
            }
        }

        createElement(jewel, previousBlock, xSlot, linePos);
    }

    //Malus
    private void createMalus(Transform previousBlock, int xSlot, int ySlot, GameObject malus)
    {
        createElement(malus, previousBlock, xSlot, ySlot);
    }

    /// <summary>
    /// The endLevelBlockCreated flag makes SpawnPlateform create this block once, even though it
    /// keeps being called every frame after the level ends.
    /// </summary>
    private void createEndLevelBlock(Transform previousBlock)
    {
        GameObject.Instantiate(endLevelBlock, previousBlock.position, Quaternion.identity);
        endLevelBlockCreated = true;
    }

    /// <summary>
    /// Destroys tracked objects more than 100 units behind the last platform. Destroyed entries
    /// stay in the list, and the null test skips them later because Unity's equality treats a
    /// destroyed object as null.
    /// </summary>
    private void removeOldObjects()
    {
        foreach (GameObject gameObject in generatedObjects)
        {
            if (gameObject != null && gameObject.transform.position.x < lastPlateform.transform.position.x - 100f)
                Destroy(gameObject);
        }
    }
    #endregion
}
