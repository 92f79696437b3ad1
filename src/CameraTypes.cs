namespace cyberio
{
    /// <summary>
    /// Index into MatchCameraController.cameraNames, so the order and the count follow that array:
    /// MainCamera, OverheadCamera, ReplayCamera, IntroCamera, ShotCamera, GoalECamera, GoalWCamera,
    /// PitchPointCamera, TVCamera, OverviewCamera, 2DCamera.
    /// </summary>
    public enum CameraTypes
    {
        SIDE_VIEW,
        OVERHEAD,
        REPLAY,
        INTRO,
        SHOT,
        GOAL_E,
        GOAL_W,
        CUSTOM_CAM,
        TV_CAM,
        OVERVIEW,
        TWO_D
    }
}
