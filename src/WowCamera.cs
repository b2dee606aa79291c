/*
 * Third-person orbit camera that follows the local player taken from NetworkHelper. Each
 * LateUpdate turns right-stick input into yaw and pitch, and the scroll wheel or D-pad into zoom.
 * Linecasts from the target's head height pull the camera in when geometry is in the way. The
 * result is then kept above the terrain and on the proper side of the water surface. GrandFinale
 * switches to a credits mode that replaces the orbit with a slow drift around the player until
 * Cancel is pressed.
 */
using UnityEngine;
using InControl;

public class WowCamera : MonoBehaviour
{
    Transform target;
    Transform trans;
    Transform wtrans;
    public float targetHeight = 1.7f;
    public float distance = 5.0f;
    public float offsetFromWall = 0.1f;
    public float maxDistance = 20;
    public float minDistance = .6f;
    float xSpeed = 5.0f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public int zoomRate = 40;
    public float rotationDampening = 3.0f;
    public float zoomDampening = 5.0f;
    /// <summary>
    /// A mask of -1 sets every bit, so the collision linecasts hit all layers.
    /// </summary>
    public LayerMask collisionLayers = -1;
    float xDeg = 0.0f;
    float yDeg = 0.0f;
    /// <summary>
    /// currentDistance is the smoothed distance in use. desiredDistance is what zoom asks for.
    /// correctedDistance is the desired distance after walls are taken into account.
    /// </summary>
    float currentDistance;
    float desiredDistance;
    float correctedDistance;
    GameObject water;
    bool isFinale = false;
    bool isFinaleEnd = false;
    private GameObject menuCredits;
    GameManager CurrentGameManager;
    /// <summary>
    /// Multiplies the vertical stick input; -1 flips the pitch direction.
    /// </summary>
    int inversionY = 1;
    GameObject guiCredits;

    private GameManagerGlobal gmGlobal;

    
    public GameObject snow;
    bool isFreeRoaming = false;
    GameObject targetFreeRoaming;

    void Awake()
    {
        trans = transform;

        // Leaves target null while no main player exists; LateUpdate skips the orbit in that case.
        ChangeOstrich();

        if (PlayerPrefs.GetInt("UseRevertY", 0) == 1)
            inversionY = -1;

        menuCredits = GameObject.Find("MenuCredits");
        guiCredits = GameObject.Find("CreditsPanel");
        if (guiCredits != null)
        {
            guiCredits.SetActive(false);
        }

        // Needs an object named OstrichModel carrying GameManagerGlobal, whose IslandId also
        // decides whether snow shows.
        gmGlobal = GameObject.Find("OstrichModel").GetComponent<GameManagerGlobal>();

        if (snow != null)
        {
            // Snow shows in December, in January before the 16th, or on island 11 whatever the
            // date.
            if (System.DateTime.Now.Month == 12 || (System.DateTime.Now.Month == 1 && System.DateTime.Now.Day < 16 || gmGlobal.IslandId == 11))
            {
                snow.SetActive(true);
            }
        }
    }

    public void ChangeOstrich()
    {
        if (NetworkHelper.Instance.main_player == null)
            return;

        target = NetworkHelper.Instance.main_player.transform;

        // In free-roaming mode the camera follows a new rigidbody object placed at the player's
        // position instead of the player itself.
        if (isFreeRoaming)
        {
            targetFreeRoaming = new GameObject("TargetForCamera");
            targetFreeRoaming.transform.localScale = Vector3.one;

            targetFreeRoaming.AddComponent<Rigidbody>();
            targetFreeRoaming.transform.position = target.position;

            target = targetFreeRoaming.transform;
        }

        // Its IsOxygen flag decides in LateUpdate whether the camera may go below the water
        // surface.
        CurrentGameManager = NetworkHelper.Instance.main_player.GetComponent<GameManager>();
    }

    void Start()
    {
        // Seeds the orbit angles from the starting rotation so the first frame doesn't snap: Euler
        // x becomes pitch and Euler y becomes yaw.
        Vector3 angles = trans.eulerAngles;
        xDeg = angles.y;
        yDeg = angles.x;
        currentDistance = distance;
        desiredDistance = distance;
        correctedDistance = distance;

        // Make the rigid body not change rotation
        if (rigidbody)
        {
            rigidbody.freezeRotation = true;
        }

        


        // Sensitivity is floored at 0.1, so a saved value of 0 can't freeze the camera.
        xSpeed = PlayerPrefs.GetFloat("SetCameraSens", 4.0f);
        if (xSpeed < 0.1f)
            xSpeed = 0.1f;

        water = GameObject.Find("Water");
        if (water != null)
            wtrans = water.transform;
    }


    void LateUpdate()
    {
        
        var device = InputManager.ActiveDevice;

        // While the player is within 100 units, the camera drifts away from it horizontally at 0.8
        // units per second, fixed at height 3. It keeps looking at the player and slowly turns the
        // player toward its own heading. The Slerp weight grows with game time, so at 100 seconds
        // it is 0.01. All orbit logic is skipped until Cancel ends the finale.
        if (isFinale && isFinaleEnd == false)
        {
            if (Vector3.Distance(target.position, trans.position) < 100.0f)
            {
                Vector3 toTarget = target.position - trans.position;
                // Zeroing y keeps the drift horizontal before the height is set to 3.
                toTarget.y = 0;
                toTarget = toTarget.normalized;
                trans.Translate(-toTarget * 0.8f * Time.deltaTime);

                Vector3 pos = trans.position;
                pos.y = 3;
                trans.position = pos;

                trans.LookAt(target);

                Vector3 angles = trans.rotation.eulerAngles;
                angles.x = 0;
                angles.z = 0;

                target.rotation = Quaternion.Slerp(target.rotation, Quaternion.Euler(angles), Time.time * 0.0001f);
            }
            if (device.GetControl(GameManagerGlobal.InputControlCancel).WasPressed)
            {
                isFinaleEnd = true;
                guiCredits.SetActive(false);
                gmGlobal.GameOver();
            }

            return;
        }

        if (GameManagerGlobal.IsGameOver || GameManagerGlobal.IsGamePaused || GameManagerGlobal.MenuScreenshotActive)
        {
            return;
        }

        if (target == null)
            return;

        // Yaw builds up without wrapping; only pitch is clamped.
        xDeg += ((float)device.RightStickX * xSpeed);
        yDeg -= ((float)device.RightStickY * xSpeed * inversionY);


        // Clamp the vertical axis for the orbit
        yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
        // set camera rotation 
        Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0.0f);
        float z = 0;

