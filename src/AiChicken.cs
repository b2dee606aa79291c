/*
 * Runs one chicken. It wanders on random headings, turns away from obstacles and back inside an
 * optional bounding sphere, follows its owner when it is a companion, and scores when it enters a
 * gate trigger. Under Photon, the client that drives the chicken sends its pose to the others
 * every 0.2 to 0.3 s from FixedUpdate, and the other copies lerp toward the last pose they
 * received in Update. Animations, growth and removal go through RPCs so that every client applies
 * them. Awake caches the components and then calls OnSpawned, which resets the state for each
 * life.
 */
using UnityEngine;
using System.Collections;

public class AiChicken : Photon.MonoBehaviour, INestChild
{
    public enum CharacterState : int
    {
        Idle = 0,
        Walking = 1,
    }

    /// <summary>
    /// Chickens that are not companions are removed once they drop below this height. OnSpawned
    /// raises it to 10 on island 10 and to 13 on island 13.
    /// </summary>
    public float minY = 5;
    private float currentSpeed = 1;

    private HUDText hud;
    private GameManagerGlobal gameManager;
    private bool bonusRewarded;

    [HideInInspector]
    public int compId = -1;
    
    /// <summary>
    /// When set, a chicken outside this sphere's bounds is turned to look away from its centre.
    /// Because walking moves along -forward, that sends it back toward the centre.
    /// </summary>
    public SphereCollider unitCircle { get; set; }
    public ChickenNest chickenNest { get; set; }

    /// <summary>
    /// On the driving client this holds the pose last sent. On the other clients it holds the pose
    /// last received, which Update lerps toward while otherInControl is true.
    /// </summary>
    Vector3 multiplayerPosition;
    Quaternion multiplayerRotation;
    int changesTry;
    bool otherInControl;
    bool kickedSelf;

    [HideInInspector]
    public Transform owner;
    [HideInInspector]
    public bool isCompanion;
    /// <summary>
    /// Set when the forward ray is blocked. The next companion re-path then skips turning toward
    /// the owner once, so the chicken does not walk straight back into the obstacle.
    /// </summary>
    bool isStuck;

    public AudioClip FallSandSound;
    public AudioClip FallWaterSound;
    public AudioClip KickedSound;
    public AudioClip FeedSound;
    public LayerMask groundLayer;
    
    /// <summary>
    /// Caches the original scale and colour so that each spawn rescales and recolours from fixed
    /// baselines instead of compounding earlier changes. Child objects named Ripple and FeatherFX
    /// with particle systems are required here.
    /// </summary>
    void Awake()
    {
        _animation = GetComponent<Animation>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        originalColor = meshRenderer.material.color;

        trans = transform;
        rigid = rigidbody;

        originalScale = trans.localScale;

        targetRotation = transform.rotation;

        multiplayerPosition = trans.position;
        multiplayerRotation = trans.rotation;

        // Set only in Awake. OnTriggerEnter uses it to keep the sand-landing sound quiet during
        // the first second.
        timeStarted = Time.time;

        ripple = trans.FindChild("Ripple").GetComponent<ParticleSystem>();
        FeatherFX = trans.FindChild("FeatherFX").GetComponent<ParticleSystem>();

        OnSpawned();
    }

    private float timeStarted;
    GameObject Water;
    bool underwaterPlayed;
    ParticleSystem ripple;
    Vector3 ripplePos;

    Transform trans;
    Rigidbody rigid;

    Quaternion targetRotation;

    float restoreFromKick;
    float changeDirectionTime;
    bool inIdle;

    // Reference to the Animation Component
    Animation _animation;
    bool despawning;

    Vector3 originalScale;

    Color originalColor;
    SkinnedMeshRenderer meshRenderer;
    bool isRare;
    bool goal;
    ParticleSystem FeatherFX;

    /// <summary>
    /// Offline every chicken counts as owned. Online, only the owner of the photonView does.
    /// </summary>
    private bool IsMine { get { return !PhotonNetwork.connected || photonView.isMine; } }

    SteamManager steamManager;
    
