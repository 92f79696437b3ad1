/*
 * Groups the fixtures that fall on one date.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
    public class FixtureSet
    {
        public DateTime Date;
        public List<Fixture> Fixtures = new List<Fixture>();
    }
}
