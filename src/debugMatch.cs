/*
 * Debug panel for a match: makeButtons builds a column of Load, Save, Del, Slow and Back buttons
 * wired to the match's disc-state methods, the controller's slow mode and a rollback.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
    public class debugMatch : MonoBehaviour {
        public float debugTime;

        public bool debugHighlights;

        public bool debugDelay = true;

        public bool debugDeadball = false;
        public bool debugFormations = false;

        public bool debugReplay;

        public bool debugStop;

        public bool debugFreekick = false;

        public bool yellowCards;
        public bool redCards;
        public bool injuries;
        public bool penalties;
        public bool shootout;

        public cSoccerEngine soccerEngine;

        public GameObject toggle;

        /// <summary>
        /// Position of the next button. Each makeButton call moves yBase down by yOffset, so the
        /// layout follows call order and keeps extending downward if makeButtons runs again.
        /// </summary>
        float xBase = -890;
        float yBase = -400;
        float yOffset = -100;

        public void makeButtons(SeController sc, Transform transform) {
            GameObject g;

            g = makeButton("Load", transform);
            Button b;
            b = g.GetComponent<Button>();
            b.onClick.AddListener(() => { soccerEngine.match.loadStateFromDisc(); });

            g = makeButton("Save", transform);
            b = g.GetComponent<Button>();
            b.onClick.AddListener(() => { soccerEngine.match.saveStatetoDisc(); });

            g = makeButton("Del", transform);
            b = g.GetComponent<Button>();
            b.onClick.AddListener(() => { soccerEngine.match.deleteLoadFile(); });

            g = makeButton("Slow", transform);
            b = g.GetComponent<Button>();
            b.onClick.AddListener(() => { sc.slowDebug(); });

            g = makeButton("Back", transform);
            b = g.GetComponent<Button>();
            b.onClick.AddListener(() => { rollBack(); });

        }

        public void rollBack() {
            // Passes 2 to debugBack; this is the rollback amount used by the Back button.
            soccerEngine.match.debugBack(2f);
        }

        public GameObject makeButton(string name, Transform transform) {
            // Reuses the toggle prefab and sets its child Text to the button name.
            GameObject c = Instantiate(toggle) as GameObject;
            Vector3 p = new Vector3(xBase, yBase, 0);
            yBase += yOffset;

            c.GetComponentInChildren<Text>().text = name;

            c.transform.SetParent(transform, false);
            c.transform.localPosition = p;

            return c;

        }
    }
}
