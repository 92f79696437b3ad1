/*
 * Animates a horizontally filled child Image from previousAmount to targetAmount over
 * timeToComplete seconds with a cosine ease. Awake sets the child up to cover the container and
 * start empty. Update starts a fill whenever targetAmount differs from previousAmount. A finished
 * fill makes the two equal, so the bar then stays still until the target changes again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class ProgressBar : MonoBehaviour
    {

        public float maxAmount = 1;
        public float timeToComplete = 1.5f;
        private RectTransform rectTransContainer;
        private RectTransform progBarRectTrans;

        private Image barFillImage;
        private float containerWidth;
        private Vector2 containerSize;
        public float previousAmount;
        public float currentAmount;
        public float targetAmount;
        private bool progBarFilling;
        private float progress;

        // Use this for initialization
        void Awake()
        {
            // Reset to 1 here, replacing any Inspector value, so amounts are fractions of the bar
            // from 0 to 1.
            maxAmount = 1;
            rectTransContainer = this.gameObject.GetComponent<RectTransform>();
            containerSize = rectTransContainer.sizeDelta;
            containerWidth = rectTransContainer.rect.width;
            // The first child is the fill bar. It is centred on the container at the same size, so
            // the fill amount is the only thing that changes how it looks.
            progBarRectTrans = this.gameObject.transform.GetChild(0).GetComponent<RectTransform>();
            barFillImage = this.gameObject.transform.GetChild(0).GetComponent<Image>();
            barFillImage.type = Image.Type.Filled;
            barFillImage.fillMethod = Image.FillMethod.Horizontal;
            barFillImage.fillAmount = 0f;
            progBarRectTrans.anchorMax = new Vector2(0.5f, 0.5f);
            progBarRectTrans.anchorMin = new Vector2(0.5f, 0.5f);
            progBarRectTrans.pivot = new Vector2(0.5f, 0.5f);
            progBarRectTrans.anchoredPosition = new Vector2(0f, 0f);
            progBarRectTrans.sizeDelta = rectTransContainer.sizeDelta;
        }

        // Update is called once per frame
        void Update()
        {
            if (!progBarFilling)
            {
                if (targetAmount != previousAmount)
                {
                    StartFilling();
                }
            }
            else
            {

                // A zero duration finishes the fill in a single frame.
                if (timeToComplete == 0)
                {
                    progress = 1;
                }
                else
                {
                    progress += Time.deltaTime / timeToComplete;
                }

                if (progress >= 1)
                {
                    progBarFilling = false;
                    // previousAmount is set before the lerp below, so the last frame lands exactly
                    // on targetAmount.
                    previousAmount = targetAmount;
                    progress = 1;
                }

                // Cosine ease, slow at both ends: progress 0 gives 0, 0.5 gives 0.5, 1 gives
                // nearly 1. Going from 0.2 to 0.8 over 1.5 s shows 0.5 after 0.75 s.
                float t = 1 - 0.5f * (1 + Mathf.Cos(3.14f * progress));
                // targetAmount is read every frame, so changing it mid-fill bends the rest of the
                // animation toward the new value, still starting from previousAmount.
                currentAmount = Mathf.Lerp(previousAmount / maxAmount, targetAmount / maxAmount, t);
                barFillImage.fillAmount = currentAmount;
            }
        }

        public void StartFilling()
        {
            // A call during a fill restarts the ease from previousAmount, not from the amount
            // currently shown.
            progBarFilling = true;
            progress = 0;
        }
    }
}
