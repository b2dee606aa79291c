using UnityEngine;
using UnityStub;

namespace Host
{
    public static partial class Scenes
    {
        // The world map: one checkbox an island (a radio group), with its "Plane<N>" panel and
        // "MapMarker<N>" the camera flies to; the go button; the ranks panel; the co-op panel.
        static void Map()
        {
            Common("MainCamera");
            GameObject cam = GameObject.Find("MainCamera");
            cam.transform.position = new Vector3(0f, 60f, -60f);
            Add<CameraMapInit>(cam);
            New("Water");

            GameObject ui = UiRoot();
            Label("LoadingLabel", ui);
            Label("VersionLabel", ui);
            Label("NewItemsLabel", ui);
            GameObject main = Add<UIPanel>("MenuMainGui", ui).gameObject;
            GameObject multi = MultiPanel(ui, main);
            Ranks(ui);
            var go = Button<ButtonActivateAndForwardEvent>("ButtonGo", ui, "Go");
            go.mainUiControl = main;
            go.multiUiControl = multi;

            GameObject butterfly = Engine.MakePrefab(New("Butterfly"));
            GameObject islands = New("Islands", ui), world = New("Islands3D");
            for (int id = 1; id <= 13; id++)
            {
                var pos = new Vector3(100f * ((id - 1) % 5), 0f, 100f * ((id - 1) / 5));
                GameObject plane = New("Plane" + id, world);
                plane.transform.position = pos + Vector3.up * 5f;
                var percent = Add<PercentMenu>("Percent", plane);
                Add<TextMesh>(percent.gameObject);
                percent.LevelId = id;

                GameObject marker = New("MapMarker" + id, world);
                marker.tag = "MapMarker";
                marker.transform.position = pos;
                Add<MapMarker>(marker);
                var old = Add<iTweenMapMarker>(marker);
                old.MainCamera = cam;
                old.LevelToLoad = "level" + id;
                old.IslandId = id;
                old.WaterLevel = -id;
                old.MoveToOffset = new Vector3(0f, 35f, -30f);
                old.UseScale = true;
                old.ScaleTo = new Vector3(1.5f, 1.5f, 1.5f);
                old.ScaleTime = old.ScaleTimeBack = 0.5f;

                var island = Button<ButtonGoIsland>("Checkbox" + id, islands, "");
                Add<UICheckbox>(island.gameObject).radioButtonRoot = islands.transform;
                Add<TweenScale>(island.gameObject).enabled = false;
                island.IslandId = id;
                island.WaterLevel = -id;
                island.bPrefab = butterfly;
                island.mainUiControl = main;
                island.multiUiControl = multi;
            }
            main.SetActive(false);
            multi.SetActive(false);
            MapExtras();
        }

        // "Ranks": the island's five places (avatar, "#rank name score", tooltip) in "FriendsScore",
        // the friends-only switch, and the overall completion label. Its Start also writes the
        // version and new-items labels.
        static void Ranks(GameObject ui)
        {
            GameObject ranks = Ui("Ranks", ui);
            Label("GamePercent", ranks);
            var table = Add<UITablePositioned>("FriendsScore", ranks);
            table.cellSize = new Vector2(0f, 60f);
            for (int i = 0; i < 5; i++)
            {
                var place = Add<TooltipShow>("FriendPlace" + i, table.gameObject).gameObject;
                Add<UITexture>("Avatar", place);
                Label("Label", place);
            }
            var friends = Add<UICheckbox>("CheckboxFriends", ranks);
            friends.eventReceiver = ranks;
            friends.functionName = "OnFriendsOnly";
            Add<UpdateDisplayRanks>(ranks);
        }

        // The co-op panel (opened by an island's LB/Action3 or a right click on go): password, connect, status, cancel.
        static GameObject MultiPanel(GameObject ui, GameObject main)
        {
            GameObject multi = Add<UIPanel>("MenuMultiGui", ui).gameObject;
            var input = Add<UIInput>("InputOpponent", multi);
            Label("LabelStatus", multi);
            var connect = Button<ButtonMultiplayer>("ButtonMultiplayer", multi, "Connect");
            connect.opponentNameInput = input;
            connect.topLabel = Label("LabelTopPlayer", multi);
            var cancel = Button<ButtonCancelMulti>("ButtonCancelMulti", multi, "Cancel");
            cancel.menuMulti = multi;
            cancel.menuMain = main;
            cancel.btnConnect = connect.GetComponent<UIButton>();
            return multi;
        }
    }
}
