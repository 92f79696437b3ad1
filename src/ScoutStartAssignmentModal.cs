/*
 * Drives the modal for starting a scout's search assignment. The user picks countries (through a
 * continent step when the scout has continents), squad statuses, pitch positions and optional
 * attributes, each limited by counts read from the scout. Every pick is stored in a per-parameter
 * collection and mirrored by a cloned chip in the matching selected panel, whose remove button
 * undoes it. Each add or remove ends in UpdateSelectionCount, which redraws that parameter's
 * counter and the create button colour; country changes also recompute the duration. Position 1
 * cannot be mixed with other positions, it decides which attribute list is offered, and emptying
 * the positions clears the attributes. CreateScoutSearch checks the minimums again and hands the
 * selections to Scouting.CreateScoutCountryReport.
 */
namespace cyberio
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using UnityEngine.Analytics;
	using System.Linq;

	/// <summary>
	/// Attached to the modal's root object. DrawAssignScoutPopup must run before any other member,
	/// because it resolves every panel reference and creates the selection collections that the
	/// rest read.
	/// </summary>
	public class ScoutStartAssignmentModal : MonoBehaviour
	{
		/// <summary>
		/// Keys for SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS and for the switches in
		/// GetNumSelectedScoutParameter and UpdateSelectionCount. UpdateCreateButton walks every
		/// value through Enum.GetValues, so a new member also needs an entry in the minimum
		/// dictionary, or that lookup throws KeyNotFoundException.
		/// </summary>
		public enum ScoutAssignmentParameter
		{
			Country = 0,
			SquadStatus,
			Position,
			Attribute
		}

		/// <summary>
		/// Set from Game.instance.g_Scouts by DrawAssignScoutPopup. Its id is passed to the
		/// duration calculation and to Scouting.CreateScoutCountryReport.
		/// </summary>
		private Scout scout;

		/// <summary>
		/// Kept so that SetPitchPositionColor and ToggleSearchPosition can reach the pitch buttons
		/// after ChooseSearchPosition returns. It refers to the position modal shown most recently.
		/// </summary>
		private GameObject selectScoutPositionModal;
		private GameObject selectContinentButton;
		private GameObject selectCountryButton;
		private GameObject selectSquadStatusButton;
		private GameObject selectPositionButton;
		private GameObject selectAttributesButton;
		private GameObject countriesSelectedPanel;
		private GameObject squadStatusSelectedPanel;
		private GameObject positionsSelectedPanel;
		private GameObject attributesSelectedPanel;
		private GameObject durationPanel;
		private GameObject createButton;

		/// <summary>
		/// Continents the scout may search, from scout.GetAvailableSearchContinents. An empty array
		/// changes the flow: the continent picker is skipped and only the managed club's own
		/// country is selectable.
		/// </summary>
		public int[] searchContinents;
		/// <summary>
		/// Upper limits for each selection, copied from the scout. The Can… checks and
		/// ToggleSearchPosition allow another pick only while the count is below its limit, so a
		/// limit of 0 blocks every pick.
		/// </summary>
		public int numSelectableCountries;
		public int numSelectableRoles;
		public int numSelectablePositions;
		public int numSelectableAttributes;
		public int searchDuration;

		/// <summary>
		/// Continent whose countries ChooseSearchCountry lists. It starts as the managed club's
		/// continent and changes only through ConfirmSearchContinent.
		/// </summary>
		private int selectedContinent;
		/// <summary>
		/// Used as a set of country ids: every value written is true, and only the keys are counted
		/// or passed on.
		/// </summary>
		private Dictionary<int, bool> selectedCountries;
		/// <summary>
		/// One flag per squad status id, 0 to 2. The array itself, not a list of ids, is passed to
		/// CreateScoutCountryReport.
		/// </summary>
		private bool[] scoutingFor;
		/// <summary>
		/// Sets of position ids and attribute ids, kept the same way as selectedCountries. Position
		/// 1 is treated as the goalkeeper and cannot be mixed with other positions.
		/// </summary>
		private Dictionary<int, bool> selectedPositions;
		private Dictionary<int, bool> selectedAttributes;

		/// <summary>
		/// Minimum count for each parameter. UpdateSelectionCount colours a counter green once its
		/// count reaches the minimum, and UpdateCreateButton checks every entry except Attribute,
		/// whose 0 makes it optional anyway.
		/// </summary>
		public Dictionary<ScoutAssignmentParameter, int> SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS = new Dictionary<ScoutAssignmentParameter, int>{
			{ScoutAssignmentParameter.Country, 1},
			{ScoutAssignmentParameter.SquadStatus, 1},
			{ScoutAssignmentParameter.Position, 1},
			{ScoutAssignmentParameter.Attribute, 0},
		};

		/// <summary>
		/// Resolves the modal's child objects by path, loads the scout's limits, writes the
		/// translated labels, resets all four selections and wires the buttons. It ends by calling
		/// UpdateSelectionCount for every parameter, so each counter shows (0/limit) and the create
		/// button starts grey, because the minimums of 1 for country, squad status and position are
		/// not yet met.
		/// </summary>
		public void DrawAssignScoutPopup(int scoutId)
		{
			scout = Game.instance.g_Scouts[scoutId];
			var modalHolder = base.gameObject;
			selectContinentButton = modalHolder.transform.Find("BottomPanel/leftbuttons/Region").gameObject;
			selectSquadStatusButton = modalHolder.transform.Find("BottomPanel/leftbuttons/SelectSquadStatus").gameObject;
			selectPositionButton = modalHolder.transform.Find("BottomPanel/leftbuttons/Select Position").gameObject;
			selectAttributesButton = modalHolder.transform.Find("BottomPanel/leftbuttons/Attributes").gameObject;
			countriesSelectedPanel = modalHolder.transform.Find("BottomPanel/Selectedcontent/CountriesSelected").gameObject;
			squadStatusSelectedPanel = modalHolder.transform.Find("BottomPanel/Selectedcontent/Squad").gameObject;
			positionsSelectedPanel = modalHolder.transform.Find("BottomPanel/Selectedcontent/Position").gameObject;
			attributesSelectedPanel = modalHolder.transform.Find("BottomPanel/Selectedcontent/Attributes").gameObject;
			durationPanel = modalHolder.transform.Find("BottomPanel/Selectedcontent/Duration").gameObject;
			createButton = modalHolder.transform.Find("BottomPanel/CreateButton").gameObject;

			// Set up parameters
			searchContinents = scout.GetAvailableSearchContinents();
			numSelectableCountries = scout.GetAvailableNumSearchableCountries();
			numSelectableRoles = scout.GetAvailableNumSearchableRoles();
			numSelectablePositions = scout.GetAvailableNumSearchablePositions();
			numSelectableAttributes = scout.GetAvailableNumSearchableAttributes();
			searchDuration = scout.GetAssignmentDuration(ScoutAssignmentTypes.Country);

			// Set Texts first
			selectContinentButton.transform.Find("SelectRegion").GetComponent<Text>().text = Translation.GetText("add");
			selectSquadStatusButton.transform.Find("text").GetComponent<Text>().text = Translation.GetText("add");
			selectPositionButton.transform.Find("text").GetComponent<Text>().text = Translation.GetText("add");
			selectAttributesButton.transform.Find("SelectAttribute").GetComponent<Text>().text = Translation.GetText("add");
			countriesSelectedPanel.transform.Find("countries title/Text").GetComponent<Text>().text = Translation.GetText("countries-selected");
			squadStatusSelectedPanel.transform.Find("SquadStatus title/Text").GetComponent<Text>().text = Translation.GetText("squad-status");
			positionsSelectedPanel.transform.Find("slectedposition/Text").GetComponent<Text>().text = Translation.GetText("positions-selected");
			attributesSelectedPanel.transform.Find("attributestitle/Text").GetComponent<Text>().text = Translation.GetText("attributes-selected");
			durationPanel.transform.Find("Duration").GetComponent<Text>().text = Translation.GetText("duration");
			// The duration text starts at zero days. UpdateDurationDays rewrites it whenever the
			// country set changes.
			durationPanel.transform.Find("durationdays").GetComponent<Text>().text = Translation.GetText("number-of-days").Replace("{number}", "0");
			createButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("create");

			// Set up region parameter
			selectedContinent = CountryData.GetContinent(Club.GetCountryDataID(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID));
			// selectedContinent above defaults to the continent of the managed club's country, so
			// the country grid has a continent even when the continent step is skipped. Countries
			// are reached only through this button, via ChooseSearchContinent.
			selectContinentButton.GetComponent<Button>().onClick.AddListener(() => { ChooseSearchContinent(); });

			// Set up country (nationality) parameter
			selectedCountries = new Dictionary<int, bool>();
			// Country1 is the template that AddSelectedCountry clones; it is hidden so that only
			// the clones show. The Selected/Option objects hidden below play the same role for the
			// other panels.
			countriesSelectedPanel.transform.Find("Countries/Country1").gameObject.SetActive(false);

			// Set up squad status parameter
			scoutingFor = new bool[3] { false, false, false };
			squadStatusSelectedPanel.transform.Find("Selected/Option").gameObject.SetActive(false);
			selectSquadStatusButton.GetComponent<Button>().onClick.AddListener(() => { ChooseSearchSquadStatus(); });

			// Set up position parameter
			selectedPositions = new Dictionary<int, bool>();
			positionsSelectedPanel.transform.Find("Selected/Option").gameObject.SetActive(false);
			selectPositionButton.GetComponent<Button>().onClick.AddListener(() => { ChooseSearchPosition(); });

			// Set up attribute parameter
			selectedAttributes = new Dictionary<int, bool>();
			attributesSelectedPanel.transform.Find("Selected/Option").gameObject.SetActive(false);
			selectAttributesButton.GetComponent<Button>().onClick.AddListener(() => { ChooseSearchAttribute(); });

			// Create stays clickable whatever its colour, because CreateScoutSearch repeats the
			// minimum checks itself.
			createButton.GetComponent<Button>().onClick.AddListener(() => { CreateScoutSearch(); });

			UpdateSelectionCount(ScoutAssignmentParameter.Country);
			UpdateSelectionCount(ScoutAssignmentParameter.SquadStatus);
			UpdateSelectionCount(ScoutAssignmentParameter.Position);
			UpdateSelectionCount(ScoutAssignmentParameter.Attribute);
		}

		/// <summary>
		/// With searchContinents empty, the continent step is skipped. Otherwise every continent
		/// from Helpers.GetAllContinents gets a button. Those not in searchContinents are tinted
		/// dark grey but keep their listener, so a click reaches ConfirmSearchContinent, which
		/// refuses them.
		/// </summary>
		public void ChooseSearchContinent()
		{
			if (searchContinents.Length == 0)
			{
				ChooseSearchCountry();
				return;
			}

			var selectContinentModal = ModalController.Instance().ShowCustomDropdownGridModal(Translation.GetText("select-continent"));
			// When no modal is returned there is nothing to fill, so the method stops.
			if (selectContinentModal == null)
				return;

			GameObject contBase = selectContinentModal.transform.Find("BottomPanel/ScrollView/Content/ImageButton").gameObject;
			GameObject okBtn = selectContinentModal.transform.Find("BottomPanel/OkButton").gameObject;
			okBtn.GetComponentInChildren<Text>().text = Translation.GetText("ok");
			okBtn.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().CloseModal(); });

			foreach (int continentId in Helpers.GetAllContinents())
			{
				// Clones go under the template's parent. The template stays inactive while each
				// clone is activated.
				GameObject item = GameObject.Instantiate(contBase, contBase.transform.parent, false);
				item.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("continent-" + continentId);
				item.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetContinentImage(continentId);
				item.SetActive(true);
				// continentId is the foreach variable, which C# captures freshly in each
				// iteration, so each button confirms its own continent.
				item.GetComponent<Button>().onClick.AddListener(() => { ConfirmSearchContinent(continentId); });

				if (!searchContinents.Contains(continentId))
				{
					item.GetComponent<Image>().color = new Color32(66, 66, 66, 255);
				}
			}
		}

		/// <summary>
		/// An unlocked continent becomes selectedContinent, the continent grid closes and the
		/// country grid opens for it. A locked continent only shows a toast and leaves the grid
		/// open.
		/// </summary>
		public void ConfirmSearchContinent(int continentId)
		{
			if (searchContinents.Contains(continentId))
			{
				selectedContinent = continentId;
				ModalController.Instance().CloseModal();
				ChooseSearchCountry();
			}
			else
			{
				Helpers.ShowToast(Translation.GetText("not-unlocked-item").Replace("{Item}", Translation.GetText("continent")));
			}
		}

		/// <summary>
		/// True while fewer countries are selected than numSelectableCountries. With a limit of 3,
		/// two selected gives true and three gives false.
		/// </summary>
		public bool CanSelectAnotherCountry()
		{
			return !(selectedCountries.Count >= numSelectableCountries);
		}

		/// <summary>
		/// Lists the popular countries of selectedContinent as toggle buttons. Each button is named
		/// after its country id, and its colour shows whether that id is already in
		/// selectedCountries, so reopening the grid shows earlier picks.
		/// </summary>
		public void ChooseSearchCountry()
		{
			var scoutId = scout.id;
			var hasUsAScoutingContract = searchContinents.Length == 0;

			var selectCountryModal = ModalController.Instance().ShowCustomDropdownGridModal(Translation.GetText("select-country"));
			if (selectCountryModal == null)
				return;

			GameObject countryBase = selectCountryModal.transform.Find("BottomPanel/ScrollView/Content/ImageButton").gameObject;
			GameObject okBtn = selectCountryModal.transform.Find("BottomPanel/OkButton").gameObject;

			// The back button returns to the continent grid, so it is shown only when there is a
			// continent step to return to.
			if (searchContinents.Length > 0)
			{
				selectCountryModal.transform.Find("TopPanel/BackBtn").gameObject.SetActive(true);
				selectCountryModal.transform.Find("TopPanel/BackBtn").GetComponent<Button>().onClick.AddListener(() =>
				{
					ModalController.Instance().CloseModal();
					ChooseSearchContinent();
				});
			}

			okBtn.GetComponentInChildren<Text>().text = Translation.GetText("ok");
			okBtn.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().CloseModal(); });

			foreach (CountryData cData in Game.instance.g_CountryData.Values)
			{
				if (!cData.Popular) continue;

				int countryID = CountryData.GetCountryIDFromCode(cData.Code);
				string countryName = CountryData.GetName(countryID);

				// Countries outside selectedContinent are skipped; when there is no continent
				// step, this is the club's home continent.
				if (CountryData.GetContinent(countryID) != selectedContinent) continue;

				GameObject item = GameObject.Instantiate(countryBase, countryBase.transform.parent, false);
				item.transform.Find("Text").GetComponent<Text>().text = countryName;
				item.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(countryID));
				item.name = countryID.ToString();
				item.SetActive(true);
				// countryID and item are declared inside the loop body, so each listener toggles
				// its own country and recolours its own button.
				item.GetComponent<Button>().onClick.AddListener(() => { ToggleSearchCountry(countryID, item); });
				item.GetComponent<Image>().color = GetToggleColour(selectedCountries.ContainsKey(countryID));

				// Unselectable countries get the dark grey tint, which replaces the toggle colour
				// set just above.
				if (IsCountrySelectable(countryID))
				{
					// Prioritize home countries
					if (hasUsAScoutingContract)
					{
						// When hasUsAScoutingContract holds, IsCountrySelectable passes only the
						// club's country, and moving it to the first sibling puts it at the top of
						// the grid.
						item.transform.SetAsFirstSibling();
					}
				}
				else
				{
					item.GetComponent<Image>().color = new Color32(66, 66, 66, 255);
				}
			}
		}

		/// <summary>
		/// When searchContinents is non-empty, every listed country is selectable. When it is empty
		/// (hasUsAScoutingContract), only the managed club's own country passes.
		/// </summary>
		public bool IsCountrySelectable(int countryID)
		{
			var hasUsAScoutingContract = searchContinents.Length == 0;
			var clubCountryID = Club.GetCountryDataID(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);

			return !hasUsAScoutingContract || countryID == clubCountryID;
		}

		/// <summary>
		/// Order of checks: a selected country can always be removed. An unselected one must first
		/// be selectable and then within the limit, and each refusal shows its own toast.
		/// </summary>
		public void ToggleSearchCountry(int countryID, GameObject button)
		{
			if (selectedCountries.ContainsKey(countryID))
			{
				RemoveSelectedCountry(countryID);
				button.GetComponent<Image>().color = GetToggleColour(false);
			}
			else if (IsCountrySelectable(countryID))
			{
				if (CanSelectAnotherCountry())
				{
					AddSelectedCountry(countryID);
					button.GetComponent<Image>().color = GetToggleColour(true);
				}
				else
				{
					Helpers.ShowToast(Translation.GetText("selected-max-number").Replace("{Items}", Translation.GetText("search-Countries")));
				}
			}
			else
			{
				Helpers.ShowToast(Translation.GetText("not-unlocked-item").Replace("{Item}", Translation.GetText("country")));
			}
		}

		/// <summary>
		/// Adds the id to the set and clones the Country1 flag template. The clone is named after
		/// the id so that RemoveSelectedCountry can find it, and its Button removes the country
		/// again.
		/// </summary>
		public void AddSelectedCountry(int countryID)
		{
			selectedCountries[countryID] = true;

			GameObject countryBase = countriesSelectedPanel.transform.Find("Countries/Country1").gameObject;
			GameObject item = GameObject.Instantiate(countryBase, countryBase.transform.parent, false);
			item.GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(countryID));
			item.name = countryID.ToString();
			item.SetActive(true);
			item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { RemoveSelectedCountry(countryID); });

			// The duration is recomputed from the whole current set of country ids each time,
			// rather than adjusted for the one just added. The result is cast to int before
			// display.
			UpdateDurationDays((int)Scout.GetTotalAssignmentDuration(scout.id, selectedCountries.Keys.ToArray(), ScoutAssignmentTypes.Country));
			UpdateSelectionCount(ScoutAssignmentParameter.Country);
		}

		public void RemoveSelectedCountry(int countryID)
		{
			selectedCountries.Remove(countryID);
			// Find locates the flag clone by its name, which is the country id set in
			// AddSelectedCountry.
			GameObject.Destroy(countriesSelectedPanel.transform.Find("Countries/" + countryID).gameObject);

			UpdateDurationDays((int)Scout.GetTotalAssignmentDuration(scout.id, selectedCountries.Keys.ToArray(), ScoutAssignmentTypes.Country));
			UpdateSelectionCount(ScoutAssignmentParameter.Country);
		}

		/// <summary>
		/// Counts the true flags in scoutingFor. With numSelectableRoles at 2 and two flags set, it
		/// returns false.
		/// </summary>
		public bool CanSelectAnotherSquadStatus()
		{
			var numTrues = scoutingFor.Where(i => i == true).ToArray().Count();
			return !(numTrues >= numSelectableRoles);
		}

		/// <summary>
		/// Builds one toggle button per scoutingFor slot, labelled by Helpers.GetScoutForString.
		/// analyzePlayer is true, so the colour comparison simply reads each flag.
		/// </summary>
		public void ChooseSearchSquadStatus()
		{
			var analyzePlayer = true;
			var chooseContinent = ModalController.Instance().ShowCustomDropdownVerticalModal(Translation.GetText("squad-status"));
			if (chooseContinent == null)
				return;

			GameObject roleBase = chooseContinent.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
			GameObject okBtn = chooseContinent.transform.Find("BottomPanel/OkButton").gameObject;
			okBtn.GetComponentInChildren<Text>().text = Translation.GetText("ok");
			okBtn.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().CloseModal(); });

			for (int i = 0; i < scoutingFor.Length; i++)
			{
				// Copying the loop counter into squadStatusId gives each listener its own value.
				// Capturing i instead would leave every button using the counter's final value, 3.
				var squadStatusId = i;
				GameObject btn = GameObject.Instantiate(roleBase, roleBase.transform.parent, false);
				btn.SetActive(true);
				btn.GetComponentInChildren<Text>().text = Helpers.GetScoutForString(squadStatusId);
				btn.GetComponent<Image>().color = GetToggleColour(scoutingFor[squadStatusId] == analyzePlayer);
				btn.GetComponent<Button>().onClick.AddListener(() => { ToggleSearchSquadStatus(squadStatusId, btn); });
			}
		}

		/// <summary>
		/// Same order of checks as ToggleSearchCountry, without the unlock check. Set flags are
		/// cleared, and unset ones are added only while CanSelectAnotherSquadStatus allows.
		/// </summary>
		public void ToggleSearchSquadStatus(int squadStatusId, GameObject button)
		{
			if (scoutingFor[squadStatusId])
			{
				RemoveSelectedSquadStatus(squadStatusId);
				button.GetComponent<Image>().color = GetToggleColour(false);
			}
			else if (CanSelectAnotherSquadStatus())
			{
				AddSelectedSquadStatus(squadStatusId);
				button.GetComponent<Image>().color = GetToggleColour(true);
			}
			else
			{
				Helpers.ShowToast(Translation.GetText("selected-max-number").Replace("{Items}", Translation.GetText("squad-status")));
			}
		}

		/// <summary>
		/// Sets the flag and clones Selected/Option, naming the clone after the status id so that
		/// RemoveSelectedSquadStatus can find and destroy it.
		/// </summary>
		public void AddSelectedSquadStatus(int squadStatusId)
		{
			scoutingFor[squadStatusId] = true;

			GameObject roleBase = squadStatusSelectedPanel.transform.Find("Selected/Option").gameObject;
			GameObject item = GameObject.Instantiate(roleBase, roleBase.transform.parent, false);
			item.transform.Find("title").GetComponent<Text>().text = Helpers.GetScoutForString(squadStatusId);
			item.name = squadStatusId.ToString();
			item.SetActive(true);
			item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { RemoveSelectedSquadStatus(squadStatusId); });

			UpdateSelectionCount(ScoutAssignmentParameter.SquadStatus);
		}

		public void RemoveSelectedSquadStatus(int squadStatusId)
		{
			scoutingFor[squadStatusId] = false;
			GameObject.Destroy(squadStatusSelectedPanel.transform.Find("Selected/" + squadStatusId).gameObject);

			UpdateSelectionCount(ScoutAssignmentParameter.SquadStatus);
		}

		/// <summary>
		/// Opens the pitch modal and wires each POS-&lt;id&gt; button, for the ids from
		/// Constants.GetAllPlayerPositions, to ToggleSearchPosition, colouring the ones already
		/// selected. The labels drop parentheses from the position string.
		/// </summary>
		public void ChooseSearchPosition()
		{
			selectScoutPositionModal = ModalController.Instance().ShowSelectScoutPositionModal();
			if (selectScoutPositionModal == null)
				return;

			var allPositions = Constants.GetAllPlayerPositions();
			GameObject buttonSelectAll = selectScoutPositionModal.transform.Find("BottomPanel/SelectAllButton").gameObject;
			GameObject buttonDeselect = selectScoutPositionModal.transform.Find("BottomPanel/DeselectButton").gameObject;
			GameObject buttonPitch = selectScoutPositionModal.transform.Find("BottomPanel/Pitch").gameObject;
			GameObject okBtn = selectScoutPositionModal.transform.Find("BottomPanel/OkButton").gameObject;
			okBtn.GetComponentInChildren<Text>().text = Translation.GetText("ok");
			okBtn.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().CloseModal(); });

			for (int i = 0; i < allPositions.Length; i++)
			{
				var positionId = allPositions[i];
				GameObject buttonPositionPosClick = buttonPitch.transform.Find("POS-" + positionId).gameObject;
				buttonPositionPosClick.GetComponentInChildren<Text>().text = Helpers.GetPlayerPositionString(positionId).Replace("(", string.Empty).Replace(")", string.Empty);
				// positionId is declared inside the loop, so each pitch button toggles its own
				// position.
				buttonPositionPosClick.GetComponent<Button>().onClick.AddListener(() => { ToggleSearchPosition(positionId); });
				if (selectedPositions.ContainsKey(positionId))
				{
					SetPitchPositionColor(true, positionId);
				}
			}

			buttonDeselect.GetComponentInChildren<Text>().text = Translation.GetText("deselect");
			buttonDeselect.GetComponent<Button>().onClick.AddListener(DeselectSearchPosition);

			// Select all is offered only when the limit is at least 15; smaller limits hide the
			// button.
			if (numSelectablePositions >= 15)
			{
				buttonSelectAll.GetComponentInChildren<Text>().text = Translation.GetText("select-all");
				buttonSelectAll.GetComponent<Button>().onClick.AddListener(ToggleSelectAllSearchPosition);
			}
			else
			{
				buttonSelectAll.SetActive(false);
			}
		}

		/// <summary>
		/// Green for on and white for off. It reads the pitch from selectScoutPositionModal, so
		/// ChooseSearchPosition must have run first.
		/// </summary>
		public void SetPitchPositionColor(bool isOn, int positionId)
		{
			GameObject buttonParameterPitch = selectScoutPositionModal.transform.Find("BottomPanel/Pitch").gameObject;
			buttonParameterPitch.transform.Find("POS-" + positionId).GetComponent<Image>().color = isOn ? new Color32(0, 172, 123, 255) : new Color32(255, 255, 255, 255);
		}

		/// <summary>
		/// Adds when the id is absent or forceOn is set, and removes otherwise. With forceOn the id
		/// is only coloured, not added to the set, but the keeper and limit checks still run.
		/// </summary>
		public void ToggleSearchPosition(int positionId, bool forceOn = false)
		{
			GameObject buttonParameterPitch = selectScoutPositionModal.transform.Find("BottomPanel/Pitch").gameObject;

			if (!selectedPositions.ContainsKey(positionId) || forceOn)
			{
				var isKeeperSelected = selectedPositions.ContainsKey(1);
				// Position 1 is the keeper, and any selection without it counts as outfield. So a
				// keeper can only join an empty set, and an outfield position only a set without
				// position 1.
				var isOutfieldSelected = (selectedPositions.Count > 0) && !isKeeperSelected;

				// For example, with positions 5 and 7 selected, clicking 1 gives the
				// goalkeeper-or-outfield toast; with 1 selected, clicking 5 does the same.
				if ((positionId == 1 && isOutfieldSelected) || (positionId != 1 && isKeeperSelected))
				{
					Helpers.ShowToast(Translation.GetText("goalkeeper-or-outfield"));
				}
				else if (selectedPositions.Count >= numSelectablePositions)
				{
					// The limit is checked after the keeper rule. With numSelectablePositions at 3
					// and three positions chosen, a fourth gets the max-number toast.
					Helpers.ShowToast(Translation.GetText("selected-max-number").Replace("{Items}", Translation.GetText("positions")));
				}
				else
				{
					if (!forceOn) AddSelectedPosition(positionId);
					SetPitchPositionColor(true, positionId);
				}
			}
			else
			{
				// Removal goes through RemoveSelectedPosition, so emptying the set also clears the
				// attributes.
				RemoveSelectedPosition(positionId);
				SetPitchPositionColor(false, positionId);
			}
		}

		/// <summary>
		/// A count of 15 counts as all selected, the same number that shows the select-all button.
		/// Any other count selects all.
		/// </summary>
		public void ToggleSelectAllSearchPosition()
		{
			if (selectedPositions.Count == 15)
			{
				DeselectSearchPosition();
			}
			else
			{
				SelectAllSearchPosition();
			}
		}

		/// <summary>
		/// Each selected position is toggled off in turn. Removing the last one triggers
		/// ClearSearchAttributes inside RemoveSelectedPosition.
		/// </summary>
		public void DeselectSearchPosition()
		{
			var allPositions = Constants.GetAllPlayerPositions();
			for (int i = 0; i < allPositions.Length; i++)
			{
				var positionId = allPositions[i];
				if (selectedPositions.ContainsKey(positionId))
				{
					ToggleSearchPosition(positionId);
				}
			}
		}

		/// <summary>
		/// Turns position 1 off if it is set, and toggles every other unselected position on. Each
		/// add passes through ToggleSearchPosition, so outfield adds made while position 1 is still
		/// set, and adds beyond numSelectablePositions, are refused with a toast.
		/// </summary>
		public void SelectAllSearchPosition()
		{
			var allPositions = Constants.GetAllPlayerPositions();
			for (int i = 0; i < allPositions.Length; i++)
			{
				var positionId = allPositions[i];
				// Regardless of the currently configured numSelectablePositions, prevent mixing GK and non-GK.
				if (positionId == 1 && selectedPositions.ContainsKey(positionId))
				{
					ToggleSearchPosition(positionId);
				}
				else if (positionId != 1 && !selectedPositions.ContainsKey(positionId))
				{
					ToggleSearchPosition(positionId);
				}
			}
		}

		/// <summary>
		/// Records the id and clones Selected/Option, naming the clone after the id and giving it
		/// the same parenthesis-free label as the pitch button.
		/// </summary>
		public void AddSelectedPosition(int positionId)
		{
			selectedPositions[positionId] = true;

			GameObject positionBase = positionsSelectedPanel.transform.Find("Selected/Option").gameObject;
			GameObject item = GameObject.Instantiate(positionBase, positionBase.transform.parent, false);
			item.name = positionId.ToString();
			item.transform.Find("title").GetComponent<Text>().text = Helpers.GetPlayerPositionString(positionId).Replace("(", string.Empty).Replace(")", string.Empty);
			item.SetActive(true);
			item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { RemoveSelectedPosition(positionId); });

			UpdateSelectionCount(ScoutAssignmentParameter.Position);
		}

		/// <summary>
		/// Removes the id and its named clone, then refreshes the counter. Pitch colours are left
		/// as they are.
		/// </summary>
		public void RemoveSelectedPosition(int positionId)
		{
			selectedPositions.Remove(positionId);
			GameObject.Destroy(positionsSelectedPanel.transform.Find("Selected/" + positionId.ToString()).gameObject);

			UpdateSelectionCount(ScoutAssignmentParameter.Position);

			// If outfield positions were deselected, clear attributes too because
			// there are no shared attributes between keeper and outfield.
			if (selectedPositions.Count == 0)
			{
				ClearSearchAttributes();
			}
		}

		/// <summary>
		/// Same below-the-limit rule as CanSelectAnotherCountry, using numSelectableAttributes.
		/// </summary>
		public bool CanSelectAnotherAttribute()
		{
			return !(selectedAttributes.Count >= numSelectableAttributes);
		}

		/// <summary>
		/// Attributes depend on the positions. With none chosen, only a toast appears; otherwise
		/// position 1 selects the keeper list and anything else the outfield list.
		/// </summary>
		public void ChooseSearchAttribute()
		{
			var desired = true;

			if (selectedPositions.Count > 0)
			{
				var selectAttributeModal = ModalController.Instance().ShowCustomDropdownGridModal(Translation.GetText("select-attributes"));
				if (selectAttributeModal == null) return;

				GameObject attributeBase = selectAttributeModal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
				GameObject okBtn = selectAttributeModal.transform.Find("BottomPanel/OkButton").gameObject;
				okBtn.GetComponentInChildren<Text>().text = Translation.GetText("ok");
				okBtn.GetComponent<Button>().onClick.AddListener(delegate { ModalController.Instance().CloseModal(); });

				bool isKeeper = selectedPositions.ContainsKey(1);
				var attributes = isKeeper ? Attributes.allAttributesKeeper : Attributes.allAttributesOutfield;

				foreach (var attrId in attributes)
				{
					GameObject attrBtn = GameObject.Instantiate(attributeBase, attributeBase.transform.parent, false);
					attrBtn.GetComponentInChildren<Text>().text = AttributesFunctions.GetAttributeName(attrId, isKeeper);
					attrBtn.SetActive(true);
					attrBtn.GetComponent<Image>().color = GetToggleColour(selectedAttributes.ContainsKey(attrId) == desired);
					// isKeeper is passed along so that AddSelectedAttribute names the attribute
					// from the same list.
					attrBtn.GetComponent<Button>().onClick.AddListener(() => { ToggleSearchAttribute(attrId, isKeeper, attrBtn); });
				}
			}
			else
			{
				Helpers.ShowToast(Translation.GetText("select-position-first"));
			}
		}

		/// <summary>
		/// Same remove-or-add-within-limit order as ToggleSearchSquadStatus.
		/// </summary>
		public void ToggleSearchAttribute(int attributeId, bool isKeeper, GameObject button)
		{
			if (selectedAttributes.ContainsKey(attributeId))
			{
				RemoveSelectedAttribute(attributeId);
				button.GetComponent<Image>().color = GetToggleColour(false);
			}
			else if (CanSelectAnotherAttribute())
			{
				AddSelectedAttribute(attributeId, isKeeper);
				button.GetComponent<Image>().color = GetToggleColour(true);
			}
			else
			{
				Helpers.ShowToast(Translation.GetText("selected-max-number").Replace("{Items}", Translation.GetText("player-attribues")));
			}
		}

		/// <summary>
		/// Clones Selected/Option, naming the clone after the attribute id and labelling it with
		/// the keeper or outfield name chosen by isKeeper.
		/// </summary>
		public void AddSelectedAttribute(int attributeId, bool isKeeper)
		{
			selectedAttributes[attributeId] = true;

			GameObject attributeBase = attributesSelectedPanel.transform.Find("Selected/Option").gameObject;
			GameObject item = GameObject.Instantiate(attributeBase, attributeBase.transform.parent, false);
			item.transform.Find("title").GetComponent<Text>().text = AttributesFunctions.GetAttributeName(attributeId, isKeeper);
			item.name = attributeId.ToString();
			item.SetActive(true);
			item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { RemoveSelectedAttribute(attributeId); });

			UpdateSelectionCount(ScoutAssignmentParameter.Attribute);
		}

		public void RemoveSelectedAttribute(int attributeId)
		{
			selectedAttributes.Remove(attributeId);
			GameObject.Destroy(attributesSelectedPanel.transform.Find("Selected/" + attributeId).gameObject);

			UpdateSelectionCount(ScoutAssignmentParameter.Attribute);
		}

		/// <summary>
		/// Destroys every child of Selected except the one at sibling index 0. Instantiate adds
		/// clones after the Option template, so that first child is kept. Destroy takes effect at
		/// the end of the frame, while the set is replaced and the counter updated at once.
		/// </summary>
		public void ClearSearchAttributes()
		{
			foreach (Transform option in attributesSelectedPanel.transform.Find("Selected"))
			{
				if (option.GetSiblingIndex() > 0)
				{
					GameObject.Destroy(option.gameObject);
				}
			}
			selectedAttributes = new Dictionary<int, bool>();

			UpdateSelectionCount(ScoutAssignmentParameter.Attribute);
		}

		/// <summary>
		/// Writes the number of days into the number-of-days translation by replacing {number}.
		/// </summary>
		public void UpdateDurationDays(int days)
		{
			durationPanel.transform.Find("durationdays").GetComponent<Text>().text = Translation.GetText("number-of-days").Replace("{number}", days.ToString());
		}

		/// <summary>
		/// Squad status is counted by tallying the true flags, so {true,false,true} gives 2; the
		/// other parameters return their set sizes. The final 0 is reached only for a value outside
		/// the four cases.
		/// </summary>
		public int GetNumSelectedScoutParameter(ScoutAssignmentParameter param)
		{
			switch (param)
			{
				case ScoutAssignmentParameter.Country:
					return selectedCountries.Count;
				case ScoutAssignmentParameter.SquadStatus:
					int numTrues = 0;
					foreach (var isScoutingFor in scoutingFor)
					{
						numTrues += isScoutingFor ? 1 : 0;
					}
					return numTrues;
				case ScoutAssignmentParameter.Position:
					return selectedPositions.Count;
				case ScoutAssignmentParameter.Attribute:
					return selectedAttributes.Count;
			}

			return 0;
		}

		/// <summary>
		/// Shows (selected/limit) for one parameter, green once the count reaches its minimum and
		/// grey otherwise. For example, positions (0/4) is grey and (1/4) green, while attributes,
		/// with minimum 0, are green even at (0/n). Every call ends by refreshing the create
		/// button.
		/// </summary>
		public void UpdateSelectionCount(ScoutAssignmentParameter param)
		{
			Text textNumSelected = null;
			var maxNumSelections = 0;
			var numSelected = GetNumSelectedScoutParameter(param);

			Color32 color;
			switch (param)
			{
				case ScoutAssignmentParameter.Country:
				// default shares the Country branch, so any value not listed updates the country
				// counter.
				default:
					textNumSelected = countriesSelectedPanel.transform.Find("countries title/Text (1)").GetComponent<Text>();
					maxNumSelections = numSelectableCountries;
					color = numSelected >= SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS[param]
						? new Color32(0, 172, 123, 255) : new Color32(86, 86, 86, 255);
					break;
				case ScoutAssignmentParameter.SquadStatus:
					textNumSelected = squadStatusSelectedPanel.transform.Find("SquadStatus title/Text (1)").GetComponent<Text>();
					maxNumSelections = numSelectableRoles;
					color = numSelected >= SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS[param]
						? new Color32(0, 172, 123, 255) : new Color32(86, 86, 86, 255);
					break;
				case ScoutAssignmentParameter.Position:
					textNumSelected = positionsSelectedPanel.transform.Find("slectedposition/Text (1)").GetComponent<Text>();
					maxNumSelections = numSelectablePositions;
					color = numSelected >= SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS[param]
						? new Color32(0, 172, 123, 255) : new Color32(86, 86, 86, 255);
					break;
				case ScoutAssignmentParameter.Attribute:
					textNumSelected = attributesSelectedPanel.transform.Find("attributestitle/Text (1)").GetComponent<Text>();
					maxNumSelections = numSelectableAttributes;
					color = numSelected >= SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS[param]
						? new Color32(0, 172, 123, 255) : new Color32(86, 86, 86, 255);
					break;
			}

			textNumSelected.text = "(" + numSelected + "/" + maxNumSelections + ")";
			textNumSelected.color = color;

			UpdateCreateButton();
		}

		/// <summary>
		/// Green when country, squad status and position each meet their minimum, dark grey
		/// otherwise; Attribute is skipped. Only the colour changes.
		/// </summary>
		public void UpdateCreateButton()
		{
			var isReady = true;
			var allScoutParameters = Enum.GetValues(typeof(ScoutAssignmentParameter)).Cast<ScoutAssignmentParameter>();


			foreach (ScoutAssignmentParameter scoutParam in allScoutParameters)
			{
				if (scoutParam == ScoutAssignmentParameter.Attribute) continue;

				if (GetNumSelectedScoutParameter(scoutParam) < SCOUT_ASSIGNMENT_MIN_NUM_SELECTIONS[scoutParam])
				{
					isReady = false;
					break;
				}
			}

			createButton.GetComponent<Image>().color = isReady ? new Color32(0, 172, 123, 255) : new Color32(66, 66, 66, 255);
		}

		/// <summary>
		/// Validates countries, squad status and positions in that order and shows a toast for the
		/// first one that is empty. Otherwise it asks Scouting.CreateScoutCountryReport to start
		/// the assignment with the selected ids and the scoutingFor flags.
		/// </summary>
		public void CreateScoutSearch()
		{
			var scoutId = scout.id;
			// Holds the count of squad statuses chosen, which is checked second below.
			var numSelectedPositions = GetNumSelectedScoutParameter(ScoutAssignmentParameter.SquadStatus);

			if (selectedCountries.Count <= 0)
			{
				Helpers.ShowToast(Translation.GetText("search-select-at-least-one").Replace("{Category}", Translation.GetText("country")));
			}
			else if (numSelectedPositions == 0)
			{
				Helpers.ShowToast(Translation.GetText("search-select-at-least-one").Replace("{Category}", Translation.GetText("squad-status")));
			}
			else if (selectedPositions.Count <= 0)
			{
				Helpers.ShowToast(Translation.GetText("search-select-at-least-one").Replace("{Category}", Translation.GetText("position")));
			}
			else
			{
				// On success a toast is shown, modalPanelActive is cleared on the ModalController,
				// and the same scoutingassignment event, keyed by the club's data id, is sent
				// through AppsFlyerPluginWrapper, Unity Analytics and FacebookManager.
				if (Scouting.CreateScoutCountryReport(scoutId, selectedCountries.Keys.ToList(), scoutingFor, selectedPositions.Keys.ToList(), selectedAttributes.Keys.ToList()))
				{
					Helpers.ShowToast(Translation.GetText("scout-assignment-started"));

					ModalController.Instance().modalPanelActive = false;

					AppsFlyerPluginWrapper.TrackRichEvent("scoutingassignment", new Dictionary<string, string> { { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() } });
					Analytics.CustomEvent("scoutingassignment", new Dictionary<string, object> { { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() } });
					FacebookManager.CustomEvent("scoutingassignment", new Dictionary<string, object> { { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() } });
				}
				else
				{
					//error
					Helpers.ShowToast(Translation.GetText("dialog-error"));
				}

				// A pending tutorial action completes whenever validation passed, whether or not
				// the report was created.
				if (Game.instance.tutorial.IsWaitingForAction())
					Game.instance.tutorial.CompleteAction();
			}
		}

		/// <summary>
		/// Green for on and the lighter grey (86,86,86) for off. Locked items and the create button
		/// when not ready use the darker (66,66,66) instead.
		/// </summary>
		public Color32 GetToggleColour(bool isOn)
		{
			return isOn ? new Color32(0, 172, 123, 255) : new Color32(86, 86, 86, 255);
		}
	}
}
