/*
 * Drives the player character of a three-lane side-scrolling runner. Each frame it reads keyboard
 * or touch input, eases the character between lanes, moves it right at its speed and drags the
 * camera container along. Lane changes, a raycast tongue attack and color cycling act on the
 * character directly, while scoring, deaths, pickups and timed effects are reported to or started
 * by the GameController. Bonus and malus states change collisions, input and visuals. Several
 * timed steps are scheduled with Invoke by method name, so renaming those methods silently stops
 * them.
 */
using UnityEngine;
using UnityEngine.Experimental.U2D.Animation;
using UnityEngine.SceneManagement;

public class TimoController : MonoBehaviour {

    /// <summary>
    /// Declaration order matters because OnCollisionEnter2D compares states with &lt;. Each later
    /// state ignores everything the earlier ones ignore (NORMAL &lt; RAINBOW &lt; BERSERK &lt;
    /// GOLDEN).
    /// </summary>
    public enum TimoBonusState {
        NORMAL,
        RAINBOW,
        BERSERK,
        GOLDEN
    }
    /// <summary>
    /// One field holds the current malus, so setting one replaces any other.
    /// </summary>
    public enum TimoMalusState {
        NORMAL,
        FOG,
        CONFUSION,
        SLOW
    }

    [SerializeField] private GameObject camContainer;
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject gameObj;
    private GameController game;
    [SerializeField] private GameObject colorWheel;

    /// <summary>
    /// Speed saved by StopTimo and restored by ContinueTimo.
    /// </summary>
    private float lastSpeed;
    private Animator animator;
    [SerializeField] private float speed = 10f;
    /// <summary>
    /// Base speed, set only by SetInitialSpeed. Speed, Slow and NormalSpeed are computed from it,
    /// so until that call they add, subtract or restore zero.
    /// </summary>
    private float initialSpeed;
    /// <summary>
    /// Lane index: 0 is bottom, 1 is middle and 2 is top. Awake starts the character in 1.
    /// </summary>
    private int positionOnPlateform;
    private bool timoCanDoAction = true;
    public ColorEnum timoColor;

    public TimoBonusState timoBonusState;
    public TimoMalusState timoMalusState;

    /// <summary>
    /// Target y that updateTimoPosition eases toward. Up and Down only act once y equals it
    /// exactly, which works because the easing snaps onto it.
    /// </summary>
    private float movementDestination;
    /// <summary>
    /// Vertical speed in units per second. At 60 frames per second a step is about 1.17 units, so a
    /// 3-unit lane change takes three frames, the last one snapping.
    /// </summary>
    private int movementSpeed = 70;

    /// <summary>
    /// Spacing between lanes; topY and botY are the starting y plus and minus this.
    /// </summary>
    private int lineHeight = 3;
    private float topY;
    private float midY;
    private float botY;

    /// <summary>
    /// Gate for changeColor, kept closed for the first 24 seconds of a tutorial level.
    /// </summary>
    private bool canChangeColor = true;

    [SerializeField] private Transform tongueStart;
    [SerializeField] private Transform tongue;
    /// <summary>
    /// Bit mask for the "snakes" layer, so the tongue raycast ignores every other layer.
    /// </summary>
    int layerMask;

    private AudioSource audioSource;
    [SerializeField] private AudioClip[] lineSound;
    [SerializeField] private AudioClip rainbowSound;
    [SerializeField] private AudioClip tongueSound;

    [SerializeField] private Material defaultMaterial;
    [SerializeField] private Material glowRedMaterial;
    [SerializeField] private Material glowGreenMaterial;
    [SerializeField] private Material glowBlueMaterial;

    private GameObject rainbow;
    /// <summary>
    /// The resolvers swap each body part's sprite by category and label when the color changes. The
    /// matching SpriteRenderers below receive the glow or default material.
    /// </summary>
    private SpriteResolver body;
    private SpriteResolver head;
    private SpriteResolver tail;
    private SpriteResolver rearLeg;
    private SpriteResolver frontLeg;

    private SpriteRenderer bodyR;
    private SpriteRenderer headR;
    private SpriteRenderer tailR;
    private SpriteRenderer rearLegR;
    private SpriteRenderer frontLegR;

