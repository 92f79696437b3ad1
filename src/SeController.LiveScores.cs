/*
 * Places the on-screen player models from formation data, converting engine pitch coordinates into
 * the controller's local screen space. It also runs the debug replay tools: scrubbing through
 * match history with the mouse, a drag joystick, pause, and restarting the engine with the next
 * seed. For other fixtures it keeps a live league table. AddStartGameDrawPoints first gives each
 * listed club a draw point. UpdateLiveScore then consumes seLiveScores in event order, advancing
 * liveScoresCounter. For each goal it calls UpdateLiveTableStats, which recomputes points and goal
 * difference for the two rows involved.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;



namespace cyberio

{

  public partial class SeController : MonoBehaviour

  {

    /// <summary>
    /// Places formation slots 0–10 for each side, skipping a side whose formation is null. Every
    /// player gets the same depth, zPos - 0.5. Each formation and visuals list needs at least 11
    /// entries.
    /// </summary>
    public void updatePlayerPositions()

    {

      float z = this.zPos - 0.5f;



      Vector3 v = new Vector3();



      if (homeFormation != null)

      {

        for (int i = 0; i < 11; i++)

        {

          FormationPosData p = homeFormation[i];

          v = pitchToScreen(new Vector3((float)p.pos[0], (float)p.pos[1], 0));

          v.z = z;

          team1Players[i].playerObject.transform.localPosition = v;

        }

      }

      if (awayFormation != null)

      {

        for (int i = 0; i < 11; i++)

        {

          FormationPosData p = awayFormation[i];

          // Negating pitch y mirrors the away formation across y = 0, so the same kind of
          // formation data serves the second side.
          v = pitchToScreen(new Vector3((float)p.pos[0], -(float)p.pos[1], 0));

          v.z = z;

          team2Players[i].playerObject.transform.localPosition = v;

        }

      }

    }



    public v3d GetPlayerPosition(cPlayer player, float liveTime)

    {

      v3d pos = player.getPosition(liveTime);

      return pos;

    }



    /// <summary>
    /// Swaps vx and vy before delegating, so vx feeds the result's x component and vy, negated,
    /// feeds its z component.
    /// </summary>
    public static Vector3 pitchToScreen(v3d v, bool useHeight = false)

    {

      return pitchToScreen(new Vector3(v.vy, v.vx, v.vz), useHeight);

    }



    public static Vector3 pitchToScreen(Vector3 v, bool useHeight = false)

    {

      // Pitch y becomes screen x, negated pitch x becomes screen z, and height becomes screen y,
      // each offset by localPos and scaled. With localPos zero and localScale one, pitch (x=10,
      // y=20) gives (2.176, 0, -1.02).
      float y = (v.y - localPos.x) * 0.1088f * localScale.z;

      float x = (-v.x - localPos.z) * 0.102f * localScale.x;

      float z = 0f;



      // Without useHeight the y component stays 0, keeping the object on the pitch plane.
      if (useHeight)

      {

        z = ((v.z - 0.05f) - localPos.y) * 0.1088f * localScale.y;

      }



      return new Vector3(y, z, x);

    }



    /// <summary>
    /// Team 0 selects home visuals; any other value selects away visuals.
    /// </summary>
    private PlayerVisuals getPlayerFromIndex(int team, int index)

    {

      if (team == 0)

      {

        return team1Players[index];

      }

      else

      {

        return team2Players[index];

      }

    }



    public void slowDebug()

    {

      highlightMode = 4;

    }



    public void debugSetName(GameObject player, string text)

    {

      player.transform.Find("Name/PlayerName").GetComponent<TextMesh>().text = text;

      player.transform.Find("Name/NameShadow").GetComponent<TextMesh>().text = text;

      player.transform.Find("RealName/PlayerNameReal").GetComponent<TextMesh>().text = text;

      player.transform.Find("RealName/NameShadowReal").GetComponent<TextMesh>().text = text;

    }



    private String GetTeamTypeString(bool isHome)

    {

      if (isHome)

      {

        return "home";

      }

      return "away";

    }



    /// <summary>
    /// Called per frame with the frame's time scale and returns the scale to use, which is zero
    /// while replay is paused. It edits the shared time and debugReplayTime fields as a side
    /// effect.
    /// </summary>
    public float debugReplay(float timeScale, float dt)

    {

      cMatch match = sm.match;

      // detect if stuff changed, TIME STUFF

      if (oldDebugReplayMatch && !debugReplayMatch)

      {

        // Leaving replay mode (true last call, false now) reloads match state at the scrubbed time
        // and drops later history, so play resumes from that point.
        match.loadStateFromDebugHistory(debugReplayTime);

        match.chopDebugHistory(debugReplayTime);

        time = debugReplayTime;

      }

      // Remembered so the next call can detect the true-to-false edge.
      oldDebugReplayMatch = debugReplayMatch;



      // INPUT STUFF

      if (olddebugReplayInput && !debugReplayInput)

      {

      }

      olddebugReplayInput = debugReplayInput;



      timeScale *= debugTimeScale;



      if (debugReplayMatch && debugReplayPause)

      {

        // While paused in replay, the clock is pinned to the scrubbed time. Otherwise replay time
        // tracks the live clock, so entering replay starts from the current moment.
        time = debugReplayTime;

        timeScale = 0;

      } else

      {

        debugReplayTime = time;

        debugReplayBaseTime = time;

      }



      if (debugTeamToggle != null)

      {

        debugTeamToggle.isOn = (match.teamInPlay == "home");

      }



      // On release the slider resyncs to the clock, both drag modes end, and the joystick returns
      // to zero.
      if (!Input.GetMouseButton(0))

      {

        if (debugReplayTimeSlider != null)

        {

          debugReplayTimeSlider.value = time;

        }

        debugReplayMouseHeld = false;

        debugJoystickHeld = false;

        this.debugJoystick = new Vector3(0f, 0f);

      }

      else

      {

        if (!debugReplayMouseHeld)

        {

          // Unity measures mouse y from the bottom. A press starts scrubbing only when it lands
          // between 8.7% and 27% of screen height.
          float xNormal = Input.mousePosition.y / Screen.height;

          if (xNormal > 0.087f && xNormal < 0.27f)

          {

            debugReplayMouseHeld = true;

            debugReplayMouseXpos = Input.mousePosition.x / Screen.width;

          }

        }

        else

        {

          float diff = (Input.mousePosition.x / Screen.width) - debugReplayMouseXpos;

          // The offset is squared while keeping its sign, giving fine control near the start
          // point. The start point is never moved, so a drag of half the screen width right adds
          // 0.25 on every call while held. The result is clamped to 0–5400.
          debugReplayTime += diff * Math.Abs(diff) * 1;

          debugReplayTime = Math.Max(0, Math.Min(90*60, debugReplayTime));

        }



        if (!debugJoystickHeld)

        {

          float xNormal = Input.mousePosition.y / Screen.height;

          // Presses above 27% of screen height drive the joystick instead, so a single press
          // starts at most one of the two modes.
          if (xNormal > 0.27f)

          {

            debugJoystickHeld = true;

            debugJoystickBase = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);

          }

        }

        else

        {

          float dx = (Input.mousePosition.x / Screen.width) - debugJoystickBase.x;

          float dy = (Input.mousePosition.y / Screen.height) - debugJoystickBase.y;

          // The joystick adds four times the offset from its start point on every call, so holding
          // still off-centre keeps it growing.
          this.debugJoystick.x += dx * 4;

          this.debugJoystick.y += dy * 4;

        }

      }



      return timeScale;

    }



    /// <summary>
    /// Prints and removes queued engine messages from the front, so they appear in the order queued
    /// and the list ends empty.
    /// </summary>
    public void debugPrint()

    {

      while (sm.match.debugPrint.Count > 0)

      {

        print(sm.match.debugPrint[0]);

        sm.match.debugPrint.RemoveAt(0);

      }

    }



    /// <summary>
    /// Saves stats, then builds a fresh engine with the next seed. The new engine's players,
    /// referee and physio must be rebound to the existing visuals.
    /// </summary>
    public void debugMatchEnd()

    {

      saveDebugStats();



      time = 0;

      seed++;

      print("seed " + seed);

      sm = new cSoccerEngine(seed, this);

      match = sm.match;

      sm.match.setController(this);

      String[] tlist = { "home", "away" };



      foreach (String t in tlist)

      {

        cTeam team = match.teams[t];

        foreach (KeyValuePair<int, cPlayer> entry in team.playerCache)

        {

          player = entry.Value;



          if (t == "home")

          {

            // teamPos is 1-based, so teamPos 1 uses visual index 0.
            player.currentVisual = team1Players[player.teamPos - 1];

          }

          else

          {

            player.currentVisual = team2Players[player.teamPos - 1];

          }

        }

      }

      match.referee.currentVisual = refereeVisual;

      match.physio.currentVisual = physioVisual;

    }



    /// <summary>
    /// The 0.5 s wait happens before the screen size and canvas are read.
    /// </summary>
    IEnumerator ResizeDesktopScreen()

    {

      yield return new WaitForSeconds(0.5f);

      GameObject overlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");

      if (overlayCanvasMatch != null)

      {

        desktopScreenWidth = Screen.width;

        desktopScreenHeight = Screen.height;



        float xScale = desktopScreenWidth / desktopScreenHeight;

        float xMax = 1.0f;

        // When the screen counts as wider than tall, the height decides the scale; otherwise the
        // width does. On that wider branch a height of 1440 gives adjustment 0.75 and scaleFactor
        // about 0.867.
        float adjustment = 1920.0f / desktopScreenWidth;

        if (xScale > xMax)

        {

          adjustment = 1080.0f / desktopScreenHeight;

        }



        if (overlayCanvasMatch.GetComponent<CanvasScaler>())

        {

          overlayCanvasMatch.GetComponent<CanvasScaler>().scaleFactor = 0.65f / adjustment;

        }

      }

      // Cleared whether or not the canvas was found.
      desktopResizeStarted = false;

    }



    /// <summary>
    /// Gives each club a draw point and one game played at kick-off, before any goals. If
    /// seAllGames is empty, no row changes, not even the current fixture's.
    /// </summary>
    void AddStartGameDrawPoints()

    {

      if (!Constants.LIVE_SCORES_ENABLED)

      {

        return;

      }



      bool homePointsAdded = false;

      bool awayPointsAdded = false;



      for (int i = 0; i < seAllGames.Count; i++)

      {

        for (int j = 0; j < seLiveTable.Count; j++)

        {

          // A row gains once for every game in seAllGames that names its club as home or away.
          if (seAllGames[i].homeClubName == seLiveTable[j].clubName || seAllGames[i].awayClubName == seLiveTable[j].clubName)

          {

            seLiveTable[j].currentPoints++;

            seLiveTable[j].played++;

          }

          else if (seLiveTable[j].clubName == seFixInfo.fixtureInfo.home.name && !homePointsAdded)

          {

            seLiveTable[j].currentPoints++;

            seLiveTable[j].played++;

            // The flags stop the current fixture's clubs from gaining again on every pass of the
            // outer loop.
            homePointsAdded = true;

          }

          else if (seLiveTable[j].clubName == seFixInfo.fixtureInfo.away.name && !awayPointsAdded)

          {

            seLiveTable[j].currentPoints++;

            seLiveTable[j].played++;

            awayPointsAdded = true;

          }

        }

      }

    }



    /// <summary>
    /// Index -1 reads the match being simulated. Any other value reads that seLiveScores entry.
    /// Both rows are recomputed from their starting values, so repeated calls don't stack.
    /// </summary>
    void UpdateLiveTableStats(int index)

    {

      if (!Constants.LIVE_SCORES_ENABLED)

      {

        return;

      }



      int homeTeamIndex = 0;

      int awayTeamIndex = 0;

      int homeScore = 0;

      int awayScore = 0;



      if (index == -1)

      {

        cMatch match = sm.match;

        homeScore = match.matchStats.teams["home"].score;

        awayScore = match.matchStats.teams["away"].score;



        for (int i = 0; i < seLiveTable.Count; i++)

        {

          // If a name matches more than one row, the last matching row wins. A club with no row
          // leaves its index at 0.
          if (seLiveTable[i].clubName == match.fixtureInfo.home.name)

          {

            homeTeamIndex = i;

          }

          if (seLiveTable[i].clubName == match.fixtureInfo.away.name)

          {

            awayTeamIndex = i;

          }

        }



        if (seLiveTable[homeTeamIndex].clubName != match.fixtureInfo.home.name)

        {

          for (int i = 0; i < seLiveTable.Count; i++)

          {

            if (seLiveTable[i].clubName == match.fixtureInfo.home.name)

            {

              homeTeamIndex = seLiveTable[i].currentPosition;

            }

          }

        }



        if (seLiveTable[awayTeamIndex].clubName != match.fixtureInfo.away.name)

        {

          for (int i = 0; i < seLiveTable.Count; i++)

          {

            if (seLiveTable[i].clubName == match.fixtureInfo.away.name)

            {

              awayTeamIndex = seLiveTable[i].currentPosition;

            }

          }

        }

      }

      else

      {

        for (int i = 0; i < seLiveTable.Count; i++)

        {

          // The index taken is the row of the matched club itself.
          if (seLiveTable[i].clubID == seLiveScores[index].homeClubID)

          {

            homeTeamIndex = i;

          }

          if (seLiveTable[i].clubID == seLiveScores[index].awayClubID)

          {

            awayTeamIndex = i;

          }

        }



        //Calculate here if tables not in the right order

        if (seLiveTable[homeTeamIndex].clubID != seLiveScores[index].homeClubID)

        {

          for (int i = 0; i < seLiveTable.Count; i++)

          {

            if (seLiveTable[i].clubID == seLiveScores[index].homeClubID)

            {

              homeTeamIndex = seLiveTable[i].currentPosition;

            }

          }

        }



        if (seLiveTable[awayTeamIndex].clubID != seLiveScores[index].awayClubID)

        {

          for (int i = 0; i < seLiveTable.Count; i++)

          {

            if (seLiveTable[i].clubID == seLiveScores[index].awayClubID)

            {

              awayTeamIndex = seLiveTable[i].currentPosition;

            }

          }

        }



        homeScore = seLiveScores[index].homeScore;

        awayScore = seLiveScores[index].awayScore;

      }



      if (homeTeamIndex == 20)

      {

        homeTeamIndex--;

      }

      else if (awayTeamIndex == 20)

      {

        awayTeamIndex--;

      }



      // Starting on 40 points with GD +5 and winning 2–1, the home row becomes 43 points and GD
      // +6. An away row starting on 30 and −2 becomes 30 and −3.
      seLiveTable[homeTeamIndex].currentGoalDifference = seLiveTable[homeTeamIndex].StartingGD + (homeScore - awayScore);



      if (homeScore > awayScore)

      {

        seLiveTable[homeTeamIndex].currentPoints = seLiveTable[homeTeamIndex].startingPoints + 3;

      }

      else if (homeScore == awayScore)

      {

        seLiveTable[homeTeamIndex].currentPoints = seLiveTable[homeTeamIndex].startingPoints + 1;

      }

      else

      {

        seLiveTable[homeTeamIndex].currentPoints = seLiveTable[homeTeamIndex].startingPoints;

      }



      // A draw changes points and any other result changes goal difference, so each call sets
      // redraw on both rows. It is not cleared here.
      if (seLiveTable[homeTeamIndex].currentPoints != seLiveTable[homeTeamIndex].startingPoints ||

        seLiveTable[homeTeamIndex].currentGoalDifference != seLiveTable[homeTeamIndex].StartingGD)

      {

        seLiveTable[homeTeamIndex].redraw = true;

      }



      seLiveTable[awayTeamIndex].currentGoalDifference = seLiveTable[awayTeamIndex].StartingGD + (awayScore - homeScore);



      if (homeScore < awayScore)

      {

        seLiveTable[awayTeamIndex].currentPoints = seLiveTable[awayTeamIndex].startingPoints + 3;

      }

      else if (homeScore == awayScore)

      {

        seLiveTable[awayTeamIndex].currentPoints = seLiveTable[awayTeamIndex].startingPoints + 1;

      }

      else

      {

        seLiveTable[awayTeamIndex].currentPoints = seLiveTable[awayTeamIndex].startingPoints;

      }



      if (seLiveTable[awayTeamIndex].currentPoints != seLiveTable[awayTeamIndex].startingPoints ||

        seLiveTable[awayTeamIndex].currentGoalDifference != seLiveTable[awayTeamIndex].StartingGD)

      {

        seLiveTable[awayTeamIndex].redraw = true;

      }

    }



    /// <summary>
    /// Called with the current minute and clock time. It handles every pending goal event for that
    /// minute in list order.
    /// </summary>
    void UpdateLiveScore(int minute, float time)

    {

      //Checks if "LIVE" feature is enabled

      if (!Constants.LIVE_SCORES_ENABLED)

      {

        return;

      }



      // Events must be in eventTime order, because the loop below stops at the first event that
      // doesn't match.
      if (Constants.INTERNATIONAL_ENABLED)

      {

        //This sorts the goals to make sure they are in time periods rather than by fixture.

        seLiveScores.Sort(delegate(LiveScoresOutput i, LiveScoresOutput j) { return i.eventTime.CompareTo(j.eventTime); });

      }



      Fixture match = this.g_matchday_nextfix;

      int overtimeLength = 60;



      if (seLiveScores != null)

      {

        // Scanning starts at liveScoresCounter, so an event already handled is never handled
        // again.
        for (int i = liveScoresCounter; i < seLiveScores.Count; i++)

        {

          // An event also matches at eventTime 60 + minute once time passes 3600. For example,
          // with minute 30 and time 3700, an event at 90 is handled.
          if (seLiveScores[i].eventTime == minute || (seLiveScores[i].eventTime == overtimeLength + minute && time > overtimeLength * overtimeLength))

          {

            short[] clubIDs = new short[2];

            clubIDs[0] = seLiveScores[i].homeClubID;

            clubIDs[1] = seLiveScores[i].awayClubID;



            DrawLiveGoalEvent(minute);



            // Competition type 2 updates the league table. Type 4 only reports that it isn't
            // supported, and other types skip table work.
            if (match.competitiontype == 2)

            {

              UpdateLiveTableStats(i);

              UpdateLivetable(clubIDs, i);

            }

            else if (match.competitiontype == 4)

            {

              Helpers.NotFullyPorted("Needs the update functions updating to accomodate group fixtures which are being played at the same time as yoru current game");

            }

            UpDateAllCurrentGamesPlayed(minute, time);

            

            liveScoresCounter++;

          }

          else

          {

            // An event for a later minute stops the scan, so every event after it waits for a
            // later call.
            break;

          }

        }

      }

    }

  }

}
