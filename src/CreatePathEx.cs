/*
 * Generates floor tiles level by level, each level a grid lower than the last. FullMap holds one
 * Way bit mask per cell (0 means empty), indexed by x / cellSize and z / cellSize + maxHalfWidth.
 * Start seeds the cell under the player and grows runs from it. FixedUpdate, while yOffset is
 * above 30, starts CreateLabItems whenever the previous run has finished; it grows a cross of
 * cells around the player, one per frame. CreateSeries extends a straight run, and CreateOneItem
 * picks each next direction through ChangeDirection, places a tile with random decoration, and on
 * an end tile drops 10 units and seeds a fresh grid.
 */
using UnityEngine;
using System.Collections;

public class CreatePathEx : MonoBehaviour {

    enum PathType { noway = 0, forward = 1, left = 2, right = 4, back = 8, top = 16, down = 32, none = 64 };

    public GameObject Floor;
    public GameObject FloorLeft;
    public GameObject FloorRight;
    public GameObject FloorEnd;
    public GameObject StartFloor;
    public GameObject Prefab1;
    public GameObject Prefab2;
    public GameObject Prefab3;
    public GameObject Prefab4;
    public GameObject Prefab5;

    /// <summary>
    /// Cell values: 0 is empty, otherwise PathType bits; none (64) marks a cell that must not grow
    /// again.
    /// </summary>
    private int[,] FullMap;
    int yOffset;
    float cellSize = 5;
    int maxHalfWidth = 10;
    int maxLength = 25;
    /// <summary>
    /// Recursion counter for ChangeDirection, reset before each direction choice and in Awake.
    /// </summary>
    static int iterationDirectionCount = 0;
    /// <summary>
    /// Makes sure only one CreateLabItems coroutine runs at a time.
    /// </summary>
    bool creationDone;
    int itemCount;
    GameObject Ship;
    int difficulty;
    GameObject player;
    SteamManager steamManager;

    void Awake() {
        Ship = GameObject.FindGameObjectWithTag("Ship");
        Ship.SetActive(false);
        iterationDirectionCount = 0;
    }


    void Start() {
        steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
        difficulty = steamManager.Difficulty;

        player = NetworkHelper.Instance.main_player;
        // Height of the current level, truncated to an integer; each end tile lowers it by
        // cellSize * 2 = 10.
        yOffset = (int)StartFloor.transform.position.y;
        InitMap();
        creationDone = true;
    }

    void FixedUpdate() {
        // Generation stops entirely once the levels reach a height of 30 or below.
        if (creationDone && yOffset > 30) {
            StartCoroutine(CreateLabItems());
        }
    }

    IEnumerator CreateLabItems() {
        creationDone = false;

        int x = Mathf.FloorToInt(player.transform.position.x / cellSize);
        // Example: a player at x = 12, z = -7 gives x = 2 and z = FloorToInt(-1.4) + 10 = 8.
        int z = Mathf.FloorToInt(player.transform.position.z / cellSize) + maxHalfWidth;

        // Visits five cells along x and five along z through the player's cell, one per frame, so
        // the centre cell is visited twice.
        for (int ix = -2; ix <= 2; ix++) {
            CreateItems(x + ix, z);
            yield return 0;
        }   
        for (int iz = -2; iz <= 2; iz++) {
            CreateItems(x, z + iz);
            yield return 0;
        } 

        creationDone = true;
    }

    void InitMap() {
       
        int xc = Mathf.FloorToInt(player.transform.position.x / cellSize);
        int zc = Mathf.FloorToInt(player.transform.position.z / cellSize) + maxHalfWidth;

        FullMap = new int[maxLength, maxHalfWidth * 2];
        // A value of 1 is the forward bit, so the seed cell grows toward +x.
        FullMap[xc,zc] = 1;
        CreateItems(xc, zc);
    }

    void CreateItems(int xc, int zc) {
        // Out-of-range cells and empty cells are skipped, so callers may pass any neighbour.
        if (xc < 0 || zc < 0 || xc >= maxLength || zc >= maxHalfWidth * 2 || FullMap[xc, zc] == 0) {
            return;
        }

        // Each open side grows only if the neighbouring cell on that side is still empty.
        if (xc > 0 && (FullMap[xc, zc] & (int)PathType.back) > 0 && FullMap[xc - 1, zc] == 0) {
            CreateSeries(xc, zc, PathType.back);
        }
        if ((FullMap[xc, zc] & (int)PathType.left) > 0  && zc > 0 && FullMap[xc, zc - 1] == 0) {
            CreateSeries(xc, zc, PathType.left);
        }
        if ((FullMap[xc, zc] & (int)PathType.right) > 0 && zc < maxHalfWidth*2-1 && FullMap[xc, zc + 1] == 0) {
            CreateSeries(xc, zc, PathType.right);
        }
        if (xc < maxLength - 1 && (FullMap[xc, zc] & (int)PathType.forward) > 0 && FullMap[xc+1, zc] == 0) {
            CreateSeries(xc, zc, PathType.forward);
        }
    }

