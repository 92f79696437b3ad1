using System;

namespace cyberio
{
    public class Training
    {
        /// <summary>
        /// Daily training job (hour 10 of Game.Continue).
        /// </summary>
        public static void Process()
        {
            throw new NotImplementedException();
        }

        public static bool CanTrainingBeRun()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds the player's entry to Game.g_TrainingPlayer.
        /// </summary>
        public static void AddTrainingPlayer(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void randomlyInjuryPlayerTraining()
        {
            throw new NotImplementedException();
        }

        public static void ResetTraining()
        {
            throw new NotImplementedException();
        }

        public static int GetNumTraingingBlobs()
        {
            throw new NotImplementedException();
        }
    }
}
