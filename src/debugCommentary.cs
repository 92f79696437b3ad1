/*
 * Unity debug screen for editing commentary trigger flags. Each category in commEdits pairs a list
 * of flag names with an array of cEditCommentary entries, and the screen shows one entry at a time
 * as rows of toggle pairs: the unlabeled toggle of row i holds bit i of the entry's flags and the
 * labeled one bit i of its mask. Changing any toggle rebuilds both bit fields and writes them into
 * the shown entry. saveComm writes every category back out as C# source, then makeComm writes a
 * second source file that groups entries sharing the same flags and mask.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace cyberio {
    public class debugCommentary : MonoBehaviour {
        cCommentary commentary = new cCommentary(null);

        public GameObject toggle;
        List<GameObject> toggles = new List<GameObject>() ;

        /// <summary>
        /// Element i of each list labels bit i; element 0 is the OFF bit that makeComm checks in
        /// the mask.
        /// </summary>
        static string[] gCommflagButtonsSave = { "OFF", "Dive", "Catch", "Bar", "Post", "High", "Corner" };
        static string[] gCommflagButtonsGoal = { "OFF", "OffPost", "OffBar", "OverKeeper", "Dived", "Touched", "Corner", "Top", "Fast" };
        static string[] gCommflagButtonsShot = { "OFF", "Header", "LongRange", "ShortRange", "NarrowAngle", "ChestDown", "FirstTouch",
                                                 "GoalCorner", "GoalTop", "Penalty" };
        public static string[] gCommflagButtonsMiss = { "OFF", "OverBar", "Wide", "HitPost", "HitBar", "NearPost", "NearBar", "Dived",
                                                        "WrongWay", "Fast" };
        static string[] gCommflagButtonsPass = { "OFF", "high", "to wing", "to space", "header", "counter attack", "long pass", "forward",
                                                 "backward", "square", "moving forward", "into pen area", "through ball", "infield",
                                                 "crossfield", "on wing", "under pressure", "marked", "one two", "both in box",
                                                 "to runner", "won challenge" };
        /// <summary>
        /// Empty names still create toggle rows, giving the Foul category eight bit positions.
        /// </summary>
        static string[] gCommflagButtonsFoul = { "OFF", "InArea", "BoxEdge", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Category order defines actionIdx, and each name becomes the array name in the generated
        /// files.
        /// </summary>
        public cCommEdit[] commEdits = new cCommEdit[]{
            new cCommEdit("Save", gCommflagButtonsSave, cMakeCommentary.Save),
            new cCommEdit("Goal", gCommflagButtonsGoal, cMakeCommentary.Goal),
            new cCommEdit("Shot", gCommflagButtonsShot, cMakeCommentary.Shot),
            new cCommEdit("Miss", gCommflagButtonsMiss, cMakeCommentary.Miss),
            new cCommEdit("Pass", gCommflagButtonsPass, cMakeCommentary.Pass),
            new cCommEdit("Foul", gCommflagButtonsFoul, cMakeCommentary.Foul),
        };

        public int actionIdx = 0;
        public int textIdx = 0;

        int gCommStringIdx = 0;

        public class cCommEdit
        {
            public string name;
            public string[] flagButtons;
            public cEditCommentary[] stringArray;

            public cCommEdit(string name, string[] flagButtons, cEditCommentary[] stringArray)
            {
                this.name = name;
                this.flagButtons = flagButtons;
                this.stringArray = stringArray;
            }
        }

        void Start() {
            // Builds toggles for the first category, which setAction then destroys and rebuilds
            // for actionIdx.
            makeToggleArray(commEdits[0].flagButtons, toggles);
            setAction(actionIdx);
        }

        public void setAction(int idx) {
            for (int i = 0; i < toggles.Count; i++) Destroy(toggles[i]);

            toggles = new List<GameObject>();
            makeToggleArray(commEdits[idx].flagButtons, toggles);

            // Every category switch shows its first entry.
            textIdx = 0;
            // setString and the label below read actionIdx, not idx, so callers must assign
            // actionIdx before calling, as nextAction and prevAction do.
            setString();

            GameObject g;
            g = GameObject.Find("ActionType");
            Text t;
            t = g.GetComponent<Text>();
            t.text = commEdits[actionIdx].name;
        }

        public void setString() {
            cEditCommentary ecp = commEdits[actionIdx].stringArray[textIdx];
            setToggleFlags(ecp.flags, ecp.mask, toggles);

            GameObject g;
            g = GameObject.Find("CommentString");
            Text t;
            t = g.GetComponent<Text>();
            // The label shows the entry index, a colon and spaces, then the entry text.
            t.text = string.Empty + textIdx + ":   " + ecp.text;
        }

        public void makeToggleArray(string[] names, List<GameObject> lst) {
            Vector3 pos = new Vector3(-100, 200, 0);
            float INDENT = 25;
            float OFFSET = 30;

            // Each name adds two toggles as a pair, unlabeled first at pos and labeled 30 to the
            // right; rows step down by 25, and the 17th name starts a second column at x 100.
            for (int i=0; i<names.Length; i++) {
                if (i == 16) {
                    pos.x = 100;
                    pos.y = 200;
                }
                lst.Add(makeToggle(string.Empty, pos));
                pos.x += OFFSET;
                lst.Add(makeToggle(names[i], pos));
                pos.x -= OFFSET;
                pos.y -= INDENT;
            }
        }

        public void setToggleFlags(int flags, int mask, List<GameObject> lst) {
            // Setting isOn raises onValueChanged; copyFlags is cleared so HandleToggleEvent does
            // not write half-updated bits back into the entry.
            copyFlags = false;
            // Pairs are filled from bit 0 upward; for example flags 5 turns on the unlabeled
            // toggles of rows 0 and 2.
            for (int i = 0; i < lst.Count; i += 2) {
                lst[i].GetComponent<Toggle>().isOn = (flags & 1) == 1;
                lst[i + 1].GetComponent<Toggle>().isOn = (mask & 1) == 1;
                flags >>= 1;
                mask >>= 1;
            }
            copyFlags = true;
        }

        private GameObject makeToggle(string name, Vector3 pos)
        {
            GameObject c = Instantiate(toggle) as GameObject;
            c.transform.Find("Label").GetComponent<Text>().text = name;
            c.transform.SetParent(transform, false);
            c.transform.localPosition = pos;

            Toggle tog = c.GetComponent<Toggle>();
            // Every toggle shares one handler that rereads all toggles, so the reported value is
            // not used.
            tog.onValueChanged.AddListener((bool tf) => { HandleToggleEvent(tf); });

            return c;
        }

        public bool copyFlags = true;
        public void HandleToggleEvent(bool tf) {
            if (!copyFlags) return;

            int mask = 0x1;
            int flags = 0;
            int m = 0;
            // Rebuilds both bit fields from scratch rather than flipping only the changed bit.
            for (int i = 0; i < toggles.Count; i+=2) {
                if (toggles[i].GetComponent<Toggle>().isOn) flags |= mask;
                if (toggles[i+1].GetComponent<Toggle>().isOn) m |= mask;
                mask <<= 1;
            }

            commEdits[actionIdx].stringArray[textIdx].flags = flags;
            commEdits[actionIdx].stringArray[textIdx].mask = m;
        }

        public void nextAction() {
            actionIdx++;
            // Wraps past the last category to the first; prevAction wraps the other way.
            if (actionIdx >= commEdits.Length) actionIdx = 0;
            setAction(actionIdx);
        }

        public void prevAction() {
            actionIdx--;
            if (actionIdx < 0) actionIdx = commEdits.Length-1;
            setAction(actionIdx);
        }

        public void nextString() {
            textIdx++;
            int arrSize = commEdits[actionIdx].stringArray.Length;
            // Wraps within the current category's entries, in both directions.
            if (textIdx >= arrSize) textIdx = 0;
            setString();
        }

        public void prevString() {
            textIdx--;
            int arrSize = commEdits[actionIdx].stringArray.Length;
            if (textIdx < 0) textIdx = arrSize-1;
            setString();
        }

        public void saveComm() {
            string path = "Assets\\Scripts\\me\\CommentaryMaker.cs";
            // The file is deleted and then rebuilt through appends; the path is relative to the
            // working directory.
            File.Delete(path);

            string txt = "public class cMakeCommentary{\r\n";
            File.AppendAllText(path, txt);

            for (int action = 0; action < commEdits.Length; action++) {
                cEditCommentary[] arr = commEdits[action].stringArray;
                txt = "    public static cEditCommentary[] " + commEdits[action].name + " = new cEditCommentary[] {\r\n";
                File.AppendAllText(path, txt);
                for (int i=0; i<arr.Length; i++) {
                    // Writes flags, mask, key and text as constructor arguments inside a class
                    // named cMakeCommentary, the same class whose arrays commEdits is built from.
                    txt = "        new cEditCommentary(" +
                                    arr[i].flags + ", " +
                                    arr[i].mask + ", \"" +
                                    arr[i].key + "\", \"" +
                                    arr[i].text +
                                    "\"),";
                    File.AppendAllText(path, txt + "\r\n");
                }
                txt = "    };\r\n\r\n";

                File.AppendAllText(path, txt + "\r\n\r\n");
            }

            File.AppendAllText(path, "}\r\n");

            // The grouped file is regenerated on every save.
            makeComm();

        }

        public void makeComm() {
            string path = "Assets\\Scripts\\me\\newComm.cs";
            File.Delete(path);

            string txt = "using System.Collections.Generic;\r\n\r\npublic class cActionCommentary\r\n{\r\n";
            File.AppendAllText(path, txt);

            for (int action = 0; action < commEdits.Length; action++) {
                txt = "    public static cNewComm[] " + commEdits[action].name + " = new cNewComm[]\r\n    {\r\n";
                File.AppendAllText(path, txt);

                cEditCommentary[] arr = commEdits[action].stringArray;
                List<cNewComm> lst = new List<cNewComm>() ;
                for (int i = 0; i < arr.Length; i++) {
                    if ((arr[i].mask & 0x1) != 0x1) { // got to have OFF flag off
                        int j;
                        // Entries with identical flags and mask merge into one cNewComm, keys kept
                        // in first-seen order; for example keys a and b, both with flags 6 and
                        // mask 6, produce one cNewComm(6, 6, {a, b}).
                        for (j = 0; j < lst.Count; j++) {
                            if ((arr[i].flags == lst[j].flags) && (arr[i].mask == lst[j].mask)) {
                                // add the key
                                lst[j].keys.Add(arr[i].key);
                                break;
                            }
                        }
                        // j reaches lst.Count only when no match broke out of the loop.
                        if (j >= lst.Count) {
                            // add a new entry
                            cNewComm nc = new cNewComm(arr[i].flags, arr[i].mask, new List<string> { arr[i].key });
                            lst.Add(nc);
                        }
                    }
                }

                for (int k=0; k<lst.Count; k++)
                {
                    txt = "        new cNewComm(" + lst[k].flags + ", " + lst[k].mask + ", new List<string>{";
                    for (int j = 0; j < lst[k].keys.Count; j++) {
                        txt += "\"" + lst[k].keys[j] + "\", ";
                    }
                    txt += "}),\r\n";
                    File.AppendAllText(path, txt);
                }

                txt = "    };\r\n\r\n";
                File.AppendAllText(path, txt + "\r\n\r\n");
            }

            File.AppendAllText(path, "}\r\n");


        }
    }
}