    void CreateSeries(int xc, int zc, PathType pType) {

        Vector2 curPos = new Vector2(xc, zc);
        do {

            // At the z edge, the run stops and the cell is left marked forward-only.
            if ((pType == PathType.left && curPos.y <= 0) || (pType == PathType.right && curPos.y >= maxHalfWidth*2)) {
                FullMap[(int)curPos.x, (int)curPos.y] = 1;
                break;
            }

            // The run continues only while the new cell keeps the same direction bit. Vector2.zero
            // is the stop signal, which is also what an end tile or an out-of-bounds step returns.
            curPos = CreateOneItem((int)curPos.x, (int)curPos.y, pType );

        } while(curPos != Vector2.zero && (FullMap[(int)curPos.x, (int)curPos.y] & (int)pType) > 0);
    }

    private Vector2 CreateOneItem(int xc, int zc, PathType pType ) {

        itemCount ++;

        // The Ship appears once the level height falls below 90 on difficulty 0, or below 80 on
        // higher difficulties.
        if ((difficulty == 0 && yOffset < 90) || (difficulty > 0 && yOffset < 80)) Ship.SetActive(true);


        // Grid to world: x = xc * 5 and z = (zc - 10) * 5, so zc = 8 maps to z = -10.
        Vector3 pos = new Vector3(xc * cellSize, yOffset, (zc - maxHalfWidth) * cellSize);

        int oldX = xc;
        int oldZ = zc;

        switch (pType) {
            case PathType.forward:
                xc++;
                pos.x = xc * cellSize;
                break;
            case PathType.back:
                xc--;
                pos.x = xc * cellSize;
                break;
            case PathType.left:
                zc--;
                pos.z = (zc - maxHalfWidth) * cellSize;
                break;
            case PathType.right:
                zc++;
                pos.z = (zc - maxHalfWidth) * cellSize;
                break;
            default:
                return Vector2.zero;
        }


        GameObject target = null;

        iterationDirectionCount = 0;
        int direction = ChangeDirection(oldX,oldZ,xc,zc);
        // On difficulty 0, after 24 tiles at heights above 90, the next tile is forced to be an
        // end tile.
        if (itemCount > 24 && yOffset > 90 && difficulty == 0 ) {
            direction = 5;
        }

        int way = (int)PathType.noway;
        Quaternion rotation = Quaternion.identity;
        // Outcomes: 0 is straight (Floor or FloorEnd, random yaw), 1 left, 2 right, 3 back, and
        // anything else an end tile, which also marks the source cell none.
        switch (direction) {
            case 0:
                way = (int)PathType.forward;
                if (Random.Range(0, 2) == 0)
                {
                    target = Floor;
                }
                else {
                    target = FloorEnd;
                }
                rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
                break;
            case 1:
                way = (int)PathType.left;
                target = FloorLeft;
                break;
            case 2:
                way = (int)PathType.right;
                target = FloorRight;
                break;
            case 3:
                way = (int)PathType.back;
                target = Floor;
                rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
                break;
            default:
                way = (int)PathType.none;
                target = FloorEnd;
                FullMap[oldX, oldZ] = (int)PathType.none;
                break;
        }

        // Tiles without a random yaw keep their prefab's rotation. A random angle of 0 also equals
        // identity and falls back the same way.
        if (rotation == Quaternion.identity) {
            rotation = target.transform.rotation;
        }

        // A step off the grid creates no tile and closes the source cell with none.
        if (xc < 0 || zc < 0 || xc >= maxLength || zc >= maxHalfWidth * 2) {
            FullMap[oldX, oldZ] = (int)PathType.none;
            return Vector2.zero;
        }
        else if (way == (int)PathType.none) {
            itemCount = 0;
            yOffset -= (int)(cellSize*2);
            pos.y = yOffset;
            FullMap = new int[maxLength, maxHalfWidth*2];
            FullMap[xc, zc] = 1;
            CreateItems(xc,zc);
        }
        else { 
            FullMap[xc, zc] = way;
        }

        GameObject floor = (GameObject)Instantiate(target, pos, rotation);

        // spawn bush (flower)

        bool bush = (Random.Range(0, 10) > 7) ? true :false;
        if (bush) { 
            int fx = Random.Range(-1, 2);
            int fz = Random.Range(-1, 2);

            float h1 = Random.Range(0.75f, 1f);
            float ws = Random.Range(0.5f, 1f);

            GameObject bobj = (GameObject)Instantiate(Prefab1, floor.transform.position + new Vector3(fx, 0.5f, fz), Quaternion.identity);
            bobj.transform.localScale = new Vector3(ws, h1, ws);
            bobj.transform.parent = floor.transform;

            // A second, smaller-offset bush appears in 20% of bushed tiles.
            bool second = (Random.Range(0, 10) > 7) ? true : false;
            if (second) {
                float sfx = Random.Range(-1, 2)*0.75f;
                float sfz = Random.Range(-1, 2)*0.75f;

                float sh1 = Random.Range(0.75f, 1f);
                float sws = Random.Range(0.5f, 1f);

                GameObject bobj2 = (GameObject)Instantiate(Prefab1, floor.transform.position + new Vector3(sfx, 0.5f, sfz), Quaternion.identity);
                bobj2.transform.localScale = new Vector3(sws, sh1, sws);
                bobj2.transform.parent = floor.transform;
            }
        }

        // spawn pickup

        bool pickup = (Random.Range(0, 20) > 18) ? true : false;
        if (pickup && !bush) {
            float fx = Random.Range(-1, 2);
            float fz = Random.Range(-1, 2);

            float addH = 0;
            // Tiles whose name contains "Platform4" or "Platform0" get the pickup raised by 0.5.
            if (floor.name.Contains("Platform4")) addH = 0.5f;
            if (floor.name.Contains("Platform0")) addH = 0.5f;
            
            GameObject pup = (GameObject)Instantiate(Prefab2, floor.transform.position + new Vector3(fx, addH, fz), Quaternion.identity);
            // The Prefab5 object rides on the pickup and becomes its LifeManager popup.
            GameObject bobj = (GameObject)Instantiate(Prefab5, pup.transform.position, Prefab5.transform.rotation);
            bobj.transform.parent = pup.transform;

            LifeManager lifeManager = (LifeManager)pup.GetComponent(typeof(LifeManager));
            if (lifeManager != null) {
                lifeManager.PopupObject = bobj;
            }
        }

        // spawn another bush

        bool _bush = (Random.Range(0, 10) > 4) ? true : false;
        if (!pickup && !bush && _bush) {

            GameObject bushPrefab = null;
            if (Random.Range(0, 2) == 0) {
                bushPrefab = Prefab3;
            }
            else {
                bushPrefab = Prefab4;
            }
            float fx = Random.Range(-1, 2);
            float fz = Random.Range(-1, 2);

            float h1 = Random.Range(0.75f, 1f);
            float ws = Random.Range(0.75f, 1f);

            GameObject bush3 = (GameObject)Instantiate(bushPrefab, floor.transform.position + new Vector3(fx, 0.5f, fz), Quaternion.identity);
            bush3.transform.localScale = new Vector3(ws, h1, ws);
            bush3.transform.parent = floor.transform;
            
        }

        // An end tile ends the series too: the fresh grid below has already grown from it.
        return way == (int)PathType.none ? Vector2.zero : new Vector2(xc, zc);

    }

