using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A club's gate, television and budget figures. The league's money follows its wage bill
    /// (LeagueEconomy); a club's crowd follows its reputation (1-20), division and country.
    /// </summary>
    public class Economy
    {
        static readonly double[] economyMultiplier = { 0.4, 0.55, 0.7, 0.85, 1 };
        static readonly double[] divisionMultiplier = { 1, 0.7, 0.5, 0.35, 0.25 };

        public static int CalcClubAttendance(short clubID, DateTime date)
        {
            // The crowd that wants to come, as far as the stadium holds it.
            int capacity = StadiumData.GetSize(Club.GetStadiumDataID(clubID));
            return Math.Min(capacity, CalcClubPotentialAttendance(clubID, date));
        }

        public static int CalcClubPotentialAttendance(short clubID, DateTime date)
        {
            // 2,000 plus 150 for each square of reputation: 62,000 at 20, 17,000 at 10.
            int reputation = Club.GetReputation(clubID);
            double attendance = 2000 + reputation * reputation * 150;
            int economy = CountryData.GetEconomy(Club.GetAssociationID(clubID));
            attendance *= economyMultiplier[Math.Max(1, Math.Min(5, economy)) - 1];
            attendance *= divisionMultiplier[Math.Min(divisionMultiplier.Length - 1, (int)Club.GetDivision(clubID, date))];
            return (int)attendance;
        }

        public static int CalcMatchAttendance(short homeClubID, short awayClubID, DateTime date)
        {
            // The home crowd, a tenth of the away club's following and a fifth more for a derby, as
            // far as the home stadium holds them.
            double attendance = CalcClubPotentialAttendance(homeClubID, date) + CalcClubPotentialAttendance(awayClubID, date) / 10.0;
            if (Club.AreRivals(homeClubID, awayClubID))
            {
                attendance *= 1.2;
            }
            int capacity = StadiumData.GetSize(Club.GetStadiumDataID(homeClubID));
            return Math.Min(capacity, (int)attendance);
        }

        public static int CalcLeagueAveAttendance(int leagueDataID)
        {
            List<short> clubs = Game.instance.g_LeagueData[leagueDataID].ClubIDs;
            if (clubs.Count == 0)
            {
                return 0;
            }
            long total = 0;
            foreach (short clubID in clubs)
            {
                total += CalcClubAttendance(clubID, Game.instance.CurrentDate);
            }
            return (int)(total / clubs.Count);
        }

        public static int CalcClubTicketPrice(short clubID, DateTime date)
        {
            // The league's average price, from 0.82 of it at reputation 1 to 1.2 at 20.
            LeagueEconomy leagueEconomy = new LeagueEconomy(clubID, date);
            return Math.Max(1, (int)(leagueEconomy.AveTicketPrice * (0.8 + Club.GetReputation(clubID) / 50.0)));
        }

        public static double CalcSeasonTicketSales(short clubID, DateTime date)
        {
            // Half the usual crowd buys a season ticket: the home league games at three quarters
            // of the ticket price.
            LeagueData league = Game.instance.g_LeagueData[Club.GetLeagueDataId(clubID)];
            int homeGames = (league.NumTeams - 1) * league.NumRounds / 2;
            int holders = CalcClubAttendance(clubID, date) / 2;
            return holders * homeGames * CalcClubTicketPrice(clubID, date) * 0.75;
        }

        public static int CalcWeeklyTvMoney(short clubID, DateTime date)
        {
            return new LeagueEconomy(clubID, date).WeeklyTVMoney;
        }

        public static double CalcSponsorshipMoney(short clubID, DateTime date)
        {
            // A week's sponsorship: three tenths of a full gate, as the weekly accounts book it
            // (Game.Continue).
            return CalcClubAttendance(clubID, date) * CalcClubTicketPrice(clubID, date) * 0.3;
        }

        public static double CalcChairmanInjection(short clubID, DateTime date)
        {
            // The chairman's money for a year: a year's wage bill, in proportion to the club's
            // reputation (out of 20). ManagedClub.NewSeason pays a quarter of it each season.
            double yearlyWages = Club.GetWages(clubID) * 52.0;
            return Helpers.RoundMonetaryValue(yearlyWages * Club.GetReputation(clubID) / 20.0);
        }

        public static double CalcStartBalance(short clubID, DateTime date)
        {
            // A quarter of a year's wage bill, up to three quarters for the best known clubs.
            double yearlyWages = Club.GetWages(clubID) * 52.0;
            return Helpers.RoundMonetaryValue(yearlyWages * (0.25 + Club.GetReputation(clubID) / 40.0));
        }

        public static double GetTransferBudget(short clubID)
        {
            // A third of the money the club holds: the managed club's balance, or what another
            // club starts with.
            ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
            double balance = managedClub != null && managedClub.ClubID == clubID ? managedClub.Balance : CalcStartBalance(clubID, Game.instance.CurrentDate);
            return Helpers.RoundMonetaryValue(Math.Max(0, balance / 3));
        }

        public static double GetWageBudget(short clubID, bool newBudget)
        {
            // A year of the current wage bill; a new budget leaves 5% room on top.
            double yearlyWages = Club.GetWages(clubID) * 52.0;
            return Helpers.RoundMonetaryValue(newBudget ? yearlyWages * 1.05 : yearlyWages);
        }
    }
}
