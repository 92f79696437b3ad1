namespace cyberio
{
    public enum CompetitionType
    {
        // Fixture.competitiontype 4 is the continental competitions (Game.4.cs PreFixture).
        continental = 4
    }
}