    void OnSpawned()
    {
        // The scene lookups run once, because gameManager stays non-null afterwards, unless
        // OstrichModel is absent.
        if (gameManager == null)
        {
            Water = GameObject.Find("Water");

            steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;

            GameObject HudText = GameObject.Find("HUDText");
            if (HudText != null)
            {
                hud = HudText.GetComponent<HUDText>();
            }
            GameObject OstrichModel = GameObject.Find("OstrichModel");
            if (OstrichModel != null)
            {
                gameManager = OstrichModel.GetComponent<GameManagerGlobal>();
                if (gameManager.IslandId == 10)
                {
                    minY = 10;
                }
                else if (gameManager.IslandId == 13)
                {
                    minY = 13;
                }
            }
        }

        if (ripple != null)
        {
            ripple.Stop();
        }

        isStuck = false;
        eggSpawned = false;
        goal = false;
        bonusRewarded = false;
        kickCounter = 0;

        despawning = false;

        // The first speed is between 1 and 5. Later re-rolls in Update use 1 to 4.
        currentSpeed = Random.Range(1f, 5f);

        // Random size between half and full original scale. For example, an original scale of 2
        // gives 1 to 2.
        trans.localScale = originalScale * Random.Range(0.5f, 1);
        // About a 1% chance of a gold-tinted rare chicken. A rare chicken earns 500 at a gate and
        // can drop an egg on island 13.
        if (Random.value < 0.01f)
        {
            isRare = true;
            meshRenderer.material.color = new Color(0.8f, 0.8f, 0.3f);
        }
        else
        {
            isRare = false;
            meshRenderer.material.color = originalColor;
        }

        // A copy not owned here starts out following the network pose, with X and Z rotation
        // frozen so physics cannot tip it over.
        if (!IsMine)
        {
            otherInControl = true;
            rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            isLastOwnerIsMe = false;
        }
        else
        {
            isLastOwnerIsMe = true;
        }
    }

    /// <summary>
    /// Online the RPC also goes to the sender, so every client, this one included, rescales from
    /// the same food value.
    /// </summary>
    public void CheckUpgradeSize(int food)
    {
        if (PhotonNetwork.connected)
        {
            photonView.RPC("CheckUpgradeSizeRemote", PhotonTargets.All, food);
        }
        else
        {
            CheckUpgradeSizeRemote(food);
        }
    }

    [RPC]
    public void CheckUpgradeSizeRemote(int food)
    {
        // A copy not owned here that receives a growth call becomes a companion, following
        // NetworkHelper's player2 if it has no owner yet.
        if (!IsMine)
        {
            if (!isCompanion)
            {
                isCompanion = true;

                if (owner == null)
                {
                    owner = NetworkHelper.Instance.player2.transform;
                }
            }
        }

        // 100 is taken off food above 100, because laying a golden egg adds 100 to the counter.
        // Growth is then 1% of scale per food, capped at 1, so the final scale runs from 0.3 to
        // 1.3 times the original. For example, food 160 becomes 60, giving 0.9 times the original.
        int foodWithoutMiss = food;
        if (foodWithoutMiss > 100)
        {
            foodWithoutMiss -= 100;
        }
        float lastScale = foodWithoutMiss * 0.01f;
        if (lastScale > 1)
        {
            lastScale = 1;
        }
        trans.localScale = originalScale * (0.3f + lastScale);
    }

    void OnDespawned()
    {
        
    }

