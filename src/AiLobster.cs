/*
 * Drives a wandering lobster that the player can kick through a gate for points, offline or over
 * Photon. The peer in control runs the wander loop in Update. It turns toward targetRotation, then
 * walks, idles or picks a new heading on a timer, or when a short forward raycast meets an
 * obstacle, and it heads back toward unitCircle when outside it. While connected, that peer sends
 * its pose from FixedUpdate to ChangeBallPosition, and following peers lerp toward the received
 * pose. Every animation goes through PlayAnimation so all peers play it. OnSpawned resets the
 * per-spawn state and is first called from Awake.
 */
using System;
using Photon;
using UnityEngine;


public class AiLobster : Photon.MonoBehaviour, INestChild
{
    /// <summary>
    /// Wander area. When it is set and the lobster is outside its bounds, Update turns the lobster
    /// toward the sphere's center; when it is null, that check is skipped.
    /// </summary>
    public SphereCollider unitCircle { get; set; }

    /// <summary>
    /// Nest whose generated count DestroyMeRemote decrements once per despawn.
    /// </summary>
    public ChickenNest chickenNest { get; set; }


    HUDText hud;
    GameManagerGlobal gameManager;

    /// <summary>
    /// Set only by scoring through the right gate.
    /// </summary>
    bool bonusRewarded = false;

    /// <summary>
    /// Pose last received from, or last sent as, the controlling peer. Update lerps toward it while
    /// otherInControl is true.
    /// </summary>
    private Vector3 multiplayerPosition;
    private Quaternion multiplayerRotation;

    int changesTry = 0;
    /// <summary>
    /// True while another peer drives this lobster. The local wander loop and gate scoring are
    /// skipped.
    /// </summary>
    bool otherInControl = false;
    bool kickedSelf = false;

    public AudioClip FallSandSound;
    public AudioClip FallWaterSound;

    private float timeStarted;

    private GameObject Water;
    /// <summary>
    /// Latch so the splash plays once for each dip below the water height.
    /// </summary>
    private bool underwaterPlayed;

    private ParticleSystem ripple;
    /// <summary>
    /// World position of the ripple effect. Only its y is refreshed while under water, so it stays
    /// at the x and z of the first dip.
    /// </summary>
    private Vector3 ripplePos;

    private Transform trans;
    private Rigidbody rigid;

    /// <summary>
    /// Heading the lobster turns toward. Update slerps toward it until AlmostEquals with tolerance
    /// 10 passes, then snaps to it and moves.
    /// </summary>
    private Quaternion targetRotation;
    /// <summary>
    /// Time until which the wander loop stays off after a kick, or until a handed-off owner regains
    /// control.
    /// </summary>
    private float restoreFromKick;

    /// <summary>
    /// Time at which the current walk or idle phase ends and a new choice is made.
    /// </summary>
    private float changeDirectionTime = 0;
    bool inIdle = false;

    Animation _animation;

    /// <summary>
    /// Multiplier for walking speed and for the move animation's playback speed.
    /// </summary>
    float currentSpeed = 1;

    /// <summary>
    /// Guards DestroyMeRemote so the nest decrement and destroy run once per spawn.
    /// </summary>
    bool despawning = false;

    private Vector3 originalScale;

    private bool isRare;

    /// <summary>
    /// Time when the dead state ends and the Enemy tag returns.
    /// </summary>
    private float deadTime;
    private bool isDead;

    private bool isPlayerHit;

    private string currentMoveAnim;

    /// <summary>
    /// Set on the first gate contact, right or wrong, so each spawn scores at most once.
    /// </summary>
    private bool goal;

    private SteamManager steamManager;

    private Vector3 startPosition;

    /// <summary>
    /// Earliest time FixedUpdate may send the next pose RPC.
    /// </summary>
    private float nextMpPacket;


    public enum CharacterState
    {
        Idle = 0,
        Walking = 1
    }

    void Awake()
    {
        _animation = GetComponent<Animation>();
        trans = transform;
        rigid = rigidbody;
        // Captured before OnSpawned rescales the lobster, so every spawn scales from the original
        // size instead of compounding.
        originalScale = trans.localScale;
        targetRotation = transform.rotation;
        multiplayerPosition = trans.position;
        multiplayerRotation = trans.rotation;
        timeStarted = Time.time;
        Water = GameObject.Find("Water");
        ripple = trans.FindChild("Ripple").GetComponent<ParticleSystem>();

        // OnSpawned needs trans and rigid, so it runs after they are cached.
        OnSpawned();
    }

