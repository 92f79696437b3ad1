/*
 * Wires each continent button on the world screen to ModalController.SelectContinent with fixed
 * IDs and sets the heading title from the translation table. The asia and austrilasia buttons pass
 * the same two IDs, so both open the same selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace cyberio{
	public class ClubWorldScreen : MonoBehaviour  
    {
		/// <summary>
		/// Finds the world screen under the game canvas by name rather than through UI.screens;
		/// every path used here must exist, because .gameObject on a failed Find throws.
		/// </summary>
		public void initWorldScreen (){
			Game game = Game.instance;

			GameObject gameCanvas = UI.GetInstance ().gameCanvas;
			GameObject worldScreen = gameCanvas.transform.Find ("worldScreen").gameObject;
			GameObject WorldPanel = worldScreen.transform.Find ("ContinentsContainer").gameObject;
			GameObject ContinentHeading = WorldPanel.transform.Find ("ContinentHeading").gameObject;
			GameObject ContinentPanels = WorldPanel.transform.Find ("world").gameObject;
            
            // Continents
            ContinentPanels.transform.Find("asia").GetComponent<Button>().onClick.AddListener (() => {
				//Hack - hardocded Continent IDs
				ModalController.Instance().SelectContinent(6,4);
			    	});
            
			// These handlers pass a single ID, while the asia and austrilasia handlers pass two.
			ContinentPanels.transform.Find("northamerica").GetComponent<Button>().onClick.AddListener (() => {
				//Hack - hardocded Continent IDs
				ModalController.Instance().SelectContinent(3);
			    	});
            
			ContinentPanels.transform.Find("southamerica").GetComponent<Button>().onClick.AddListener (() => {
				//Hack - hardocded Continent IDs
				ModalController.Instance().SelectContinent(2);
			    	});
            
			ContinentPanels.transform.Find("europe").GetComponent<Button>().onClick.AddListener (() => {
				//Hack - hardocded Continent IDs
				ModalController.Instance().SelectContinent(1);
			    	});
            
			ContinentPanels.transform.Find("africa").GetComponent<Button>().onClick.AddListener (() => {
				//Hack - hardocded Continent IDs
				ModalController.Instance().SelectContinent(5);
			    	});
            
            ContinentPanels.transform.Find("austrilasia").GetComponent<Button>().onClick.AddListener (() => {
                //Hack - hardocded Continent IDs
                ModalController.Instance().SelectContinent(6, 4);
            });

            // PANEL Description
            ContinentHeading.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("world-search");
		}
	}
}
