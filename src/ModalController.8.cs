using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        public void CreateOKCancelModal(string title, string message, Action okAction, Action cancelAction, string errorMessage, bool showOkButton, bool showCancelButton, bool showCloseButton)
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerProfileModal(int playerID)
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerProfileModalCard(TacticsPlayer tacticsPlayer, int[] pos, TacticsScreen tacticsScreen, int lineupIndex)
        {
            throw new NotImplementedException();
        }

        public void SelectContinent(params int[] continentIDs)
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerPosModal()
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerRolesModal()
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerNatModal()
        {
            throw new NotImplementedException();
        }

        public void ShowCountryModal()
        {
            throw new NotImplementedException();
        }

        public void ShowLeaguesModal(Dictionary<int, LeagueData> leagues)
        {
            throw new NotImplementedException();
        }

        public void ShowClubsModal(Dictionary<int, Club> clubs)
        {
            throw new NotImplementedException();
        }

        public GameObject ShowCustomDropdownGridModal(string title)
        {
            throw new NotImplementedException();
        }

        public GameObject ShowCustomDropdownVerticalModal(string title)
        {
            throw new NotImplementedException();
        }

        public GameObject ShowSelectScoutPositionModal()
        {
            throw new NotImplementedException();
        }

        public GameObject ShowCountryScoutReportModal()
        {
            throw new NotImplementedException();
        }

        void calculateStarRating(GameObject ratingContainer, short clubID)
        {
            throw new NotImplementedException();
        }
    }
}
