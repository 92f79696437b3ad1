/*
 * Builds the 3D stadium for a club from its eight pieces, placing each piece under the child
 * transform whose index equals its location. GenerateStadium rebuilds only on the first call or
 * when forced: it tints freshly copied seat and crowd materials from the club colours,
 * instantiates a prefab per piece through GeneratePiece and sets the pitch texture. The seat and
 * crowd materials are static, so the builder's upgrade preview reuses whatever the latest
 * generation created.
 */
using UnityEngine;

namespace cyberio {
    public class StadiumGenerator : MonoBehaviour {
        private StadiumPiece[] currentPieces;
        private GameObject[] pieceObjects;
        private bool generated = false;
        private bool isMatch = false; // if this is aMatch

        /// <summary>
        /// Replaced with new copies on every generation, and read by other classes to match their
        /// models to the drawn stadium.
        /// </summary>
        public static Material seatsMaterial;
        public static Material seatsMaterialAway;
        public static Material crowdMaterial;
        public static Material pitchMaterial;
        private bool useAway = false;

        /// <summary>
        /// The own club's pieces come from the saved game, while other clubs get pieces from
        /// Stadium.SetupStadium. The pieces array is sized on the first call only; later calls
        /// destroy the previous piece objects before new ones are made.
        /// </summary>
        public void GenerateStadium(short clubID, bool showCrowd = false, bool forceRegenerate = false) {
            if(!generated || forceRegenerate) {
                bool yourStadium = false;

                StadiumPiece[] editedPieces;
                // if this is your club
                if(clubID == Game.instance.ManagedClub[Game.instance.g_currUser].ClubID) {
                    editedPieces = Game.instance.g_StadiumPieces;
                    yourStadium = true;
                }
                else { // if opponents club
                    editedPieces = Stadium.SetupStadium(clubID);
                }
                
                string colour1 = Game.instance.g_ClubData[clubID].HomeColour1;
                string colour2 = Game.instance.g_ClubData[clubID].HomeColour2;

                if(pieceObjects == null) {
                    pieceObjects = new GameObject[editedPieces.Length];
                }
                else {
                    for(int i = 0; i < pieceObjects.Length; i++) {
                        Destroy(pieceObjects[i]);
                    }
                }

                // Make default material
                seatsMaterial = new Material(Resources.Load<Material>("StadiumSeatsMat"));

                crowdMaterial = new Material(Resources.Load<Material>("StadiumCrowdMat"));

                // darken stadium
                float colourDim = 0.15f;
                Color newColour = Helpers.HexToColour(colour1);

                // if too much white pick other colour
                if(newColour.grayscale > 0.95f) {
                    newColour = Helpers.HexToColour(colour2);
                }
                else {
                    // dim colour 1
                    if(newColour.r < colourDim) {
                        newColour.r = 0;
                    }
                    else {
                        newColour.r -= colourDim;
                    }

                    if(newColour.g < colourDim) {
                        newColour.g = 0;
                    }
                    else {
                        newColour.g -= colourDim;
                    }

                    if(newColour.b < colourDim) {
                        newColour.b = 0;
                    }
                    else {
                        newColour.b -= colourDim;
                    }
                }

                seatsMaterial.color = newColour;

                if(!showCrowd) {
                    // With no crowd shown, the crowd material is made fully transparent rather
                    // than removed.
                    crowdMaterial.color = new Color(1, 1, 1, 0);
                }

                // Add on opponents own short stand logic
                editedPieces = Stadium.CalculateEndCaps(editedPieces);

                for(int i = 0; i < editedPieces.Length; i++) {
                    pieceObjects[i] = GeneratePiece(editedPieces[i]);
                }

                SetPitchPattern(yourStadium, clubID);
                
                currentPieces = editedPieces;

                generated = true;
            } 
        }