    bool IsMine
    {
        get
        {
            // True when offline, so single player always takes the owner path.
            return !PhotonNetwork.connected || photonView.isMine;
        }
    }

    void OnSpawned()
    {
        goal = false;
        bonusRewarded = false;
        isPlayerHit = false;

        despawning = false;

        isDead = false;
        
        // Each spawn gets a speed of 1 to 5, a size of 1 to 1.5 times the original and one of two
        // walk clips.
        currentSpeed = UnityEngine.Random.Range(1f, 5f);

        trans.localScale = originalScale * UnityEngine.Random.Range(1f, 1.5f);


        

        // The integer Range(0, 2) returns 0 or 1, giving an even split between the clips.
        currentMoveAnim = UnityEngine.Random.Range(0, 2) == 0 ? "move" : "move2";

        startPosition = trans.position;

        // The scene lookups run while gameManager is unset. If OstrichModel is missing, they
        // repeat on later spawns.
        if (gameManager == null)
        {
            steamManager = FindObjectOfType<SteamManager>();


            GameObject hudText = GameObject.Find("HUDText");
            if (hudText != null)
            {
                hud = hudText.GetComponent<HUDText>();
            }

            GameObject model = GameObject.Find("OstrichModel");

            if (model != null)
            {
                gameManager = model.GetComponent<GameManagerGlobal>();
            }
        }


        // A non-owner starts as a follower and keeps the body upright on X and Z.
        if (!IsMine)
        {
            otherInControl = true;
            rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
    }




    void OnTriggerEnter(Collider cc)
    {
        if (cc.tag == "Terrain" || cc.tag=="Idol")
        {
            return;
        }

        // Only the controlling peer scores, at most once per spawn.
        if (!bonusRewarded && cc.tag == "Gate" && !otherInControl && !goal)
        {
            goal = true;
            // Offline, every gate is right. Online, the master client is wrong at Gate2 and the
            // other clients are wrong at Gate1.
            bool wrongGate = PhotonNetwork.connected &&
                ((PhotonNetwork.isMasterClient && cc.name == "Gate2") ||
                 (!PhotonNetwork.isMasterClient && cc.name == "Gate1"));

            if (wrongGate)
            {
                hud.Add("Oops, wrong gate!", Color.red, 3);
                gameManager.SetScore(-100);
            }
            else
            {
                bonusRewarded = true;
                hud.Add("Lobster Ball! +100 points!", Color.yellow, 3);
                gameManager.SetScore(100);
            }

            // Reported for either gate.
            gameManager.DoReportEvent(SteamManager.Achievement.LOBSTER);
        }
        if (cc.name.Contains("Toe"))
        {
            // A toe more than 0.3 above the lobster's origin counts as a stomp: the lobster plays
            // die, loses its tag, and Update skips everything for 5 seconds.
            if (cc.transform.position.y - trans.position.y > 0.3f)
            {
                deadTime = Time.time + 5;
                isDead = true;
                gameObject.tag = "Untagged";

                PlayAnimation("die", 1f, (int)WrapMode.ClampForever);
                return;
            }
        }
        
        
        
        if (!isPlayerHit)
        {
            // The first touch per spawn by a toe or the ostrich stops the lobster for 2 to 4
            // seconds. It turns only its yaw away from the hitter's root and keeps the old x and
            // z.
            if (cc.name.Contains("Toe") || cc.name.Contains("Ostrich"))
            {
                inIdle = true;
                changeDirectionTime = Time.time + UnityEngine.Random.Range(2f,4f);
                isPlayerHit = true;
                targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x,
                        Quaternion.LookRotation((trans.position - cc.transform.root.position).normalized).eulerAngles.y,
                        targetRotation.eulerAngles.z);

                
                
                return;
            }
            
        }
        
    }

    /// <summary>
    /// Kick response: pauses wandering for 2 seconds and adopts the body's current physics yaw as
    /// the new heading, so the lobster keeps facing where the kick left it.
    /// </summary>
    void HitObject(int hit)
    {
        restoreFromKick = Time.time + 2f;

        var targetAngles = rigid.rotation.eulerAngles;

        targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x, targetAngles.y,
            targetRotation.eulerAngles.z);

