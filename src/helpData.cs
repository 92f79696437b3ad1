using System;

namespace cyberio
{
    /// <summary>
    /// The FAQ file "help" as read by JsonUtility (ModalController.ShowHelpText).
    /// </summary>
    [Serializable]
    public class helpData
    {
        public paragraph[] array;
    }
}