    /// <summary>
    /// Caches the child parts of "timo" and derives the lane heights from the starting y, which
    /// must be the middle lane. For example, a starting y of 0 gives topY 3, midY 0 and botY -3.
    /// </summary>
    void Awake() {
        audioSource = GetComponent<AudioSource>();

        animator = transform.Find("timo").GetComponent<Animator>();
        game = gameObj.GetComponent<GameController>();
        rainbow = transform.Find("timo").Find("Rainbow").gameObject;

        body = transform.Find("timo").Find("corps").GetComponent<SpriteResolver>();
        head = transform.Find("timo").Find("tete").GetComponent<SpriteResolver>();
        tail = transform.Find("timo").Find("queue").GetComponent<SpriteResolver>();
        rearLeg = transform.Find("timo").Find("patte AR").GetComponent<SpriteResolver>();
        frontLeg = transform.Find("timo").Find("patte AV").GetComponent<SpriteResolver>();

        bodyR = transform.Find("timo").Find("corps").GetComponent<SpriteRenderer>();
        headR = transform.Find("timo").Find("tete").GetComponent<SpriteRenderer>();
        tailR = transform.Find("timo").Find("queue").GetComponent<SpriteRenderer>();
        rearLegR = transform.Find("timo").Find("patte AR").GetComponent<SpriteRenderer>();
        frontLegR = transform.Find("timo").Find("patte AV").GetComponent<SpriteRenderer>();

        layerMask = LayerMask.GetMask("snakes");
        positionOnPlateform = 1;

        timoBonusState = TimoBonusState.NORMAL;
        timoMalusState = TimoMalusState.NORMAL;

        movementDestination = transform.position.y;
        topY = transform.position.y + lineHeight;
        midY = transform.position.y;
        botY = transform.position.y - lineHeight;

        tongue = transform.Find("timo").Find("tongue");
        // A zero x-scale hides the tongue until hitWithTongue stretches it.
        tongue.localScale = new Vector3(0, 1, 1);


        timoColor = ColorEnum.RED;

        if (Application.isMobilePlatform) {
                    Application.targetFrameRate = 60;
                }
    }

   private void Start()
    {
        // On tutorial levels color change is blocked, then reopened after 24 seconds by invoking
        // CanChangeColor by name.
        if (game.IsTutorialLevel())
        {
            canChangeColor = false;
            Invoke("CanChangeColor", 24.0f);
        }
    }

    private void CanChangeColor()
    {
        canChangeColor = true;
    }

    // Update is called once per frame
    void Update() {

        // Input is read before moving, so a lane change set this frame starts easing at once.
        getInput();
        updateTimoPosition();
        // This is the gap between where the camera should be (7 units ahead of the character in x)
        // and where it is. For example, a character at 10 and a camera at 15 move the container 2
        // units right. It lines up only while the camera follows the container and the container
        // is unrotated, since Translate works in local space.
        float distanceMovedOnXaxis = transform.position.x + 7 - cam.transform.position.x;
        camContainer.transform.Translate(Vector3.right * distanceMovedOnXaxis);
    }

