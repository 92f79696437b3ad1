/*
 * Drives a player's on-screen markers: the overhead name labels and stamina bar, a 2D name label,
 * a feet circle, a movement direction arrow and a debug canvas. Awake looks up every child by its
 * path and hides the overhead canvas, the names and the arrow, so those children must exist before
 * any setter runs. SetName copies one name into all three labels, then goes through
 * SetNameVisible, which acts only when visibility changes. The visible and controlled flags let
 * repeated calls skip work, while the other setters write straight to their renderers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
	public class PlayerDetailsCircleController : MonoBehaviour {
		bool nameVisible = false;
		Transform overheadCanvas;
		Text nameText;
		Text nameTextSmall;
		Text nameText2D;
		float currentFitness = 1f;
		float targetFitness = 1f;
		float maxFitness = 1f;
		SpriteRenderer directionArrow;
		SpriteRenderer feetCircle;
		Color nameColour;
		Color shadowColour;
		Color directionColour;
		CamFacingBillboard overheadBillboard;
		bool isControlled = false;

		Image staminaFill;
		Image maxStaminaFill;
		CanvasGroup staminaCG;

		RectTransform animatorPos;
		LineRenderer animatorLine;
		Transform debugCanvas;
		public TextMesh debugText;

		void Awake() {
			overheadCanvas = transform.Find("OverheadCanvas");
			overheadCanvas.gameObject.SetActive(false);

			nameText = transform.Find("OverheadCanvas/PlayerName").GetComponent<Text>();
			nameText.enabled = nameVisible;
			nameTextSmall = transform.Find("OverheadCanvas/PlayerNameSmall").GetComponent<Text>();
			nameTextSmall.enabled = nameVisible;
			nameText2D = transform.Find("2DCanvas/PlayerName2D").GetComponent<Text>();
			nameText2D.enabled = nameVisible;
			overheadBillboard = transform.Find("OverheadCanvas").GetComponent<CamFacingBillboard>();

			directionArrow = transform.Find("DirectionPointer").GetComponent<SpriteRenderer>();
			directionArrow.enabled = false;
			feetCircle = transform.Find("FeetCircle").GetComponent<SpriteRenderer>();

			staminaCG = transform.Find("OverheadCanvas/StaminaBar").GetComponent<CanvasGroup>();
			staminaCG.alpha = nameVisible ? 1 : 0;
			staminaFill = transform.Find("OverheadCanvas/StaminaBar/BarFill").GetComponent<Image>();
			maxStaminaFill = transform.Find("OverheadCanvas/StaminaBar/MaxAmount").GetComponent<Image>();

			// Starts the max-stamina marker full; fillAmount on a Unity Image is kept within 0 to
			// 1.
			SetFitnessMax(1);

			debugCanvas = transform.Find("DebugCanvas");
			animatorPos = transform.Find("DebugCanvas/AnimatorPos").GetComponent<RectTransform>();
			animatorLine = transform.Find("DebugCanvas/Line").GetComponent<LineRenderer>();
		}

		void Update() {
		}

		public void SetName(string name) {
			nameText.text = name;
			nameTextSmall.text = name;
			nameText2D.text = name;
			nameColour = nameText.color;
			SetNameVisible(false, true);
		}

		public void Set2DColour(Color colour) {
			feetCircle.color = colour;
		}

		public void SetDebugText(string debugInfoToShow) {
			debugText.text = debugInfoToShow;
		}

		/// <summary>
		/// Own team gets the large overhead name and others the small one, while the 2D name shows
		/// for both.
		/// </summary>
		public void SetNameVisible(bool visible, bool yourTeam = true) {
			if(nameVisible != visible) {
				if(visible) {
					if(yourTeam) {
						nameText.enabled = true;
						nameTextSmall.enabled = false;
					} else {
						nameText.enabled = false;
						nameTextSmall.enabled = true;
					}
					nameText2D.enabled = true;
				} else {
					// Hiding forces this false, so the stamina bar's alpha drops to 0; the bar
					// shows only when made visible for your own team.
					yourTeam = false;
					nameText.enabled = false;
					nameTextSmall.enabled = false;
					nameText2D.enabled = false;
				}
				overheadBillboard.SetVisible(visible);
				nameVisible = visible;
				staminaCG.alpha = yourTeam ? 1 : 0;
			}
		}

		/// <summary>
		/// A change in control also hides the arrow until the next movement update enables it.
		/// </summary>
		public void SetControlled(bool controlled) {
			if(isControlled != controlled) {
				feetCircle.enabled = controlled;
				directionArrow.enabled = false;
				isControlled = controlled;
			}
		}

		public void UpdateMovementDirection(Vector2 direction) {
			// Strength is the larger absolute component; for (0.3, -0.8) it is 0.8, giving an
			// arrow alpha of 0.2 + 0.8 × 0.6 = 0.68.
			var directionStrength = Mathf.Max(Mathf.Abs(direction.x), Mathf.Abs(direction.y));
			if(directionStrength == 0) {
				directionArrow.enabled = false;
			} else {
				if(directionArrow.enabled == false) {
					directionArrow.enabled = true;
				}

				directionArrow.color = new Color(directionArrow.color.r, directionArrow.color.g, directionArrow.color.b, .2f + (directionStrength * .6f));
				float angle = 0;
				// For negative x, Atan2 is negative and this becomes 360 plus it; (-1, 0) gives
				// 270, then 360 after the 90 offset, while (1, 0) gives 180.
				if(direction.x < 0) {
					angle = 360 - (Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg) * -1;
				} else {
					angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
				}
				angle += 90;
				directionArrow.transform.localEulerAngles = new Vector3(0, 0, angle);
			}
		}

		public void HideDirectionArrow() {
			directionArrow.enabled = false;
		}
		
		public void SetFitness(float fitness) {
			staminaFill.fillAmount = fitness;
		}

		public void SetFitnessMax(float fitness) {
			maxStaminaFill.fillAmount = fitness;
		}

		public void UpdateDebugCanvasPos(float speed, float strafe) {
			// Turns the debug canvas to the yaw of the parent's first child.
			debugCanvas.localEulerAngles = new Vector3(0, 0, transform.parent.GetChild(0).transform.eulerAngles.y);
			animatorPos.anchoredPosition = new Vector2(strafe, speed);
			// Draws the line from the line's parent position to the strafe/speed marker.
			animatorLine.SetPositions(new[] {animatorLine.transform.parent.position, animatorPos.transform.position});
		}
	}
}
