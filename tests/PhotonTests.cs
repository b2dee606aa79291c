/*
 * Tests that two co-op players meet only when their join details match. A scripted peer joins with
 * a level, password and difficulty, and the local helper then connects with its own password.
 * OnMap must run first so the map is loaded and the island is chosen.
 */
using Xunit;

namespace Tests
{
    public class PhotonTests : GameTest
    {
        // The co-op lobby is reached from the map with an island chosen.
        NetworkHelper OnMap(int island)
        {
            NetworkHelper helper = NetworkHelper.Instance;
            Run("load map");
            // LevelId is set after the map loads, and Connect then uses this island.
            helper.LevelId = island;
            return helper;
        }

        [Fact]
        public void PartnersScoreRpcReachesTheOpponentLabel()
        {
            NetworkHelper helper = OnMap(2);
            Run("peer join Rival lvl=2 pwd=secret dif=0");
            helper.Connect("secret");
            // The peer's score of 150 is expected as the peer's name followed by a zero-padded
            // five-digit number, 00150.
            Run("wait 3", "load level2", "frames 5", "peer rpc SetScoreRemote 150", "wait 4");

            Assert.Equal("Rival: 00150", Find<UILabel>("LabelScoreOpponent").text);
        }

        [Fact]
        public void ADifferentPasswordDoesNotMeet()
        {
            NetworkHelper helper = OnMap(2);
            Run("peer join Rival lvl=2 pwd=other dif=0");
            helper.Connect("secret");
            Run("wait 3");

            // With the passwords differing, the room still holds only the local player.
            Assert.Equal(3, helper.Stage);
            Assert.Equal(1, PhotonNetwork.room.playerCount);
        }
    }
}