    [RPC]
    public void DestroyMeRemote()
    {
        if (chickenNest != null)
        {
            chickenNest.generated--;
        }

        if (PhotonNetwork.connected && IsMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else if (PathologicalGames.PoolManager.Pools["FX"].IsSpawned(trans))
        {
            PathologicalGames.PoolManager.Pools["FX"].Despawn(trans);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The despawning flag makes this run once, even though Update calls it every frame while the
    /// game is over or the chicken is below minY. The 10-point loss applies only on island 13, only
    /// if no gate was reached, and only on the client that last drove the chicken. An online
    /// non-owner asks the master client to do the destroy.
    /// </summary>
    public void DestroyMe()
    {
        if (!despawning)
        {
            despawning = true;

            if (hud != null && !goal)
            {
                if (gameManager.IslandId == 13 && isLastOwnerIsMe)
                {
                    hud.Add("Chicken Lost! -10 points", Color.red, 3);
                    gameManager.SetScore(-10, false, false);
                }
            }

            if (chickenNest != null)
            {
                chickenNest.generated--;
            }

            if (PhotonNetwork.connected)
            {
                if (IsMine)
                {
                    PhotonNetwork.Destroy(gameObject);
                }
                else
                {
                    photonView.RPC("DestroyMeRemote", PhotonTargets.MasterClient);
                }
            }
            else if (PathologicalGames.PoolManager.Pools["FX"].IsSpawned(trans))
            {
                PathologicalGames.PoolManager.Pools["FX"].Despawn(trans);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void FireFeathers()
    {
        var min = 2;
        var max = 7;
        // The integer Random.Range excludes its upper bound, so this emits 2 to 6 feathers.
        int count = Random.Range(min, max);
        
        FeatherFX.Emit(count);
    }

    /// <summary>
    /// Used after a companion teleports to its owner. It stops the ripple and then bursts feathers
    /// at the new spot.
    /// </summary>
    IEnumerator FireFeathersDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (ripple != null)
        {
            ripple.Stop();
        }
        
        FireFeathers();
    }

    float nextTriggerTime;
    int kickCounter;
    float nextMpPacket;

    void OnTriggerEnter(Collider cc)
    {
        // Terrain and Idol triggers are ignored. Any other trigger is handled at most once every
        // 0.3 s.
        if (cc.tag == "Terrain" || cc.tag == "Idol" || nextTriggerTime > Time.time)
        {
            return;
        }

        nextTriggerTime = Time.time + 0.3f;

        if (!bonusRewarded)
        {
            if (cc.tag == "Gate" && !isCompanion && !goal)
            {
                goal = true;

                // Only true online. The master client's wrong gate is Gate2, and every other
                // client's wrong gate is Gate1.
                var wrongGate = PhotonNetwork.connected && (PhotonNetwork.isMasterClient && cc.name == "Gate2" || !PhotonNetwork.isMasterClient && cc.name == "Gate1");
                // The client that last drove the chicken into its wrong gate loses 100. The reward
                // branch runs when this client last drove the chicken into a correct gate, or when
                // another client drove it into this client's wrong gate.
                if (wrongGate && isLastOwnerIsMe)
                {
                    hud.Add("Oops, wrong gate!", Color.red, 3);
                    gameManager.SetScore(-100, false, false);
                }
                else if (isLastOwnerIsMe || wrongGate)
                {
                    bonusRewarded = true;
                    if (isRare)
                    {
                        hud.Add("Golden Goal! +500 points!", Color.magenta, 3);
                        gameManager.SetScore(500, true, false);
                    }
                    else if (Time.time - lastShot < 0.5f)
                    {
                        gameManager.DoReportEvent(SteamManager.Achievement.DOUBLE_CHICK);
                        hud.Add("Double Shot! +250 points!", Color.magenta, 3);
                        gameManager.SetScore(250, true, false);
                    }
                    else
                    {
                        hud.Add("Chicken Saved! +100 points!", Color.yellow, 3);
                        gameManager.SetScore(100, false, false);
                    }
                }
                // lastShot is static, so it is shared by all chickens. A goal within 0.5 s of any
                // earlier goal counts as a double shot: goals at 10.0 s and 10.3 s give the second
                // one 250, unless it is rare, which takes priority at 500.
                lastShot = Time.time;

                // The GOAL event is reported for every gate entry, wrong gates included.
                gameManager.DoReportEvent(SteamManager.Achievement.GOAL);

                DestroyMe();
            }
        }

        if (isCompanion)
        {
            // A companion eats any fruit or bug it touches. Only the owning client scores it: 25
            // for a bug, 10 for fruit.
            if (cc.gameObject.tag == "Fruit" || cc.gameObject.tag == "Bug")
            {
                var wasBug = cc.gameObject.tag == "Bug";

                cc.gameObject.SetActive(false);

                audio.PlayOneShot(FeedSound);

                if (IsMine)
                {
                    gameManager.PlayEgg();
                    
                    gameManager.SetScore(wasBug ? 25 : 10, true, false);

                    steamManager.m_comp[compId]++;
                    // The golden-egg roll happens only while the counter is between 51 and 149.
                    // Adding 100 pushes the counter past 150, so it allows one egg. For example,
                    // 60 becomes 160, and further rolls fail.
                    if (steamManager.m_comp[compId] > 50 && steamManager.m_comp[compId] < 150 && Random.value < 0.1f)
                    {
                        // golden egg
                        steamManager.m_comp[compId] += 100;
                        StartCoroutine(SpawnEgg());
                        hud.Add("Your chicken laid [FFFF00]Golden Egg[-]. Pick it up to get a new Companion!", Color.magenta, 5);
                    }
                    else hud.Add("Your companion is growing", Color.yellow, 3);
                    CheckUpgradeSize(steamManager.m_comp[compId]);
                }
               
            }
        }

        if (Time.time - timeStarted > 1)
        {
            // Plays the sand-landing sound only for a moving body touching a TerrainCollider,
            // which differs from the ignored Terrain tag.
            if (rigid.velocity != Vector3.zero && audio.enabled && cc is TerrainCollider)
            {
                if (FallSandSound != null)
                {
                    audio.PlayOneShot(FallSandSound);
                }
            }
        }

        // Enemy contact gives a small upward impulse and feathers, for companions too.
        if (cc.tag == "Enemy")
        {
            audio.PlayOneShot(KickedSound);
            rigid.AddForce(Vector3.up * 0.3f, ForceMode.Impulse);
            FireFeathers();
        }
        else if (!isCompanion)
        {
            // A wild chicken touched by anything whose name contains Ostrich turns 100 to 270
            // degrees away.
            if (cc.transform.name.Contains("Ostrich"))
            {
                inIdle = false;

                float turn = UnityEngine.Random.Range(100, 270f);
                targetRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y + turn, 0);
            }
        }
    }

    /// <summary>
    /// Reacts to a kick. It plays a sound, may drop an egg, frees rotation and pauses wandering for
    /// 2 s. The egg needs island 10 with CHICK_ISLAND not yet achieved, or a rare chicken on island
    /// 13 while m_comp[0] is negative.
    /// </summary>
    private void HitObject(int hit)
    {
        audio.PlayOneShot(KickedSound);

        if (IsMine)
        {
            if (gameManager.IslandId == 10 && !steamManager.IsAchieved(SteamManager.Achievement.CHICK_ISLAND) || isRare && gameManager.IslandId == 13 && steamManager.m_comp[0] < 0)
            {
                StartCoroutine(SpawnEgg());
            }
        }

        rigid.constraints = RigidbodyConstraints.None;
        FireFeathers();

        if (IsMine)
        {
            if (isCompanion)
            {
                // Only companions count kicks. The fourth kick shows a warning, and Update
                // dismisses the companion once the count passes 4, which is on the fifth kick.
                kickCounter++;
            }
            if (kickCounter == 4)
            {
                hud.Add("Kick your companion once more to dismiss it.", Color.red, 7);
            }
        }

        restoreFromKick = Time.time + 2;

        Vector3 rot = rigid.rotation.eulerAngles;

        // Takes the body's current yaw, so the chicken does not snap back to its old heading once
        // recovery begins.
        targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x, rot.y, targetRotation.eulerAngles.z);

        inIdle = false;
    }

    /// <summary>
    /// Allows at most one egg per life. OnSpawned resets it.
    /// </summary>
    bool eggSpawned = false;

    static float lastShot = 0;

    /// <summary>
    /// Waits 0.2 s, then checks eggSpawned, so several coroutines started together still give one
    /// egg. No egg appears if no ground lies within 5 units below. On island 10 the drop sits 0.4
    /// above the hit point and goes through the main player's DropEgg RPC online or instantiates
    /// theRing offline. Elsewhere compEgg sits 0.2 above the hit point.
    /// </summary>
    IEnumerator SpawnEgg()
    {
        yield return new WaitForSeconds(0.2f);
        if (eggSpawned) yield break;
        RaycastHit hit;
        if (Physics.Raycast(trans.position + Vector3.up * 0.1f, Vector3.down, out hit, 5))
        {
            eggSpawned = true;
            Vector3 pos = hit.point + Vector3.up * 0.2f;
            if (gameManager.IslandId == 10)
            {
                pos += Vector3.up * 0.2f;
                if (PhotonNetwork.connected)
                {
                    var pfv = NetworkHelper.Instance.main_player.GetPhotonView();
                    pfv.RPC("DropEgg", PhotonTargets.All, 3, pos);
                }
                else
                {
                    Instantiate(theRing, pos, Quaternion.identity);
                }
            }
            else
            {
                Instantiate(compEgg, pos, Quaternion.identity);
            }
        }
    }

    public GameObject compEgg;
    public GameObject theRing;

    private bool isLastOwnerIsMe;

    /// <summary>
    /// Makes this client the driver. The other clients, in TakeControlRemote, free rotation and
    /// follow the network pose. The owner among them takes back control after 3 s through Update.
    /// </summary>
    void TakeControl()
    {
        otherInControl = false;
        isLastOwnerIsMe = true;

        if (PhotonNetwork.connected)
        {
            photonView.RPC("TakeControlRemote", PhotonTargets.Others);
        }
    }
    
    [RPC]
    void TakeControlRemote()
    {
        rigid.constraints = RigidbodyConstraints.None;
        FireFeathers();

        restoreFromKick = Time.time + 3;

        otherInControl = true;
        isLastOwnerIsMe = false;
    }

    void FixedUpdate()
    {
        // Only the driving client broadcasts, at jittered 0.2 to 0.3 s intervals.
        if (PhotonNetwork.connected && !otherInControl)
        {
            if (nextMpPacket < Time.time)
            {
                nextMpPacket = Time.time + Random.Range(0.2f, 0.3f);

                multiplayerPosition = trans.position;
                multiplayerRotation = trans.rotation;

                photonView.RPC("ChangeBallPosition", PhotonTargets.Others, multiplayerPosition, multiplayerRotation);
            }
        }
    }
    
    void Update()
    {
        // Game over and falling take priority over all movement each frame.
        if (GameManagerGlobal.IsGameOver)
        {
            DestroyMe();
            return;
        }
        else if (trans.position.y < minY && !isCompanion)
        {
            DestroyMe();
            return;
        }
        else if (otherInControl)
        {
            // The rate of deltaTime times 4 closes about 7% of the gap per frame at 60 fps.
            trans.position = Vector3.Lerp(trans.position, multiplayerPosition, Time.deltaTime * 4);
            trans.rotation = Quaternion.Slerp(trans.rotation, multiplayerRotation, Time.deltaTime * 4);

            if (IsMine && restoreFromKick < Time.time)
            {
                rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

                otherInControl = false;
            }
        }
        else if (restoreFromKick < Time.time)
        {
            // A companion dismissed by its fifth kick has its counter set to -1.
            if (IsMine && kickCounter > 4 && isCompanion)
            {
                if (!despawning)
                {
                    hud.Add("Companion dismissed", Color.red, 7);
                    FireFeathers();
                    steamManager.m_comp[compId] = -1;
                    DestroyMe();
                }
                return;
            }
            else
            {
                rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

                // Until the chicken is within the AlmostEquals tolerance of 10, it turns in place
                // at Slerp rate 3, held down with a downward velocity.
                if (!trans.rotation.AlmostEquals(targetRotation, 10))
                {
                    rigid.angularVelocity = Vector3.zero;
                    rigid.velocity = Vector3.down;

                    trans.rotation = Quaternion.Slerp(trans.rotation, targetRotation, Time.deltaTime * 3);
                }
                else
                {
                    if (unitCircle != null)
                    {
                        if (!unitCircle.bounds.Contains(trans.position))
                        {
                            targetRotation = Quaternion.LookRotation(trans.position - unitCircle.transform.position);
                            changeDirectionTime = Time.time + UnityEngine.Random.Range(1, 2f);
                        }
                    }

                    // Looks for ground within 0.3 along local down, starting 0.1 above the body.
                    bool grounded = Physics.Raycast(trans.position + Vector3.up * 0.1f, -trans.up, 0.3f, groundLayer);

                    trans.rotation = targetRotation;
                    // Movement is along -forward throughout, so every target heading faces away
                    // from the walking direction.
                    Vector3 moveVector = -trans.forward;

                    RaycastHit hit;
                    // An obstacle counts if it lies within 1 unit ahead at a height of 0.3. Nests
                    // do not count.
                    bool stuck = Physics.Raycast(trans.position + Vector3.up * 0.3f, moveVector, out hit, 1);

                    if (stuck && hit.transform.tag != "ChickenNest")
                    {
                        isStuck = true;

                        // On first being blocked, the chicken idles for 1 to 2 s, stops if
                        // grounded, turns 100 to 270 degrees and re-rolls its speed. When the
                        // timer ends, inIdle is cleared, so if it is still blocked the next frame
                        // turns it again.
                        if (!inIdle)
                        {
                            inIdle = true;
                            changeDirectionTime = Time.time + UnityEngine.Random.Range(1, 2f);
                            PlayAnimation("idle", 5, -1);

                            if (grounded)
                            {
                                rigid.velocity = Vector3.zero;
                                rigid.angularVelocity = Vector3.zero;
                            }

                            float turn = UnityEngine.Random.Range(100, 270f);
                            targetRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y + turn, 0);

                            currentSpeed = UnityEngine.Random.Range(1f, 4f);
                        }
                        else if (changeDirectionTime < Time.time)
                        {
                            inIdle = false;
                        }
                    }
                    else if (changeDirectionTime < Time.time)
                    {
                        changeDirectionTime = Time.time + UnityEngine.Random.Range(1, 3f);

                        // Range(0, 7) yields 0 to 6, so there is a 1-in-7 chance to idle. A
                        // companion more than 7 units from its owner never idles.
                        if ((!isCompanion || Vector3.Distance(trans.position, owner.position) <= 7) && UnityEngine.Random.Range(0, 7) == 0)
                        {
                            inIdle = true;
                        }
                        else
                        {
                            var distanceToOwner = 0f;
                            if (isCompanion)
                            {
                                distanceToOwner = Vector3.Distance(trans.position, owner.position);
                            }

                            // A companion more than 4 units away heads to its owner. Beyond 20
                            // units it teleports 0.75 behind the owner root's facing and 0.25 up.
                            if (isCompanion && distanceToOwner > 4)
                            {
                                if (distanceToOwner > 20)
                                {
                                    rigid.MovePosition(owner.position - owner.root.forward * 0.75f + Vector3.up * 0.25f);
                                    StartCoroutine(FireFeathersDelayed(0.3f));
                                }
                                if (!isStuck)
                                {
                                    targetRotation = Quaternion.LookRotation((trans.position - owner.position).normalized);
                                }
                                isStuck = false;
                            }
                            else
                            {
                                float heading = UnityEngine.Random.Range(0, 359f);
                                targetRotation = Quaternion.Euler(0, heading, 0);
                            }

                            inIdle = false;

                            currentSpeed = UnityEngine.Random.Range(1f, 4f);
                        }
                    }
                    else if (!inIdle)
                    {
                        // Walks at 1.5 times currentSpeed units per second, with the walk
                        // animation playing at currentSpeed.
                        trans.position -= trans.forward * Time.deltaTime * 1.5f * currentSpeed;
                        PlayAnimation("walk", currentSpeed, -1);
                    }
                    else
                    {
                        PlayAnimation("idle", (5), -1);

                        if (grounded)
                        {
                            rigid.velocity = Vector3.zero;
                            rigid.angularVelocity = Vector3.zero;
                        }
                    }
                }
            }
        }
        
        if (Water != null && FallWaterSound != null)
        {
            // Keeps the ripple 0.01 above the water surface under the chicken. The splash sound
            // plays once per submersion, and surfacing resets it.
            ripplePos = trans.position;
            ripplePos.y = Water.transform.position.y + 0.01f;
            ripple.transform.position = ripplePos;

            if (Water.transform.position.y > trans.position.y)
            {
                if (!underwaterPlayed)
                {
                    underwaterPlayed = true;
                    audio.PlayOneShot(FallWaterSound);
                }

                if (!ripple.isPlaying)
                {
                    ripple.Play();
                }
            }
            else
            {
                underwaterPlayed = false;

                ripple.Stop();
            }
        }
    }

    void StopRipple()
    {
        ripple.Stop();
    }

    [RPC]
    private void ChangeBallPosition(Vector3 newPosition, Quaternion newRotation)
    {
        // Only stores the pose. Update applies it gradually.
        multiplayerPosition = newPosition;
        multiplayerRotation = newRotation;
    }

    private void PlayAnimation(string animationName, float speed, int clampMode)
    {
        // Online the RPC also reaches the sender, so all clients play it. A clampMode of -1 leaves
        // the wrap mode unchanged.
        if (PhotonNetwork.connected)
        {
            photonView.RPC("PlayAnimationRemotely", PhotonTargets.All, animationName, speed, clampMode);
        }
        else
        {
            PlayAnimationRemotely(animationName, speed, clampMode);
        }
    }

    [RPC]
    void PlayAnimationRemotely(string animationName, float speed, int clampMode)
    {
        _animation[animationName].speed = speed;
        if (clampMode >= 0)
        {
            _animation[animationName].wrapMode = (WrapMode)clampMode;
        }
        _animation.CrossFade(animationName);
    }
}
