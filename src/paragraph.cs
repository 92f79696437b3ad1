using System;

namespace cyberio
{
    /// <summary>
    /// One FAQ entry: a question and its answer in paragraphText, split by "&lt;faqa&gt;"; dataID is
    /// the help section.
    /// </summary>
    [Serializable]
    public class paragraph
    {
        public int paragraphID;
        public int dataID;
        public string paragraphText;
    }
}
