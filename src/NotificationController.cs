/*
 * Schedules and cancels local notifications through the UTNotifications Manager, each kind under a
 * fixed integer ID: 1–3 for the free-pack notifications and 101–104 for the next-match reminders.
 * InitialiseNotificationsPlugin has to run before any other method, since they all use the
 * instance field it sets. Each scheduling method first cancels its own IDs, so calling it again
 * replaces the pending set instead of adding to it.
 */
using System;
using UTNotifications;
using UnityEngine;

namespace cyberio {
    public static class NotificationController {
        /// <summary>
        /// Null until InitialiseNotificationsPlugin runs.
        /// </summary>
        private static UTNotifications.Manager instance;

        /// <summary>
        /// Reusing an ID lets CancelNotification remove whatever was scheduled under it, so the
        /// free-pack and next-match ranges must not overlap.
        /// </summary>
        public const int TYPE_FREE_PACK_4_HOURS = 1;
        public const int TYPE_FREE_PACK_12_HOURS = 2;
        public const int TYPE_FREE_PACK_24_HOURS = 3;

        public const int TYPE_NEXT_MATCH_12_HOURS = 101;
        public const int TYPE_NEXT_MATCH_24_HOURS = 102;
        public const int TYPE_NEXT_MATCH_48_HOURS = 103;
        public const int TYPE_NEXT_MATCH_72_HOURS = 104;

        /// <summary>
        /// Call this on app startup/initialisation 
        /// </summary>
        public static void InitialiseNotificationsPlugin () {
            instance = UTNotifications.Manager.Instance;
            instance.Initialize(false);

            ScheduleNotificationsForFirstTime();
        }

        private static void ScheduleNotificationsForFirstTime () {
            // The PlayerPrefs flag is set once and never cleared here, so automatic scheduling
            // happens only on the first launch that reaches this point; after that, free packs are
            // scheduled only by calling ScheduleFreePack directly.
            if (PlayerPrefs.GetInt("HasScheduledNotifications", 0) == 0) {
                PlayerPrefs.SetInt("HasScheduledNotifications", 1);

                //Schedule free pack notifications
                ScheduleFreePack();
            }
        }

        public static void ScheduleFreePack () {
            // Cancel any existing 'free pack' notifications before scheduling
            instance.CancelNotification(TYPE_FREE_PACK_4_HOURS);
            instance.CancelNotification(TYPE_FREE_PACK_12_HOURS);
            instance.CancelNotification(TYPE_FREE_PACK_24_HOURS);

            var title = Translation.GetText("free-bonus");
            var text = Translation.GetText("you-have-a-free-pack");

            // The delay is in seconds: 60*60*4 = 14,400. All three notifications share one title
            // and text.
            instance.ScheduleNotification(60 * 60 * 4, title, text, TYPE_FREE_PACK_4_HOURS);   // Schedule notification after 4 hours
            instance.ScheduleNotification(60 * 60 * 12, title, text, TYPE_FREE_PACK_12_HOURS);  // Schedule notification after 12 hours
            instance.ScheduleNotification(60 * 60 * 24, title, text, TYPE_FREE_PACK_24_HOURS);  // Schedule notification after 24 hours
        }

        /// <summary>
        /// Cancels only the four next-match IDs and leaves pending free-pack notifications in
        /// place.
        /// </summary>
        public static void CancelScheduledNotifications () {
            instance.CancelNotification(TYPE_NEXT_MATCH_12_HOURS);
            instance.CancelNotification(TYPE_NEXT_MATCH_24_HOURS);
            instance.CancelNotification(TYPE_NEXT_MATCH_48_HOURS);
            instance.CancelNotification(TYPE_NEXT_MATCH_72_HOURS);
        }

        /// <summary>
        /// Each of the four reminders uses its own translation key, with {YourClub} and {ClubName}
        /// replaced by the arguments; the 72-hour delay is 259,200 seconds.
        /// </summary>
        public static void ScheduleNextMatchReminders (string yourClub, string opponentClub) {
            // Cancel any existing 'next match' reminders before scheduling
            CancelScheduledNotifications();

            // 12 hours
            string message = Translation.GetText("push-notification-next-match-1").Replace("{YourClub}", yourClub).Replace("{ClubName}", opponentClub);
            instance.ScheduleNotification(60 * 60 * 12, Game.GameName, message, TYPE_NEXT_MATCH_12_HOURS);   // Schedule notification after 12 hours

            // 24 hours
            message = Translation.GetText("push-notification-next-match-2").Replace("{YourClub}", yourClub).Replace("{ClubName}", opponentClub);
            instance.ScheduleNotification(60 * 60 * 24, Game.GameName, message, TYPE_NEXT_MATCH_24_HOURS);   // Schedule notification after 24 hours

            // 48 Hours
            message = Translation.GetText("push-notification-next-match-3").Replace("{YourClub}", yourClub).Replace("{ClubName}", opponentClub);
            instance.ScheduleNotification(60 * 60 * 48, Game.GameName, message, TYPE_NEXT_MATCH_48_HOURS);   // Schedule notification after 48 hours

            // 72 Hours
            message = Translation.GetText("push-notification-next-match-4").Replace("{YourClub}", yourClub).Replace("{ClubName}", opponentClub);
            instance.ScheduleNotification(60 * 60 * 72, Game.GameName, message, TYPE_NEXT_MATCH_72_HOURS);   // Schedule notification after 72 hours
        }
    }
}
