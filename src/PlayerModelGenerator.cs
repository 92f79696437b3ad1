/*
 * Builds player model instances from one prefab. Each call instantiates and scales the prefab,
 * then dresses it with a kit material, a skin material, a hair mesh, and hair and scalp colours.
 * Materials, meshes and property blocks are cached in dictionaries keyed by player type, skin
 * colour id, hair style or hair colour id. Every player sharing a key therefore shares the same
 * object, and editing one cached material changes all of them. GeneratePlayer copies its input
 * into a PlayerGenerationData record, and CreatePlayer works through kit, skin, hair mesh, hair
 * colour and scalp in that order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cyberio {

	public class PlayerModelGenerator : MonoBehaviour {

		public GameObject playerModelPrefab;

		public FixtureKitHelper kitHelper;

		private const int UNKNOWN_HAIR = 0;
		private const int SHORT_HAIR = 1;
		private const int LONG_HAIR = 2;
		private const int AFRO_HAIR = 3;
		private const int BALD_HAIR = 4;
		private const int MOHICAN_HAIR = 5;
		private const int PONYTAIL_HAIR = 6;
		private const int NORMAL_HAIR = 7;
		private const int CROPPED_HAIR = 8;
		private const int SHAVED_HAIR = 9;
		private const int DREADLOCKS_HAIR = 10;

		private const float modelHeight = 0.125f;

		/// <summary>
		/// These caches last for this component's lifetime. Entries are added on first use and
		/// never replaced, so the colours and pattern read on the first request for a key are the
		/// ones every later player gets.
		/// </summary>
		Dictionary<SeController.PitchPlayerType, Material> kitMaterials = new Dictionary<SeController.PitchPlayerType, Material>();
		Dictionary<int, Material> skinMaterials = new Dictionary<int, Material>();
		Dictionary<int, MaterialPropertyBlock> hairPropertyBlocks = new Dictionary<int, MaterialPropertyBlock>();
		Dictionary<int, MaterialPropertyBlock> scalpPropertyBlocks = new Dictionary<int, MaterialPropertyBlock>();
		Dictionary<int, MaterialPropertyBlock> stubbleScalpPropertyBlocks = new Dictionary<int, MaterialPropertyBlock>();
		Dictionary<int, Mesh> hairMeshes = new Dictionary<int, Mesh>();

		public GameObject GeneratePlayer(SeFixtureInfo.SePlayerInfo playerInfo, SeController.PitchPlayerType playerType, SeController.PlayerVisuals visual){

			PlayerGenerationData data = new PlayerGenerationData();
			//Fill in data from input
			data.playerType = playerType;
			// Only these fields are filled, so facial hair and kit style stay at their defaults.
			data.weight = playerInfo.weight;
			data.heightFactor = visual.playerHeightFactor;
			data.hairStyle = playerInfo.hairStyle;
			data.hairColour = playerInfo.hairColour;
			data.skinColour = playerInfo.skinColour;
			return CreatePlayer(data);
		}

		private class PlayerGenerationData{
			public float weight;
			public float heightFactor;
			public int skinColour;
			public int facialHair;
			public int hairColour;
			public int hairStyle;
			public SeController.PitchPlayerType playerType;
			public ClubKitStyle kitStyle;
		}

		private GameObject CreatePlayer(PlayerGenerationData data){
			GameObject playerPrefab = SetupPrefab(data.heightFactor);

			// The prefab must nest its rig two levels down, with a Player skinned mesh whose
			// material slot 0 is skin and slot 1 is kit.
			Transform playerRoot = playerPrefab.transform.GetChild(0).GetChild(0);

			// Renderer.sharedMaterials returns a copy of the array. Slots are swapped in that
			// copy, and the array is assigned back to the renderer after the skin step.
			Material[] playerMaterials = playerRoot.Find("Player").GetComponent<SkinnedMeshRenderer>().sharedMaterials;


			//Kit
			//Get unique texture information
			Texture2D patternTexture = kitHelper.GetKitPatternTexture(data.playerType);
			if (!kitMaterials.ContainsKey(data.playerType)) {
				Material mat = new Material(playerMaterials [1]);
				// The colour array needs at least four entries, read as shirt, shorts, socks and
				// second shirt colour.
				Color[] colours = kitHelper.GetColourUsingPlayerType (data.playerType);
				mat.SetColor ("_ColorShirt", colours[0]);
				mat.SetColor ("_ColorShorts", colours[1]);
				mat.SetColor ("_ColorSocks", colours[2]);
				mat.SetColor ("_ColorShirt2", colours[3]);
				// Without a pattern texture, the new kit material keeps whatever pattern the
				// prefab's kit material had.
				if (patternTexture != null) {
					mat.SetTexture("_PatternTex", patternTexture);
				}

				kitMaterials.Add (data.playerType, mat);
				playerMaterials[1] = mat;
			} else {
				playerMaterials [1] = kitMaterials [data.playerType];
			}

			//Skin, Features.	
			if (!skinMaterials.ContainsKey(data.skinColour)) {
				Material mat = new Material (playerMaterials [0]);
				Color colour = GetSkinColour (data.skinColour);
				mat.SetColor ("_Color", colour);
				skinMaterials.Add (data.skinColour, mat);
				playerMaterials [0] = mat;
			} else {
				playerMaterials [0] = skinMaterials [data.skinColour];
			}
			playerRoot.Find("Player").GetComponent<SkinnedMeshRenderer>().sharedMaterials = playerMaterials;


			//HAIR.
			if (!hairMeshes.ContainsKey(data.hairStyle)) {
				
				// Styles with no mesh (bald and shaved) are never cached, so the hair object is
				// hidden and the lookup repeats for each such player. A found mesh is cached and
				// shared by all players of that style.
				Mesh hairMesh = GetHairMesh (data.hairStyle);
				if(hairMesh == null) {
					playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Hair").gameObject.SetActive (false);
				} else {
					hairMeshes.Add (data.hairStyle, hairMesh);
					playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Hair").GetComponent<MeshFilter> ().sharedMesh = hairMesh;
				}
			} else {
				playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Hair").GetComponent<MeshFilter> ().sharedMesh = hairMeshes[data.hairStyle];
			}

			//Set hair colour
			if (!hairPropertyBlocks.ContainsKey(data.hairColour)) {
				Color hairColour = GetHairColour (data.hairColour);

				// A property block sets the colour per renderer, so all hair can share one
				// material while showing different colours. The block is applied even when the
				// hair object was just hidden.
				MaterialPropertyBlock block = new MaterialPropertyBlock ();
				block.SetColor ("_InstancedColor", hairColour);

				hairPropertyBlocks.Add (data.hairColour, block);

				playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Hair").GetComponent<MeshRenderer> ().SetPropertyBlock (block);
			} else {
				playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Hair").GetComponent<MeshRenderer> ().SetPropertyBlock (hairPropertyBlocks [data.hairColour]);
			}

			if (data.hairStyle == BALD_HAIR) {
				//Bald player, hide scalp
				playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Scalp").gameObject.SetActive (false);
			} else {
				//Player has hair. Show scalp and apply same colour.
				bool stubbleScalp = data.hairStyle == SHAVED_HAIR || data.hairStyle == MOHICAN_HAIR;
				// Shaved and mohican scalps use their own cache because the same colour id gives a
				// different colour there. For id 3, a shaved head gets alpha 0.6, while short hair
				// keeps the alpha GetHairColour returns.
				Dictionary<int, MaterialPropertyBlock> scalpBlocks = stubbleScalp ? stubbleScalpPropertyBlocks : scalpPropertyBlocks;
				if (!scalpBlocks.ContainsKey(data.hairColour)) {
					Color hairColour = GetHairColour (data.hairColour);
			
					if(data.hairStyle == SHAVED_HAIR || data.hairStyle == MOHICAN_HAIR){
						hairColour.a = 0.6f;
					}
			
					MaterialPropertyBlock block = new MaterialPropertyBlock ();
					block.SetColor ("_InstancedColor", hairColour);
			
					scalpBlocks.Add (data.hairColour, block);
			
					playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Scalp").GetComponent<MeshRenderer> ().SetPropertyBlock (block);
				} else {
					playerRoot.Find ("Root/Hips/Spine/Spine1/Neck/Head/Scalp").GetComponent<MeshRenderer> ().SetPropertyBlock (scalpBlocks [data.hairColour]);
				}
			}

			return playerPrefab;
		}

		private GameObject SetupPrefab(float height){
			GameObject playerPrefab = Instantiate (playerModelPrefab);
			//Set the height (Scale)
			height = modelHeight - (0.01875f * height);
			playerPrefab.transform.localScale = new Vector3 (height * SeController.localScale.x, height * SeController.localScale.y, height * SeController.localScale.z);
			return playerPrefab;
		}
		/*=========================================================================================
		 * Returns the colour value for the given skin colour id.
		 * =========================================================================================*/
		public Color GetSkinColour(int type){
			// Ids 1 to 6 each have their own colour, and any other id falls back to the id 1
			// colour.
			switch (type) {
			case 1:
				return Helpers.HexToColour ("E7D5C0");
			case 2:
				return Helpers.HexToColour ("947C60");
			case 6:
				return Helpers.HexToColour ("FFFFFF");
			case 4:
				return Helpers.HexToColour ("B09A80");
			case 5:
				return Helpers.HexToColour ("5A4C3C");
			case 3:
				return Helpers.HexToColour ("3E3934");
			default:
				return Helpers.HexToColour ("E7D5C0");
			}
		}

		/*=========================================================================================
		 * Returns the hair mesh for the given id.
		 * =========================================================================================*/
		public Mesh GetHairMesh(int type){
			string hairStyleName = string.Empty;
			// The style name plus "Hair" names a prefab loaded from Resources, so NORMAL_HAIR
			// loads MediumHair. Unknown ids, including UNKNOWN_HAIR, fall back to CroppedHair, and
			// the loaded prefab must carry a MeshFilter.
			switch (type) {
			case SHORT_HAIR:
				hairStyleName = "Short";
				break;
			case LONG_HAIR:
				hairStyleName = "Long";
				break;
			case AFRO_HAIR:
				hairStyleName = "Afro";
				break;
			case BALD_HAIR:
				return null; //no mesh.
			case MOHICAN_HAIR:
				hairStyleName = "Mohican";
				break;
			case PONYTAIL_HAIR:
				hairStyleName = "Ponytail";
				break;
			case NORMAL_HAIR:
				hairStyleName = "Medium";
				break;
			case CROPPED_HAIR:
				hairStyleName = "Cropped";
				break;
			case SHAVED_HAIR:
				return null; //no mesh.
			case DREADLOCKS_HAIR:
				hairStyleName = "Dreadlocks";
				break;
			default:
				hairStyleName = "Cropped";
				break;
			}
			return Resources.Load<GameObject>(hairStyleName + "Hair").GetComponent<MeshFilter>().sharedMesh;
		}
		/*=========================================================================================
		 * Returns the hair colour for the given colourID.
		 * =========================================================================================*/
		public Color GetHairColour(int colourID){
			// Ids 2 to 8 each have their own colour, while id 1 and any other id get the default.
			switch (colourID) {
			case 2:
				return Helpers.HexToColour ("765714");
			case 3:
				return Helpers.HexToColour ("C3952F");
			case 4:
				return Helpers.HexToColour ("C56216");
			case 5:
				return Helpers.HexToColour ("693B16");
			case 6:
				return Helpers.HexToColour ("C35231");
			case 7:
				return Helpers.HexToColour ("B06200");
			case 8:
				return Helpers.HexToColour ("8B704E");
			default:
				return Helpers.HexToColour ("33210B");
			}
		}
	}
}
