/*
 * Checks the typed Messenger: a listener added under an event name gets each broadcast value until
 * it is removed, after which got stays at 5, and once that name has an int listener, adding a
 * parameterless listener or removing a string one under the same name throws ListenerException.
 */
using Xunit;

namespace Tests
{
    public class MessengerTests : GameTest
    {
        [Fact]
        public void BroadcastReachesListenersUntilRemovedAndRefusesAnotherSignature()
        {
            int got = 0;
            Callback<int> listener = n => got += n;
            Messenger<int>.AddListener("medal_received", listener);
            Messenger<int>.Broadcast("medal_received", 5);
            Assert.Equal(5, got);

            Messenger<int>.RemoveListener("medal_received", listener);
            Messenger<int>.Broadcast("medal_received", 5);
            Assert.Equal(5, got);

            Messenger<int>.AddListener("medal_received", listener);
            Assert.Throws<MessengerInternal.ListenerException>(() => Messenger.AddListener("medal_received", () => got++));
            Assert.Throws<MessengerInternal.ListenerException>(() => Messenger<string>.RemoveListener("medal_received", s => { }));
        }
    }
}
