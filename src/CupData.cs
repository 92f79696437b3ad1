using System;
using System.Collections.Generic;

namespace cyberio
{
    public class CupData
    {
        public string Name;
        public string LogoFilename;
        public List<int> stadiumID;

        public void LoadNamePack(string[] fields)
        {
            throw new NotImplementedException();
        }
    }
}
