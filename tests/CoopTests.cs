/*
 * Plays two-player sessions end to end: each test boots the game through GameTest, reaches the map
 * from the main menu, opens the co-op panel, and uses scripted `peer` commands to play the
 * partner's side of the Photon room. Assertions read the lobby state (NetworkHelper stage and
 * level, PhotonNetwork room and connection), the labels the panel shows, and the lines the host
 * writes to Said, where RPCs to the partner appear as "[RPC -> partner] Name(args)" and HUD text
 * as "[HUD ...]". The helpers build on one another: OpenPanel expects the main menu, Connect
 * expects the open panel, and PlayTogether chains both before the partner joins.
 */
using System.Globalization;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Co-op (issue 16): the partner is the host's `peer` commands. The map is reached from the main menu
    // (ButtonPlay), as in the game: NetworkHelper is built there and learns of the map's load.
    public class CoopTests : GameTest
    {
        /// <summary>
        /// Found anew on every read, so the value follows whatever scene is current after a Restart
        /// or a level load.
        /// </summary>
        static SteamManager Steam { get { return Object.FindObjectOfType<SteamManager>(); } }
        static NetworkHelper Net { get { return NetworkHelper.Instance; } }
        static string Text(string label) { return Find<UILabel>(label).text; }
        /// <summary>
        /// Uses activeInHierarchy, so an object counts as shown only when it and all of its parents
        /// are active.
        /// </summary>
        static bool Active(string name) { return Host.Commands.Obj(name).activeInHierarchy; }

        // Stats the Steam stand-in keeps for the next start of the game.
        void Player(params (string stat, int value)[] stats)
        {
            // Each tuple becomes one stat. StoreStats keeps them before Restart, so the game reads
            // them when it boots again.
            foreach (var s in stats) SteamUserStats.SetStat(s.stat, s.value);
            SteamUserStats.StoreStats();
            Restart();
        }

        // Main menu -> map (the camera flies to the newest island, which gets selected) -> LeftShift (Action3).
        void OpenPanel()
        {
            // Fixed waits: 8 s for the menu-to-map load and the camera flight before LeftShift,
            // then one frame for the panel to show before any assert.
            Run("click ButtonPlay", "wait 8", "key LeftShift", "frames 1");
        }

        void Connect(string password = "secret")
        {
            // The password goes into InputOpponent before the click. J26 and J30 show that a
            // waiting partner is matched only when its pwd equals this one.
            Run("type InputOpponent " + password, "click ButtonMultiplayer", "wait 2");
        }

        // This side makes the room, the partner joins it, and the island loads.
        void PlayTogether()
        {
            OpenPanel();
            Connect();
            // A bare `peer join` sends the partner into the room this side made. The 5 s wait lets
            // the island load for both.
            Run("peer join Friend", "wait 5");
        }

        [Fact]
        public void J25_CoopPanelOpensOnTheSelectedIsland()
        {
            // 1 << 2 is 4, with only bit 2 set, and the test expects the selected island's LevelId
            // to be 2. mp_won 3 of mp_total 5 appear as the green and yellow numbers of the Top
            // Player label.
            Player(("islands", 1 << 2), ("mp_won", 3), ("mp_total", 5));
            OpenPanel();

            // Both panels are active together, so the co-op panel opens over the map GUI rather
            // than replacing it.
            Assert.True(Active("MenuMultiGui"));
            Assert.True(Active("MenuMainGui"));
            Assert.Equal(2, Net.LevelId);
            Assert.Equal("Top Player: [00ff00]3[-]/[ffff00]5[-]", Text("LabelTopPlayer"));
        }

        [Fact]
        public void J26_NoRoomButOneOfTheSameNameMakesOneAndWaitsThenThePartnerJoinsAndTheIslandLoadsForBoth()
        {
            OpenPanel();
            // Only this player's namesake waits: this side leaves his room and makes its own. Enter connects.
            Run("peer join " + SteamFriends.GetPersonaName() + " lvl=1 pwd=secret", "type InputOpponent secret", "submit InputOpponent", "wait 2");
            // No other room matches, so this side hosts alone: one player, master client, and the
            // button disabled while it waits.
            Assert.Equal("Waiting for your perfect match...\n", Text("LabelStatus"));
            Assert.False(Find<UIButton>("ButtonMultiplayer").isEnabled);
            Assert.Equal(1, PhotonNetwork.room.playerCount);
            Assert.True(PhotonNetwork.isMasterClient);

            // A player with a different password is kept out, and the room stays at one player.
            Run("peer join Rival lvl=1 pwd=other", "wait 1.5");
            Assert.Equal(1, PhotonNetwork.room.playerCount);

            // The matching partner joins. The asserted stage value and the status text mark the
            // start of the game at Normal difficulty.
            Run("peer join Friend", "wait 1.5");
            Assert.Equal(5, Net.Stage);
            Assert.Equal("\"Friend\" here!\nStarting the game. Difficulty: Normal", Text("LabelStatus"));

            Run("wait 5");
            // After the load each ostrich hangs under its own model object, the second is tagged
            // Player2, and the opponent's score label is shown.
            Assert.Equal("level1", Application.loadedLevelName);
            Assert.Equal("OstrichModel", GameObject.Find("Ostrich1").transform.parent.name);
            Assert.Equal("OstrichModel2", GameObject.Find("Ostrich2").transform.parent.name);
            Assert.Equal("Player2", Net.player2.tag);
            Assert.True(Find<UILabel>("LabelScoreOpponent").enabled);
        }

        [Fact]
        public void J27_CancelLeavesTheLobbyAndGoStartsTheIslandAlone()
        {
            OpenPanel();
            Connect();
            // Cancel must undo Connect completely: panel closed, disconnected, no room, stage back
            // to 0 and the button enabled again. No disconnect notice appears, because no partner
            // was ever there.
            Run("click ButtonCancelMulti", "wait 1");

            Assert.False(Active("MenuMultiGui"));
            Assert.False(PhotonNetwork.connected);
            Assert.Null(PhotonNetwork.room);
            Assert.Equal(0, Net.Stage);
            Assert.True(Find<UIButton>("ButtonMultiplayer").isEnabled);
            Assert.DoesNotContain("[HUD HUDTextGlobal] Ostrich disconnected", Said);

            // Go then starts level1 solo, with no second player.
            Run("click ButtonGo", "wait 6");
            Assert.Equal("level1", Application.loadedLevelName);
            Assert.Null(Net.player2);
        }

        [Fact]
        public void J28_PoseScoreAndEventsGoToThePartnerAndItsScoreMovesSharedProgress()
        {
            PlayTogether();
            // Walking forward for 0.5 s makes pose RPCs go out. The last one's third
            // comma-separated field is taken as z.
            Run("hold W", "wait 0.5", "release W", "wait 1");
            string pose = Said.Last(s => s.StartsWith("[RPC -> partner] ChangePlayerPosition("));
            // InvariantCulture keeps the dot as the decimal separator whatever the machine's
            // locale.
            float z = float.Parse(pose.Split(',')[2], CultureInfo.InvariantCulture);
            // The last z sent may lag the ostrich's current z by at most 0.01, and it must exceed
            // 0.5 so that the walk really moved it.
            Assert.InRange(GameObject.Find("Ostrich1").transform.position.z - z, 0f, 0.01f);
            Assert.True(z > 0.5f);

            // An egg and then a skeleton send the partner the score (250) and one lost life.
            Run("touch Ostrich1 Egg01", "touch Ostrich1 Skeleton", "frames 2");
            Assert.Contains("[RPC -> partner] SetScoreRemoteProg(250)", Said);
            Assert.Contains("[RPC -> partner] LifeRemovedMessage(1)", Said);

            float before = GameManagerGlobal.progressDone;
            // The partner's own RPCs, a score of 300 and its finish, raise shared progressDone by
            // 0.2 (checked to 3 decimals) and put its finish on the HUD.
            Run("peer rpc SetScoreRemoteProg 300", "peer rpc FinishMsgRemote", "frames 2");
            Assert.Equal(before + 0.2f, GameManagerGlobal.progressDone, 3);
            Assert.Contains("[HUD HUDText] Friend finished!", Said);
        }

        [Fact]
        public void J29_KickingThePartnerTakesItsPointsAndItsKickTakesOurs()
        {
            PlayTogether();
            // After the partner scores 100 and 3.5 s pass, E kicks it, and this side sends
            // RemoveScore(1).
            Run("peer rpc SetScoreRemoteProg 100", "wait 3.5", "key E", "wait 1.5");
            Assert.Contains("[RPC -> partner] RemoveScore(1)", Said);

            // The bonus sphere gives one point, which is sent as SetScoreRemote(1) and shown as
            // 00001.
            Run("touch Ostrich1 BonusSphere000", "wait 3.5");
            Assert.Contains("[RPC -> partner] SetScoreRemote(1)", Said);
            Assert.Equal("00001", Text("LabelScore"));

            // The position is saved first, because the partner's RemoveScore 1 both drops the
            // score to 00000 and moves Ostrich1.
            Vector3 before = GameObject.Find("Ostrich1").transform.position;
            Run("peer rpc RemoveScore 1", "wait 3.5");
            Assert.Equal("00000", Text("LabelScore"));
            Assert.NotEqual(before, GameObject.Find("Ostrich1").transform.position);
        }

        [Fact]
        public void J28_EggsThePartnerCollectsInAChainGiveUsNoBonusNorMedal()
        {
            PlayTogether();
            // Two eggs in a row taken by Ostrich2 must leave this side's score at 0 and grant no
            // LICENSE_TO_EGG.
            Run("touch Ostrich2 Egg01", "touch Ostrich2 Egg02", "frames 2");
            Assert.Equal(0, Find<GameManagerGlobal>("OstrichModel").score);
            Assert.DoesNotContain("LICENSE_TO_EGG", SteamStandIn.Describe());
        }

        // The kicked ball's pose goes to the partner; kicked again once it has rested (the sender loop ended), it goes again.
        [Fact]
        public void J56_TheBallKickedAgainAfterItRestedIsSentAgain()
        {
            PlayTogether();
            // Two rounds. The 8 s wait at the end of the first lets the ball rest before the
            // second kick.
            for (int kick = 0; kick < 2; kick++)
            {
                // Said is cleared each round, so the ChangeBallPosition check can pass only on
                // RPCs sent in that round.
                Said.Clear();
                Transform ball = GameObject.Find("Pumpkin").transform, ostrich = GameObject.Find("Ostrich1").transform;
                Run("key E", "wait 0.7");
                for (int i = 0; i < 10; i++)
                {
                    // For ten frames the ostrich is held 1 unit behind the ball on z, so the kick
                    // lands on it.
                    ostrich.position = new Vector3(ball.position.x, ostrich.position.y, ball.position.z - 1f);
                    Run("frames 1");
                }
                // Moving the ball one unit along x changes its pose just before the 0.5 s in which
                // an RPC must appear.
                ball.position += Vector3.right;
                Run("wait 0.5");
                Assert.Contains(Said, s => s.StartsWith("[RPC -> partner] ChangeBallPosition("));
                Run("wait 8");
            }
        }

        [Fact]
        public void J53_RestartInCoopReloadsTheIslandAlone()
        {
            PlayTogether();
            // Restart from the pause menu reloads level1 with no partner and Photon disconnected.
            Run("key Escape", "click ButtonRestart", "wait 6");
            Assert.NotNull(GameObject.Find("Ostrich1"));
            Assert.Equal("level1", Application.loadedLevelName);
            Assert.Null(Net.player2);
            Assert.False(PhotonNetwork.connected);
        }

        [Fact]
        public void J30_PartnerLeavesTheHudSaysSoDifficultyIsRestoredAndTheGameGoesOn()
        {
            const string Gone = "[HUD HUDTextGlobal] Ostrich disconnected";
            // Stored difficulty 1 must come back whenever a partner that set difficulty 0 goes
            // away.
            Player(("difficulty", 1));
            OpenPanel();
            Connect();
            // A partner that joins and leaves before the game starts still shows the notice, and
            // status and stage are reset.
            Run("peer join Bob", "peer leave", "wait 1");
            Assert.Contains(Gone, Said);
            Assert.Equal("", Text("LabelStatus"));
            Assert.Equal(0, Net.Stage);

            // This partner waits with dif=0. Submitting connects to it, and the session takes that
            // difficulty.
            Run("peer join Friend lvl=1 pwd=secret dif=0", "submit InputOpponent", "wait 2");
            Assert.Equal(0, Steam.Difficulty);
            Run("wait 5");
            Assert.Equal("level1", Application.loadedLevelName);

            Said.Clear();
            // When the partner leaves mid-game: the notice shows, difficulty 1 returns, Ostrich2
            // is hidden and Photon disconnects.
            Run("peer leave", "wait 1");
            Assert.Contains(Gone, Said);
            Assert.Equal(1, Steam.Difficulty);
            Assert.False(Active("Ostrich2"));
            Assert.False(PhotonNetwork.connected);

            // Scoring now stays local: the HUD shows 250, but no SetScoreRemoteProg is sent.
            Run("touch Ostrich1 Egg01", "frames 2");
            Assert.Contains("[HUD HUDTextScore] 250", Said);
            Assert.DoesNotContain("[RPC -> partner] SetScoreRemoteProg(250)", Said);

            // The connection is lost in the island of a new session.
            Restart();
            // After a fresh boot the partner waits before this side connects. 'peer drop' is then
            // followed by the same recovery checks as 'peer leave'.
            Run("peer join Friend lvl=1 pwd=secret dif=0");
            OpenPanel();
            Connect();
            Said.Clear();
            Run("wait 5", "peer drop", "wait 1");
            Assert.Contains(Gone, Said);
            Assert.Equal(1, Steam.Difficulty);
            Assert.Equal(0, Net.Stage);
        }
    }
}
