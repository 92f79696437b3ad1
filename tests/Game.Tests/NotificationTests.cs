// Push registration and the local free-pack reminders, through the UTNotifications stand-in.
using System.Linq;
using Example;
using UnityEngine;
using UTNotifications;
using Xunit;

namespace Game.Tests
{
    public class NotificationTests : EngineTest
    {
        static void AssertFreePackReminders()
        {
            var scheduled = Manager.Instance.Scheduled;
            Assert.Equal(new[] { 4 * 3600, 12 * 3600, 24 * 3600 }, new[] { 1, 2, 3 }.Select(id => scheduled[id].triggerInSeconds));
            Assert.All(new[] { 1, 2, 3 }, id => Assert.Equal("Your free pack is ready to open!", scheduled[id].text));
        }

        [Fact]
        public void PushIsRegisteredAndFreePackRemindersScheduled()
        {
            // The start registers the device's push id with the server, which confirms it.
            Assert.Equal(1, PlayerPrefs.GetInt("prefpushserversent"));
            Assert.Equal("local", PlayerPrefs.GetString("prefpushprovidername"));
            Assert.Equal("local-" + SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("prefpushregid"));

            // The first start schedules the free-pack reminders; a later start leaves them to the free pack.
            AssertFreePackReminders();
            Manager.Instance.Scheduled.Clear();
            Host.Boot();
            Assert.Empty(Manager.Instance.Scheduled);

            // Opening the free pack schedules them again.
            StartCareer();
            if (Host.Shown("OverlayCanvas/ModalPanel(Clone)")) Click("OverlayCanvas/ModalPanel(Clone)/LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("GameCanvas/overviewScreen/Rewards/Slots/FreePack");
            AssertFreePackReminders();
            Assert.Empty(Host.Errors);
        }
    }
}
