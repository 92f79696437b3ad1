/*
 * Plain record of contract terms and negotiation state; contractLength is a byte, so it holds 0 to
 * 255.
 */
using System;

namespace cyberio
{
    public class ContractInfo
    {
        public int wagespw;
        public int signingFee;
        public byte contractLength;
        public DateTime contractExpiry;
        public int demandedWages;
        public int previeousOffer;
        public short negotiationCount;
    }
}
