/*
 * Sets up the starting scene. When it wakes, it creates a layout prefab if no object named
 * GameCanvas is found. While enabled, it listens to Unity's log. The first qualifying error
 * outside the Match scene is stored in Game.instance.lastErrorMessage and shown in a confirm
 * modal, and confirming opens a bug report or help modal with that error text.
 */
using System;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
    public class StartGame : MonoBehaviour {
        public GameObject mobile;
        public GameObject desktop;

        void Awake ( ) {
            // Game.isDesktop is set to false just before it is tested, so of the two prefabs only
            // mobile is instantiated here.
            if ( GameObject.Find("GameCanvas") == null ) {
                Game.isDesktop = false;
                if ( Game.isDesktop ) {
                    GameObject.Instantiate( desktop );
                } else {
                    GameObject.Instantiate( mobile );
                }
            }
        }

        void OnEnable () {
            // Subscribing here and unsubscribing in OnDisable keeps the handler attached only
            // while this component is enabled.
            Application.logMessageReceived += LogCallback;
        }

        void LogCallback (string condition, string stackTrace, LogType type) {
            string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            // Three conditions must hold: the active scene is not Match, the entry is an Error,
            // and no error is stored yet. Once lastErrorMessage is set below, later errors are
            // skipped for as long as it stays non-empty.
            if (sceneName != "Match" && type == LogType.Error && Game.instance.lastErrorMessage == string.Empty) {
                // dont trigger for match (why are they not on their own exception stacks? eeesh!
                bool shouldTriggerFlag = true;
                // An ignore entry found anywhere in the message as a substring suppresses the
                // modal and leaves lastErrorMessage unset.
                foreach (string ignoreMessage in Constants.CONST_ERRORS_TO_IGNORE) {
                    if (condition.Contains(ignoreMessage)) {
                        shouldTriggerFlag = false;
                        break;
                    }
                }
                if (shouldTriggerFlag) {
                    Game.instance.lastErrorMessage = condition;

                    // Both branches build the same confirm modal. Only the texts and the follow-up
                    // modal differ, and each follow-up receives the raw log condition.
                    if (Constants.CYBERIO_BETA_MODE) {
                        ModalController.Instance().ShowConfirmModal(
                            "Error Detected!",
                            "Thank you for testing CYBERIO Beta.\n\nAn error was detected in your saved game.\n\nCould you spare a minute to send us a bug report describing what you were just doing?",
                            delegate() {
                                ModalController.Instance().CloseModal();
                                ModalController.Instance().ShowSubmitBetaBugModal(condition);
                            },
                            String.Empty
                        );
                    } else {
                        ModalController.Instance().ShowConfirmModal(
                            Translation.GetText("error"),
                            Translation.GetText("error-msg"),
                            delegate() {
                                ModalController.Instance().CloseModal();
                                ModalController.Instance().ShowHelpModal(condition);
                            },
                            String.Empty
                        );
                    }
                }
            }
        }

        void OnDisable () {
            Application.logMessageReceived -= LogCallback;
        }
    }
}