        // With a joystick, zoom comes from the D-pad scaled by 0.02; otherwise the scroll wheel
        // value is used as it is.
        if (GameManagerGlobal.IsJoystick)
            z = device.DPadY * 0.02f;
        else
            z = (float)device.GetControl(InputControlType.ScrollWheel);


        // calculate the desired distance
        desiredDistance -= z * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        // The step above scales zoom by the current distance, so zooming feels even at any range.
        // For example, with distance 10, zoomRate 40, scroll 0.1 and a 0.02 second frame, the
        // distance drops by 0.8.
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        correctedDistance = desiredDistance;

        // calculate desired camera position
        Vector3 vTargetOffset = new Vector3(0, -targetHeight, 0);
        // vTargetOffset is negative, so subtracting it raises the orbit center to targetHeight
        // above the target's pivot.
        Vector3 position = target.position - (rotation * Vector3.forward * desiredDistance + vTargetOffset);

        // check for collision using the true target's desired registration point as set by user using height
        RaycastHit collisionHit;
        Vector3 trueTargetPosition = new Vector3(target.position.x, target.position.y + targetHeight, target.position.z);

        // if there was a collision, correct the camera position and calculate the corrected distance
        bool isCorrected = false;
        if (Physics.Linecast(trueTargetPosition, position, out collisionHit, collisionLayers.value))
        {
            // calculate the distance from the original estimated position to the collision location,
            // subtracting out a safety "offset" distance from the object we hit.  The offset will help
            // keep the camera from being right on top of the surface we hit, which usually shows up as
            // the surface geometry getting partially clipped by the camera's front clipping plane.
            correctedDistance = Vector3.Distance(trueTargetPosition, collisionHit.point) - offsetFromWall;
            isCorrected = true;
        }
        // check side
        else if (Physics.Linecast(trueTargetPosition, position + Vector3.back * 0.2f, out collisionHit, collisionLayers.value))
        {
            // This check and the next aim 0.2 units behind and ahead of the ideal position along
            // world z, catching walls the center ray just misses. Both also take off that extra
            // 0.2.
            correctedDistance = Vector3.Distance(trueTargetPosition, collisionHit.point) - offsetFromWall - 0.2f;
            isCorrected = true;
        }

        else if (Physics.Linecast(trueTargetPosition, position + Vector3.forward * 0.2f, out collisionHit, collisionLayers.value))
        {
            correctedDistance = Vector3.Distance(trueTargetPosition, collisionHit.point) - offsetFromWall - 0.2f;
            isCorrected = true;
        }


        // For smoothing, lerp distance only if either distance wasn't corrected, or correctedDistance is more than currentDistance
        currentDistance = !isCorrected || correctedDistance > currentDistance ? Mathf.Lerp(currentDistance, correctedDistance, Time.deltaTime * zoomDampening) : correctedDistance;

        // keep within legal limits
        currentDistance = Mathf.Clamp(currentDistance, 0, maxDistance);

        // recalculate position based on the new currentDistance 
        position = target.position - (rotation * Vector3.forward * currentDistance + vTargetOffset);

        // When walls force the camera closer than minDistance, it is lifted by half the shortfall.
        // For example, minDistance 0.6 and distance 0.2 raise it by 0.2.
        if (currentDistance < minDistance)
        {
            position.y += (minDistance - currentDistance)*0.5f;
        }

        // Terrain height is sampled at the camera's position from the previous frame; the height
        // is capped at 500.
        if (Terrain.activeTerrain != null)
            position.y = Mathf.Clamp(position.y, Terrain.activeTerrain.SampleHeight(trans.position) + offsetFromWall, 500.0f);
        if (water != null)
        {


            // A player with oxygen lets the camera follow below the surface, between 0 and just
            // under the water. Otherwise the camera is held just above the water, up to height
            // 100. CurrentGameManager must be set whenever water exists.
            if (CurrentGameManager.IsOxygen && !GameManagerGlobal.IsGameOver && !GameManagerGlobal.IsGamePaused && position.y < wtrans.position.y)
            {
                position.y = Mathf.Clamp(position.y, 0, wtrans.position.y - offsetFromWall);
            }
            else
                position.y = Mathf.Clamp(position.y, wtrans.position.y + offsetFromWall, 100.0f);
        }

        // finally set rotation and position of camera
        trans.rotation = rotation;
        trans.position = position;
    }


    /// <summary>
    /// Wraps by a single turn only, so 370 becomes 10 before it is clamped to the limits, -80 to 80
    /// by default.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Relies on MenuCredits and CreditsPanel having been found in Awake. Setting isFinale sends
    /// LateUpdate into the finale branch.
    /// </summary>
    private void GrandFinale()
    {
        isFinale = true;
        menuCredits.SetActive(false);
        guiCredits.SetActive(true);
    }
}
