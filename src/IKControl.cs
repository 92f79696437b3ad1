/*
 * Drives a player's head and hand IK on its animated visual. SetPlayerReference must run before
 * SetupIKController, which enables the look-at, full-body and warping components on that visual
 * and aims them at ball objects held by SeController. After that, each LateUpdate switches the
 * look-at on or off from player and match state and picks the hand the second warp moves.
 */
using RootMotion.FinalIK;
using RootMotion.Demos;
using UnityEngine;

namespace cyberio
{
	[RequireComponent(typeof(Animator))]
	public class IKControl : MonoBehaviour
	{
		public bool onBall = false;
		public bool isGoalkeeper;
		private cPlayer currentPlayer;
		private FullBodyBipedIK bodyIK;
		private LookAtIK lookAtIK;
		private AnimationWarping warping;
		
		public bool useLeftHand;			//if false, uses right hand
		private SeController seController;
		public SavingHand handToUse = SavingHand.BOTH;

		public enum SavingHand {LEFT, RIGHT, BOTH}
		
		public void SetPlayerReference(cPlayer player)
		{
			currentPlayer = player;
		}
		
		public void SetupIKController()
		{
			seController = SeController.instance;
			lookAtIK = currentPlayer.currentVisual.playerAnimObject.GetComponent<LookAtIK>();
			lookAtIK.enabled = true;
			lookAtIK.solver.target = SeController.instance.ballLookTarget;

			bodyIK = currentPlayer.currentVisual.playerAnimObject.GetComponent<FullBodyBipedIK>();
			bodyIK.enabled = true;

			warping = currentPlayer.currentVisual.playerAnimObject.GetComponent<AnimationWarping>();
			warping.enabled = true;

			for (int i = 0; i < warping.warps.Length; i++)
			{
				warping.warps[i].warpTo = SeController.instance.ballVisual;
			}
		}
		

		/// <summary>
		/// Needs SetupIKController to have run first, since currentPlayer, lookAtIK and warping are
		/// only set there.
		/// </summary>
		void LateUpdate()
		{
			//look at ball stuff
			
			if(onBall || isGoalkeeper || currentPlayer.isHoldingBall || currentPlayer.isUpset || SeController.instance.refereeVisible 
				|| !SeController.instance.IsValidPlayerLookState() || currentPlayer.isSentOff || currentPlayer.isClapping )
			{
				// Any one of these states drops head tracking at once; the weight is only ever 0
				// or 1, never blended.
				lookAtIK.solver.IKPositionWeight = 0f;
			}
			else
			{
				lookAtIK.solver.IKPositionWeight = 1f;
			}
			
			//moves the hand
			
			if(useLeftHand)
			{
				// Index 1 means the warp list needs at least two entries.
				warping.warps[1].effector = FullBodyBipedEffector.LeftHand;
			}
			else
			{
				warping.warps[1].effector = FullBodyBipedEffector.RightHand;
			}
			
		}
		
		public void Delay()
		{
			
		}
		
	}
}