    /// <summary>
    /// The first call picks a random direction 0–3. Each rejection recurses and tries 0, 1, 2, 3 in
    /// order (counts 2 to 5), and a sixth call returns 4, an end tile. A direction is rejected near
    /// the grid edge, when the target cell beyond (x1, y1) is occupied, or when the source cell
    /// holds the opposite bit. For example, a forward pick is rejected if the source opens back.
    /// </summary>
    int ChangeDirection(int x, int y, int x1, int y1) {
        iterationDirectionCount++;
        if (iterationDirectionCount > 5) {
            return 4;
        }
        int val = iterationDirectionCount == 1 ? Random.Range(0, 4) : iterationDirectionCount-2;
        if ((val == 0 && (x >= maxLength - 1 || x1 + 1 >= maxLength - 1 || (FullMap[x, y] & (int)PathType.back) > 0 || FullMap[x1 + 1, y1] != 0) ||
             (val == 3 && (x <= 1 || x1 - 1 <= 0 || (FullMap[x, y] & (int)PathType.forward) > 0 || FullMap[x1 - 1, y1] != 0)) ||
             (val == 2 && (y >= maxHalfWidth * 2 - 1 || y1 + 1 >= maxHalfWidth * 2 || (FullMap[x, y] & (int)PathType.left) > 0 || FullMap[x1, y1 + 1] != 0)) ||
             (val == 1 && (y <= 1 || y1 - 1 <= 0 || (FullMap[x, y] & (int)PathType.right) > 0 || FullMap[x1, y1 - 1] != 0)))) {
            val = ChangeDirection(x, y, x1, y1);
        }

        return val;
    }
}
