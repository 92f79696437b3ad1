using System;
using UnityEngine;

namespace cyberio
{
    public class PlayerProfileContractScreen : MonoBehaviour
    {
        public enum OfferTypes
        {
            Contract,
            Transfer,
            Loan,
            Respond
        }

        public GameObject signPlayerBtn;
        public GameObject cashInjectionBtn;

        public void Init(bool ownPlayer, int playerID)
        {
            throw new NotImplementedException();
        }

        public void DrawContent(int playerID)
        {
            throw new NotImplementedException();
        }

        public void ChangeOfferType(OfferTypes offerType)
        {
            throw new NotImplementedException();
        }

        public bool CanOfferNewContract()
        {
            throw new NotImplementedException();
        }

        public void RefreshContractWageDemandsPanel()
        {
            throw new NotImplementedException();
        }

        public void WithdrawNewContract()
        {
            throw new NotImplementedException();
        }

        public void WithdrawTransferBid()
        {
            throw new NotImplementedException();
        }

        public void TerminateLoan()
        {
            throw new NotImplementedException();
        }
    }
}
