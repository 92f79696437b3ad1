/*
 * Edits a money amount shown as digit wheels: a millions group of up to three digits kept as the
 * integer millionsVal, plus six single-digit wheels for hundred-thousands down to ones whose Text
 * holds the value itself. Init has to run first, since it finds every child by name and wires the
 * input fields and the Inc/Dec buttons. Typed input, wheel buttons and millions buttons each
 * rewrite digit texts and then go through UpdateValue, which rebuilds the total, recolours the
 * digits against maxAmount and reports the total through Callback. Update only shows, hides and
 * clears the three input fields as keyboard focus moves between them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
    public class MoneyValueEditor : MonoBehaviour {
        /// <summary>
        /// Invoked by UpdateValue with the new total after each edit; SetValue does not invoke it.
        /// </summary>
        public OnAmountChanged Callback { get; set; }

        /// <summary>
        /// Which of the three input fields has keyboard focus, or None when none of them has.
        /// </summary>
        private enum ValueInputFields {
            Millions,
            Thousands,
            Hundreds,
            None
        }

        /// <summary>
        /// Focus state from the previous frame, compared in Update to detect a change.
        /// </summary>
        private ValueInputFields focusedInputField = ValueInputFields.None;

        /// <summary>
        /// The two colours differ only in alpha: zero makes the field's Image invisible, full alpha
        /// shows it.
        /// </summary>
        private Color hideInputField = new Color(255f, 255f, 255f, 0f);
        private Color showInputField = new Color(255f, 255f, 255f, 255f);
        private InputField millionsInput;
        /// <summary>
        /// Millions part of the amount; the three millions digit objects only display it, and
        /// GetNewValue multiplies it by 1,000,000.
        /// </summary>
        private int millionsVal;

        private GameObject hundredMillions;
        private GameObject tensMillions;
        private GameObject millions;

        private InputField thousandsInput;
        private GameObject hundredThousands;
        private GameObject tensThousands;
        private GameObject thousands;

        private InputField hundredsInput;
        private GameObject hundreds;
        private GameObject tens;
        private GameObject ones;

        /// <summary>
        /// The six per-digit wheels from hundred-thousands down to ones; the order matters because
        /// GetNewValue concatenates their texts left to right and the Inc/Dec listeners index into
        /// this array.
        /// </summary>
        private GameObject[] wheels;

        /// <summary>
        /// Last total passed to Callback.
        /// </summary>
        private double totalValue;
        /// <summary>
        /// Limit used only for colouring, taken from clubBalance in SetValue; going over it turns
        /// the digits red but does not block the edit.
        /// </summary>
        private double maxAmount;

        /// <summary>
        /// Works out which field is focused this frame; the checks run in order, so if more than
        /// one reports focus the later one wins (Hundreds over Thousands over Millions).
        /// </summary>
        private void Update () {
            ValueInputFields activeInput = ValueInputFields.None;
            if (millionsInput != null && millionsInput.isFocused)
                activeInput = ValueInputFields.Millions;
            if (thousandsInput != null && thousandsInput.isFocused)
                activeInput = ValueInputFields.Thousands;
            if (hundredsInput != null && hundredsInput.isFocused)
                activeInput = ValueInputFields.Hundreds;

            // Only on a focus change: the newly focused field is shown and emptied so typing
            // starts blank, then the previously focused one is hidden and emptied. Moving straight
            // from one field to another handles both in the same frame.
            if (activeInput != focusedInputField) {
                switch (activeInput) {
                    case ValueInputFields.Millions:
                        millionsInput.GetComponent<Image>().color = showInputField;
                        millionsInput.text = string.Empty;
                        break;
                    case ValueInputFields.Thousands:
                        thousandsInput.GetComponent<Image>().color = showInputField;
                        thousandsInput.text = string.Empty;
                        break;
                    case ValueInputFields.Hundreds:
                        hundredsInput.GetComponent<Image>().color = showInputField;
                        hundredsInput.text = string.Empty;
                        break;
                }

                switch (focusedInputField) {
                    case ValueInputFields.Millions:
                        millionsInput.GetComponent<Image>().color = hideInputField;
                        millionsInput.text = string.Empty;
                        break;
                    case ValueInputFields.Thousands:
                        thousandsInput.GetComponent<Image>().color = hideInputField;
                        thousandsInput.text = string.Empty;
                        break;
                    case ValueInputFields.Hundreds:
                        hundredsInput.GetComponent<Image>().color = hideInputField;
                        hundredsInput.text = string.Empty;
                        break;
                }
            }
            focusedInputField = activeInput;
        }

        /// <summary>
        /// Must run before SetValue or any other call, because every field used elsewhere is
        /// assigned here; transform.Find returns null for a missing child name, and the
        /// GetComponent or gameObject access after it then throws.
        /// </summary>
        public void Init () {
            millionsInput = transform.Find("MillionsInput").GetComponent<InputField>();
            // The submitted string is ignored; each setter reads the field's current text
            // directly.
            millionsInput.onEndEdit.AddListener((string __) => { SetMillions(millionsInput); });

            thousandsInput = transform.Find("ThousandsInput").GetComponent<InputField>();
            thousandsInput.onEndEdit.AddListener((string __) => { SetThousands(thousandsInput); });

            hundredsInput = transform.Find("HundredsInput").GetComponent<InputField>();
            hundredsInput.onEndEdit.AddListener((string __) => { SetHundreds(hundredsInput); });

            hundredMillions = transform.Find("HundMill").gameObject;
            tensMillions = transform.Find("TensMill").gameObject;
            millions = transform.Find("Millions").gameObject;

            hundredThousands = transform.Find("HundThou").gameObject;
            tensThousands = transform.Find("TensThou").gameObject;
            thousands = transform.Find("Thou").gameObject;

            hundreds = transform.Find("Hund").gameObject;
            tens = transform.Find("Tens").gameObject;
            ones = transform.Find("Ones").gameObject;

            // The millions digits are left out because their value lives in millionsVal and they
            // get their own Inc/Dec handlers below.
            wheels = new GameObject[6] { hundredThousands, tensThousands, thousands, hundreds, tens, ones };
            for (int i = 0; i < wheels.Length; i++) {
                // Copying i matters: a for-loop variable is shared across iterations, so lambdas
                // capturing i would all see 6 after the loop and index past the end of wheels.
                int index = i;
                wheels[i].transform.Find("Inc").GetComponent<Button>().onClick.AddListener(() => { IncWheel(index); });
                wheels[i].transform.Find("Dec").GetComponent<Button>().onClick.AddListener(() => { DecWheel(index); });
            }
            millions.transform.Find("Inc").GetComponent<Button>().onClick.AddListener(() => { IncMillions(); });
            millions.transform.Find("Dec").GetComponent<Button>().onClick.AddListener(() => { DecMillions(); });
        }

        /// <summary>
        /// Splits the offer's string form into digits from the right. Example: 1234567 gives len 7,
        /// so the hundred- and ten-million digits are empty, millions is '1', and the wheels read
        /// 2,3,4,5,6,7. For 500, millions shows "0" and the wheels read 0,0,0,5,0,0.
        /// </summary>
        public void SetValue (double transferOffer, double clubBalance) {
            char[] chars = transferOffer.ToString().ToCharArray();
            int len = chars.Length;

            hundredMillions.GetComponentInChildren<Text>().text = len >= 9 ? chars[len - 9].ToString() : string.Empty;
            tensMillions.GetComponentInChildren<Text>().text = len >= 8 ? chars[len - 8].ToString() : string.Empty;
            millions.GetComponentInChildren<Text>().text = len >= 7 ? chars[len - 7].ToString() : "0";
            // Rebuilds millionsVal from the three displayed millions digits; in the 1234567
            // example that is int.Parse("01") = 1.
            millionsVal = int.Parse("0" + hundredMillions.GetComponentInChildren<Text>().text + tensMillions.GetComponentInChildren<Text>().text + millions.GetComponentInChildren<Text>().text);

            hundredThousands.GetComponentInChildren<Text>().text = len >= 6 ? chars[len - 6].ToString() : "0";
            tensThousands.GetComponentInChildren<Text>().text = len >= 5 ? chars[len - 5].ToString() : "0";
            thousands.GetComponentInChildren<Text>().text = len >= 4 ? chars[len - 4].ToString() : "0";

            hundreds.GetComponentInChildren<Text>().text = len >= 3 ? chars[len - 3].ToString() : "0";
            tens.GetComponentInChildren<Text>().text = len >= 2 ? chars[len - 2].ToString() : "0";
            ones.GetComponentInChildren<Text>().text = len >= 1 ? chars[len - 1].ToString() : "0";

            // The limit is stored and used for colouring only; Callback is not invoked and
            // totalValue is not refreshed by this call.
            maxAmount = clubBalance;
            SetTextColour();
        }

        /// <summary>
        /// Concatenates the six wheel texts into one number and adds the millions. Example: wheels
        /// 0,4,5,0,0,0 with millionsVal 2 give 45000 + 2,000,000 = 2,045,000. double.Parse throws
        /// if a wheel holds a non-digit or all six are empty.
        /// </summary>
        public double GetNewValue () {
            string result = string.Empty;
            for (int i = 0; i < wheels.Length; i++) {
                result += wheels[i].GetComponentInChildren<Text>().text;
            }

            // The millions product is computed in int arithmetic before being added to the double.
            return double.Parse(result) + ((millionsVal) * 1000 * 1000);
        }

        /// <summary>
        /// Typing 12345 sets millionsVal to 345 and typing 7 sets it to 7; afterwards the field is
        /// cleared either way.
        /// </summary>
        private void SetMillions (InputField input) {
            if (input.text.Length > 0) {
                // Empty input leaves millionsVal unchanged and only clears the field.
                // As with the other fields, only the last three typed characters are used.
                millionsVal = int.Parse(input.text.Length > 3 ? input.text.Substring(input.text.Length - 3) : input.text);
                UpdateMillions();
            }
            input.text = string.Empty;
        }

        /// <summary>
        /// Steps are clamped with no wrap between 999 and 0; at a limit the click does nothing and
        /// Callback is not invoked.
        /// </summary>
        private void IncMillions () {
            if (millionsVal < 999) {
                millionsVal += 1;
                UpdateMillions();
            }
        }

        private void DecMillions () {
            if (millionsVal > 0) {
                millionsVal -= 1;
                UpdateMillions();
            }
        }

        /// <summary>
        /// Redraws the millions digits from millionsVal, right-aligned. Example: 42 gives "", "4",
        /// "2"; 0 gives "", "", "0", so the upper digits stay blank rather than showing leading
        /// zeros.
        /// </summary>
        private void UpdateMillions () {

            string valString = millionsVal.ToString();
            char[] chars = valString.ToCharArray();
            int len = chars.Length;

            hundredMillions.GetComponentInChildren<Text>().text = len >= 3 ? chars[len - 3].ToString() : string.Empty;
            tensMillions.GetComponentInChildren<Text>().text = len >= 2 ? chars[len - 2].ToString() : string.Empty;
            millions.GetComponentInChildren<Text>().text = len >= 1 ? chars[len - 1].ToString() : string.Empty;

            UpdateValue();
        }

        /// <summary>
        /// Typed text is spread over the three thousands wheels from the right, with missing places
        /// filled with "0": "7" gives 0,0,7 and "12345" gives 3,4,5. Characters are copied as
        /// typed, without a digit check.
        /// </summary>
        private void SetThousands (InputField input) {
            if (input.text.Length > 0) {
                char[] chars = input.text.ToCharArray();
                int len = chars.Length;
                hundredThousands.GetComponentInChildren<Text>().text = len >= 3 ? chars[len - 3].ToString() : "0";
                tensThousands.GetComponentInChildren<Text>().text = len >= 2 ? chars[len - 2].ToString() : "0";
                thousands.GetComponentInChildren<Text>().text = len >= 1 ? chars[len - 1].ToString() : "0";

                UpdateValue();
            }
            input.text = string.Empty;
        }

        /// <summary>
        /// Same right-aligned spread as SetThousands, for the hundreds, tens and ones wheels.
        /// </summary>
        private void SetHundreds (InputField input) {
            if (input.text.Length > 0) {
                char[] chars = input.text.ToCharArray();
                int len = chars.Length;
                hundreds.GetComponentInChildren<Text>().text = len >= 3 ? chars[len - 3].ToString() : "0";
                tens.GetComponentInChildren<Text>().text = len >= 2 ? chars[len - 2].ToString() : "0";
                ones.GetComponentInChildren<Text>().text = len >= 1 ? chars[len - 1].ToString() : "0";

                UpdateValue();
            }
            input.text = string.Empty;
        }

        /// <summary>
        /// Each wheel steps by one within 0–9 with no carry: 9 stays 9 rather than rolling to 0 and
        /// bumping the wheel to its left. Empty text counts as 0.
        /// </summary>
        private void IncWheel (int index) {
            string curVal = wheels[index].GetComponentInChildren<Text>().text;
            int valInt = curVal != string.Empty ? int.Parse(wheels[index].GetComponentInChildren<Text>().text) : 0;

            if (valInt < 9) {
                wheels[index].GetComponentInChildren<Text>().text = (valInt + 1).ToString();
                UpdateValue();
            }
        }

        /// <summary>
        /// Mirror of IncWheel: it stops at 0 and never borrows from the wheel to its left.
        /// </summary>
        private void DecWheel (int index) {
            string curVal = wheels[index].GetComponentInChildren<Text>().text;
            int valInt = curVal != string.Empty ? int.Parse(wheels[index].GetComponentInChildren<Text>().text) : 0;

            if (valInt > 0) {
                valInt -= 1;
                string newVal = valInt.ToString();
                wheels[index].GetComponentInChildren<Text>().text = newVal;
                UpdateValue();
            }
        }

        /// <summary>
        /// Colours all nine digit texts red when the total exceeds maxAmount and black otherwise; a
        /// total equal to the limit counts as within it.
        /// </summary>
        private void SetTextColour () {
            double newValue = GetNewValue();
            if (newValue > maxAmount) {
                hundredMillions.GetComponentInChildren<Text>().color = Color.red;
                tensMillions.GetComponentInChildren<Text>().color = Color.red;
                millions.GetComponentInChildren<Text>().color = Color.red;

                hundredThousands.GetComponentInChildren<Text>().color = Color.red;
                tensThousands.GetComponentInChildren<Text>().color = Color.red;
                thousands.GetComponentInChildren<Text>().color = Color.red;

                hundreds.GetComponentInChildren<Text>().color = Color.red;
                tens.GetComponentInChildren<Text>().color = Color.red;
                ones.GetComponentInChildren<Text>().color = Color.red;
            }
            else {
                hundredMillions.GetComponentInChildren<Text>().color = Color.black;
                tensMillions.GetComponentInChildren<Text>().color = Color.black;
                millions.GetComponentInChildren<Text>().color = Color.black;

                hundredThousands.GetComponentInChildren<Text>().color = Color.black;
                tensThousands.GetComponentInChildren<Text>().color = Color.black;
                thousands.GetComponentInChildren<Text>().color = Color.black;

                hundreds.GetComponentInChildren<Text>().color = Color.black;
                tens.GetComponentInChildren<Text>().color = Color.black;
                ones.GetComponentInChildren<Text>().color = Color.black;
            }
        }

        /// <summary>
        /// Common end point of every edit: refreshes totalValue, recolours, then notifies the
        /// listener if one is set. GetNewValue runs twice per call, once here and once inside
        /// SetTextColour.
        /// </summary>
        private void UpdateValue () {
            totalValue = GetNewValue();
            SetTextColour();
            if (Callback != null) {
                Callback.Invoke(totalValue);
            }
        }
    }
}
