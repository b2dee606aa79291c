/*
 * Builds a path of floor tiles around the player as they move, only on the Photon master client or
 * offline. Each tile is a LabItem that holds a Way bit mask of open sides and links to its four
 * neighbours. Start creates the start tile and its neighbours. FixedUpdate moves currentLabItem to
 * a linked neighbour once the player crosses toward it, then fills in missing tiles around the
 * current tile and its four links. CreateItems decides which open sides get a tile, within bounds
 * measured from StartFloor. CreateOneItem picks the new tile's shape at random, instantiates it
 * and links the two tiles both ways.
 */
using UnityEngine;

public class CreatePath : MonoBehaviour {

    /// <summary>
    /// Bit flags: a tile's Way can combine several of them and is tested with &amp;.
    /// </summary>
    enum PathType { noway = 0, forward = 1, left = 2, right = 4, back = 8, top = 16, down = 32 };

    public GameObject Floor;
    public GameObject FloorLeft;
    public GameObject FloorRight;
    public GameObject StartFloor;

    private LabItem currentLabItem;
    private LabItem forwardLabItem;
    private GameObject player;

    /// <summary>
    /// Distance between tile centres; the step-over threshold in FixedUpdate is cellSize - 2.
    /// </summary>
    private int cellSize = 5;

    void Awake() {
        if (PhotonNetwork.connected) { 
            if (!PhotonNetwork.isMasterClient) {
                // slave - no initialization at all, just disable
                // all netwok-related behaviours are intialized on master client
                enabled = false;
                return;
            }
        } 
    }

    void Start() {
        player = NetworkHelper.Instance.main_player;
        // The start tile is open only forward, so the path begins along +x.
        currentLabItem = new LabItem(StartFloor, (int)PathType.forward);
        CreateItems(currentLabItem);
    }

    void FixedUpdate() {
        bool change = false;
        if (currentLabItem.Forward != null) {
            // Steps to a neighbour once the player is more than cellSize - 2 = 3 units from the
            // current tile's centre towards it; more than one move can fire in one tick.
            if (player.transform.position.x > currentLabItem.transform.position.x + (cellSize - 2)) {

                currentLabItem = currentLabItem.Forward;
                change = true;
            }
        }
        if (currentLabItem.Back != null) {
            if (player.transform.position.x < currentLabItem.transform.position.x - (cellSize - 2)) {

                currentLabItem = currentLabItem.Back;
                change = true;
            }
        }
        if (currentLabItem.Left != null) {
            if (player.transform.position.z < currentLabItem.transform.position.z - (cellSize - 2)) {

                currentLabItem = currentLabItem.Left;
                change = true;
            }
        }
        if (currentLabItem.Right != null) {
            if (player.transform.position.z > currentLabItem.transform.position.z + (cellSize - 2)) {

                currentLabItem = currentLabItem.Right;
                change = true;
            }
        }

        // After a move, missing neighbours are filled in around the new current tile and its four
        // links. Null links are passed too; CreateItems returns at once for those.
        if (change) {
            CreateItems(currentLabItem);
            CreateItems(currentLabItem.Forward);
            CreateItems(currentLabItem.Back);
            CreateItems(currentLabItem.Left);
            CreateItems(currentLabItem.Right);
        }
    }

    void CreateItems(LabItem current) {
        // Tiles more than cellSize * 5 = 25 units past StartFloor in x get no new neighbours at
        // all.
        if (current == null || current.transform.position.x > StartFloor.transform.position.x + cellSize * 5) return;

        if ((current.Way & (int)PathType.back) == (int)PathType.back) {

            if (current.Back == null) {

                CreateOneItem(current, LabItem.PathType.back);
            }
        }
        if ((current.Way & (int)PathType.left) == (int)PathType.left) {

            if (current.Left == null) {

                // Left growth is allowed only while the tile lies less than cellSize * 4 = 20
                // units to the -z side of StartFloor. Beyond that, Way is reset to forward only,
                // which also clears any right bit before the right check below.
                if (current.transform.position.z > StartFloor.transform.position.z - cellSize*4) {
                    CreateOneItem(current, LabItem.PathType.left);
                }
                else {
                    current.Way = (int)PathType.forward;
                }
            }
        }
        if ((current.Way & (int)PathType.right) == (int)PathType.right) {

            if (current.Right == null) {

                // Mirror rule for the +z side: beyond 20 units, the tile falls back to forward
                // only.
                if (current.transform.position.z < StartFloor.transform.position.z + cellSize*4) {
                    CreateOneItem(current, LabItem.PathType.right);
                }
                else {
                    current.Way = (int)PathType.forward;
                }
            }
        }
        if ((current.Way & (int)PathType.forward) == (int)PathType.forward) {

            if (current.Forward == null) {

                // Forward growth stops once the tile is cellSize * 6 = 30 units past StartFloor in
                // x.
                if (current.transform.position.x < StartFloor.transform.position.x + cellSize * 6) {
                    CreateOneItem(current, LabItem.PathType.forward);
                }
            }
        }
    }

    LabItem CreateOneItem(LabItem current, LabItem.PathType pType) {
        Vector3 pos = current.transform.position;
        // The new position starts from the tile's initialY instead of its current height.
        pos.y = current.initialY;
        switch (pType) {
            case LabItem.PathType.forward:
                pos.x += cellSize;
                break;
            case LabItem.PathType.back:
                pos.x -= cellSize;
                break;
            case LabItem.PathType.left:
                pos.z -= cellSize;
                break;
            case LabItem.PathType.right:
                pos.z += cellSize;
                break;
            default:
                return null;
        }
        GameObject target = null;
        // 0 gives a straight tile, 1 a left turn and 2 a right turn. If the current tile opens
        // left, a roll of 2 is re-rolled to 0 or 1. If it opens right, a roll of 1 becomes 0 or 2.
        // So after a left-turn tile, the next tile is never a right turn.
        int direction = Random.Range(0, 3);
        if (direction == 2 && (current.Way & (int)PathType.left) > 0) direction = Random.Range(0, 2);
        if (direction == 1 && (current.Way & (int)PathType.right) > 0) direction = Random.Range(0, 2) == 0 ? 0 : 2;
        int way = (int)PathType.noway;
        switch (direction) {
            case 0:
                way = (int)PathType.forward;
                target = Floor;
                break;
            case 1:
                way = (int)PathType.left;
                target = FloorLeft;
                break;
            case 2:
                way = (int)PathType.right;
                target = FloorRight;
                break;
        }
        // Each forward step is placed 0.5 units higher than the tile it grows from.
        if (pType == LabItem.PathType.forward) pos.y += 0.5f;

        GameObject floor;
		if (PhotonNetwork.connected) {
			// Over the network the prefab is instantiated by name, so Photon must be able to load
			// target by that name.
			floor = PhotonNetwork.Instantiate(target.name, pos, current.rotation, 0);
		} else {
			floor = (GameObject)Instantiate(target, pos, current.rotation);
		}
        // Linking both ways lets FixedUpdate move back as well as forward. It also stops
        // CreateItems from building a second tile on a side that is already filled.
        LabItem nextItem = new LabItem(floor, way);
        switch (pType) {
            case LabItem.PathType.forward:
                nextItem.Back = current;
                current.Forward = nextItem;
                break;
            case LabItem.PathType.back:
                nextItem.Forward = current;
                current.Back = nextItem;
                break;
            case LabItem.PathType.left:
                nextItem.Right = current;
                current.Left = nextItem;
                break;
            case LabItem.PathType.right:
                nextItem.Left = current;
                current.Right = nextItem;
                break;
            default:
                return null;
        }
        return nextItem;
    }
}
