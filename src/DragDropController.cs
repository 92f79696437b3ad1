/*
 * Lets the player drag training drills onto slots with the mouse, and treats a short press as a
 * tap that opens the drill's modal. One Update does all of it. On the press frame it takes the
 * first raycast hit that is not an open slot, saves its anchored position, parent and sibling
 * index, and lifts it under the training screen. While the button is held the drill follows the
 * cursor and the press is timed. On release the drill goes back into the hierarchy and, on the
 * training screen, either fills the slot under the cursor or snaps back. The press state sits in
 * fields shared between these frames and is reset on every frame the button is up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace cyberio
{
    public class DragDropController : MonoBehaviour
    {
        private GameObject overlayCanvas;
        private Vector3 mousePos = new Vector3();
        private Vector3 currentMousePos = new Vector3();
        private Vector3 originalObjectPos = new Vector3();
        /// <summary>
        /// True from the press frame that found a drill until the first frame the button is up; it
        /// gates the follow-the-cursor block at the end of Update.
        /// </summary>
        private bool draggingObject;
        private RaycastHit2D[] hits2D;
        /// <summary>
        /// Saved with the index below so the release branch can return the drill to the same place
        /// in its list; the index only means something under this parent.
        /// </summary>
        private Transform objectPreDragParent;
        private int objectPreDragIndex;
        private GameObject objectToDrag;
        private GameObject objectToReset;
        private Vector3 firstPressCoords;
        /// <summary>
        /// Seconds the drill has been held, summed only while dragging, so it is above zero only
        /// when a drill was lifted. A release with 0 &lt; pressTime &lt;= 0.3 counts as a tap: 0.2
        /// s opens the modal, 0.5 s does not.
        /// </summary>
        private float pressTime = 0;
        /// <summary>
        /// Read at press time, so a tap made while a modal is already open does not open the drill
        /// modal on top.
        /// </summary>
        private bool firstPressIsModalDisplayed = false;
        // Use this for initialization
        void Start()
        {
            overlayCanvas = GameObject.Find("OverlayCanvas");
        }

        // Update is called once per frame
        void Update()
        {
            if (this.gameObject.activeInHierarchy)
            {
                if (Input.GetMouseButton(0))
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        firstPressIsModalDisplayed = ModalController.Instance().IsModalDisplayed();
                        firstPressCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        // A zero direction makes RaycastAll a point test, returning every 2D
                        // collider under the cursor.
                        hits2D = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                        for (int i = 0; i < hits2D.Length; i++)
                        {
                            // Open slots are skipped so a press on a slot never lifts the slot
                            // itself; the first other hit is taken.
                            if (hits2D[i].transform.tag != "TrainingOpenSlot")
                            {
                                objectToDrag = hits2D[i].transform.gameObject;
                                originalObjectPos = objectToDrag.GetComponent<RectTransform>().anchoredPosition;
                                draggingObject = true;
                                objectPreDragParent = objectToDrag.transform.parent;
                                objectPreDragIndex = objectToDrag.transform.GetSiblingIndex();

                                // worldPositionStays true keeps the drill where it is on screen
                                // while it becomes a child of the training screen, outside its
                                // list.
                                objectToDrag.transform.SetParent(UI.GetInstance().trainingScreen.trainingScreen.transform, true);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // This branch runs on every frame the button is up, not only the release
                    // frame; with no drill held it only resets the fields at its end.
                    draggingObject = false;
                    if (pressTime > 0 && pressTime <= 0.3f)
                    {
                        if (!firstPressIsModalDisplayed)
                        {
                            ModalController.Instance().ShowTrainingDrillModal(objectToDrag.GetComponent<DragDropElement>().TrainingDrillID);
                        }

                        pressTime = 0;
                    }

                    if (objectToDrag != null)
                    {
                        // Parent first, then sibling index, because the index is applied among the
                        // children of the restored parent.
                        objectToDrag.transform.SetParent(objectPreDragParent, true);
                        objectToDrag.transform.SetSiblingIndex(objectPreDragIndex);


                        RaycastHit2D[] hitsTmp = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                        // Drops are applied only on the training screen. Elsewhere the drill goes back to
                        // its parent but keeps its dragged position.
                        if (UI.GetInstance().g_currentscreen == (int)Constants.Screens.TRAINING_SCREEN)
                        {
                            // Only the second hit is read for the slot tag; a slot reported as the
                            // first hit does not count as a drop.
                            if (hitsTmp.Length > 1 && hitsTmp[1].transform.tag == "TrainingOpenSlot")
                            {
                                // The slotted drill goes back to its list position and is hidden
                                // with its collider off, so it cannot be picked again until it is
                                // re-enabled.
                                objectToDrag.GetComponent<RectTransform>().anchoredPosition = originalObjectPos;
                                objectToDrag.GetComponent<BoxCollider2D>().enabled = false;
                                objectToDrag.transform.Find("Available/Name").GetComponent<Text>().text = Translation.GetText("selected");
                                objectToDrag.SetActive(false);
                                int slotFound = hitsTmp[1].transform.GetComponent<Slot>().SlotNum; /*if an open slot is found, get the number of it*/

                                int drillSelected = objectToDrag.GetComponent<DragDropElement>().TrainingDrillID; /*found the drill id of the drill being dragged to the slot*/


                                // A filled slot is replaced: the drill it held, looked up by slot
                                // number, is shown in the list again with its name, sprite and
                                // collider restored.
                                if (!hitsTmp[1].transform.GetComponent<Slot>().isEmpty)
                                {
                                    int idToReEnable = TrainingDrills.getSlotDrill(slotFound);
                                    GameObject gameobjectToReEnable = UI.GetInstance().trainingScreen.findDrillGameObject(idToReEnable);
                                    gameobjectToReEnable.transform.Find("Available/Name").GetComponent<Text>().text = TrainingDrills.getDrillName(idToReEnable);
                                    gameobjectToReEnable.transform.Find("Available/Image").GetComponent<Image>().sprite = TrainingDrills.GetDrillSprite(idToReEnable);
                                    gameobjectToReEnable.GetComponent<BoxCollider2D>().enabled = true;
                                    gameobjectToReEnable.SetActive(true);
                                }

                                UI.GetInstance().trainingScreen.addDrillToSlot(drillSelected, slotFound);
                                TrainingDrills.selectDrill(slotFound, drillSelected);
                                UI.GetInstance().trainingScreen.updateSelectedDrillCounts();
                            }
                            else
                            {
                                // No open slot under the cursor, so the drill snaps back to its
                                // saved anchored position.
                                objectToDrag.GetComponent<RectTransform>().anchoredPosition = originalObjectPos;
                            }
                        }
                    }

                    pressTime = 0;
                    objectToDrag = null;
                    firstPressIsModalDisplayed = false;
                }
            }

            if (draggingObject)
            {
                // The timer also runs on the press frame itself, so even a one-frame click ends
                // with pressTime above zero and counts as a tap.
                pressTime += Time.deltaTime;
                mousePos = Input.mousePosition;
                currentMousePos = Input.mousePosition;
                // z = 1 is the distance from the camera used by ScreenToWorldPoint, so the drill
                // sits one unit in front of the camera under the cursor.
                currentMousePos.z = 1;
                currentMousePos = Camera.main.ScreenToWorldPoint(currentMousePos);
                objectToDrag.transform.position = currentMousePos;
            }

        }
    }
}
