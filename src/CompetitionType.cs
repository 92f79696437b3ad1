namespace cyberio
{
    public enum CompetitionType
    {
        // Fixture.competitiontype 4 is the continental competitions (Game.Fixtures.cs PreFixture).
        continental = 4
    }
}
