// Stand-in for Final IK (RootMotion): plain components that hold the values the match scene sets.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector { Body, LeftShoulder, RightShoulder, LeftThigh, RightThigh, LeftHand, RightHand, LeftFoot, RightFoot }

    /// <summary>
    /// Empty body: unlike Final IK, no solver runs and no bones move.
    /// </summary>
    public class FullBodyBipedIK : MonoBehaviour { }

    public class IKSolverLookAt
    {
        public Transform target;
        public float IKPositionWeight;
    }

    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
    }
}

namespace RootMotion.Demos
{
    using RootMotion.FinalIK;

    public class AnimationWarping : MonoBehaviour
    {
        public class Warp
        {
            public Transform warpTo;
            public FullBodyBipedEffector effector;
        }

        public Warp[] warps = { new Warp(), new Warp() };
    }
}
