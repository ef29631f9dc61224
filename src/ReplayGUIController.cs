/*
 * Toggles its own GameObject's active state on request; the ReplayGUI field is exposed but not
 * read here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayGUIController : PineGameObject
    {
        public RectTransform ReplayGUI;

        #region Main method


        #endregion

        #region Other method

        public void DisplayReplayGUI(bool isDisplay)
        {
            gameObject.SetActive(isDisplay);
        }

		#endregion
	}
