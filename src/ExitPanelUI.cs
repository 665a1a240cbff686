/*
 * Buttons of the exit panel that ADManager creates. Each one clears ADManager.isExistExitPanel so
 * a later Escape can open a new panel, restores normal time and destroys the panel; Btn_Yes also
 * asks the Android activity to exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitPanelUI : MonoBehaviour
{
	public void Btn_Yes()
	{
        ADManager.isExistExitPanel = false;
        Time.timeScale = 1;
		Destroy (this.gameObject);
		// Destroy is deferred to the end of the frame, so this call still runs after it.
		if (Application.platform == RuntimePlatform.Android) {
			AndroidManager.ApplicationExit ();
		} 
	}

	public void Btn_No()
	{
        ADManager.isExistExitPanel = false;

        Time.timeScale = 1;
        Destroy(this.gameObject);
	}

	public void Btn_Close(){
        ADManager.isExistExitPanel = false;

        Time.timeScale = 1;
        Destroy(this.gameObject);
	}

}