        /// <summary>
        /// Pieces under construction at levels 0 to 2 use a construction prefab and return at once,
        /// skipping materials, tunnel and roof. At higher levels they show the previous finished
        /// level with its construction props, so level 5 under construction loads "StandLevel4".
        /// </summary>
        private GameObject GeneratePiece(StadiumPiece piece) {
            GameObject go;

            string resourceName = string.Empty;
            int actual_piece_level = piece.pieceLevel;

            if (piece.underConstruction)
            {
                if (actual_piece_level == 0 || actual_piece_level == 1 || actual_piece_level == 2)
                {
                    if (piece.isCorner)
                    {
                        resourceName = "ConstructionCornerLevel";
                    }
                    else
                    {
                        resourceName = "ConstructionLevel";
                    }

                    // The parent is the child at the piece's location, so this object's children
                    // must be ordered like StadiumPos.
                    go = Instantiate<GameObject>(Resources.Load<GameObject>(resourceName + piece.pieceLevel), transform.GetChild(piece.pieceLocation));
                 
                    return go;

                }
                else
                {
                    actual_piece_level = actual_piece_level - 1;
                }
            }


            if (piece.isCorner) {
                resourceName = "CornerLevel";
            }
            else {
                resourceName = "StandLevel";
            }

            go = Instantiate<GameObject>(Resources.Load<GameObject>(resourceName + actual_piece_level), transform.GetChild(piece.pieceLocation));


            if (piece.underConstruction)
            {
                go.transform.Find("ConstructionProps").gameObject.SetActive(true);
            }
            

            StadiumPieceModel[] standPos = go.GetComponentsInChildren<StadiumPieceModel>();
            for(int i = 0; i < standPos.Length; i++) {
                Material[] matArr = standPos[i].GetComponent<MeshRenderer>().sharedMaterials;



                matArr[standPos[i].crowdMaterialSlot] = crowdMaterial;



                // Only international games choose between the away and home seat materials; any
                // other game uses the home seats.
                if (Game.isInternational)
                {
                    matArr[standPos[i].seatsMaterialSlot] = useAway ? seatsMaterialAway : seatsMaterial;
                }
                else
                {
                    matArr[standPos[i].seatsMaterialSlot] = seatsMaterial;
                }


                standPos[i].GetComponent<MeshRenderer>().sharedMaterials = matArr;
            }

            // if not a corner and not the front stand, hide tunnel
            if(!piece.isCorner && piece.pieceLocation != 0) {
                go.transform.Find("Tunnel").gameObject.SetActive(false);
            }

            if(piece.roofType == (int)StadiumPiece.StadiumPieceRoofTypes.None) {
                go.transform.Find("Roof").gameObject.SetActive(false);
            }

            return go;
        }

        /// <summary>
        /// A new material is made from the shared one so the texture swap does not spread to every
        /// renderer using the original. Other clubs get one of four patterns from clubID % 4, so
        /// club 10 loads "Pitches/pitch2".
        /// </summary>
        public void SetPitchPattern(bool isYourStadium, int clubID = 0) {
            MeshRenderer pitchMeshRenderer = transform.parent.Find("PitchGrass").GetComponent<MeshRenderer>();

            // need to make material copy to not change the base prefab #bugfix
            Material pitchMaterialNew = new Material(pitchMeshRenderer.sharedMaterial);

            if(isYourStadium) {
                Texture pitchTexture = Resources.Load<Texture2D>("Pitches/pitch" + Stadium.yourGrassCut);

                pitchMaterialNew.SetTexture("_PatternTex", pitchTexture);
            }
            else {
                Texture pitchTexture = Resources.Load<Texture2D>("Pitches/pitch" + (clubID % 4));

                pitchMaterialNew.SetTexture("_PatternTex", pitchTexture);
            }

            pitchMeshRenderer.sharedMaterial = pitchMaterialNew;
        }

        /// <summary>
        /// Needs an earlier GenerateStadium call to fill currentPieces. A finished south stand
        /// below level 5 keeps its roof as a shadow caster only, so the roof is not drawn but its
        /// shadow remains.
        /// </summary>
        public void HideStandLowerLevelRoof() {
            // hide lower level roof
            if(currentPieces[(int)StadiumPos.SOUTH].pieceLevel < 5 && !currentPieces[(int)StadiumPos.SOUTH].underConstruction) {
                pieceObjects[(int)StadiumPos.SOUTH].transform.Find("Roof").GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
            }
        }

        /// <summary>
        /// Positions run clockwise from north. Even values are stands and odd values are corners,
        /// and the values index both the piece arrays and this object's children.
        /// </summary>
        public enum StadiumPos {
            NORTH,
            NORTH_EAST,
            EAST,
            SOUTH_EAST,
            SOUTH,
            SOUTH_WEST,
            WEST,
            NORTH_WEST
        }
    }
}