        inIdle = false;

        isPlayerHit = true;

    }

    private void TakeControl()
    {
        // Makes this peer the driver and tells the others to follow it.
        otherInControl = false;
        if (PhotonNetwork.connected)
        {
            photonView.RPC("TakeControlRemote", PhotonTargets.Others);
        }
    }

    [RPC]
    void TakeControlRemote()
    {
        // Followers free every rigidbody constraint. An owner that receives this takes control
        // back in Update after 3 seconds.
        rigid.constraints = RigidbodyConstraints.None;
        restoreFromKick = Time.time + 3f;
        otherInControl = true;
    }


    void FixedUpdate()
    {
        if (PhotonNetwork.connected)
        {
            // The driving peer sends its pose every 0.1 to 0.12 seconds, about 8 to 10 packets a
            // second.
            if (!otherInControl && nextMpPacket < Time.time)
            {
                nextMpPacket = Time.time + UnityEngine.Random.Range(0.1f, 0.12f);
                multiplayerPosition = trans.position;

                multiplayerRotation = trans.rotation;

                photonView.RPC("ChangeBallPosition", PhotonTargets.Others, multiplayerPosition, multiplayerRotation);
            }
        }
    }

    [RPC]
    public void DestroyMeRemote()
    {
        // Runs once per spawn. Online, only the owner calls PhotonNetwork.Destroy. Offline, the
        // lobster goes back to the FX pool, or is deactivated if the pool did not spawn it.
        if (!despawning)
        {
            despawning = true;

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
                return;
            }

            if (PathologicalGames.PoolManager.Pools["FX"].IsSpawned(trans))
            {
                PathologicalGames.PoolManager.Pools["FX"].Despawn(trans);
            }
            else
            {
                gameObject.SetActive(false);
            }

        }
    }

    void Update()
    {

        // While dead, every other step in Update is skipped until deadTime passes.
        if (isDead)
        {
            if (deadTime < Time.time)
            {
                isDead = false;
                gameObject.tag = "Enemy";
                
            }
            else
            {
                return;
            }
        }




        // Game over, or dropping below height 13 on island 13, ends the lobster. A non-owner sets
        // despawning first, so it asks the master client only once.
        if (GameManagerGlobal.IsGameOver || (gameManager.IslandId == 13 && trans.position.y < 13.0f))
        {
            if (!despawning)
            {

                if (IsMine)
                {
                    DestroyMeRemote();
                }
                else
                {
                    despawning = true;
                    photonView.RPC("DestroyMeRemote", PhotonTargets.MasterClient);
                }

            }
            return;
        }




        if (otherInControl)
        {
            // Followers close the gap to the last received pose at a rate of 4 per second.
            trans.position = Vector3.Lerp(trans.position, multiplayerPosition, Time.deltaTime * 4);
            trans.rotation = Quaternion.Slerp(trans.rotation, multiplayerRotation, Time.deltaTime * 4);

            if (IsMine && restoreFromKick < Time.time)
            {
                rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
                otherInControl = false;
            }
        }
        else
        {
            // The driving path does nothing until the kick pause ends, then puts the rotation
            // locks back.
            if (restoreFromKick < Time.time)
            {

                rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

                // The lobster turns first and moves only once it faces within tolerance.
                if (!trans.rotation.AlmostEquals(targetRotation, 10))
                {
                    trans.rotation = Quaternion.Slerp(trans.rotation, targetRotation, Time.deltaTime * 3);
                }
                else
                {

                    if (unitCircle != null)
                    {
                        // Outside the wander area, the lobster heads straight for its center for 1
                        // to 2 seconds.
                        if (!unitCircle.bounds.Contains(trans.position))
                        {
                            targetRotation = Quaternion.LookRotation(unitCircle.transform.position - trans.position);
                            changeDirectionTime = Time.time + UnityEngine.Random.Range(1f, 2f);
                            
                        }
                    }
                    trans.rotation = targetRotation;


                    var fwd = trans.forward;

                    RaycastHit hit;

                    // Probes 1 unit ahead from 0.4 above the origin. Nests do not count as
                    // obstacles.
                    bool isHit = Physics.Raycast(trans.position + Vector3.up * 0.4f, fwd, out hit, 1f);
                    if (isHit && hit.transform.tag != "ChickenNest")
                    {
                        // A new obstacle starts a 1 to 2 second idle and a heading turned 100 to
                        // 270 degrees. For example, facing 90 and turning 180 gives 270. The next
                        // frames turn toward it before probing again.
                        if (!inIdle)
                        {
                            changeDirectionTime = Time.time + UnityEngine.Random.Range(1f, 2f);

                            inIdle = true;
                            var anim = UnityEngine.Random.Range(0, 3) == 0 ? "idle2" : "idle";
                            PlayAnimation(anim, 5f, -1);

                            var turn = UnityEngine.Random.Range(100f, 270f);

                            targetRotation = Quaternion.Euler(0,
                                targetRotation.eulerAngles.y + turn,
                                0);

                            currentSpeed = UnityEngine.Random.Range(1f, 4f);
                        }
                        else if (changeDirectionTime < Time.time)
                        {
                            inIdle = false;
                        }
                    }
                    else
                    {
                        // With the way clear, every 1 to 3 seconds the lobster either idles (1
                        // chance in 7) or takes any heading from 0 to 359 with a new speed of 1 to
                        // 4.
                        if (changeDirectionTime < Time.time)
                        {
                            changeDirectionTime = Time.time + UnityEngine.Random.Range(1f, 3f);

                            if (UnityEngine.Random.Range(0, 7) == 0)
                            {
                                inIdle = true;
                            }
                            else
                            {

                                var turn = UnityEngine.Random.Range(0f, 359f);

                                targetRotation = Quaternion.Euler(0, turn, 0);

                                inIdle = false;
                                currentSpeed = UnityEngine.Random.Range(1f, 4f);
                            }
                        }
                        else
                        {
                            if (!inIdle)
                            {
                                // Moves the transform directly at 1.5 times currentSpeed units per
                                // second, independent of physics velocity.
                                trans.position += trans.forward * Time.deltaTime * 1.5f * currentSpeed;

                                PlayAnimation(currentMoveAnim, currentSpeed, -1);
                            }
                            else
                            {
                                PlayAnimation("idle", 5f, -1);
                            }
                        }
                    }
                }
            }
        }


        if (Water != null && FallWaterSound != null)
        {

            // Dropping below the Water object's height plays the splash once. The ripple starts
            // only if the body is moving and stops after one second.
            if (Water.transform.position.y > trans.position.y)
            {
                if (!underwaterPlayed)
                {
                    underwaterPlayed = true;
                    audio.PlayOneShot(FallWaterSound);

                    if (!ripple.isPlaying && rigid.velocity != Vector3.zero)
                    {
                        ripplePos = ripple.transform.position;
                        ripple.Play();
                        Invoke("StopRipple", 1f);
                    }
                }

                // Keeps the ripple 0.01 above the water surface for as long as the lobster stays
                // below it.
                ripplePos.y = Water.transform.position.y + 0.01f;
                ripple.transform.position = ripplePos;
            }
            else
            {
                underwaterPlayed = false;
            }
        }

    }

    float CalcSpeed()
    {
        // Speed range shifted up by the difficulty. For example, difficulty 2 gives 3 to 6.
        var minSpeed = 1f + steamManager.Difficulty;
        var maxSpeed = 4f + steamManager.Difficulty;

        return UnityEngine.Random.Range(minSpeed, maxSpeed);
    }

    void StopRipple()
    {
        ripple.Stop();
    }

    [RPC]
    private void ChangeBallPosition(Vector3 newPosition, Quaternion newRotation)
    {
        // Stored here and applied gradually by Update while otherInControl is true.
        multiplayerPosition = newPosition;
        multiplayerRotation = newRotation;
    }

    private void PlayAnimation(string animationName, float speed, int clampMode)
    {
        // Targets All, so the sender also plays the animation through this RPC and must not call
        // it directly as well.
        if (PhotonNetwork.connected)
        {
            photonView.RPC("PlayAnimationRemotely", PhotonTargets.All, animationName, speed, clampMode);
            return;
        }

        PlayAnimationRemotely(animationName, speed, clampMode);
    }

    [RPC]
    private void PlayAnimationRemotely(string animationName, float speed, int clampMode)
    {
        _animation[animationName].speed = speed;
        // A clampMode of -1 leaves the clip's wrap mode unchanged.
        if (clampMode >= 0)
        {
            _animation[animationName].wrapMode = (WrapMode)clampMode;
        }
        
        _animation.CrossFade(animationName);
    }
}