    private void getInput() {

        if (timoCanDoAction)
        {
            // On mobile only the right half of the screen is read here. A new touch in its upper
            // half fires the tongue, and one in its lower half cycles the color. Mobile lane
            // changes are left to TimoGoTop, TimoGotMid and TimoGoBot, which act only on mobile.
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount > 0)
                {
                    // Every touch that began this frame is handled, so two fingers can act in the
                    // same frame.
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch touch = Input.GetTouch(i);
                        if (touch.phase == TouchPhase.Began)
                        {
                            if (touch.position.x > Screen.currentResolution.width / 2f)
                            {
                                if (touch.position.y > Screen.currentResolution.height / 2f)
                                {
                                    hitWithTongue();
                                    // Under the slow malus each tongue use also pushes the sprite
                                    // child and the collider 1.5 units forward. This counters the
                                    // 3 units per second drift in updateTimoPosition.
                                    if (timoMalusState == TimoMalusState.SLOW)
                                    {
                                        transform.Find("timo").transform.Translate(Vector2.right * 1.5f);
                                        GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x + 1.5f, GetComponent<BoxCollider2D>().offset.y);
                                    }
                                }
                                else changeColor();
                            }
                        }
                    }
                }
            }
            else
            {
                // Confusion swaps the meaning of up and down.
                if (Input.GetKeyDown(KeyCode.UpArrow)) if(timoMalusState != TimoMalusState.CONFUSION) Up(); else Down();
                if (Input.GetKeyDown(KeyCode.DownArrow)) if(timoMalusState != TimoMalusState.CONFUSION) Down(); else Up();
                if (Input.GetKeyDown(KeyCode.RightArrow)) hitWithTongue();
                // Same forward push as the mobile branch gives under the slow malus.
                if (Input.GetKeyDown(KeyCode.RightArrow) && timoMalusState == TimoMalusState.SLOW)
                {
                    transform.Find("timo").transform.Translate(Vector2.right * 1.5f);
                    GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x + 1.5f, GetComponent<BoxCollider2D>().offset.y);
                }
                if (Input.GetKeyDown(KeyCode.Space)) changeColor();
                // The left arrow asks the game controller to fire the yellow jewel power.
                if (Input.GetKeyDown(KeyCode.LeftArrow)) triggerPower();
            }
        }
    }
    private void TriggerConfusionMalusDev()
    {
        game.triggerConfusionMalus();
    }

    private void TriggerSlowMalusDev()
    {
        game.triggerSlowMalus();
    }

    private void updateTimoPosition() {

        // Moves toward movementDestination at movementSpeed. When the next step would pass the
        // destination, it snaps exactly onto it, so the equality checks in Up and Down can
        // succeed.
        if (transform.position.y != movementDestination) {
            if (transform.position.y < movementDestination) {
                if (transform.position.y + movementSpeed * Time.deltaTime > movementDestination) transform.position = new Vector3(transform.position.x, movementDestination, transform.position.z);
                else transform.Translate(Vector2.up * movementSpeed * Time.deltaTime);
            }
            else if (transform.position.y - movementSpeed * Time.deltaTime < movementDestination) transform.position = new Vector3(transform.position.x, movementDestination, transform.position.z);
            else transform.Translate(Vector2.down * movementSpeed * Time.deltaTime);
        }
        // Horizontal running applies every frame, independent of vertical easing. It is zero while
        // StopTimo is in effect.
        transform.Translate(Vector2.right * speed * Time.deltaTime);

        // During slow, the sprite child and collider drift back 3 units per second relative to the
        // root. Falling more than 6 units behind calls KillTimo. Being pushed past the root resets
        // the child to the root's x, restores collider offset 0.8 and ends the malus. For example,
        // starting 0.5 behind after TriggerSlowMalus with no tongue presses, the 6-unit limit is
        // reached after about 1.83 seconds.
        if (timoMalusState == TimoMalusState.SLOW)
        {
            transform.Find("timo").transform.Translate(Vector2.left * Time.deltaTime * 3);
            GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x - Time.deltaTime * 3, GetComponent<BoxCollider2D>().offset.y);
            if(transform.position.x - transform.Find("timo").transform.position.x > 6)
            {
                game.KillTimo();
            }

            if(transform.position.x - transform.Find("timo").transform.position.x < 0)
            {
                transform.Find("timo").transform.position = new Vector3(transform.position.x, transform.Find("timo").transform.position.y, transform.Find("timo").transform.position.z);
                GetComponent<BoxCollider2D>().offset = new Vector2(0.8f, GetComponent<BoxCollider2D>().offset.y);
                stopSlowMalus();
            }
        }
        
    }

    /// <summary>
    /// Plays the death animation and stops all input handling; horizontal movement is not stopped
    /// here.
    /// </summary>
    public void Death()
    {
        animator.SetTrigger("death");
        timoCanDoAction = false;
    }

    public void Happy()
    {
        animator.SetTrigger("happy");
    }

    public void Hurt()
    {
        animator.SetTrigger("hurt");
    }

    /// <summary>
    /// Moves one lane up only when not already mid-move and not on the top lane. lineSound must be
    /// non-empty: Random.Range(0, 0) returns 0, and indexing an empty array throws.
    /// </summary>
    private void Up() {
        if (positionOnPlateform < 2 && transform.position.y == movementDestination) {
            movementDestination = transform.position.y + lineHeight;
            positionOnPlateform++;
            audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
        }
    }

    /// <summary>
    /// Mirror of Up: moves one lane down only when arrived and not on the bottom lane.
    /// </summary>
    private void Down() {
        if (positionOnPlateform > 0 && transform.position.y == movementDestination) {
            movementDestination = transform.position.y - lineHeight;
            positionOnPlateform--;
            audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
        }
    }

    /// <summary>
    /// Jumps straight to the top lane from any lane without waiting for a move in progress, unlike
    /// Up. Under confusion it goes to the bottom lane instead.
    /// </summary>
    public void TimoGoTop() {
        if(timoCanDoAction && Application.isMobilePlatform) {
            if(timoMalusState != TimoMalusState.CONFUSION)
            {
                if (positionOnPlateform != 2)
                {
                    movementDestination = topY;
                    positionOnPlateform = 2;
                    audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
                }
            }else
            {
                if (positionOnPlateform != 0)
                {
                    movementDestination = botY;
                    positionOnPlateform = 0;
                    audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
                }
            }
        }
    }

    /// <summary>
    /// The middle lane is the same under confusion, so this ignores the malus.
    /// </summary>
    public void TimoGotMid() {
        if(timoCanDoAction && Application.isMobilePlatform && positionOnPlateform != 1)
        {
            movementDestination = midY;
            positionOnPlateform = 1;
            audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
        }
    }

    /// <summary>
    /// Mirror of TimoGoTop: bottom lane normally, top lane under confusion.
    /// </summary>
    public void TimoGoBot() {
        if(timoCanDoAction && Application.isMobilePlatform) {
            if(timoMalusState != TimoMalusState.CONFUSION)
            {
                if (positionOnPlateform != 0)
                {
                    movementDestination = botY;
                    positionOnPlateform = 0;
                    audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
                }
            }
            else
            {
                if (positionOnPlateform != 2)
                {
                    movementDestination = topY;
                    positionOnPlateform = 2;
                    audioSource.PlayOneShot(lineSound[UnityEngine.Random.Range(0, lineSound.Length)]);
                }
            }
        }
    }

    private void changeColor() {
        // This gate also blocks the timed color changes scheduled by GoldenTimo.
        if(canChangeColor)
        {
            // The integer value steps 1 → 2 → 3 → 1: (1 % 3)+1 is 2, (2 % 3)+1 is 3 and (3 % 3)+1
            // is 1. The result therefore always lies in 1..3, whatever the previous value.
            timoColor = (ColorEnum)(((int)timoColor % 3) + 1);

            string color = "";

            if (timoColor == ColorEnum.RED)
            {
                color = "Red";
                colorWheel.GetComponent<ColorWheel>().GoRed();
            }
            else if (timoColor == ColorEnum.GREEN)
            {
                color = "Green";
                colorWheel.GetComponent<ColorWheel>().GoGreen();
            }
            else
            {
                color = "Blue";
                colorWheel.GetComponent<ColorWheel>().GoBlue();
            }

            // The label string must match an entry in each part's sprite library category, or the
            // resolver finds no sprite.
            body.SetCategoryAndLabel("Body", color);
            body.ResolveSpriteToSpriteRenderer();
            head.SetCategoryAndLabel("Head", color);
            head.ResolveSpriteToSpriteRenderer();
            rearLeg.SetCategoryAndLabel("RearLeg", color);
            rearLeg.ResolveSpriteToSpriteRenderer();
            frontLeg.SetCategoryAndLabel("FrontLeg", color);
            frontLeg.ResolveSpriteToSpriteRenderer();
            tail.SetCategoryAndLabel("Tail", color);
            tail.ResolveSpriteToSpriteRenderer();

            // While golden, the glow material is replaced to match the new color.
            if (timoBonusState == TimoBonusState.GOLDEN) glowTimo();
        }
        
    }


    private void hitWithTongue() {
        audioSource.PlayOneShot(tongueSound);
        // Casts 10 units along the character's right from tongueStart, hitting only the snakes
        // layer.
        RaycastHit2D tongueHit = Physics2D.Raycast(tongueStart.position, transform.TransformDirection(Vector2.right), 10f, layerMask);
        if (tongueHit) {
            if (tongueHit.collider.gameObject.CompareTag("Destructible")) {
                // An x-scale of 2 matches the full 10-unit reach, so a hit at 5 units gives scale
                // 1. A hit on something not tagged Destructible leaves the tongue at its current
                // scale.
                tongue.localScale = new Vector3(2 * (tongueHit.distance / 10), 1, 1);

                // The game is told about the hit before the obstacle's own Hit runs.
                if (tongueHit.collider.gameObject.GetComponent<DestructibleObstacleController>().golden)
                {
                    game.HitGoldenSnake();
                } else
                {
                    game.HitSnake();
                }

                tongueHit.collider.gameObject.GetComponent<DestructibleObstacleController>().Hit();
            }
        } else
        {
            tongue.localScale = new Vector3(2, 1, 1);
        }
        // The tongue is hidden again after 0.1 seconds by invoking normalTongue by name.
        Invoke("normalTongue", 0.1f);
    }

    void normalTongue() {
        tongue.localScale = new Vector3(0, 1, 1);
    }

    private void triggerPower()
    {
        game.TriggerYellowJewel();
    }

    /// <summary>
    /// Ends any bonus. Stop on the AudioSource also cuts every one-shot still playing on it,
    /// including the rainbow sound.
    /// </summary>
    private void timoNormalState() {
        timoBonusState = TimoBonusState.NORMAL;
        audioSource.Stop();

        bodyR.material = defaultMaterial;
        headR.material = defaultMaterial;
        tailR.material = defaultMaterial;
        rearLegR.material = defaultMaterial;
        frontLegR.material = defaultMaterial;

        rainbow.SetActive(false);
    }
    /// <summary>
    /// Each call adds 10% of the initial speed, so from 10 it goes to 11, then 12. Slow subtracts
    /// the same step, and NormalSpeed resets to the base.
    /// </summary>
    public void Speed() {
        speed = speed + (initialSpeed * 0.1f);
    }

    public void Slow()
    {
        speed = speed - (initialSpeed * 0.1f);
    }
    public void NormalSpeed()
    {
        speed = initialSpeed;
    }
    /// <summary>
    /// Rainbow and berserk last 3 seconds and end through timoNormalState, invoked by name.
    /// </summary>
    private void RainbowSkin() {
        timoBonusState = TimoBonusState.RAINBOW;

        Invoke("timoNormalState", 3f);
    }

    private void BerserkTimo()
    {
        timoBonusState = TimoBonusState.BERSERK;
        Invoke("timoNormalState", 3f);
    }

    /// <summary>
    /// Golden has no timer here and ends only through EndGoldenTimo. It cycles color six times, 0.8
    /// seconds apart, over 4.8 seconds. Each change still respects canChangeColor and reapplies the
    /// glow while the state stays GOLDEN.
    /// </summary>
    public void GoldenTimo()
    {
        timoBonusState = TimoBonusState.GOLDEN;
        rainbow.SetActive(true);

        glowTimo();
        Invoke("changeColor", 0.8f);
        Invoke("changeColor", 1.6f);
        Invoke("changeColor", 2.4f);
        Invoke("changeColor", 3.2f);
        Invoke("changeColor", 4.0f);
        Invoke("changeColor", 4.8f);
        if(!game.IsTutorialLevel()) audioSource.PlayOneShot(rainbowSound);

    }

    public void EndGoldenTimo()
    {
        timoNormalState();
    }

    /// <summary>
    /// Any color other than red or green gets the blue glow.
    /// </summary>
    private void glowTimo()
    {
        Material glowMaterial;

        if (timoColor == ColorEnum.RED) glowMaterial = glowRedMaterial;
        else if (timoColor == ColorEnum.GREEN) glowMaterial = glowGreenMaterial;
        else glowMaterial = glowBlueMaterial;

        bodyR.material = glowMaterial;
        headR.material = glowMaterial;
        tailR.material = glowMaterial;
        rearLegR.material = glowMaterial;
        frontLegR.material = glowMaterial;
    }

    /// <summary>
    /// Flipping the y-scale draws the character upside down. Both this and StopConfusionMalus
    /// negate it, so they must alternate to keep the drawing in step with the state.
    /// </summary>
    public void TriggerConfusionMalus()
    {
        timoMalusState = TimoMalusState.CONFUSION;
        transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
    }

    public void StopConfusionMalus()
    {
        timoMalusState = TimoMalusState.NORMAL;
        transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
    }

    /// <summary>
    /// Starts the drift handled in updateTimoPosition by moving the sprite child and collider 0.5
    /// units back. It also shows the spider web and sets the animator flag.
    /// </summary>
    public void TriggerSlowMalus()
    {
        timoMalusState = TimoMalusState.SLOW;
        transform.Find("timo").transform.Translate(Vector2.left * 0.5f);
        GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x-0.5f, GetComponent<BoxCollider2D>().offset.y);
        transform.Find("timo").transform.Find("spider_web").GetComponent<SpriteRenderer>().enabled = true;
        animator.SetBool("slow", true);
    }

    /// <summary>
    /// Clears the state, hides the web and notifies the game. It does not move the sprite child
    /// back; the recovery branch in updateTimoPosition does that before calling it.
    /// </summary>
    public void stopSlowMalus()
    {
        timoMalusState = TimoMalusState.NORMAL;
        game.StopSlowMalus();
        transform.Find("timo").transform.Find("spider_web").GetComponent<SpriteRenderer>().enabled = false;
        animator.SetBool("slow", false);
    }

    /// <summary>
    /// Routes each collision by tag to the game controller. Bonus checks use the enum order:
    /// obstacles hurt in every state but GOLDEN, colored walls act only in NORMAL, and
    /// destructibles hurt only in NORMAL or RAINBOW.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.CompareTag("Coin")) {
            game.TouchCoin(collision.gameObject);
        } else if (collision.gameObject.CompareTag("Obstacle")) {
            if (timoBonusState < TimoBonusState.GOLDEN) game.TouchObstacle();
        } else if (collision.gameObject.CompareTag("ColoredWall")) {
            if (timoBonusState < TimoBonusState.RAINBOW) game.EnterColoredWall(collision.gameObject);
        } else if (collision.gameObject.CompareTag("Destructible")) {
            if (timoBonusState < TimoBonusState.BERSERK) {
                // An already destroyed obstacle does no harm.
                if (!collision.gameObject.GetComponent<DestructibleObstacleController>().isDestroyed()) game.TouchDestructible();
            } else {
                // In BERSERK or GOLDEN, running into a destructible shakes the camera and smashes
                // it; only golden ones are reported to the game.
                cam.GetComponent<Animator>().SetTrigger("shake");
                collision.gameObject.GetComponent<DestructibleObstacleController>().Hit();

                if (collision.gameObject.GetComponent<DestructibleObstacleController>().golden)
                {
                    game.HitGoldenSnake();
                } 
            }

        } else if (collision.gameObject.CompareTag("JewelRed")) {
            game.GetRedJewel(collision.gameObject);
        } else if (collision.gameObject.CompareTag("JewelGreen")) {
            game.GetGreenJewel(collision.gameObject);
        } else if (collision.gameObject.CompareTag("JewelBlue")) {
            game.GetBlueJewel(collision.gameObject);
        } else if (collision.gameObject.CompareTag("JewelYellow")) {
            game.GetYellowJewel(collision.gameObject);
        } else if (collision.gameObject.CompareTag("FogMalus")) {
            // Each malus tag passes its own fixed code to TriggerMalus.
            game.TriggerMalus(1);
        } else if (collision.gameObject.CompareTag("ConfusionMalus")) {
            game.TriggerMalus(3);
        } else if (collision.gameObject.CompareTag("SlowMalus")) {
            game.TriggerMalus(2);
        } else if (collision.gameObject.CompareTag("StartMusic")) {
            game.StartLevelMusic();
        }else if (collision.gameObject.CompareTag("Finish"))
        {
            // Input is cut at the finish line before the game is told.
            timoCanDoAction = false;
            game.FinishLine();
            collision.gameObject.GetComponent<EndLevelController>().StartMusic();
        }
        else if (collision.gameObject.CompareTag("TutorialEvent"))
        {
            game.TriggerTutorialEvent(collision.gameObject);
        }
    }

    public void SetInitialSpeed(float newSpeed)
    {
        // Sets both the current and the base speed; the base fixes the step used by Speed and
        // Slow.
        speed = newSpeed;
        initialSpeed = speed;
    }

    public void StopTimo()
    {
        timoCanDoAction = false;
        // Calls must alternate with ContinueTimo. A second StopTimo would save the already zero
        // speed, and ContinueTimo restores whatever was last saved.
        lastSpeed = speed;
        speed = 0;
        animator.SetBool("paused", true);
    }

    public void ContinueTimo()
    {
        timoCanDoAction = true;
        speed = lastSpeed;
        animator.SetBool("paused", false);
    }
}
